/*
 * Provides the design-time behaviour for a multi-page container control. Only pages can be
 * parented to it, and the designer adds verbs to add, remove, manage and step through pages,
 * keeping their enabled state current from the control's page and active-page events. Add, remove
 * and reorder run inside designer transactions, with ComponentChanging/ComponentChanged raised
 * around each change so undo and serialization see it. When the selection moves into a page that
 * is not active, that page is switched to. Adornments draw a placeholder message when there are no
 * pages, a dashed outline, and a navigator glyph when the control is the sole primary selection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using ZENLEVIO.Common;
using HMI.Controls;


namespace HMI.Design.Designers
{
	class MultiPanelControlDesigner : System.Windows.Forms.Design.ParentControlDesigner
	{
		MultiPanelControl control;
		ISelectionService selectionService;
		/// <summary>
		/// May be null; InvalidateAdornersArea checks for that before using it.
		/// </summary>
		BehaviorService behaviorService;

		DesignerVerb addPageVerb;
		DesignerVerb removePageVerb;
		DesignerVerb managePagesVerb;
		DesignerVerb nextPageVerb;
		DesignerVerb prevPageVerb;
		DesignerVerbCollection verbs;

		/// <summary>
		/// Created lazily on the first GetGlyphs call that needs it, then reused with updated
		/// bounds.
		/// </summary>
		MultiPanelNavigatorGlyph navigatorGlyph;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			control = (MultiPanelControl)component;
			selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			behaviorService = (BehaviorService)GetService(typeof(BehaviorService));

			// One handler serves activation, page addition and page removal, so the verb states
			// and adornments follow every page change.
			control.ActivePageChanged += OnPagesStateChanged;
			control.ControlAdded += OnPagesStateChanged;
			control.ControlRemoved += OnPagesStateChanged;
			// Lets OnSelectionChanged bring a page to the front when something inside a hidden
			// page is selected.
			selectionService.SelectionChanged += OnSelectionChanged;
		}

		/// <summary>
		/// Unsubscribes from the same events Initialize hooked. Fields are nulled so that a second
		/// Dispose call skips the unsubscribes. No handler was attached to behaviorService, so it
		/// is left as is.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				 if (control != null)
				{
					control.ActivePageChanged -= OnPagesStateChanged;
					control.ControlAdded -= OnPagesStateChanged;
					control.ControlRemoved -= OnPagesStateChanged;
					control = null;
				}

				if (selectionService != null)
				{
					selectionService.SelectionChanged -= OnSelectionChanged;
					selectionService = null;
				}

				navigatorGlyph = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// A newly dropped control starts with one page. That page is created through the host so
		/// it is sited and serialized like any other component.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);

			 IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			MultiPanelPage page = (MultiPanelPage)host.CreateComponent(typeof(MultiPanelPage));
			control.Controls.Add(page);
		}

		public MultiPanelControl Control
		{
			get { return control; }
		}

		protected override bool AllowControlLasso
		{
			get { return false; }
		}

		/// <summary>
		/// Only pages can be dropped straight onto the control. Other controls have to go onto a
		/// page.
		/// </summary>
		public override bool CanParent(Control control)
		{
			return (control is MultiPanelPage);
		}

		/// <summary>
		/// The navigator glyph appears only when this control is the primary selection and nothing
		/// else is selected. It is placed ahead of the glyphs from the base class.
		/// </summary>
		public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
		{
			GlyphCollection glyphs = base.GetGlyphs(selectionType);
			if ((selectionType == GlyphSelectionType.SelectedPrimary) && (selectionService.SelectionCount == 1))
			{
				Point location = BehaviorService.ControlToAdornerWindow(Control);
				Rectangle bounds = new Rectangle(location, Control.Size);

				if (navigatorGlyph == null)
				{
					navigatorGlyph = new MultiPanelNavigatorGlyph(new MultiPanelNavigatorBehavior(), this, false);
				}
				navigatorGlyph.SetBounds(bounds);
				glyphs.Insert(0, navigatorGlyph);
			}

			return glyphs;
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				// The verbs are built once. UpdateVerbs then sets their initial enabled state,
				// because later updates only come from page events.
				if (verbs == null)
				{
					addPageVerb = new DesignerVerb(
						Translator.Tr("Add New Page"),
						OnAddPage);
					removePageVerb = new DesignerVerb(
						Translator.Tr("Remove Page"),
						OnRemovePage);
					managePagesVerb = new DesignerVerb(
						Translator.Tr("Manage Pages..."),
						OnManagePages);
					prevPageVerb = new DesignerVerb(
						Translator.Tr("Switch to Previous Page"),
						OnSwitchToPreviousPage);
					nextPageVerb = new DesignerVerb(
						Translator.Tr("Switch to Next Page"),
						OnSwitchToNextPage);

					verbs = new DesignerVerbCollection();
					verbs.Add(addPageVerb);
					verbs.Add(removePageVerb);
					verbs.Add(managePagesVerb);
					verbs.Add(prevPageVerb);
					verbs.Add(nextPageVerb);

					UpdateVerbs();
				}

				return verbs;
			}
		}

		/// <summary>
		/// Returns early until Verbs has been read, because the verb fields are still null before
		/// then. Example: with 3 pages and active index 2, Remove and Previous are enabled and Next
		/// is disabled.
		/// </summary>
		private void UpdateVerbs()
		{
			if (verbs == null)
			{
				return;
			}

			removePageVerb.Enabled = (control.PagesCount > 0);
			prevPageVerb.Enabled = ((control.PagesCount > 0) && (control.ActivePageIndex > 0));
			nextPageVerb.Enabled = ((control.PagesCount > 0) && (control.ActivePageIndex < (control.PagesCount - 1)));
		}

		/// <summary>
		/// True when the primary selection is this control or one of its own pages. Only then is
		/// the navigator visible, so only then does a page change need an adorner repaint.
		/// </summary>
		bool ContainsPrimarySelection()
		{
			 if (selectionService == null)
			{
				return false;
			}

			object primarySelection = selectionService.PrimarySelection;
			if (primarySelection == null)
			{
				return false;
			}

			if (primarySelection == Component)
			{
				return true;
			}

			MultiPanelPage page = primarySelection as MultiPanelPage;
			if ((page != null) &&
				(Control.Pages.Contains(page)))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Repaints the adorner area around the control. The rectangle grows by the navigator glyph
		/// height above the control and by 4 px on the left, right and bottom. Example: a control
		/// at (10,50) sized 100x80 with a glyph height of h gives (6, 50-h, 108, 84+h). An empty
		/// rectangle means there is nothing to repaint.
		/// </summary>
		public void InvalidateAdornersArea()
		{
			if (behaviorService == null)
			{
				return;
			}

			 Rectangle rect = behaviorService.ControlRectInAdornerWindow(Control);
			if (rect.IsEmpty)
			{
				return;
			}

			Rectangle invalidateRect = new Rectangle(
				 rect.X - 4,
				rect.Y - MultiPanelNavigatorGlyph.Height,
				rect.Width + 8,
				rect.Height + MultiPanelNavigatorGlyph.Height + 4
			);
			behaviorService.Invalidate(invalidateRect);
		}

		private void OnPagesStateChanged(object sender, EventArgs e)
		{
			UpdateVerbs();

			if (ContainsPrimarySelection())
			{
				InvalidateAdornersArea();
			}
		}

		/// <summary>
		/// An out-of-range index is ignored. When select is true, the new active page replaces the
		/// current selection. SyncSelection then refreshes the glyphs for the new layout.
		/// </summary>
		public void SwitchToPage(int pageIndex, bool select)
		{
			if ((pageIndex < 0) || (pageIndex >= control.PagesCount))
			{
				return;
			}

			control.ActivePageIndex = pageIndex;
			if (select && (control.ActivePage != null))
			{
				selectionService.SetSelectedComponents(new MultiPanelPage[] {control.ActivePage}, SelectionTypes.Replace);
			}

			behaviorService.SyncSelection();
		}

		/// <summary>
		/// A page that does not belong to this control gives index -1 and is ignored.
		/// </summary>
		public void SwitchToPage(MultiPanelPage page, bool select)
		{
			if (page == null)
			{
				return;
			}

			 int index = control.Pages.IndexOf(page);
			if (index < 0)
			{
				return;
			}

			SwitchToPage(index, select);
		}

		/// <summary>
		/// Selection follows the page only if the page being left was itself selected. Stepping
		/// past either end does nothing. Example: with 3 pages at index 0, stepping backward gives
		/// -1 and returns.
		/// </summary>
		void SwitchPage(bool backward)
		{
			 int newIndex = backward ? (control.ActivePageIndex - 1) : (control.ActivePageIndex + 1);
			if ((newIndex < 0) || (newIndex >= control.PagesCount))
			{
				return;
			}

			bool select = (control.ActivePage != null) && selectionService.GetComponentSelected(control.ActivePage);
			SwitchToPage(newIndex, select);
		}

		/// <summary>
		/// Runs as one transaction so undo treats it as a single step. Changing is raised for both
		/// properties before the mutation and Changed after it. The new page becomes active and is
		/// then selected outside the transaction.
		/// </summary>
		public void AddPage(string name = null)
		{
			 IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			using (DesignerTransaction transaction = host.CreateTransaction("Add MultiPanel page"))
			{
				// When name is null, the host chooses the component name.
				MultiPanelPage page = (name == null)
					? (MultiPanelPage)host.CreateComponent(typeof(MultiPanelPage))
					: (MultiPanelPage)host.CreateComponent(typeof(MultiPanelPage),name);
				PropertyDescriptorCollection newControlProperties = TypeDescriptor.GetProperties(control);
				PropertyDescriptor controlsProperty = newControlProperties["Controls"];
				PropertyDescriptor activePageIndexProperty = newControlProperties["ActivePageIndex"];

				int oldPageIndex = control.ActivePageIndex;
				RaiseComponentChanging(activePageIndexProperty);
				RaiseComponentChanging(controlsProperty);

				control.Controls.Add(page);
				// The new page is the last child. Example: 2 pages become 3, so the active index
				// becomes 2.
				control.ActivePageIndex = control.PagesCount - 1;

				RaiseComponentChanged(controlsProperty, null, null);
				RaiseComponentChanged(activePageIndexProperty, oldPageIndex, control.ActivePageIndex);
				transaction.Commit();
			}

			if (control.ActivePage != null)
			{
				selectionService.SetSelectedComponents(new MultiPanelPage[] {control.ActivePage}, SelectionTypes.Replace);
			}
		}

		/// <summary>
		/// Ignores null and pages owned by another control. The new active index reported in
		/// ComponentChanged is whatever the control chose after the removal.
		/// </summary>
		public void RemovePage(MultiPanelPage page)
		{
			if (
				(page == null) ||
				(!(control.Pages.Contains(page)))
			)
			{
				return;
			}

			System.ComponentModel.Design.IDesignerHost host = (System.ComponentModel.Design.IDesignerHost)GetService(typeof(System.ComponentModel.Design.IDesignerHost));
			using (DesignerTransaction transaction = host.CreateTransaction("Remove MultiPanel page"))
			{
				PropertyDescriptorCollection newControlProperties = TypeDescriptor.GetProperties(control);
				PropertyDescriptor controlsProperty = newControlProperties["Controls"];
				PropertyDescriptor activePageIndexProperty = newControlProperties["ActivePageIndex"];

				int oldPageIndex = control.ActivePageIndex;
				RaiseComponentChanging(activePageIndexProperty);
				RaiseComponentChanging(controlsProperty);

				control.Controls.Remove(page);

				RaiseComponentChanged(controlsProperty, null, null);
				RaiseComponentChanged(activePageIndexProperty, oldPageIndex, control.ActivePageIndex);
				// The component is destroyed only after its change notifications, and inside the
				// same transaction, so undo can restore it.
				host.DestroyComponent(page);
				transaction.Commit();
			}
		}

		/// <summary>
		/// The index must be a valid position among the existing pages. Moving a page to its
		/// current position is a no-op.
		/// </summary>
		public void SetPageIndex(MultiPanelPage page, int index)
		{
			 if (
				(page == null) ||
				(index < 0) || (index >= control.PagesCount)
			)
			{
				return;
			}

			int oldIndex = control.Pages.IndexOf(page);
			if ((oldIndex < 0) || (oldIndex == index))
			{
				return;
			}

			using (DesignerTransaction transaction = ((IDesignerHost)GetService(typeof(IDesignerHost))).CreateTransaction("Move MultiPanel page"))
			{
				PropertyDescriptorCollection newControlProperties = TypeDescriptor.GetProperties(control);
				PropertyDescriptor controlsProperty = newControlProperties["Controls"];
				PropertyDescriptor activePageIndexProperty = newControlProperties["ActivePageIndex"];

				int oldPageIndex = control.ActivePageIndex;
				RaiseComponentChanging(activePageIndexProperty);
				RaiseComponentChanging(controlsProperty);

				// Reordering children can shift which index is active. That is why the old and new
				// ActivePageIndex are both reported.
				control.Controls.SetChildIndex(page, index);

				RaiseComponentChanged(controlsProperty, null, null);
				RaiseComponentChanged(activePageIndexProperty, oldPageIndex, control.ActivePageIndex);
				transaction.Commit();
			}
		}

		public void SwitchToNextPage()
		{
			SwitchPage(false);
		}

		public void SwitchToPreviousPage()
		{
			SwitchPage(true);
		}

		/// <summary>
		/// Opens the page editor modally and passes this designer to it. Afterwards the verbs and
		/// adorners are refreshed to reflect any page changes made through the dialog.
		/// </summary>
		public void ShowEditorTool()
		{
			IUIService uiService = (IUIService)GetService(typeof(IUIService));

			using (MultiPanelControlEditDialog dialog = new MultiPanelControlEditDialog(this))
			{
				dialog.ShowDialog(uiService.GetDialogOwnerWindow());
			}

			UpdateVerbs();
			InvalidateAdornersArea();
		}

		public void SelectContainer()
		{
			 ISelectionService svc = (ISelectionService)GetService(typeof(ISelectionService));
			svc.SetSelectedComponents(new Control[] {control});
		}

		/// <summary>
		/// Walks up the parent chain from the component. It returns the first page whose direct
		/// parent is this control, so pages of a nested multi-panel are passed over. It returns
		/// null for non-controls and for components outside this control.
		/// </summary>
		MultiPanelPage GetComponentParentPage(object component)
		{
			  for (Control c = component as Control; c != null; c = c.Parent)
			{
				MultiPanelPage page = c as MultiPanelPage;
				if ((page != null) && (page.Parent == control))
				{
					return page;
				}
			}

			return null;
		}

		internal void OnAddPage(object sender, EventArgs e)
		{
			AddPage();
		}

		internal void OnRemovePage(object sender, EventArgs e)
		{
			RemovePage(control.ActivePage);
		}

		internal void OnManagePages(object sender, EventArgs e)
		{
			ShowEditorTool();
		}

		internal void OnSwitchToNextPage(object sender, EventArgs e)
		{
			SwitchPage(false);
		}

		internal void OnSwitchToPreviousPage(object sender, EventArgs e)
		{
			SwitchPage(true);
		}

		/// <summary>
		/// If any selected component lies inside the active page, nothing changes. Otherwise the
		/// first page found that holds a selected component is activated, without altering the
		/// selection, so the selected component becomes visible.
		/// </summary>
		void OnSelectionChanged(object sender, EventArgs e)
		{
			 System.Collections.ICollection selection = selectionService.GetSelectedComponents();
			MultiPanelPage candidatePage = null;

			foreach (object obj in selection)
			{
				MultiPanelPage page = GetComponentParentPage(obj);
				if (page != null)
				{
					if (page == control.ActivePage)
					{
						return;
					}

					if (candidatePage == null)
					{
						candidatePage = page;
					}
				}
			}

			if (candidatePage != null)
			{
				SwitchToPage(candidatePage, false);
			}
		}

		public override void DoDefaultAction()
		{
			ShowEditorTool();
		}

		/// <summary>
		/// Text and border colours are chosen from the background brightness. Above 0.6 the text is
		/// dark grey (100), otherwise light grey (180). Above 0.3 the border is black, otherwise
		/// white. Width and height minus 1 keep the dashed outline inside the client area.
		/// </summary>
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			 Rectangle rect = control.ClientRectangle;

			if (control.PagesCount == 0)
			{
				System.Drawing.Color backColor = (control.BackColor.GetBrightness() > 0.6f)
					? System.Drawing.Color.FromArgb(255, 100, 100, 100)
					: System.Drawing.Color.FromArgb(255, 180, 180, 180);

				using (Font font = new Font(SystemFonts.CaptionFont.FontFamily, 16.0f))
				{
					TextRenderer.DrawText(pe.Graphics, Translator.Tr("No pages added"), font, rect,
						backColor, control.BackColor,
						TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
				}
			}

			using (Pen pen = new Pen(
				(control.BackColor.GetBrightness() > 0.3f) ? System.Drawing.Color.Black : System.Drawing.Color.White
				))
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				pe.Graphics.DrawRectangle(pen, rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
			}

			base.OnPaintAdornments(pe);
		}
	}
}
