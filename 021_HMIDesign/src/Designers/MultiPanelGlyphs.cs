/*
 * Design-time adorner glyphs and behaviors for a multi-panel control. The navigator glyph draws a
 * four-section strip above the control's top-right corner: previous page, select parent, editor
 * tool and next page. Its behavior turns adorner-window mouse events into hovered and pressed
 * section indexes, and calls into the designer when a left button is released over the same
 * section it was pressed on. Each change of hover or press redraws the strip at once on the
 * adorner window graphics. The selector glyph draws a move grip above the top-left corner, and its
 * behavior selects the control and starts a designer drag through non-public framework members
 * found by reflection.
 */
namespace HMI.Design.Designers
{
	using System;
	using System.Collections;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Windows.Forms.Design.Behavior;

	using TallaRo.Controls;
	using HMI.Controls;

	/// <summary>
	/// Both bounds fields stay empty until SetBounds is called with the control's rectangle in
	/// adorner-window coordinates.
	/// </summary>
	internal class MultiPanelNavigatorGlyph : Glyph
	{
		private MultiPanelControlDesigner designer;

		private BehaviorService behaviorService;

		private Rectangle bounds;

		private bool moveToParentEnabled;

		/// <summary>
		/// Each of the four buttons is one section of this width. Width adds one pixel so the right
		/// border column at bounds.Right - 1 falls just past the last section's fill.
		/// </summary>
		public static readonly int SectionWidth = HighDPIHelper.Rescale(23);

		public static readonly int Width = MultiPanelNavigatorGlyph.SectionWidth * 4 + 1;

		public static readonly int Height = HighDPIHelper.Rescale(14);

		/// <summary>
		/// -1 means no section, and 0 to 3 index the sections from left to right. Writing these
		/// public fields directly skips the repaint that the properties do.
		/// </summary>
		public int hoveredButton = -1;

		public int pressedButton = -1;

		/// <summary>
		/// Each group of four values is one line segment, x1, y1, x2, y2, relative to the section's
		/// top-left corner; DrawArrow walks the array in steps of four, so its length must be a
		/// multiple of four.
		/// </summary>
		private static float[] LArrow = HighDPIHelper.Rescale(new float[] { 11, 4, 5, 7, 11, 10, 5.5f, 7, 18, 7, 6, 7});		

		private static float[] RArrow = HighDPIHelper.Rescale(new float[] { 12, 4, 18, 7, 12, 10, 17.5f, 7, 5, 7, 17, 7});

		private static float[] SelRect = HighDPIHelper.Rescale(new float[] { 10, 3, 8, 3, 8, 3, 8, 5, 13, 3, 15, 3, 15, 3, 15, 5, 8, 8, 8, 10, 8, 10, 10, 10, 13, 10, 15, 10, 15, 10, 15, 8});

		public MultiPanelNavigatorGlyph(Behavior behavior, MultiPanelControlDesigner designer, bool pageNavigator) : base(behavior)
		{
			this.designer = designer;
			this.behaviorService = (BehaviorService)(designer.Component.Site.GetService(typeof(BehaviorService)));
			this.moveToParentEnabled = pageNavigator;
		}

		public void SetBounds(Rectangle controlBounds)
		{
			// The strip ends 8 pixels left of the control's right edge but never starts less than
			// 2 pixels in from its left edge. If Width is 93: a 200-wide control gives dx = 99,
			// while a 50-wide control gives -51, which is clamped to 2.
			int dx = Math.Max(2, controlBounds.Width - MultiPanelNavigatorGlyph.Width - 8);
			// Centres the strip 4 pixels above the control's top edge; with Height 14 this gives
			// dy = -11, so the strip spans Y - 11 to Y + 3.
			int dy = -(MultiPanelNavigatorGlyph.Height / 2) - 4;
			bounds = new Rectangle(controlBounds.X + dx,
									  controlBounds.Y + dy,
									  MultiPanelNavigatorGlyph.Width,
									  MultiPanelNavigatorGlyph.Height );
		}

		public int HoveredButton
		{
			get
			{
				return hoveredButton;
			}
			set
			{
				// Repaints only on a real change, so repeated mouse moves within one section do
				// not redraw.
				if (hoveredButton != value)
				{
					hoveredButton = value;
					this.Repaint();
				}
			}
		}

