/*
 * Provides the design-time behaviour for a single page of the multi-page container. A page can
 * only sit in that container and cannot be moved or resized on its own. It takes its verbs and its
 * default action from the parent container's designer. When it is the active page and the sole
 * primary selection, it shows a selector glyph (only if the parent is movable) and a navigator
 * glyph. It paints its name, a dashed outline when it has no border, and a dotted inner frame when
 * selected, and it repaints when its Name property changes.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using HMI.Controls;


namespace HMI.Design.Designers
{
	class MultiPanelPageDesigner : System.Windows.Forms.Design.ParentControlDesigner
	{
		DesignerVerbCollection verbs;
		MultiPanelNavigatorGlyph navigatorGlyph;
		MultiPanelSelectorGlyph selectorGlyph;
		ISelectionService selectionService;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			 MultiPanelPage page = (MultiPanelPage)component;

			selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (svc != null)
			{
				// Without the change service, a rename will not trigger a repaint of the painted
				// name.
				svc.ComponentChanged += OnComponentChanged;
			}
		}

		/// <summary>
		/// Location and Size are dropped from the defaults, so the drop position and size from the
		/// toolbox are not applied to a page.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			defaultValues.Remove("Location");
			defaultValues.Remove("Size");
			base.InitializeNewComponent(defaultValues);
		}

		/// <summary>
		/// Detaches the rename handler and disposes the selector glyph, which this designer owns.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IComponentChangeService svc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
				if (svc != null)
				{
					svc.ComponentChanged -= OnComponentChanged;
				}

				if (selectorGlyph != null)
				{
					selectorGlyph.Dispose();
					selectorGlyph = null;
				}
				navigatorGlyph = null;
			}

			base.Dispose(disposing);
		}

		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			return ((parentDesigner != null) && (parentDesigner.Component is MultiPanelControl));
		}

		/// <summary>
		/// Masking with Visible and Locked removes the move and resize rules, so a page shows no
		/// grab handles.
		/// </summary>
		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				 return (base.SelectionRules & (SelectionRules.Visible | SelectionRules.Locked));
			}
		}

		/// <summary>
		/// Returns null when the page has no parent or when the parent's designer is not the
		/// multi-panel designer.
		/// </summary>
		MultiPanelControlDesigner GetParentDesigner()
		{
			 if (ParentComponent == null)
			{
				return null;
			}

			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			return (host.GetDesigner(ParentComponent) as MultiPanelControlDesigner);
		}

		/// <summary>
		/// Copied from the parent on first read. The same verb objects are shared, so the parent's
		/// UpdateVerbs also changes their enabled state here. If no parent designer exists at first
		/// read, the collection stays empty.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (verbs == null)
				{
					verbs = new DesignerVerbCollection();
					MultiPanelControlDesigner parent = GetParentDesigner();
					if (parent != null)
					{
						verbs.AddRange(parent.Verbs);
					}
				}

				return verbs;
			}
		}

		public override void DoDefaultAction()
		{
			MultiPanelControlDesigner parent = GetParentDesigner();
			if (parent != null)
			{
				parent.ShowEditorTool();
			}
		}

		/// <summary>
		/// Returns only this designer's glyphs, not the base glyphs. The navigator is inserted last
		/// at index 0, so it ends up ahead of the selector.
		/// </summary>
		public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
		{
			GlyphCollection glyphs = new GlyphCollection();
			if (selectionType == GlyphSelectionType.SelectedPrimary)
			{
				MultiPanelControlDesigner parent = GetParentDesigner();
				if (
					(parent != null) &&
					(parent.Control.ActivePage == Control) &&
					(selectionService.SelectionCount == 1)
				)
				{
					Point location = BehaviorService.ControlToAdornerWindow(Control);
					Rectangle bounds = new Rectangle(location, Control.Size);

					if ((parent.SelectionRules & SelectionRules.Moveable) != 0)
					{
						if (selectorGlyph == null)
						{
							selectorGlyph = new MultiPanelSelectorGlyph(new MultiPanelSelectorBehavior(parent.Control));
						}
						selectorGlyph.SetBounds(bounds);
						glyphs.Insert(0, selectorGlyph);
					}

					if (navigatorGlyph == null)
					{
						navigatorGlyph = new MultiPanelNavigatorGlyph(new MultiPanelNavigatorBehavior(), parent, true);
					}
					navigatorGlyph.SetBounds(bounds);
					glyphs.Insert(0, navigatorGlyph);
				}
			}

			return glyphs;
		}

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Only a rename of this page matters, because the name is drawn in the page's
			// adornments.
			if ((e.Component == Component) && (e.Member != null) && (e.Member.Name == "Name"))
			{
				Control.Invalidate();
			}
		}

		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			MultiPanelPage control = (MultiPanelPage)Component;
			Rectangle rect = control.ClientRectangle;

			string name = control.Name;
			if (!string.IsNullOrEmpty(name))
			{
				System.Drawing.Color nameColor = (control.BackColor.GetBrightness() > 0.6f)
					? System.Drawing.Color.FromArgb(255, 100, 100, 100)
					: System.Drawing.Color.FromArgb(255, 180, 180, 180);

				// Places the name at the top right, 6 px down and 7 px in from the right edge, on
				// a single line.
				Rectangle nameRect = new Rectangle(rect.X, rect.Y + 6, rect.Width - 7, rect.Height - 7);
				TextRenderer.DrawText(pe.Graphics, name, SystemFonts.CaptionFont, nameRect,
					nameColor, control.BackColor,
					TextFormatFlags.Right | TextFormatFlags.SingleLine);
			}

			if (control.BorderStyle == BorderStyle.None)
			{
				using (Pen pen = new Pen(
					(control.BackColor.GetBrightness() > 0.3f) ? System.Drawing.Color.Black : System.Drawing.Color.White
					))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					pe.Graphics.DrawRectangle(pen, rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
				}
			}

			// The 4 px minimum leaves room for the frame inset by 2 px on each side.
			if ((selectionService.GetComponentSelected(Component)) && (rect.Width > 4) && (rect.Height > 4))
			{
				using (Pen pen = new Pen(SystemColors.ControlDarkDark))
				{
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					pe.Graphics.DrawRectangle(pen, rect.Left + 2, rect.Top + 2, rect.Width - 5, rect.Height - 5);
				}
			}

			base.OnPaintAdornments(pe);
		}
	}
}
