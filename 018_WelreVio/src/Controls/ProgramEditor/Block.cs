/*
 * Abstract base for one block drawn on a program editor canvas: it gathers a body, an optional
 * label, a type icon, an optional comment editor, the port connectors and a show/hide-ports link
 * into one component sequence, places them through an injected layout manager and paints them with
 * selection, border, decorator and highlight layers. Execution results are fetched through the
 * abstract GetExecutionResults, either at once by InvalidateExecutionResults when the block is in
 * the visible frame, or later by Paint when a refresh was deferred. Hotness, selection and the
 * canvas quick-command setting together decide which hideable hot elements are shown. Hit tests,
 * snapping, tooltips and accessibility children are all answered from the same component and
 * decorator sets. The outer rectangle behind bounds, size, location and selection is filled by
 * Align or by the Size and Location setters.
 */
using WelreVio.Controls.ProgramEditor.Accessibility;
using ZENLEVIO.Common;
using static ZENLEVIO.Common.Translator;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Controls.Drawing;
using WelreVio.Program;
using WelreVio.Program.Linq;

namespace WelreVio.Controls.ProgramEditor
{
	/// <summary>
	/// Represents a single block on a macrofilter program editor.
	/// </summary>
	internal abstract class Block : ISelectableProgramElement, IProgramViewElement, IDisposable, IHighlightable, ISnapable, IHotElement, IBlock, IAccessibleHost, IExecutionResultsPresenter, IHotElementContainer, IProgramElementsContainer, IToolTipProviderHost
	{
        /// <summary>
        /// Backing value for PortsWidth; the setter also pushes it to every connector, and Align
        /// passes it to the layout context.
        /// </summary>
        private int portsWidth;
        private bool selected;
        /// <summary>
        /// Built lazily on the first Decorators read from GetDecorators and kept from then on;
        /// nothing here rebuilds it.
        /// </summary>
        private List<IDecorator<IBlock>> decorators;
	    protected InstanceExecutionResult lastExecutionResult;
        /// <summary>
        /// Block bounds with their origin at the position given to Align; used for frame culling,
        /// snapping, selection bounds, hot bounds and invalidation.
        /// </summary>
        private Rectangle outerRect;

	    internal static readonly int NonEllipsedMaximumWidth = HighDPIHelper.Rescale(400);

		public static int MinimumWidth { get; } = HighDPIHelper.Rescale(250);
		public static readonly Padding IconMargin = HighDPIHelper.Rescale(new Padding(5));

        #region abstract & virtual

		public abstract IEnumerable<Port> Ports { get; }
		public abstract IEnumerable<BlockPortConnector> Connectors { get; }

		protected abstract IBlockLabel CreateBlockLabel();

		protected virtual bool HasBorder => true;

		protected abstract bool IsBlockDisactivatedByNonDiagnosticExecution { get; }
		protected abstract bool IsBlockManuallyDisabled { get; }
		protected abstract bool IsBlockDisabledHereditary { get; }
		protected abstract bool IsBlockMarkedAsDiagnostic { get; }

		public abstract InstanceExecutionResult GetExecutionResults();

        #endregion

		/// <summary>
		/// Starts true so the first Paint fetches results; set again when
		/// InvalidateExecutionResults finds the block outside the frame, and cleared by Paint and
		/// ClearExecutionResults.
		/// </summary>
		private bool resultsUpdateNeeded = true;

        /// <summary>
		/// The program editor control that contains this block.
		/// </summary>
		public IProgramView View { get; private set; }

        /// <summary>
        /// Gets program canvas on which this block is drawn.
        /// </summary>
        public IProgramCanvas Canvas => View.Canvas;
		
		/// <summary>
		/// A synchronizer of array elements.
		/// </summary>
		protected ArraySyncVisualizationManager ArraySyncVisualizationManager { get; }

        /// <summary>
        /// Creates the program block.
        /// </summary>
        /// <param name="view">A program editor associated to this block.</param>
        /// <param name="layoutManager">Layout manager</param>
        /// <param name="arraySyncVisualizationManager">Array synchronizer.</param>
		public Block(IProgramView view, IBlockLayoutManager layoutManager, ArraySyncVisualizationManager arraySyncVisualizationManager)
		{
			View = view;
			ArraySyncVisualizationManager = arraySyncVisualizationManager;
		    // The block itself is passed as the icon's second argument only when the canvas uses
		    // the Minimal view type; otherwise null is passed.
		    Icon = new BlockTypeIcon(this, view.Canvas.Settings.EditorViewType == EditorViewType.Minimal ? this : null);
		    // Body is created here and is always the first item yielded by Components.
		    Body = new BlockBody(this);
            LayoutManager = layoutManager;
		}