		public int PressedButton
		{
			get
			{
				return pressedButton;
			}
			set
			{
				if (pressedButton != value)
				{
					pressedButton = value;
					this.Repaint();
				}
			}
		}

		public override Rectangle Bounds
		{
			get
			{
				return bounds;
			}
		}

		/// <summary>
		/// Returning null outside the strip lets other glyphs answer the hit test for that point.
		/// </summary>
		public override Cursor GetHitTest(Point p)
		{
			Rectangle rect = bounds;
			if (rect.Contains(p))
			{
				return Cursors.Arrow;
			}
			return null;
		}

		public MultiPanelControlDesigner Designer
		{
			get
			{
				return designer;
			}
		}

		public BehaviorService BehaviorService
		{
			get
			{
				return behaviorService;
			}
		}

		public bool PrevEnabled
		{
			get
			{
				if (designer == null || designer.Control == null)
				{
					return false;
				}
				return designer.Control.ActivePageIndex > 0;
			}
		}

		public bool NextEnabled
		{
			get
			{
				if (designer == null || designer.Control == null)
				{
					return false;
				}
				// With 3 pages, index 2 gives 2 < 2, which is false; with 0 pages nothing is
				// enabled, because the index would have to be below -1.
				return designer.Control.ActivePageIndex < designer.Control.PagesCount - 1;
			}
		}

		public bool SelectParentEnabled
		{
			get
			{
				return moveToParentEnabled;
			}
		}

		private void DrawArrow(Graphics g,
							   float[] shape,
							   int x, int y,
							   bool enabled,
							   bool pressed)
		{
			// A pressed, enabled icon drops one pixel to look pushed in; a disabled icon never
			// moves.
			if (enabled && pressed)
			{
				y++;
			}
			Color color = enabled ? Color.Black : Color.Gray;
			using (Pen pen = new Pen(color, HighDPIHelper.Rescale(1f)))
			{
				for (int i = 0; i < shape.Length; i += 4)
				{
					g.DrawLine(pen, x + shape[i], y + shape[i + 1], x + shape[i + 2], y + shape[i + 3]);
				}
			}
		}

		private void DrawDots(Graphics g, int x, int y)
		{
			for (int i = -1; i < 2; i++)
			{
				// i runs -1, 0 and 1, giving three dots spaced Rescale(5) apart around the
				// section's horizontal centre.
				float x1 = x + MultiPanelNavigatorGlyph.SectionWidth / 2 + i * HighDPIHelper.Rescale(5) - 0.5f;
				float y1 = (int)(y + MultiPanelNavigatorGlyph.Height * 0.5f) + 0.5f;
				g.FillEllipse(Brushes.Black, x1, y1, HighDPIHelper.Rescale(2.25f), HighDPIHelper.Rescale(2.25f));
			}
		}

		private void DrawBackground(Graphics g, int x, int y, bool enabled, bool pressed, bool hovered)
		{
			Color bg1, bg2;
			// Precedence is disabled, then pressed, then hovered. The pressed gradient runs from
			// blue down to white, the reverse of the hover gradient.
			if (!enabled)
			{
				bg1 = Color.FromArgb(255, 255, 255, 255);
				bg2 = Color.FromArgb(255, 216, 216, 216);
			}
			else
			{
				if (pressed)
				{
					bg1 = Color.FromArgb(255, 160, 184, 240);
					bg2 = Color.FromArgb(255, 255, 255, 255);
				}
				else
				{
					if (hovered)
					{
						bg1 = Color.FromArgb(255, 255, 255, 255);
						bg2 = Color.FromArgb(255, 160, 184, 240);
					}
					else
					{
						bg1 = Color.FromArgb(255, 255, 255, 255);
						bg2 = Color.FromArgb(255, 208, 216, 232);
					}
				}
			}
			// Inset one pixel from the left, top and bottom, so the left column stays free for the
			// separator or border and the top and bottom rows for the border.
			Rectangle rect = new Rectangle(x + 1, y + 1, MultiPanelNavigatorGlyph.SectionWidth - 1, MultiPanelNavigatorGlyph.Height - 2);
			using (LinearGradientBrush brush = new LinearGradientBrush(rect, bg1, bg2, LinearGradientMode.Vertical))
			{
				g.FillRectangle(brush, rect);
			}
		}

