/*
 * Builds a compact expression block around an ExpressionPresenter. An index strip sits on the
 * left, a strip above the presenter holds the input connectors, a strip below holds the outputs
 * and the property commands button, and a gray outline is drawn around them. Align lets the base
 * class place the components, then sizes the strips from what it placed, sets the body to their
 * bounding box and rebuilds the outline. The outline also rebuilds itself whenever the presenter
 * reports a visualization update.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.ProgramEditor.Drawing;
using WelreVio.Controls.ProgramEditor.Accessibility;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using Common;
using ZENLEVIO.Common;


namespace WelreVio.Controls.ProgramEditor
{
	internal class MinimalExpressionBlock : MinimalInstanceBlock
	{
		public const string PropertyCommandsLinkName = "PropertyCommands";

		private HotLink PropertyActionsButton { get; }

		public ExpressionPresenter Presenter { get; }

		public override Color BackgroundColor => base.BackgroundColor;

		protected override bool HasBorder => false;

		private PortsBackground InputsRect { get; set; }

		private PortsBackground PropertiesRect { get; set; }

		private ExpressionOutline Borders { get; set; }

		public override IEnumerable<IBlockComponent> Components
		{
			get
			{
				yield return InputsRect;
				yield return PropertiesRect;
				yield return Label;
				yield return Icon;
				if (CommentEditor != null)
					yield return CommentEditor;
				foreach (var connector in Connectors.OfType<BlockInputConnector>())
				{
					// An input is skipped only when it is a connected, internal
					// FilterInstanceInput with a valid, normal connection whose source port has a
					// label source reporting a label.
					if (connector.IsConnected)
					{
						if (connector.Port is FilterInstanceInput input)
						{
							if (input.Connection.Mode.IsValid)
							{
								if (input.Connection.Mode.IsNormal && input.IsInternal)
								{
									var labelSource = DataSourceHelper.GetLabelSource(input.Connection.SourcePort);
									if (labelSource != null && labelSource.HasLabel)
										continue;
								}
							}
						}
					}
					yield return connector;
				}
				foreach (var connector in Connectors.OfType<DataSourceBlockPort>())
					yield return connector;
				if (Presenter != null)
					yield return Presenter;
				if (AdditionalActionsButton != null)
					yield return AdditionalActionsButton;
				if (PropertyActionsButton != null)
					yield return PropertyActionsButton;
				yield return Index;
				yield return Borders;
			}
		}

		/// <summary>
		/// These parts form the block's clickable area and, apart from the comment editor, its
		/// body. The presenter adds its own elements rather than its full bounds.
		/// </summary>
		protected override IEnumerable<IBlockComponent> BoundableComponents
		{
			get
			{
				if (CommentEditor != null)
					yield return CommentEditor;
				yield return InputsRect;
				yield return Index;
				foreach (var component in ((IProgramElementsContainer)Presenter).Elements.OfType<IBlockComponent>())
					yield return component;
				yield return PropertiesRect;
			}
		}

		public override bool ContainsPoint(Point point)
		{
			return BoundableComponents.Where(c => c.Bounds.Contains(point)).Any();
		}

		public MinimalExpressionBlock(IProgramView view, IBlockLayoutManager layoutManager, FilterInstance filterInstance) : base(view, layoutManager, filterInstance)
		{
			InputsRect = new PortsBackground(this);
			PropertiesRect = new PortsBackground(this);
			Presenter = new ExpressionPresenter(filterInstance, view, this) { Border = false };
			Borders = new ExpressionOutline(this);

			// The button exists only when some output is valid and not virtual, the same filter
			// GetPropertyCommands applies.
			if (FilterInstance.Outputs.Where(output => output.IsValid && !output.IsVirtual).Any())
			{
				PropertyActionsButton = new ToolStripActivatorLink("...", GetPropertyCommands)
				{
					Appearance = LinkAppearance.Button,
					CanHide = false,
					Ellipsable = false,
					Name = PropertyCommandsLinkName
				};
				PropertyActionsButton.FontRequested += () => EditorFonts.BlockPort;
			}
		}

		private IEnumerable<System.Windows.Forms.ToolStripItem> GetPropertyCommands()
		{
			return View.ViewController.ContextMenuBuilder.GetLabelableOutputItems(FilterInstance.Outputs.Where(output => output.IsValid && !output.IsVirtual));
		}
		protected override IEnumerable<Rectangle> GetSelectionBounds()
		{
			foreach (var component in Components.OfType<PortsBackground>())
				yield return InflateSelectionRect(component.Bounds);
			yield return InflateSelectionRect(Index.Bounds);
			// While the presenter is active, the selection covers its editor session bounds grown
			// by the padding above and below.
			int scriptsVerticalPadding = Presenter.Padding;
			if (Presenter.Active == true)
			{
				Rectangle scriptBounds = Presenter.EditorSession.GetBounds();
				scriptBounds.Y -= scriptsVerticalPadding;
				scriptBounds.Height += scriptsVerticalPadding * 2;
				yield return InflateSelectionRect(scriptBounds);
			}
			else
			{
				// With padding p, the first row spans its top to its bottom plus p, and middle
				// rows are shifted down by p. The last row is shifted down by p and extended by p,
				// and a single row spans its top to its bottom plus 2p.
				int rowIndex = 0;
				int lastRowIndex = Presenter.Rows.Count() - 1;
				foreach (var scriptComponent in Presenter.Rows)
				{
					int top_padding, bottom_padding;
					if (rowIndex == 0)
					{
						top_padding = scriptsVerticalPadding;
						bottom_padding = scriptsVerticalPadding;
					}
					else
					{
						top_padding = bottom_padding = 0;
					}
					if (rowIndex == lastRowIndex)
						bottom_padding += scriptsVerticalPadding;
					yield return InflateSelectionRect(new Rectangle(Index.Bounds.Left, scriptComponent.Bounds.Y + scriptsVerticalPadding - top_padding, scriptComponent.Bounds.Width + Index.Bounds.Width, scriptComponent.Bounds.Height + bottom_padding));
					rowIndex++;
				}
			}
		}

		protected override bool HasAdditionalActions => true;

		protected override IEnumerable<System.Windows.Forms.ToolStripItem> OnGetAdditionalCommands()
		{
			// Both commands are disabled in a read-only view and are listed before the base
			// class's commands.
			yield return new System.Windows.Forms.ToolStripMenuItem(Translator.Tr("Add Input") + "...", Resources.ProgramEditor.port_in, (s, e) => { View.ViewController.ProgramModifier.AddExpressionInput(FilterInstance, ProgramModifier.GetDefaultPortName(FilterInstance.FilterType, "in", "Name"), null, null); })
			{
				Enabled = !View.Readonly
			};
			yield return new System.Windows.Forms.ToolStripMenuItem(Translator.Tr("Add Output"), Resources.ProgramEditor.port_out, async (s, e) => await View.ViewController.ProgramModifier.AddExpressionOutput(FilterInstance, ProgramModifier.GetDefaultPortName(FilterInstance.FilterType, "out", "Name"), true, null))
			{
				Enabled = !View.Readonly
			};

			foreach (var item in base.OnGetAdditionalCommands())
				yield return item;
		}

		public override void Align(Point position, int width)
		{
			// The base layout must run first, because the strips below are sized from the
			// connector and button bounds it sets.
			Presenter?.Invalidate();
			base.Align(position, width);
			// The input strip reaches the rightmost input connector or additional actions button
			// (0 when neither exists) plus a DPI-scaled margin. It runs from the index top down to
			// the presenter top.
			int inputsConnectorsWidth = Connectors.OfType<BlockInputConnector>().Select(c => c.Bounds.Right).DefaultIfEmpty().Max();
			int  inputsOffset = Math.Max(inputsConnectorsWidth, AdditionalActionsButton?.Bounds.Right ?? 0);
			InputsRect.Bounds = Rectangle.FromLTRB(Index.Bounds.Right, Index.Bounds.Top, inputsOffset + HighDPIHelper.Rescale(4), Presenter.Bounds.Top);
			int outputsConnectorsWidth = Connectors.OfType<BlockOutputConnector>().Select(c => c.Bounds.Right).DefaultIfEmpty().Max();
			int outputsOffset = Math.Max(outputsConnectorsWidth, PropertyActionsButton?.Bounds.Right ?? 0);
			PropertiesRect.Bounds = Rectangle.FromLTRB(Index.Bounds.Right, Presenter.Bounds.Bottom, outputsOffset + HighDPIHelper.Rescale(4), Index.Bounds.Bottom);
			// The comment editor is left out of the body. When rows exist, the body grows by 2
			// pixels at both the top and the bottom.
			Rectangle blockBounds = TallaRo.Geometry.GetBoundingRectangle(BoundableComponents.Where(bc => bc != CommentEditor).Select(bc => bc.Bounds));
			if (Presenter.Rows.Any())
			{
				blockBounds.Inflate(0, 2);
			}
			Body.Bounds = blockBounds;
			// The outline comes last because its points are read from the bounds just set.
			Borders.Align();
		}

		protected override void OnLastExecutionResultsChanged()
		{
			base.OnLastExecutionResultsChanged();
			Presenter?.Realign();
		}

		public override void Paint(System.Windows.Forms.PaintEventArgs e)
		{
			base.Paint(e);
		}

		public override System.Windows.Forms.AccessibleObject CreateAccessibleObject()
		{
			return new ExpressionBlockAccessibleObject(this, View.ViewController.ProgramCanvas.GetControl());
		}

		/// <summary>
		/// The block sets this strip's bounds directly, and it reports no size of its own. It draws
		/// the top separator line only when it has height.
		/// </summary>
		private class PortsBackground : IBlockComponent
		{
			public Rectangle Bounds { get; set; }

			public MinimalExpressionBlock ParentBlock { get; }

			public PortsBackground(MinimalExpressionBlock parentBlock)
			{
				ParentBlock = parentBlock;
			}

			public void Align(Rectangle rectangle)
			{
				Bounds = rectangle;
			}

			public int GetHeight(int width)
			{
				return 0;
			}

			public Size GetSize(BlockCompression compression)
			{
				return Size.Empty;
			}

			public Size GetSize(Size preferredSize)
			{
				return Size.Empty;
			}

			public void Paint(System.Windows.Forms.PaintEventArgs args)
			{
				using (var backgroundColorBrush = new SolidBrush(ParentBlock.BackgroundColor))
					args.Graphics.FillRectangle(backgroundColorBrush, Bounds);

				if (Bounds.Height > 0)
					args.Graphics.DrawLine(EditorPens.BlockLines, Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Top);
			}
		}

		/// <summary>
		/// Holds a closed polyline whose points are rebuilt by Align and drawn only while the
		/// presenter is not active.
		/// </summary>
		private class ExpressionOutline : IBlockComponent
		{
			public Rectangle Bounds { get; set; }

			private ExpressionPresenter Presenter => ParentBlock.Presenter;

			private BlockIndex Index => ParentBlock.Index;

			private PortsBackground InputsRect => ParentBlock.InputsRect;

			private PortsBackground PropertiesRect => ParentBlock.PropertiesRect;

			private MinimalExpressionBlock ParentBlock { get; }

			private readonly List<Point> points = new List<Point>();

			public ExpressionOutline(MinimalExpressionBlock block)
			{
				ParentBlock = block;
				Presenter.VisualizationUpdated += (s, e) => Align();
			}

			public void Align()
			{
				 ((IBlockComponent)this).Align(Rectangle.Empty);
			}

			/// <summary>
			/// The rectangle is ignored; every point comes from the index, strip and row bounds, so
			/// those must be aligned first.
			/// </summary>
			void IBlockComponent.Align(Rectangle rectangle)
			{
				points.Clear();

				points.Add(new Point(Index.Bounds.Left, Index.Bounds.Top));
				// The path runs from the index top-left to the input strip's right edge and down
				// it, or to the first row's top when there is no strip. It then goes down each
				// row's inner right edge offset by the padding, and on to the output strip's right
				// edge or straight down to the index bottom.
				if (Presenter.Rows.Any())
				{
					int presenterPadding = Presenter.Padding;

					if (InputsRect.Bounds.Width > 0)
					{
						points.Add(new Point(InputsRect.Bounds.Right, Index.Bounds.Top));
						points.Add(new Point(InputsRect.Bounds.Right, InputsRect.Bounds.Bottom));
					}
					else
					{
						points.Add(new Point(Presenter.Rows.First().Bounds.Right - presenterPadding - 1, Presenter.Rows.First().Bounds.Top));
					}

					if (Presenter.Rows.Any())
						points.Add(new Point(Presenter.Rows.First().Bounds.Right - presenterPadding - 1, points.Last().Y));

					points.AddRange(Presenter.Rows.SelectMany(row => new Point[]
					{
						new Point(row.Bounds.Right - presenterPadding - 1, row.Bounds.Top + presenterPadding),
						new Point(row.Bounds.Right - presenterPadding - 1, row.Bounds.Bottom + presenterPadding),
					}));

					if (Presenter.Rows.Any())
						points.Add(new Point(points.Last().X, points.Last().Y + presenterPadding));

					if (PropertiesRect.Bounds.Width > 0)
					{
						points.Add(new Point(PropertiesRect.Bounds.Right, PropertiesRect.Bounds.Top));
						points.Add(new Point(PropertiesRect.Bounds.Right, PropertiesRect.Bounds.Bottom));
					}
					else
					{
						points.Add(new Point(points.Last().X, Index.Bounds.Bottom));
					}
				}
				else
				{
					if (InputsRect.Bounds.Width > 0)
					{
						points.Add(new Point(InputsRect.Bounds.Right, Index.Bounds.Top));
					}
					else
					{
						points.Add(new Point(Presenter.Bounds.Right, Index.Bounds.Top));
					}
					if (PropertiesRect.Bounds.Width > 0)
					{
						points.Add(new Point(PropertiesRect.Bounds.Right, Index.Bounds.Bottom));
					}
					else
					{
						points.Add(new Point(Presenter.Bounds.Right, Index.Bounds.Bottom));
					}
				}
				// The path returns along the bottom to the index and then to the first point,
				// closing the shape.
				points.Add(new Point(Index.Bounds.Left, Index.Bounds.Bottom));
				points.Add(points.First());
			}

			public int GetHeight(int width)
			{
				return 0;
			}

			public Size GetSize(BlockCompression compression)
			{
				return Size.Empty;
			}

			public Size GetSize(Size preferredSize)
			{
				return Size.Empty;
			}

			public void Paint(System.Windows.Forms.PaintEventArgs args)
			{
				if (ParentBlock.Presenter.Active == false)
					args.Graphics.DrawLines(System.Drawing.Pens.Gray, points.ToArray());
			}
		}
	}
}
