/*
 * Draws a narrow margin beside the program canvas with one breakpoint marker per gap between
 * filter steps, and toggles breakpoints on click. ExecutionMargin rebuilds its marker list from
 * the canvas view's insertion slots whenever the view, its source or its content changes. It
 * repaints when the canvas scrolls or a breakpoint in the shown macrofilter changes.
 * BreakpointMarker pairs a model element with a before- or after-execution location and an
 * optional vertical position in canvas coordinates. FromInsertionSlot and FromElement decide which
 * gaps get a marker, and which ones are left empty.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using TallaRo.Drawing;
using TallaRo.Studio;
using TallaRo.Colors;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Control for execution breakpoint interactions
	/// </summary>
	public class ExecutionMargin : Control
	{
		#region Private data

		/// <summary>
		/// State: current model
		/// </summary>
		private ProgramModel programModel;
		/// <summary>
		/// State: current view
		/// </summary>
		private IProgramView view;
		/// <summary>
		/// State: list of all possible breakpoint markers
		/// </summary>
		private List<BreakpointMarker> markers = new List<BreakpointMarker>();
		/// <summary>
		/// State: mouse hover detail
		/// </summary>
		private BreakpointMarker hoveredMarker;
		/// <summary>
		/// State: hover tooltip
		/// </summary>
		private ToolTip<ToolTipDocument> tooltip = new ToolTip<ToolTipDocument>(RenderToolTip, MeasureToolTip);
		/// <summary>
		/// State: if the mouse cursor hovers over the control
		/// </summary>
		private bool isMouseOverControl;

		#endregion

		#region Construction

		/// <summary>
		/// Default ctor
		/// </summary>
		public ExecutionMargin(IProgramCanvas canvas)
		{
			// At the default scale the margin is 15 pixels wide; the zoom handler rescales this
			// same base width.
			MinimumSize = new Size(15, 0);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);

			// Blends the workspace colour 90% toward black; OnSystemColorsChanged calls this again
			// so the margin follows a theme change.
			UpdateBackColor();

			this.Canvas = canvas;
			this.Canvas.ViewSourceChanged += Canvas_ViewSourceChanged;
			this.Canvas.FrameChanged += Canvas_FrameChanged;
			this.Canvas.ViewChanged += Canvas_ViewChanged;
			AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorZoomChanged += Settings_ProgramEditorZoomChanged;

			// The view is assigned before the first rebuild so that its ContentChanged
			// subscription exists. Calling the view-source handler directly then loads the program
			// model and the initial markers.
			this.View = this.Canvas.View;
			Canvas_ViewSourceChanged();
		}

		private void UpdateBackColor()
		{
			BackColor = RGBColor.Blend(EditorColors.Workspace, Color.Black, 0.9f);
		}

		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged(e);
			this.UpdateBackColor();
		}

		private static Size MeasureToolTip(ToolTipDocument document)
		{
			// A Graphics from the desktop handle lets the tooltip be measured without depending on
			// this control's window.
			using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				return ToolTipRenderer.Measure(graphics, document, EditorFonts.ToolTip, int.MaxValue, true);
			}
		}

		private static void RenderToolTip(ToolTipDocument document, DrawToolTipEventArgs args)
		{
			ToolTipRenderer.DrawDocument(args, document);
		}

		private void UpdateToolTip()
		{
			// Only a hovered marker that has both an element and a position can get a tooltip. If
			// the document has no text, the tooltip is cleared.
			var document = !this.HoveredMarker.IsEmpty && this.HoveredMarker.CanDisplay ? GetMarkerToolTip(this.HoveredMarker) : null;
			if ((document != null) && document.Spans.Any())
			{
				// Marker positions are in canvas coordinates, so the frame top is subtracted to
				// get control coordinates; the tooltip appears just right of the margin.
				var tooltipPos = new Point(Width + 2, this.HoveredMarker.Position.Value - Canvas.Frame.Top);
				tooltip?.Publish(document, tooltipPos, this, TimeSpan.FromMilliseconds((double)AVSSettings.Instance.Options.ProgramEditorSettings.ToolTipDelay));
			}
			else
			{
				tooltip?.Clear();
			}
		}

		private ToolTipDocument GetMarkerToolTip(BreakpointMarker marker)
		{
			if (marker.IsEmpty || !marker.CanDisplay)
			{
				return null;
			}

			var document = new ToolTipDocument();
			// Markers without an active breakpoint get no text, which clears the tooltip in
			// UpdateToolTip. Element types other than the two handled below return null.
			if (marker.DefaultAppearance != BreakpointMarkerAppearance.None)
			{
				string description;
				switch (marker.Element.Type)
				{
					case ProgramElementType.FilterInstance:
						description = marker.Element.FilterInstance.ShortLocationDescription;
						break;
					case ProgramElementType.MacrofilterOutputs:
						description = Translator.Tr("{0} outputs", marker.Element.ParentMacrofilterVariant.ShortLocationDescription);
						break;
					default:
						return null;
				}

				if (marker.Location == ExecutionBreakPointLocation.BeforeStepExecution)
				{
					document.AddText(Translator.Tr("Pauses the program before the execution of the {0}.", description));
				}
				else
				{
					document.AddText(Translator.Tr("Pauses the program after the execution of the {0}.", description));
				}
			}

			return document;
		}

		private void Canvas_ViewChanged(object sender, EventArgs e)
		{
			// View is reassigned before rebuilding so ContentChanged follows the new view.
			this.View = this.Canvas.View;

			RebuildSlots();
			Invalidate();
		}

		private void RebuildSlots()
		{
			if (this.Canvas?.View == null)
			{
				this.markers.Clear();
				return;
			}

			// Slots that produce no marker are dropped, so the list can be shorter than the slot
			// list.
			this.markers = FilterInsertionSlot.GetSlots(this.Canvas.View)
				.Select(slot => BreakpointMarker.FromInsertionSlot(slot))
				.Where(marker => !marker.IsEmpty)
				.ToList();

			// correction for clean output - last slot: change position and add new one
			var lastBlock = this.Canvas.View.Blocks.LastOrDefault();

			// When the view ends with a macrofilter IO block, the last marker is replaced with a
			// before-outputs marker at the block's top. An after-outputs marker at its bottom is
			// then appended.
			if (lastBlock is MacrofilterIOBlock)
			{
				var cleanOutputs = ModelElementHost.CreateMacrofilterOutputs(this.Canvas.View.ViewSource.MacrofilterVariant, null);

				var lastSlotBeforeExecutionMarker = BreakpointMarker.FromElement(cleanOutputs, ExecutionBreakPointLocation.BeforeStepExecution, lastBlock.BoundingRect.Top);
				if (!lastSlotBeforeExecutionMarker.IsEmpty)
				{
					this.markers[this.markers.Count - 1] = lastSlotBeforeExecutionMarker;
				}

				var lastSlotAfterExecutionMarker = BreakpointMarker.FromElement(cleanOutputs, ExecutionBreakPointLocation.AfterStepExecution, lastBlock.BoundingRect.Bottom);

				if (!lastSlotAfterExecutionMarker.IsEmpty)
				{
					this.markers.Add(lastSlotAfterExecutionMarker);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				this.tooltip?.Dispose();
				this.tooltip = null;
				AVSSettings.Instance.Options.ProgramEditorSettings.ProgramEditorZoomChanged -= Settings_ProgramEditorZoomChanged;
				// Setting the model to null detaches the BreakpointChanged handler through the
				// property setter.
				this.ProgramModel = null;
			}
		}

		private void Canvas_FrameChanged(object sender, EventArgs e)
		{
			Invalidate();
		}

		private void Settings_ProgramEditorZoomChanged(object sender, EventArgs e)
		{
			// The cast truncates, so a scale of 1.5 gives 22 pixels rather than 22.5.
			Width = (int)(15 * Canvas.Settings.ProgramEditorScale);
			Invalidate();
		}

		private void Canvas_ViewSourceChanged()
		{
			// The model comes from the shown macrofilter's parent program; with no view it becomes
			// null and the breakpoint subscription is dropped.
			this.ProgramModel = this.Canvas.View?.ViewSource.Macrofilter?.ParentProgram;
			RebuildSlots();
			Invalidate();
		}

		#endregion

		#region Private properties

		private bool IsMouseOverControl
		{
			get
			{
				return this.isMouseOverControl;
			}
			set
			{
				// Repaints only on a real change, because hovering switches inactive markers to
				// the preview appearance in OnPaint.
				if (this.isMouseOverControl != value)
				{
					this.isMouseOverControl = value;
					Invalidate();
				}
			}
		}

		public BreakpointMarker HoveredMarker
		{
			get { return this.hoveredMarker; }
			set
			{
				// Equality ignores position, so moving between two markers for the same element
				// and location does not refresh the cursor or the tooltip.
				if (!this.hoveredMarker.Equals(value))
				{
					this.hoveredMarker = value;
					OnHoveredSlotChanged();
				}
			}
		}

		private void OnHoveredSlotChanged()
		{
			Cursor = this.HoveredMarker.IsEmpty ? System.Windows.Forms.Cursors.Default : TallaRo.Studio.Cursors.Hand;
			UpdateToolTip();
			Invalidate();
		}

		#endregion

		#region Public Properties

		public IProgramView View
		{
			get
			{
				return this.view;
			}
			set
			{
				// Moves the ContentChanged subscription from the old view to the new one, so only
				// the current view triggers rebuilds.
				if (this.view != value)
				{
					if (this.view != null)
					{
						this.view.ContentChanged -= View_ContentChanged;
					}
					this.view = value;
					if (this.view != null)
					{
						this.view.ContentChanged += View_ContentChanged;
					}
				}
			}
		}

		private void View_ContentChanged(object sender, EventArgs e)
		{
			RebuildSlots();
			Invalidate();
		}

		/// <summary>
		/// Program model, state is cached
		/// </summary>
		public ProgramModel ProgramModel
		{
			get
			{
				return this.programModel;
			}
			set
			{
				// Moves the BreakpointChanged subscription to the new model, and drops it when set
				// to null.
				if (this.programModel != value)
				{
					if (this.programModel != null)
					{
						this.programModel.ChangeService.BreakpointChanged -= ChangeService_BreakpointsChanged;
					}
					this.programModel = value;
					if (this.programModel != null)
					{
						this.programModel.ChangeService.BreakpointChanged += ChangeService_BreakpointsChanged;
					}
				}
			}
		}

		private void ChangeService_BreakpointsChanged(object sender, BreakPointEventArgs e)
		{
			// Ignores breakpoint changes outside the macrofilter currently shown on the canvas.
			if (!e.Element.IsEmpty && e.Element.ParentMacrofilter == this.Canvas.View?.ViewSource.Macrofilter)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Canvas displaying the program view
		/// </summary>
		public IProgramCanvas Canvas { get; }
		#endregion

		#region Property Changes

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			var oldMode = e.Graphics.SmoothingMode;
			// High-quality smoothing is for the circles drawn below; the previous mode is restored
			// afterwards because the Graphics object is shared with other painting.
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

			foreach (var marker in this.markers)
			{
				var markerAppearance = marker.DefaultAppearance;
				// While the mouse is over the margin, every marker without a breakpoint is shown
				// as a faint preview, so all points where a breakpoint can be set become visible.
				if ((markerAppearance == BreakpointMarkerAppearance.None) && this.IsMouseOverControl)
				{
					markerAppearance = BreakpointMarkerAppearance.Preview;
				}

				marker.Paint(markerAppearance, Width, Canvas.Frame.Y, e);
			}

			e.Graphics.SmoothingMode = oldMode;
		}

		#endregion

		#region Events

		/// <summary>
		/// Gets marker from location
		/// </summary>
		private BreakpointMarker GetMarker(Point location)
		{
			// Converts to canvas coordinates. Each marker owns a band of half the margin width on
			// either side. For example, with width 15, halfWidth is 7, and a marker at 100 is hit
			// for 93 < y ≤ 107. Markers with no position compare false and are never hit.
			location.Y += Canvas.Frame.Y;
			var halfWidth = Width / 2;

			return this.markers.Where(marker => marker.Position - halfWidth < location.Y && location.Y <= marker.Position + halfWidth).FirstOrDefault();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			this.HoveredMarker = GetMarker(e.Location);

			IsMouseOverControl = true;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.HoveredMarker = BreakpointMarker.Empty;
			IsMouseOverControl = false;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			var marker = HoveredMarker;
			if (marker.IsEmpty && marker.CanDisplay)
			{
				var mouseLocation = e.Location;
				mouseLocation.Y += Canvas.Frame.Top;

				marker = this.markers.OrderBy(s => Math.Abs(s.Position.Value - mouseLocation.Y)).FirstOrDefault();
			}

			// Toggling goes through the view controller's program modifier; the margin itself
			// repaints only when the resulting BreakpointChanged event arrives.
			if (!marker.IsEmpty)
			{
				Canvas.View.ViewController.ProgramModifier.ToggleBreakpoint(marker);
			}
		}

		#endregion
	}

	/// <summary>
	/// Identifies a breakpoint point by element and before- or after-execution location; the
	/// optional position only places it on screen.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{Element.Object}, {Location}")]
	public struct BreakpointMarker : IEquatable<BreakpointMarker>
	{
		/// <summary>
		/// The public constructor creates a marker with no position, so CanDisplay is false and
		/// Paint draws nothing.
		/// </summary>
		public BreakpointMarker(ModelElementHost element, ExecutionBreakPointLocation location) : this(element, location, -1)
		{
			this.position = null;
		}

		private BreakpointMarker(ModelElementHost element, ExecutionBreakPointLocation location, int position)
		{
			this.element = element;
			this.location = location;
			this.position = position;
		}

		public static BreakpointMarker FromElement(ModelElementHost element, ExecutionBreakPointLocation location)
		{
			return FromElement(element, location, -1);
		}

		public static BreakpointMarker FromElement(ModelElementHost element, ExecutionBreakPointLocation location, int position)
		{
			// if clean output set ignore
			if (element.Type == ProgramElementType.MacrofilterOutputs)
			{
				// Event handler macrofilters get no outputs marker. A before-outputs marker is
				// also left out when the macrofilter has registers but its finalization section
				// has no instances.
				if (element.ParentMacrofilter.UseType == MacroUseType.EventHandler)
				{
					return BreakpointMarker.Empty;
				}
				else if (location == ExecutionBreakPointLocation.BeforeStepExecution && element.ParentMacrofilter.Registers.Count > 0 && element.ParentMacrofilterVariant.SectionFinalization.Instances.Count == 0)
				{
					return BreakpointMarker.Empty;
				}
			}
			else if (element.Type == ProgramElementType.FilterInstance)
			{
				// hide break marker if is computed by the last visible step 
				if (location == ExecutionBreakPointLocation.AfterStepExecution && element.ParentMacrofilter.UseType != MacroUseType.EventHandler && element.ParentMacrofilterSection.HasParentVariant)
				{
					// Only visible sections count when choosing the last section of the variant.
					var lastSection = element.ParentMacrofilterSection.ParentVariant.AvailableSections.Where(s => s.Visible).Last();
					var currentSection = element.ParentMacrofilterSection;
					if (lastSection == currentSection)
					{
						return BreakpointMarker.Empty;
					}
				}
			}

			return new BreakpointMarker(element, location, position);
		}

		public static BreakpointMarker FromInsertionSlot(FilterInsertionSlot insertionSlot)
		{
			var marker = BreakpointMarker.Empty;

			if (!insertionSlot.IsEmpty)
			{
				// Tried in order. First, a before-marker for the instance at the slot index. If
				// that is empty, a before-outputs marker when the section is the last visible one.
				// If still empty and the slot is past the last instance, an after-marker for the
				// previous instance. All of them use the slot's gap position.
				if (insertionSlot.Section.Instances.ElementAtOrDefault(insertionSlot.Index) is var filterInstance && filterInstance != null)
				{
					marker = BreakpointMarker.FromElement(ModelElementHostProvider.ToElementHost(filterInstance, null), ExecutionBreakPointLocation.BeforeStepExecution, insertionSlot.GapPosition);
				}

				if (marker.IsEmpty && insertionSlot.Section.HasParentVariant && insertionSlot.Section == insertionSlot.Section.ParentVariant.AvailableSections.Where(s => s.Visible).LastOrDefault())
				{
					marker = BreakpointMarker.FromElement(ModelElementHost.CreateMacrofilterOutputs(insertionSlot.Section.ParentVariant, null), ExecutionBreakPointLocation.BeforeStepExecution, insertionSlot.GapPosition);
				}

				if (marker.IsEmpty && insertionSlot.Section.Instances.Count > 0 && insertionSlot.Index == insertionSlot.Section.Instances.Count)
				{
					if (insertionSlot.Section.Instances.ElementAtOrDefault(insertionSlot.Index - 1) is var previousInstance && previousInstance != null)
					{
						marker = BreakpointMarker.FromElement(ModelElementHostProvider.ToElementHost(previousInstance, null), ExecutionBreakPointLocation.AfterStepExecution, insertionSlot.GapPosition);
					}
				}
			}

			return marker;
		}

		public BreakpointMarkerAppearance DefaultAppearance
		{
			get
			{
				if (IsEmpty)
				{
					return BreakpointMarkerAppearance.None;
				}

				switch (Element.Type)
				{
					// Active when the breakpoint flags stored on the instance or on the variant
					// outputs include this marker's location.
					case ProgramElementType.FilterInstance when Element.FilterInstance.ExecutionBreakPointLocation.HasFlag(Location):
					case ProgramElementType.MacrofilterOutputs when Element.ParentMacrofilterVariant.OutputsExecutionBreakpointLocation.HasFlag(Location):
						return BreakpointMarkerAppearance.Active;
					default:
						return BreakpointMarkerAppearance.None;
				}
			}
		}

		public void Paint(BreakpointMarkerAppearance appearance, int marginWidth, int scrollOffset, PaintEventArgs args)
		{
			if (IsEmpty || !CanDisplay)
			{
				return;
			}

			// Draws a circle centred near the marker's position after subtracting the scroll
			// offset. With width 15, position 100 and offset 40, the rectangle is at (2, 54) and
			// is 11×11, so its centre is about 60.
			var marker = new Rectangle(2, this.position.Value - ((marginWidth - 2) / 2) - scrollOffset, marginWidth - 4, marginWidth - 4);

			switch (appearance)
			{
				case BreakpointMarkerAppearance.Active:
					args.Graphics.FillEllipse(Brushes.Maroon, marker);
					break;
				case BreakpointMarkerAppearance.Preview:
					using (var brush = new SolidBrush(Color.FromArgb(45, Color.Maroon)))
					{
						args.Graphics.FillEllipse(brush, marker);
					}
					break;
				case BreakpointMarkerAppearance.DiagnosticView:
					args.Graphics.DrawEllipse(Pens.White, marker);
					break;
			}
		}

		public ModelElementHost Element { get { return this.element; } }

		public ExecutionBreakPointLocation Location { get { return this.location; } }

		public int? Position { get { return this.position; } }

		public bool CanDisplay { get { return this.position.HasValue; } }

		public bool IsEmpty { get { return this.element.IsEmpty; } }

		public static BreakpointMarker Empty { get; } = new BreakpointMarker();

		public bool Equals(BreakpointMarker other)
		{
			return this.Element.Equals(other.Element) && this.Location == other.Location;
		}

		public override bool Equals(object obj)
		{
			if (obj is BreakpointMarker other)
			{
				return Equals(other);
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Location is left out of the hash, which still agrees with Equals because equal
			// markers share an element.
			return 1951047055 + this.element.GetHashCode();
		}
		public override string ToString()
		{
			return nameof(BreakpointMarker);
		}

		private readonly ModelElementHost element;
		private readonly ExecutionBreakPointLocation location;
		/// <summary>
		/// Null means the marker has no place in the margin; FromElement stores -1 when called
		/// without a position.
		/// </summary>
		private readonly int? position;
	}
}