		private void DrawNavigator(Graphics g)
		{
			// Save and Restore keep the caller's smoothing and offset settings as they were after
			// drawing.
			GraphicsState gs = g.Save();
			// Fills are drawn unsmoothed with a half-pixel offset so they line up with the pixel
			// grid; the icons are then drawn antialiased.
			g.SmoothingMode = SmoothingMode.None;
			g.PixelOffsetMode = PixelOffsetMode.Half;
			bool prevEnabled = PrevEnabled;
			bool nextEnabled = NextEnabled;
			DrawBackground(g, bounds.X, bounds.Y, prevEnabled, pressedButton == 0, hoveredButton == 0);
			DrawBackground(g, bounds.X + MultiPanelNavigatorGlyph.SectionWidth, bounds.Y, moveToParentEnabled, pressedButton == 1, hoveredButton == 1);
			// The editor section has no disabled state.
			DrawBackground(g, bounds.X + MultiPanelNavigatorGlyph.SectionWidth * 2, bounds.Y, true, pressedButton == 2, hoveredButton == 2);
			DrawBackground(g, bounds.X + MultiPanelNavigatorGlyph.SectionWidth * 3, bounds.Y, nextEnabled, pressedButton == 3, hoveredButton == 3);
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.PixelOffsetMode = PixelOffsetMode.None;
			this.DrawArrow(g, MultiPanelNavigatorGlyph.SelRect, bounds.X + MultiPanelNavigatorGlyph.SectionWidth, bounds.Y, moveToParentEnabled, pressedButton == 1);
			this.DrawArrow(g, MultiPanelNavigatorGlyph.LArrow, bounds.X, bounds.Y, prevEnabled, pressedButton == 0);
			// Same one-pixel press shift that DrawArrow applies to the other icons.
			this.DrawDots(g, bounds.X + MultiPanelNavigatorGlyph.SectionWidth * 2, pressedButton == 2 ? bounds.Y + 1 : bounds.Y);
			this.DrawArrow(g, MultiPanelNavigatorGlyph.RArrow, bounds.X + MultiPanelNavigatorGlyph.SectionWidth * 3, bounds.Y, nextEnabled, pressedButton == 3);
			g.SmoothingMode = SmoothingMode.None;
			g.PixelOffsetMode = PixelOffsetMode.None;
			using (Pen borderPen = new Pen(Color.FromArgb(255, 48, 48, 72)))
			{
				// Each border line stops one pixel short of the corners, so the corner pixels stay
				// unpainted.
				g.DrawLine(borderPen, bounds.X + 1, bounds.Y, bounds.Right - 2, bounds.Y);
				g.DrawLine(borderPen, bounds.X + 1, bounds.Bottom - 1, bounds.Right - 2, bounds.Bottom - 1);
				g.DrawLine(borderPen, bounds.X, bounds.Y + 1, bounds.X, bounds.Bottom - 2);
				g.DrawLine(borderPen, bounds.Right - 1, bounds.Y + 1, bounds.Right - 1, bounds.Bottom - 2);
			}
			// Separators sit on the start column of sections 1, 2 and 3, which DrawBackground
			// leaves unfilled.
			using (Pen separatorPen = new Pen(Color.FromArgb(255, 96, 96, 120)))
			{
				int y1 = bounds.Y + 1;
				int y2 = bounds.Bottom - 2;
				int x = bounds.X + MultiPanelNavigatorGlyph.SectionWidth;
				g.DrawLine(separatorPen, x, y1, x, y2);
				x = bounds.X + MultiPanelNavigatorGlyph.SectionWidth * 2;
				g.DrawLine(separatorPen, x, y1, x, y2);
				x = bounds.X + MultiPanelNavigatorGlyph.SectionWidth * 3;
				g.DrawLine(separatorPen, x, y1, x, y2);
			}
			g.Restore(gs);
		}

		public override void Paint(PaintEventArgs pe)
		{
			DrawNavigator(pe.Graphics);
		}

		/// <summary>
		/// Draws into a strip-sized bitmap, translated so the absolute bounds coordinates land at
		/// the bitmap origin, then copies it onto the adorner window at bounds.Location. Nothing is
		/// drawn once the control is gone or disposed.
		/// </summary>
		private void Repaint()
		{
			if (designer == null
				|| designer.Control == null
				|| designer.Control.IsDisposed)
			{
				return;
			}
			using (Bitmap buffer = new Bitmap(bounds.Width, bounds.Height, behaviorService.AdornerWindowGraphics))
			{
				using (Graphics bg = Graphics.FromImage(buffer))
				{
					bg.Clear(Color.Transparent);
					bg.TranslateTransform(-bounds.X, -bounds.Y);
					DrawNavigator(bg);
					bg.Flush();
				}
				//draw bitmap on top left corder of navigator in adornerWindow
				behaviorService.AdornerWindowGraphics.DrawImage(buffer, bounds.Location);
			}
		}
	}