		#region Comment & Ports handling

		protected virtual Padding CommentPadding
			=> new Padding(HighDPIHelper.Rescale(4));

	    public IBlockLayoutManager LayoutManager { get; }


	    protected virtual IEnumerable<IBlockComponent> BoundableComponents => Components;

        /// <summary>
        /// Only the components that also implement IProgramViewElement are exposed as container
        /// elements.
        /// </summary>
        IEnumerable<IProgramViewElement> IProgramElementsContainer.Elements => Components.OfType<IProgramViewElement>();

	    public Region ParentRegion { get; set; }

        /// <summary>
        /// Gets the margin of the block.
        /// </summary>
        public Padding Margin { get; protected set; }

        #region Port & Comment hide/show stuff

        /// <summary>
        /// Ignores the incoming location and places the menu centred just under the button: a
        /// button with Left 100, Width 40 and Bottom 50 opens it at (120, 52). The Closing handler
        /// keeps the menu open after an item click so several ports can be toggled, and the Closed
        /// handler detaches both handlers again.
        /// </summary>
        private void HiddenPortActivator(Point? dropDownLocation, IViewController controller)
		{
			var menu = controller.ContextMenuBuilder.GetHideablePortMenuItemTree(Ports);
			dropDownLocation = new Point(HiddenPortsButton.Bounds.Left + HiddenPortsButton.Bounds.Width / 2, HiddenPortsButton.Bounds.Bottom + 2);
			var contextMenu = controller.ShowToolStrip(menu, dropDownLocation.Value, center: true);
			if (contextMenu != null)
			{
				contextMenu.Closed += ToolStrip_Closed;
				contextMenu.Closing += ToolStrip_Closing;
			}
		}

		/// <summary>
		/// Keeps a drop-down open after an item click and invalidates it so the toggled item state
		/// is repainted; it relies on the sender being a ToolStripDropDownMenu.
		/// </summary>
		private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
			{
				e.Cancel = true;
				((ToolStripDropDownMenu)sender).Invalidate();
			}
		}

