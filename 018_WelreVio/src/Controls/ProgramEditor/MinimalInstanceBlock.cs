/*
 * Renders a filter instance as a compact block. The block shows its body, an index badge, and only
 * the input and output connectors that need attention, with diagnostic outputs grouped in a gray
 * strip under the body. CreateConnectors and IsOutputVisible decide which ports appear.
 * GetDiagsRectangle computes the strip's area, and both painting and selection bounds use it. When
 * the instance has valid non-virtual outputs, an optional "..." button opens a menu built lazily
 * by GetAdditionalCommands from OnGetAdditionalCommands.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
#region References

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Controls.ProgramEditor.Linq;
using WelreVio.Program;
using WelreVio.Repository;
using ProgramEditorResources = WelreVio.Resources.ProgramEditor;
using static ZENLEVIO.Common.Translator;

#endregion

namespace WelreVio.Controls.ProgramEditor
{
	internal class MinimalInstanceBlock : InstanceBlock
	{
		protected BlockIndex Index { get; private set; }

		protected HotLink AdditionalActionsButton { get; private set; }

		/// <summary>
		/// The parts that count toward the block's bounds are the body, the comment editor when one
		/// exists, and the diagnostic output connectors only.
		/// </summary>
		protected override IEnumerable<IBlockComponent> BoundableComponents =>
			new IBlockComponent[] { Body}.Concat(CommentEditor != null
				? new[] {CommentEditor}
				: Enumerable.Empty<InlineCommentEditor>())
				.Concat(from output in Components.OfType<BlockOutputConnector>()
				        where output.Port.IsDiagnostic
				        select output);

		/// <summary>
		/// Shifts the left and top edges out by 2 and the far edges out by 3. For example,
		/// (10,10,20,20) becomes (8,8,25,25), so the right edge moves from 30 to 33.
		/// </summary>
		protected Rectangle InflateSelectionRect(Rectangle rect)
		{
			rect.X -= 2;
			rect.Width += 5;

			rect.Y -= 2;
			rect.Height += 5;

			return rect;
		}

		protected override IEnumerable<Rectangle> GetSelectionBounds()
		{
			yield return InflateSelectionRect(Body.Bounds);

			// The diagnostics strip is selected as a separate rectangle, and only when the block
			// has diagnostic connectors.
			var rect = GetDiagsRectangle();

			if (!rect.IsEmpty)
				yield return InflateSelectionRect(rect);
		}

		/// <summary>
		/// Real instance blocks get the base color passed through ModifyValue(1.08), while other
		/// blocks use the ghost background.
		/// </summary>
		public override Color BackgroundColor => IsInstanceBlock
			? base.BackgroundColor.ModifyValue(1.08)
			: EditorColors.GhostBlockBackground;

		public override IEnumerable<IBlockComponent> Components
		{
			get
			{
				// Base port connectors and hot links are filtered out here and re-emitted below in
				// a fixed order. Non-diagnostic ports come before diagnostic ones, and the block's
				// own actions button comes last.
				foreach (var component in base.Components.Where(c => !(c is BlockPortConnector) && !(c is HotLink)))
				{
					yield return component;
				}

				yield return Index;

				foreach (var portConnector in base.Components.Where(c => c is BlockPortConnector && !((BlockPortConnector) c).Port.IsDiagnostic))
				{
					yield return portConnector;
				}

				foreach (var portConnector in base.Components.Where(c => c is BlockPortConnector && ((BlockPortConnector) c).Port.IsDiagnostic))
				{
					yield return portConnector;
				}

				if (AdditionalActionsButton != null)
					yield return AdditionalActionsButton;
			}
		}

		protected override IBlockLabel CreateBlockLabel()
		{
			var label = BlockLabel.Factory.CreateInstanceNameLabel(FilterInstance, View, true);
			// The relayout hook is attached only when some input has a valid array-mode
			// connection.
			if (FilterInstance.Inputs.Any(input => input.IsConnected && input.Connection.IsValid && input.Connection.Mode.IsAnyArray))
			{
				label.Changed += () =>
				{
					// The bounds are captured before ResetLayout and united with the new bounds,
					// so the area the block shrank out of is repainted too.
					var combinedBounds = BoundingRect;

					View.ResetLayout(this);
					combinedBounds = Rectangle.Union(combinedBounds, BoundingRect);
					View.Invalidate(combinedBounds);
				};
			}

			return label;
		}

		private IEnumerable<ToolStripItem> GetAdditionalCommands()
		{
			var result = OnGetAdditionalCommands().OfType<ToolStripItem>().ToList();
			
			//unwrap items from the toplevel only
			if (result.Count == 1 && result.First() is ToolStripMenuItem menuItem && menuItem.DropDown.Items.Count > 0)
			{
				// The children are copied to a list before the wrapper is cleared and disposed, so
				// the cleared wrapper doesn't empty the returned list.
				result = menuItem.DropDown.Items.OfType<ToolStripItem>().ToList();
				menuItem.DropDownItems.Clear();
				menuItem.Dispose();
			}
			
			return result;
		}

		protected virtual IEnumerable<ToolStripItem> OnGetAdditionalCommands()
		{
			// The outputs selected here are the ones that are valid and not virtual, the same test
			// HasAdditionalActions uses to decide whether the button exists.
			var outputsWithIssues = FilterInstance.Outputs.Where(
				output => output.IsValid && !output.IsVirtual);

			if (outputsWithIssues.Any())
			{
				var item = new ToolStripMenuItem(
					Tr("Add Label"),
					ProgramEditorResources.label
				);

				item.DropDownItems.AddRange(View.ViewController.ContextMenuBuilder.GetLabelableOutputItems(outputsWithIssues).ToArray());
				// The item stays visible but is disabled when the context menu builder offers no
				// label targets or the view is read-only.
				item.Enabled = item.DropDownItems.Count > 0 && !View.Readonly;

				yield return item;
			}
		}

		public MinimalInstanceBlock(IProgramView view, IBlockLayoutManager layoutManager, FilterInstance filterInstance) : base(view, layoutManager, null, filterInstance)
		{
			Index = new BlockIndex(filterInstance, view, this);

			if (HasAdditionalActions)
			{
				// The button receives the GetAdditionalCommands delegate instead of a built menu,
				// so the command list is built when the link is activated.
				AdditionalActionsButton = new ToolStripActivatorLink("...", GetAdditionalCommands)
				{
					Appearance = LinkAppearance.Button,
					CanHide = false,
					Ellipsable = false,
					Name = "InstanceCommandsLink"
				};

				AdditionalActionsButton.FontRequested +=
					() => EditorFonts.BlockPort;
			}

			if (CommentEditor != null)
			{
				// The comment editor is restyled borderless, with the workspace color as its
				// background and the comment background color as its text.
				CommentEditor.BackColor = EditorColors.Workspace;
				CommentEditor.ForeColor = EditorColors.CommentBackground;
				CommentEditor.Border = false;
			}
		}

		protected virtual bool HasAdditionalActions => FilterInstance.Outputs.Any(output => output.IsValid && !output.IsVirtual);

		protected override Padding CommentPadding => new Padding(HighDPIHelper.Rescale(1));

		public override bool CanUseShortConnections => false;

		protected override IEnumerable<IDecorator<IBlock>> GetDecorators()
		{
			// With the port-warning setting on, one HiddenPortsWarningDecorator is yielded if any
			// port has a non-ignored issue or any connected input's connection is broken.
			if (Canvas.Settings.DrawWarningsIconsOnPorts)
			{
				var hasIssuesOnPorts =
					Ports.SelectMany(p => p.GetIssues()).Where(issue => !issue.IsIgnored).Any();

				var hasBrokenInputs = Ports.OfType<InputPort>().Where(
					input => input.IsConnected && input.Connection.IsBroken).Any();

				if (hasIssuesOnPorts || hasBrokenInputs)
					yield return new HiddenPortsWarningDecorator(this);
			}

			// Any HiddenPortsWarningDecorator from the base is always dropped, so with the setting
			// off the block shows none.
			foreach (var decorator in base.GetDecorators().Where(dec => !(dec is HiddenPortsWarningDecorator)))
			{
				yield return decorator;
			}
		}

		private Rectangle GetDiagsRectangle()
		{
			var diagConnectors = Connectors.Where(connector => connector.Port.IsDiagnostic);
			if (diagConnectors.Any())
			{
				var bottom = diagConnectors.Max(connector => connector.Bounds.Bottom);
				var right = diagConnectors.Max(connector => connector.Bounds.Right);

				// The strip runs from one pixel left of the first diagnostic connector and from
				// the bottom of ActiveRect to the largest right and bottom edges. For example,
				// connectors with Left 40 and Right/Bottom edges up to 90/130 below an ActiveRect
				// ending at 100 give (39,100)-(90,130).
				return Rectangle.FromLTRB(diagConnectors.First().Bounds.Left - 1, ActiveRect.Bottom, right, bottom);
			}

			return Rectangle.Empty;
		}

		public override void Paint(PaintEventArgs e)
		{
			base.Paint(e);

			var diagsRect = GetDiagsRectangle();

			if (!diagsRect.IsEmpty)
			{
				// The strip is filled and outlined after base.Paint, and the diagnostic connectors
				// are then repainted so they sit on top of the fill.
				using (var brush = new SolidBrush(Color.FromArgb(165, 165, 165)))
				{
					e.Graphics.FillRectangle(brush, diagsRect);
				}

				e.Graphics.DrawRectangle(Pens.Gray, diagsRect);

				foreach (var connector in Connectors.Where(connector => connector.Port.IsDiagnostic))
				{
					connector.Paint(e);
				}
			}

			if (HasBorder)
				e.Graphics.DrawRectangle(Pens.Gray, ActiveRect);
		}

		protected override IEnumerable<BlockPortConnector> CreateConnectors(bool checkArraySync)
		{
			// Runner blocks show every input. Flow-control blocks show inputs that are not hidden
			// or are invalid. All other blocks show only inputs with issues of any level.
			if (FilterInstance.FilterType.FilterKind == FilterKind.MacroFilter)
			{
				foreach (var input in Ports.OfType<FilterInstanceInput>())
				{
					yield return new BlockInputConnector(input, this);
				}
			}
			else if (FilterInstance.FilterType.FilterKind == FilterKind.QueueAccessBlock)
			{
				foreach (var input in Ports.OfType<FilterInstanceInput>().
					Where(port => !port.IsHidden || !port.IsValid || !port.InputType.IsValid))
				{
					yield return new BlockInputConnector(input, this);
				}
			}
			else
			{
				foreach (var input in Ports.OfType<FilterInstanceInput>().
					Where(port => port.HasIssues(ProgramProblemLevel.Info.AndHigher())))
				{
					yield return new BlockInputConnector(input, this);
				}
			}

			// Diagnostic outputs appear only when execution is in diagnostics mode. Virtual
			// outputs are never taken as the outer item here.
			foreach (var output in Ports.OfType<FilterInstanceOutput>().
				Where(port => !port.IsDiagnostic || AVSSettings.Instance.Options.ExecutionInDiagnosticsMode).
				Where(port => !port.IsVirtual))
			{
				if (IsOutputVisible(output))
				{
					yield return new DataSourceBlockPort(output, this) { ZIndex = 2 };
				}

				// Each virtual output sharing the base output's PropertyBaseName is emitted right
				// after it. If the base output is filtered out above, its virtual outputs are not
				// shown either.
				foreach (var virtualOutput in Ports.OfType<FilterInstanceOutput>().
					Where(port => port.IsVirtual && string.Equals(port.PropertyBaseName, output.PropertyBaseName)))
				{
					if (IsOutputVisible(virtualOutput))
					{
						yield return new DataSourceBlockPort(virtualOutput, this) { ZIndex = 2 };
					}
				}
			}
		}
		
		internal static bool IsOutputVisible(FilterInstanceOutput _port)
		{
			return
				!_port.IsHidden || !_port.IsValid || !_port.OutputType.IsValid || _port.HasIssues(ProgramProblemLevel.Warning.AndHigher());
		}
	}
}