	internal class MultiPanelNavigatorBehavior : Behavior
	{
		/// <summary>
		/// Index -1 reaches no case, so a release outside the strip does nothing.
		/// </summary>
		private void OnClick(MultiPanelNavigatorGlyph g, int buttonIndex)
		{
			if (g == null
				|| g.Designer == null
				|| g.Designer.Control == null
				|| g.Designer.Control.IsDisposed)
			{
				return;
			}
			switch (buttonIndex)
			{
				case 0:
					g.Designer.SwitchToPreviousPage();
					break;
				case 1:
					if (g.SelectParentEnabled)
					{
						// Clears the hover that OnMouseUp has just set, so this section is drawn
						// in its normal state before the designer acts.
						g.PressedButton = -1;
						g.HoveredButton = -1;
						g.Designer.SelectContainer();
					}
					break;
				case 2:
					g.PressedButton = -1;
					g.HoveredButton = -1;
					g.Designer.ShowEditorTool();
					break;
				case 3:
					g.Designer.SwitchToNextPage();
					break;
			}
		}

		private int ButtonIndexFromPos(MultiPanelNavigatorGlyph g, Point p)
		{
			Rectangle bounds = g.Bounds;
			if (!bounds.Contains(p))
			{
				return -1;
			}
			// Integer division maps the offset to a section. With SectionWidth 23, offset 50 gives
			// 2; offset 92, the extra border column, gives 4 and is rejected below.
			int buttonIndex = (p.X - bounds.X)
							  / MultiPanelNavigatorGlyph.SectionWidth;
			if (buttonIndex < 0 || buttonIndex > 3)
			{
				return -1;
			}
			return buttonIndex;
		}

		public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			// Hover is tracked only while no button is held. Returning false leaves the event to
			// other behaviors.
			if (button == MouseButtons.None)
			{
				MultiPanelNavigatorGlyph naviGlyph = (MultiPanelNavigatorGlyph)glyph;
				naviGlyph.HoveredButton = ButtonIndexFromPos(naviGlyph, mouseLoc);
			}
			return false;
		}