		private void ToolStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Relies on the sender being a ContextMenuStrip; detaches both handlers, empties the
		/// items, clears the block's own hot flag and repaints the whole view.
		/// </summary>
		private void ToolStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			(sender as System.Windows.Forms.ContextMenuStrip).Closing -= this.ToolStrip_Closing;
			(sender as System.Windows.Forms.ContextMenuStrip).Closed -= this.ToolStrip_Closed;
			(sender as System.Windows.Forms.ContextMenuStrip).Items.Clear();
			((IHotElement)this).IsHot = false;
			View.Invalidate();
		}

        /// <summary>
        /// Returns null when the port is not applicable, when a non-null variant is not applicable,
        /// or when no manager exists; failures are logged at Error level and also give null, so
        /// callers must handle null.
        /// </summary>
        protected ArraySyncGroupVisualization GetArraySyncVisualization(Port port, MacrofilterVariant variant, MacrofilterInstance macrofilterInstance)
        {
	        // Because && binds tighter than ||, a null variant passes the variant test and only a
	        // non-null variant is checked.
	        if (!port.IsArraySyncApplicable() || variant != null && !variant.IsArraySyncApplicable() || ArraySyncVisualizationManager == null)
			{
		        return null;
	        }

	        try
	        {
		        return ArraySyncVisualizationManager.GetVisualizationForPort(port, variant, macrofilterInstance);
	        }
	        catch (Exception ex)
	        {
		        Log.Instance.WriteMessage(TallaRo.LogLevel.Error, $"{Tr("Error during analyzing array synchronization.")} {ex.Message}");
		        return null;
	        }
        }

		#endregion

		/// <summary>
		/// Gets the background color of the block.
		/// </summary>
		public virtual Color BackgroundColor
		{
			// An instance block that did not execute gets the inactive colour (a separate one in
			// read-only views); a non-instance block gets the ghost colour; when execution results
			// are ignored every block gets the normal colour.
			get
			{
				if (IsInstanceBlock)
				{
					if (!Canvas.Settings.IgnoreBlockExecutionResults && !LastExecutionResults.Executed)
					{
						if (View?.Readonly == true)
						{
							return EditorColors.InactiveReadonlyBlockBackground;
						}
						else
						{
							return EditorColors.InactiveBlockBackground;
						}
					}
				}
				else if (!IsInstanceBlock && !Canvas.Settings.IgnoreBlockExecutionResults)
				{
					return EditorColors.GhostBlockBackground;
				}
				return EditorColors.BlockBackground;
			}
		}

        /// <summary>
        /// Creates the link only when the block has ports and its visualizer is not a
        /// DataSourceVisualizer; its starting visibility follows the quick-command setting, and
        /// CanHide lets UpdateHotElementsVisibility toggle it later.
        /// </summary>
        protected void TryAddPortHider()
	    {
	        if (Ports.Any() && !(PortVisualizer is DataSourceVisualizer))
	        {
	            HiddenPortsButton = new HotLink(Translator.Tr("Show/Hide Ports"), HiddenPortActivator)
	            {
	                CanHide = true,
	                Visible = DefaultQuickCommandElementVisibility,
	                BackgroundColor = EditorColors.InactiveBlockBackground
	            };
	        }
	    }

        #endregion

        #region Highlights

        /// <summary>
        /// Every connector mirrors the block's highlight so ports light up together with the block.
        /// </summary>
        private void OnHighlightChanged()
		{
			foreach (var connector in Connectors)
			{
				connector.Highlight = Highlight;
			}
		}

		/// <summary>
		/// Computes width of the icon part of a block.
		/// </summary>
		internal virtual int GetIconSectionWidth()
		{
			// The icon column is 1.25 times the icon width, rounded: a 32-pixel icon gives 40.
			int iconWidth = (int)Math.Round(Canvas.IconProvider.BlockIconSize.Width * 1.25f);
			// DefaultIfEmpty yields 0 when the block has no HotLink, so Max does not throw on an
			// empty sequence.
			int buttonWidth = Components.OfType<HotLink>().Select(link => link.GetPreferredSize().Width).DefaultIfEmpty().Max();
			// With a port font 15 pixels high, a 40-pixel icon and a 60-pixel button the section
			// is 2*15 + 60 = 90.
			return 2 * EditorFonts.BlockPort.Height + Math.Max(iconWidth, buttonWidth);
		}

		#endregion

		#region IHotElement implementation

		Cursor IHotElement.Cursor => Cursors.Default;


		public Cursor GetCursor(Point location, MouseButtons buttons)
			=> GetHotElement(location)?.Cursor ?? Cursors.Default;

		#endregion

		/// <summary>
		/// Aligns visual components of a block.
		/// </summary>
		public virtual void Align(Point position, int width)
		{
			// Width is forced to be odd (250 becomes 249, 251 stays), while the layout context
			// below still receives the unadjusted width.
			Width = width % 2 == 0 ? width - 1 : width;
			LayoutManager.AlignComponents(
				new Point(position.X + HighDPIHelper.Rescale(4), position.Y + HighDPIHelper.Rescale(2)),
				new BlockCollectionContext(width, PortsWidth, View.Canvas.Settings.ProgramEditorScale), Components);

			// Only components with a non-empty rectangle take part; the union keeps its size but
			// is moved back to the position, and the width and height grow by the 4 and 2 pixel
			// component offset plus the margin.
			outerRect = TallaRo.Geometry.GetBoundingRectangle(
				BoundableComponents.Where(component => !component.Bounds.IsEmpty && !component.Bounds.Size.IsEmpty)
				.Select(component => component.Bounds));

			outerRect.Location = position;
			// At 100% scale, components spanning 240 by 60 give an outer rectangle of 249 by 65 at
			// the given position.
			outerRect.Width += HighDPIHelper.Rescale(4 + 5 /*margin*/);
			outerRect.Height += HighDPIHelper.Rescale(2 + 3 /*margin*/);
		}

		#region ISnapable implementation
		/// <summary>
		/// True only in a ring of width twice the snap size around the block, never inside it: with
		/// snap size 5 and bounds (0,0,100,50), point (105,20) snaps and (50,20) does not.
		/// </summary>
		bool ISnapable.SnapsPoint(Point point)
		{
			var rect = outerRect;
			rect.Inflate((int)Canvas.Settings.SnapSize * 2, (int)Canvas.Settings.SnapSize * 2);
			return rect.Contains(point) && !outerRect.Contains(point);
		}

		/// <summary>
		/// A selected block is hit anywhere in its selection bounds; otherwise only the body or one
		/// of its hot elements counts.
		/// </summary>
		public virtual bool ContainsPoint(Point point)
			=> Selected
			? GetSelectionBounds().Any(b => b.Contains(point))
			: ActiveRect.Contains(point) || HotElements.Where(e => e.ContainsPoint(point)).Any();

		#endregion

		#region IBlock implementation
		/// <summary>
		/// Gets a tool-tip provider providing tool-tip for this element.
		/// </summary>
		public IEnumerable<IToolTipProvider> ToolTipProviders
			=> Decorators.OfType<IToolTipProvider>().Concat(Components.OfType<IToolTipProvider>()).Concat(Components.OfType<IToolTipProviderHost>()
				.SelectMany(host => host.ToolTipProviders));

	    /// <summary>
	    /// Counts the blocks before this one; when the block is absent the count reaches the block
	    /// count and -1 is returned.
	    /// </summary>
	    public int FindBlockIndex()
	    {
	        int index = View.Blocks.TakeWhile(b => b != this).Count();
	        if (index >= View.BlockCount)
	        {
	            index = -1;
	        }
	        return index;
	    }

        /// <summary>
        /// Priority: a connector under the point, then (with snap) a connector whose snap ring
        /// holds it, then the block itself for its body or (with snap) its own snap ring; null
        /// otherwise.
        /// </summary>
        public virtual IProgramViewElement GetElementInLocation(Point location, bool snap)
		{
			IPortConnector connector = Connectors.FirstOrDefault(c => c.ContainsPoint(location));
			if (snap && connector == null)
			{
				connector = Connectors.OfType<ISnapable>()
					.Where(s => s.SnapsPoint(location))
					.Cast<IPortConnector>().FirstOrDefault();
			}
			if (connector != null)
			{
				return connector;
			}
			if (Body.Bounds.Contains(location) || (snap && ((ISnapable)this).SnapsPoint(location)))
			{
				return this;
			}
			return null;
		}

		#endregion

		protected virtual bool IsDisabledByErrorHandler => false;

		/// <summary>
		/// Gets or sets the highlight description that is used for highlighting the block.
		/// </summary>
		public HighlightDescription Highlight
		{
			get { return highlight; }
			set
			{
				if (highlight != value)
				{
					highlight = value;
					OnHighlightChanged();
				}
			}
		}

	    /// <summary>
	    /// Returns a new brush that the caller must dispose, or null for highlight types not listed
	    /// here; found items are half-transparent teal, virtual ports half-transparent blue,
	    /// accessible ports a fainter blue.
	    /// </summary>
	    protected SolidBrush CreateHighlightBrush()
	    {
	        SolidBrush highlightBackgroundBrush = null;
	        switch (Highlight.HighlightType)
	        {
	            case HighlightType.Found:
	            case HighlightType.FoundNonReplaceable:
	                highlightBackgroundBrush = new SolidBrush(Color.FromArgb(128, 38, 159, 155));
	                break;
	            case HighlightType.VirtualPort:
	                highlightBackgroundBrush = new SolidBrush(Color.FromArgb(128, Color.DodgerBlue));
	                break;
	            case HighlightType.AccessiblePort:
	                highlightBackgroundBrush = new SolidBrush(Color.FromArgb(64, Color.DodgerBlue));
	                break;
	        }
	        return highlightBackgroundBrush;
	    }

        /// <summary>
        /// The body is grown by one pixel each way so the fill reaches the right and bottom edges
        /// that DrawRectangle covers.
        /// </summary>
        protected virtual void PaintHighlight(PaintEventArgs e)
        {
            using (SolidBrush highlightBackgroundBrush = CreateHighlightBrush())
            {
                if (highlightBackgroundBrush != null)
                {
                    var body = Body.Bounds;
                    body.Width++;
                    body.Height++;
                    e.Graphics.FillRectangle(highlightBackgroundBrush, body);
                }
            }
        }

		#region IProgramViewElement implementation

		/// <summary>
		/// Layers from bottom to top: selection or accessible-port underlay, components in
		/// Components order, border, decorators, connector decorators, then any other highlight on
		/// top.
		/// </summary>
		public virtual void Paint(PaintEventArgs e)
		{
			// prevent painting of block outside of view area
			// it occurs during previewing tooltip.
			if (View.Canvas.Frame.Top > outerRect.Bottom || View.Canvas.Frame.Bottom < outerRect.Top)
			{
				return;
			}
			
			// Deferred results are fetched here, so a block scrolled into view picks up the state
			// it missed while outside the frame.
			if (resultsUpdateNeeded)
			{
				resultsUpdateNeeded = false;
				LastExecutionResults = GetExecutionResults();
			}
			// An accessible-port highlight is painted as the selection underlay and replaces the
			// erroneous or selected underlay.
			if (!Highlight.IsEmpty && Highlight.HighlightType == HighlightType.AccessiblePort)
			{
				using (var brush = CreateHighlightBrush())
				{
					if (brush != null)
					{
					    View.PaintSelection(e, this, brush);
					}
				}
			}
			else if (Erroneous || Selected)
			{
				Brush selectionBrush;
				// An insert block always uses turquoise, even when erroneous or unfocused.
				if (this is InsertBlock)
				{
					selectionBrush = Brushes.DarkTurquoise;
				}
				else if (Erroneous)
				{
					selectionBrush = EditorBrushes.ErroneousBlockSelection;
				}
				else if (View.ViewController.ProgramCanvas.GetControl().ContainsFocus)
				{
					selectionBrush = EditorBrushes.BlockSelection;
				}
				else
				{
					selectionBrush = EditorBrushes.BlockSelectionUnfocused;
				}
				View.PaintSelection(e, this, selectionBrush);
			}

			foreach (var component in Components)
			{
				component.Paint(e);
			}
			
			// When the comment editor shows its own border, the block border is widened to enclose
			// it too.
			var borderRectangle = Body.Bounds;
			if (CommentEditor != null)
			{
				// Comment editor border is already drawn by himself
				if (!CommentEditor.Bounds.IsEmpty && CommentEditor.Border)
				{
					borderRectangle = Rectangle.Union(borderRectangle, CommentEditor.Bounds);
					// if a block is executed, painting shadow line between body and comment editor
					if (LastExecutionResults.Executed)
					{
						e.Graphics.DrawLine(EditorPens.BlockLines, Body.Bounds.Left, Body.Bounds.Top, Body.Bounds.Right, Body.Bounds.Top);
					}
				}
			}
			if (HasBorder)
			{
				e.Graphics.DrawRectangle(EditorPens.BlockLines, borderRectangle);
			}

			// In an editable view the edited-block pen is drawn over the plain border; a null View
			// skips this.
			if (HasBorder && View?.Readonly == false) // superfluous usage of blue frame (see PDMR-1747)
			{
				e.Graphics.DrawRectangle(EditorPens.EditedBlockBorder, borderRectangle);
			}
			foreach (var decorator in Decorators)
			{
				decorator.Draw(e);
			}
			foreach (var decorator in Connectors.OfType<BlockPortConnector>().SelectMany(c => c.Decorators))
			{
				decorator.Draw(e);
			}

			// Executed blocks in read-only views, and every block when results are ignored, get a
			// gray border over the earlier ones.
			if (HasBorder && ((LastExecutionResults.Executed && View?.Readonly == true) || Canvas.Settings.IgnoreBlockExecutionResults))
			{
				e.Graphics.DrawRectangle(Pens.Gray, borderRectangle);
			}
			// Other highlight types are painted last so they overlay components and decorators.
			if (!Highlight.IsEmpty && Highlight.HighlightType != HighlightType.AccessiblePort)
			{
				PaintHighlight(e);
			}
		}

		#endregion

		#region IDisposable implementation
		protected virtual void Disposing()
		{
		}

		/// <summary>
		/// The Disposing hook runs only on an explicit Dispose, never from the finalizer.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				Disposing();
			}
		}

		public void Dispose()
		{
			// Dispose of unmanaged resources.
			Dispose(true);
			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Passes false so the subclass Disposing hook is not run during finalization.
		/// </summary>
		~Block()
		{
			// Do not re-create Dispose clean-up code here.
			Dispose(false);
		}
		#endregion

		#region IHotElement implementation
		void IHotElement.Paint(PaintEventArgs args)
		{
		}

		Rectangle IHotElement.Bounds => BoundingRect;

		/// <summary>
		/// Always reports visible and ignores assignments, so the block as a hot element cannot be
		/// hidden.
		/// </summary>
		bool IHotElement.Visible
		{
			get { return true; }
			set { }
		}

		bool IHotElement.CanHide
		{
			get { return false; }
			set { }
		}

		bool IHotElement.IsHot
		{
			// Reads as hot while its own flag is set or any contained hot element is hot, so
			// setting false can still read true; the setter changes only the own flag and
			// refreshes visibility when it changes.
			get { return isHot || (this as IHotElementContainer).HotElements.Any(he => he.IsHot); }
			set
			{
				if (isHot != value)
				{
					isHot = value;
					OnIsHotChanged();
				}
			}
		}

	    int IHotElement.ZIndex
	    {
	        get { return 0; }
	        set { }
	    }

	    string IHotElement.Text => Name;

		#endregion

		#region IHotElementContainer implementation

		/// <summary>
		/// Gets the hot element in the given location with the lowest z-index.
		/// </summary>
		public IHotElement GetHotElement(Point location)
			=> HotElements.Where(he => he.ContainsPoint(location)).OrderBy(he => he.ZIndex).FirstOrDefault();

		/// <summary>
		/// Gets all hot elements of the block's components and decorators.
		/// </summary>
		public virtual IEnumerable<IHotElement> HotElements
		{
			// Yields component hot elements, then decorator hot elements, then the hot elements of
			// component containers, one level deep; evaluated lazily on each enumeration.
			get
			{
				foreach (var hotElement in Components.OfType<IHotElement>())
					yield return hotElement;

				foreach (var hotElement in Decorators.OfType<IHotElement>())
					yield return hotElement;

				foreach (var hotElement in Components.OfType<IHotElementContainer>().SelectMany(container => container.HotElements))
					yield return hotElement;
			}
		}

		#endregion

		#region Binding visibility of quick commands with selection & hotness states

		/// <summary>
		/// Used for starting visibility; a null Canvas, ShowOnHover and Hide all give false, and
		/// ShowOnSelection follows the current selection.
		/// </summary>
		protected bool DefaultQuickCommandElementVisibility
		{
			get
			{
				switch (Canvas?.Settings.QuickCommandAccess)
				{
					case QuickCommandAccess.ShowAlways:
						return true;
					case QuickCommandAccess.ShowOnSelection:
						return Selected;
				}
				return false;
			}
		}

		/// <summary>
		/// Only hideable elements whose visibility differs are changed; if any changed, a label
		/// with hideable elements is laid out again and the block area is invalidated. Hide and
		/// unlisted settings make visibility false.
		/// </summary>
		private void UpdateHotElementsVisibility()
		{
			bool visibility = false;
			var update = false;
			switch (Canvas.Settings.QuickCommandAccess)
			{
				case QuickCommandAccess.ShowAlways:
					visibility = true;
					break;
				case QuickCommandAccess.ShowOnHover:
					visibility = ((IHotElement)this).IsHot;
					break;
				case QuickCommandAccess.ShowOnSelection:
					visibility = Selected;
					break;
			}
			foreach (var hotElement in HotElements.Where(he => he.CanHide && he.Visible != visibility))
			{
				hotElement.Visible = visibility;
				update = true;
			}
			if (update)
			{
				var blockLabel = Label as BlockLabel;
				if (blockLabel != null && blockLabel.HotElements.Any(element => element.CanHide))
				{
					blockLabel.Layout();
				}
			}
			if (update)
			{
				View?.Invalidate(outerRect);
			}
		}

		private void OnIsHotChanged()
			=> UpdateHotElementsVisibility();

		private void OnSelectedChanged()
			=> UpdateHotElementsVisibility();


		#endregion

		public int Width { get; protected set; }

		/// <summary>
		/// Gets or sets a value indicating whether the block is erroneous.
		/// </summary>
		public bool Erroneous { get; set; }

		/// <summary>
		/// Gets the name of the block shown by its label.
		/// </summary>
		public virtual string Name => Label.Name;

        #region Components
        /// <summary>
		/// Gets the canvas body.
		/// </summary>
		protected BlockBody Body { get; set; }

        /// <summary>
        /// Order matters: painting follows it, so later components draw over earlier ones. The
        /// comment editor appears only when comments are shown and it has text or is active; the
        /// hide link is left out when quick commands are hidden.
        /// </summary>
        public virtual IEnumerable<IBlockComponent> Components
        {
            get
            {
                yield return Body;

                if (Label != null)
                    yield return Label;

                yield return Icon;

                if (CommentEditor != null && (!string.IsNullOrEmpty(CommentEditor.Comment) || CommentEditor.Active) && Canvas.Settings.ShowComments)
	                yield return CommentEditor;

	            foreach (var connector in Connectors) yield return connector;

	            if (HiddenPortsButton != null && Canvas.Settings.QuickCommandAccess != QuickCommandAccess.Hide)
	                yield return HiddenPortsButton;
			}
		}

        /// <summary>
		/// Gets or sets the label area of the block.
		/// </summary>
		public IBlockLabel Label
		{
			// Changing the label refreshes hot-element visibility so its hideable elements match
			// the current state.
			get
			{
				return label;
			}
			protected set
			{
				if (label != value)
				{
					label = value;
					UpdateHotElementsVisibility();
				}
			}
		}

        /// <summary>
        /// Icon, like edit button or type icon.
        /// </summary>
        public BlockTypeIcon Icon { get; }

        /// <summary>
        /// Gets a button displaying and allowing hiding the block's hidden ports.
        /// </summary>
        public HotLink HiddenPortsButton { get; private set; }

        /// <summary>
        /// Gets or sets a block's comment editor component.
        /// </summary>
        public InlineCommentEditor CommentEditor { get; protected set; }
        #endregion

		#region Execution result
		/// <summary>
		/// Gets the last calculated execution result for the block.
		/// </summary>
		public InstanceExecutionResult LastExecutionResults
		{
			// On change the field is stored before BackgroundColor is read, because that colour
			// depends on the new result; hot links are recoloured except in the Minimal view, then
			// OnLastExecutionResultsChanged runs.
			get
			{
				return lastExecutionResult;
			}
			private set
			{
				if (lastExecutionResult != value)
				{
					lastExecutionResult = value;
					if (Canvas.Settings.EditorViewType != EditorViewType.Minimal)
					{
					    Color blockColor = BackgroundColor;
						foreach (var link in Components.OfType<HotLink>())
						{
							link.BackgroundColor = blockColor;
						}
					}
					OnLastExecutionResultsChanged();
				}
			}
		}

		protected virtual void OnLastExecutionResultsChanged()
		{
			Label.UpdateExecutionResults(LastExecutionResults);
		}

		/// <summary>
		/// Returns true only when the block is in the frame and the fetched result differs by
		/// Equals; outside the frame the fetch is deferred to the next Paint and false is returned.
		/// </summary>
		public bool InvalidateExecutionResults()
		{
		    if (Canvas.Frame.IntersectsWith(BoundingRect))
		    {
		        var result = GetExecutionResults();
		        if (result.Equals(LastExecutionResults))
		        {
		            return false;
		        }
		        LastExecutionResults = result;
		        return true;
		    }
		    resultsUpdateNeeded = true;
		    return false;
		}

	    /// <summary>
	    /// Clears the pending flag first so the next Paint does not fetch fresh results over the
	    /// empty ones.
	    /// </summary>
	    public void ClearExecutionResults()
	    {
	        resultsUpdateNeeded = false;
	        LastExecutionResults = InstanceExecutionResult.Empty;
	    }
		#endregion

		#region IAccessibleHost

        AccessibleObject IAccessibleHost.AccessibleObject { get; set; }

		AccessibleObject IAccessibleHost.CreateAccessibleObject()
		{
			return CreateAccessibleObject();
		}

		public virtual AccessibleObject CreateAccessibleObject()
		{
			return new BlockAccessibleObject(this, View.ViewController.ProgramCanvas.GetControl());
		}

		/// <summary>
		/// Children come in order: port connectors, hidden ports, hot elements (using their own
		/// accessible object where they host one), block decorators, then connector decorators.
		/// </summary>
		List<AccessibleObject> IAccessibleHost.GetChildren()
		{
			var result = new List<AccessibleObject>();
			var parentControl = View.ViewController.ProgramCanvas.GetControl();
			foreach (var connector in Components.OfType<BlockPortConnector>())
			{
				var inputConnector = connector as BlockInputConnector;
				if (inputConnector != null)
				{
					result.Add(new BlockInputAccessibleObject(inputConnector, parentControl));
				}
				var outputConnector = connector as BlockOutputConnector;
				if (outputConnector != null)
				{
					result.Add(new BlockOutputAccessibleObject(outputConnector, parentControl));
				}
			}
			foreach (var port in Ports.OfType<IHideablePort>().Where(p => p.IsHidden))
			{
				result.Add(new HiddenPortAccessibleObject(port as Port, this));
			}
			var hotElementContainer = this as IHotElementContainer;
			if (hotElementContainer != null)
			{
				foreach (var hotElement in hotElementContainer.HotElements)
				{
					var accessibleHost = hotElement as IAccessibleHost;
					if (accessibleHost != null)
					{
						result.Add(accessibleHost.CreateAccessibleObject());
					}
					else
					{
						result.Add(new HotElementAccessibleObject(hotElement, parentControl));
					}
				}
			}
			foreach (var blockDecorator in Decorators)
			{
				result.Add(DecoratorAccessibleObject.Create(blockDecorator, Canvas, (this as IAccessibleHost).AccessibleObject));
			}
			foreach (var connectorDecorator in Connectors.SelectMany(c => c.Decorators))
			{
				// Each connector decorator is parented to the port accessible object already in
				// the list for its connector, or to null when none matches.
				result.Add(DecoratorAccessibleObject.Create(connectorDecorator, Canvas, result.OfType<BlockPortAccessibleObject>().Where(cao => cao.Connector == connectorDecorator.ParentElement).FirstOrDefault()));
			}
			return result;
		}
		#endregion

		#region IBlock implementation
		public virtual IPortVisualizer PortVisualizer
		{
			get
			{
				// Cached on first read from the view's visualizer or a new LabelledPortVisualizer;
				// a later change to the view's visualizer is not picked up.
				return portVisualizer ?? (portVisualizer = View?.PortVisualizer ?? new LabelledPortVisualizer(Canvas));
			}
		}
		#endregion

		#region Components

        public IEnumerable<IDecorator<IBlock>> Decorators
        {
            get
            {
                if (decorators == null)
                {
                    decorators = new List<IDecorator<IBlock>>(GetDecorators());
                }
                return decorators;
            }
        }

        /// <summary>
        /// Yields the warning decorator only when port warning icons are enabled and at least one
        /// port with issues is hidden.
        /// </summary>
        protected virtual IEnumerable<IDecorator<IBlock>> GetDecorators()
        {
            if (Canvas.Settings.DrawWarningsIconsOnPorts)
                if (Ports.Where(p => p.HasIssues()).OfType<IHideablePort>().Where(h => h.IsHidden).Any())
                    yield return new HiddenPortsWarningDecorator(this);
        }
        #endregion

		#region ISelectableProgramElement implementation
		IEnumerable<Rectangle> ISelectableProgramElement.SelectionBounds => GetSelectionBounds();

		/// <summary>
		/// By default the block is selected by its whole outer rectangle.
		/// </summary>
		protected virtual IEnumerable<Rectangle> GetSelectionBounds()
		{
			yield return outerRect;
		}

		public virtual bool IsDisabledByStudioVersion => false;

		/// <summary>
		/// Gets or sets the size of this program element.
		/// </summary>
		public Size Size
		{
			// Writes straight into the outer rectangle; the next Align recomputes it.
			get { return outerRect.Size; }
			set { outerRect.Size = value; }
		}

		/// <summary>
		/// Gets or sets the location of this program element.
		/// </summary>
		public Point Location
		{
			get { return outerRect.Location; }
			set { outerRect.Location = value; }
		}

		/// <summary>
		/// Gets or set a value indicating whether this program element is selected.
		/// </summary>
		public bool Selected
		{
			get
			{
				return selected;
			}
			// Hot-element visibility is refreshed only when the value actually changes.
			set
			{
				if (selected != value)
				{
					selected = value;
					OnSelectedChanged();
				}
			}
		}
		#endregion

        /// <summary>
        /// Gets and sets the width of the column containing ports.
        /// </summary>
        public int PortsWidth
        {
            get { return portsWidth; }
            // No equality check: each assignment pushes the width to all connectors currently
            // yielded by Components.
            set {
                portsWidth = value;
                foreach (BlockPortConnector connector in Components.OfType<BlockPortConnector>())
                {
                    connector.Width = value;
                }
            }
        }

        /// <summary>
        /// Gets the rectangle bounding this program element.
        /// </summary>
        public Rectangle BoundingRect => outerRect;

	    /// <summary>
		/// Gets the rectangle bounding area that may be used to activate this program element.
		/// </summary>
		public Rectangle ActiveRect => Body.Bounds;

        #region State calculation
		/// <summary>
		/// Uses the same decision as BackgroundColor, so state and colour stay consistent.
		/// </summary>
		public BlockState State
		{
			get
			{
				if (IsInstanceBlock)
				{
					if (!Canvas.Settings.IgnoreBlockExecutionResults && !LastExecutionResults.Executed)
					{
						if (View?.Readonly == true)
						{
							return BlockState.InactiveReadonly; // PDMR-1148
						}
						return BlockState.Inactive;
					}
				}
				else if (!IsInstanceBlock && !Canvas.Settings.IgnoreBlockExecutionResults)
				{
					return BlockState.Ghost;
				}
				return BlockState.Active;
			}
		}
		#endregion

		/// <summary>
		/// False when there is no View, no instance, or a ghost instance.
		/// </summary>
		internal bool IsInstanceBlock
			=> View?.MacrofilterInstance != null && !View.MacrofilterInstance.IsGhostInstance;

        private bool isHot;

        private HighlightDescription highlight;

        private IPortVisualizer portVisualizer;

        private IBlockLabel label;

        public virtual bool CanUseShortConnections => true;
    }
}