		public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			MultiPanelNavigatorGlyph naviGlyph = (MultiPanelNavigatorGlyph)glyph;
			if (button == MouseButtons.Left)
			{
				naviGlyph.PressedButton = ButtonIndexFromPos(naviGlyph, mouseLoc);
				// Reports the event as handled only for the previous and next sections; the other
				// sections and positions outside the strip return false.
				return naviGlyph.PressedButton == 0 || naviGlyph.PressedButton == 3;
			}
			else
			{
				naviGlyph.PressedButton = -1;
			}
			return false;
		}

		public override bool OnMouseUp(Glyph glyph, MouseButtons button)
		{
			MultiPanelNavigatorGlyph naviGlyph = (MultiPanelNavigatorGlyph)glyph;
			// OnMouseUp receives no position, so the current screen position of the mouse is
			// converted to adorner coordinates.
			Point mouseLoc = naviGlyph.BehaviorService.ScreenToAdornerWindow(Control.MousePosition);
			int buttonIndex = ButtonIndexFromPos(naviGlyph, mouseLoc);
			int a = naviGlyph.PressedButton;
			naviGlyph.PressedButton = -1;
			// The hover goes back to the section under the pointer only when the current button
			// state equals the released button; otherwise it is cleared.
			naviGlyph.HoveredButton = Control.MouseButtons == button ? buttonIndex : -1;
			// A click needs a left-button press and release on the same section.
			if (button == MouseButtons.Left
				&& a == buttonIndex)
			{
				OnClick(naviGlyph, buttonIndex);
			}
			return false;
		}

		/// <summary>
		/// Leaving the glyph or losing capture cancels both states, so no section stays drawn as
		/// pressed.
		/// </summary>
		public override bool OnMouseLeave(Glyph glyph)
		{
			MultiPanelNavigatorGlyph naviGlyph = (MultiPanelNavigatorGlyph)glyph;
			naviGlyph.HoveredButton = -1;
			naviGlyph.PressedButton = -1;
			return false;
		}

		public override void OnLoseCapture(Glyph glyph, EventArgs e)
		{
			MultiPanelNavigatorGlyph naviGlyph = (MultiPanelNavigatorGlyph)glyph;
			naviGlyph.HoveredButton = -1;
			naviGlyph.PressedButton = -1;
		}
	}

	internal class MultiPanelSelectorGlyph : Glyph, IDisposable
	{
		/// <summary>
		/// The grip is a square of 15 scaled pixels.
		/// </summary>
		private static readonly int Width = HighDPIHelper.Rescale(15);

		private static readonly int Height = HighDPIHelper.Rescale(15);

		private Bitmap image;

		private Rectangle bounds;

		public MultiPanelSelectorGlyph(Behavior behavior) : base(behavior)
		{
		}

		public override Cursor GetHitTest(Point p)
		{
			// Shows the move cursor over the grip; null elsewhere leaves the point to other
			// glyphs.
			if (bounds.Contains(p))
			{
				return Cursors.SizeAll;
			}
			return null;
		}

		public void SetBounds(Rectangle controlBounds)
		{
			int bx = controlBounds.X + 8;
			// Centres the grip 5 pixels above the control's top edge, 8 pixels in from its left
			// edge. With Height 15, 15 / 2 = 7, so by = Y - 12.
			int by = controlBounds.Y - MultiPanelSelectorGlyph.Height / 2 - 5;
			this.bounds = new Rectangle(bx,
											by,
											MultiPanelSelectorGlyph.Width,
											MultiPanelSelectorGlyph.Height);
		}

		public override Rectangle Bounds
		{
			get
			{
				return this.bounds;
			}
		}

		public override void Paint(PaintEventArgs pe)
		{
			// The image is loaded from a resource in the assembly that holds Glyph, on the first
			// paint only, and is then cached. It is stretched to fill bounds.
			if (image == null)
			{
				image = new Bitmap(typeof(Glyph), "MoverGlyph.bmp");
				image.MakeTransparent();
			}
			Rectangle source = this.bounds;
			pe.Graphics.DrawImage(image, source);
		}

		/// <summary>
		/// After Dispose, the next Paint loads the image again.
		/// </summary>
		public void Dispose()
		{
			if (image != null)
			{
				image.Dispose();
				image = null;
			}
		}
	}

	class MultiPanelSelectorBehavior : Behavior
	{
		private MultiPanelControl control;
		public MultiPanelSelectorBehavior(MultiPanelControl control)
		{
			this.control = control;
		}

		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
		{
			ISelectionService sel = (ISelectionService)this.control.Site.GetService(typeof(ISelectionService));
			BehaviorService bSvc = (BehaviorService)this.control.Site.GetService(typeof(BehaviorService));

			// Makes the control the only selected component unless it already is.
			if ((sel.SelectionCount != 1) || (sel.PrimarySelection != this.control))
			{
				sel.SetSelectedComponents(new Control[] { this.control }, SelectionTypes.Replace);
			}
			// Moves the cursor to the control's top-left corner in screen coordinates and passes
			// the same point as the drag start.
			Point p = bSvc.AdornerWindowPointToScreen(bSvc.ControlToAdornerWindow(this.control));
			Cursor.Position = p;

			ArrayList da = new ArrayList();
			da.Add(this.control);

			// Builds the framework's internal drop-source behavior for a one-item list holding
			// this control, with the control's parent and the start point as the other arguments,
			// and then runs the behavior service's non-public DoDragDrop with it.
			Type DropSourceBehavior_Type = typeof(Glyph).Assembly.GetType("System.Windows.Forms.Design.Behavior.DropSourceBehavior");
			System.Reflection.ConstructorInfo DropSourceBehavior_cons = DropSourceBehavior_Type.GetConstructor(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[] { typeof(ICollection), typeof(Control), typeof(Point) }, null);

			Behavior dropBehave = DropSourceBehavior_cons.Invoke(new object[] { da, this.control.Parent, p }) as Behavior;

			System.Reflection.MethodInfo doDragDrop = bSvc.GetType().GetMethod("DoDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

			doDragDrop.Invoke(bSvc, new object[] { dropBehave });

			return false;
		}
	}
}
