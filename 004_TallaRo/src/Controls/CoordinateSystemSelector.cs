/*
 * A combo-box-like control that paints the selected coordinate system, or collection of systems,
 * and opens a ContextMenuStrip listing Items when clicked. Items mixes CoordinateSystemResource
 * objects, CoordinateSystemCollectionResource objects (shown as submenus of their systems) and an
 * optional picker sentinel, which is added when EnablePickerActivation is set. SystemRenderer
 * draws both the closed control and each menu row, and GetItemWidth sets the widths of the menus.
 * Setting SelectedItem to a different object raises PickerActivationRequested when the sentinel is
 * chosen, then SelectedIndexChanged, and repaints. A font change recomputes the row height and
 * rebuilds the smaller details font.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Data.Dialogs;
using WelreVio.Data;

namespace TallaRo.Controls
{
	internal class CoordinateSystemSelector : Control
	{
		#region Types

		internal class SystemRenderer
		{
			/// <summary>
			/// A collection is laid out using its first system's details and icons but draws only
			/// its own caption, centered vertically. A non-null object of any other kind (the
			/// picker sentinel) draws a top separator and the translated "Pick". Null draws
			/// nothing.
			/// </summary>
			public static void RenderSystem(PaintEventArgs e, object obj, Font font, Font infoFont, Rectangle bounds)
			{
				var system = obj as CoordinateSystemResource;
				if (system == null && obj is CoordinateSystemCollectionResource)
					system = (obj as CoordinateSystemCollectionResource).CoordinateSystems.FirstOrDefault();

				if (system != null)
				{
					var detailsText = GetSystemDetails(system);
					// Details are measured against the width minus 28 DPI-scaled pixels with no
					// height limit, so they can wrap onto several lines.
					var detailsSize = TextRenderer.MeasureText(e.Graphics, detailsText, infoFont, new Size(bounds.Width - (int)(28 * HighDPIHelper.RelativeDPI), 0), TextFormatFlags.EndEllipsis | TextFormatFlags.WordEllipsis);
					// The caption line and the details block are centered together vertically:
					// with bounds height 60, font height 15 and details height 15, the caption top
					// is bounds.Top + 30 - 15 = bounds.Top + 15.
					var mainBounds = new Rectangle((int)(23 * HighDPIHelper.RelativeDPI), bounds.Top + bounds.Height / 2 - (font.Height + detailsSize.Height) / 2, bounds.Width - (int)((23) * HighDPIHelper.RelativeDPI), font.Height);
					var detailsBounds = new Rectangle((int)(28 * HighDPIHelper.RelativeDPI), mainBounds.Bottom, detailsSize.Width, detailsSize.Height);

					// Grid systems get a bold italic copy of the font, which is disposed after
					// drawing; the caller's font is never disposed here.
					Font sysFont = system.IsGridSystem ? new Font(font, FontStyle.Bold | FontStyle.Italic) : font;
					if (obj is CoordinateSystemResource)
					{
						TextRenderer.DrawText(e.Graphics, system.Caption, sysFont, mainBounds, Color.Black, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
						TextRenderer.DrawText(e.Graphics, detailsText, infoFont, detailsBounds, Color.Black, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
					}
					else if (obj is CoordinateSystemCollectionResource)
					{
						var captionBounds = new Rectangle(mainBounds.X, bounds.Y, mainBounds.Width, bounds.Height);
						TextRenderer.DrawText(e.Graphics, (obj as CoordinateSystemCollectionResource).Caption, sysFont, captionBounds, Color.Black, Color.Transparent, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
					}
					if (sysFont != font)
					{
						sysFont.Dispose();
					}

					// IMAGE:
					Image image = null;
					// Chooses the icon by source type; a source value not listed here draws no
					// icon.
					switch (system.Source)
					{
						case DataResourceSourceType.ROI:
							image = global::TallaRo.Data.Dialogs.Properties.Resources.input;
							break;
						case DataResourceSourceType.Input:
							image = global::TallaRo.Data.Dialogs.Properties.Resources.output;
							break;
						case DataResourceSourceType.Combined:
							image = global::TallaRo.Data.Dialogs.Properties.Resources.input;
							break;
						case DataResourceSourceType.Local:
							image = global::TallaRo.Data.Dialogs.Properties.Resources.input;
							break;
						case DataResourceSourceType.Global:
							image = global::TallaRo.Data.Dialogs.Properties.Resources.globalParameter;
							break;
					}

					if (image != null)
					{
						e.Graphics.DrawImage(image, new Rectangle(5, mainBounds.Y, (int)(image.Width * HighDPIHelper.RelativeDPI), (int)(image.Height * HighDPIHelper.RelativeDPI)));
					}

					if (!system.Calculated)
					{
						// The marker for an uncalculated system sits below the source icon, moved
						// up 2 pixels from the icon's unscaled height, or at the caption top when
						// there is no icon.
						var imageY = mainBounds.Y + (image != null ? image.Height - 2 : 0);
						var sizedImage = global::TallaRo.Data.Dialogs.Properties.Resources.missing_resource;
						e.Graphics.DrawImage(sizedImage, new Rectangle(5, imageY, (int)(sizedImage.Width * HighDPIHelper.RelativeDPI), (int)(sizedImage.Height * HighDPIHelper.RelativeDPI)));
					}
				}
				else if (obj != null && !(obj is CoordinateSystemResource) && !(obj is CoordinateSystemCollectionResource))
				{
					e.Graphics.DrawLine(SystemPens.ControlText, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
					TextRenderer.DrawText(e.Graphics, Translator.Tr("Pick"), font, bounds, Color.Black, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
				}
			}

			/// <summary>
			/// Width is the larger of caption + 25 and details + 30. A collection uses its first
			/// system's width + 10, so an empty collection passes null and gets 10. Any other
			/// object gives 0.
			/// </summary>
			public static int GetItemWidth(object o, Font font, Font infoFont)
			{
				if (o is CoordinateSystemResource)
					return Math.Max(TextRenderer.MeasureText((o as CoordinateSystemResource).Caption, font).Width + 25, TextRenderer.MeasureText(SystemRenderer.GetSystemDetails(o as CoordinateSystemResource), infoFont).Width + 30);
				else if (o is CoordinateSystemCollectionResource)
					return GetItemWidth((o as CoordinateSystemCollectionResource).CoordinateSystems.FirstOrDefault(), font, infoFont) + 10;
				return 0;
			}

			public static string GetSystemDetails(CoordinateSystemResource system)
			{
				// For example X=1.23456, Y=2, Angle=0.5, Scale=1 and no details gives
				// "Origin=(1.235, 2); Angle=0.5; Scale=1"; non-empty details are added in
				// parentheses.
				if (system.Calculated)
					return string.Format("Origin=({0:0.###}, {1:0.###}); Angle={2:0.###}; Scale={3:0.###}{4}", system.X, system.Y, system.Angle, system.Scale, string.IsNullOrEmpty(system.Details) ? string.Empty : string.Format(" ({0})", system.Details));
				return string.Format(Translator.Tr("Unavailable because {0}"), system.Details);
			}
		}

		/// <summary>
		/// One menu row with a fixed preferred size; its fonts belong to the selector and are not
		/// disposed here.
		/// </summary>
		private class SystemMenuStripItem : ToolStripMenuItem
		{
			object system;
			public object System
			{
				get { return system; }
			}
			Size preferredSize;
			Font captionFont;
			Font detailsFont;

			public SystemMenuStripItem(object system, Size preferredSize, Font captionFont, Font detailsFont)
			{
				this.system = system;
				Dock = global::System.Windows.Forms.DockStyle.Fill;
				this.preferredSize = preferredSize;
				this.captionFont = captionFont;
				this.detailsFont = detailsFont;
			}

			public override Size GetPreferredSize(Size constrainingSize)
			{
				return preferredSize;
			}

			protected override void OnPaint(PaintEventArgs e)
			{
				// The bounds span the parent's full width so the fill covers the whole row, even
				// when it is narrower than the menu.
				Rectangle bounds = new Rectangle(0, 0, this.Parent.Width, this.Bounds.Height);
				// Hover highlight takes priority over the checked state.
				if (this.Selected)
				{
					e.Graphics.FillRectangle(SystemBrushes.HotTrack, bounds);
				}
				else if (this.Checked)
				{
					e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
				}
				else
				{
					e.Graphics.FillRectangle(SystemBrushes.Window, bounds);
				}

				SystemRenderer.RenderSystem(e, system, captionFont, detailsFont, bounds);

				if (system is CoordinateSystemCollectionResource)
				{
					// Collection rows get a 10-pixel arrow strip on the right edge to mark their
					// submenu.
					var arrowBounds = Rectangle.FromLTRB(bounds.Right - 10, bounds.Top, bounds.Right, bounds.Bottom);
					ControlPaint.DrawMenuGlyph(e.Graphics, arrowBounds, MenuGlyph.Arrow, this.ForeColor, Color.Transparent);
				}
			}
		}

		#endregion

		#region Events

		public event EventHandler PickerActivationRequested;

		public event EventHandler SelectedIndexChanged;

		#endregion

		#region Items

		/// <summary>
		/// The list is returned directly, so callers change it in place; such changes do not
		/// trigger a repaint.
		/// </summary>
		private List<object> items;
		[Browsable(false)]
		public List<object> Items { get { return items; } }

		#endregion

		#region SelectedIndex

		bool enablePickerActivation;
		/// <summary>
		/// A unique sentinel matched by reference; RenderSystem draws it as the "Pick" row and
		/// OnSelectedIndexChanged treats it as a picker request.
		/// </summary>
		object pickerItem = new object();
		object selectedItem;

		[Browsable(false)]
		public CoordinateSystemResource SelectedSystem
		{
			get
			{
				return SelectedItem as CoordinateSystemResource;
			}
			set
			{
				this.SelectedItem = value;
			}
		}

		[Browsable(false)]
		public CoordinateSystemCollectionResource SelectedSystems
		{
			get
			{
				return SelectedItem as CoordinateSystemCollectionResource;
			}
		}

		[Browsable(false)]
		public object SelectedItem
		{
			get
			{
				return this.selectedItem;
			}
			set
			{
				// Reference comparison, so assigning the current item again raises nothing and
				// does not repaint.
				if (this.selectedItem != value)
				{
					this.selectedItem = value;
					OnSelectedIndexChanged();
				}
			}
		}

		#endregion

		#region InfoFont

		Font infoFont;

		Font InfoFont
		{
			get { return infoFont; }
			set { infoFont = value; }
		}

		#endregion

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EnablePickerActivation
		{
			get
			{
				return enablePickerActivation;
			}
			set
			{
				// Turning this on appends the sentinel to the end of Items once; turning it off
				// removes it.
				if (enablePickerActivation != value)
				{
					enablePickerActivation = value;
					OnEnablePickerActivationChanged();
				}
			}
		}

		public IEnumerable<CoordinateSystemResource> CoordinateSystems
		{
			get
			{
				return Items.OfType<CoordinateSystemResource>();
			}
		}

		public CoordinateSystemSelector()
		{
			items = new List<object>();
			SetStyle(ControlStyles.Selectable | ControlStyles.OptimizedDoubleBuffer, true);
			MinimumSize = new Size(200, 20);
			// Called explicitly so that ItemHeight and InfoFont exist before the first paint or
			// Open.
			OnFontChanged(EventArgs.Empty);
			tooltip = new ToolTip();
			tooltip.Active = false;
		}

		public bool DropDown { get; private set; }

		private int ItemHeight { get; set; }

		private Rectangle ButtonRectangle
		{
			get
			{
				// A strip one scrollbar wide at the right edge, inset by the 3D border on the
				// right, top and bottom.
				return Rectangle.FromLTRB(this.ClientRectangle.Right - SystemInformation.VerticalScrollBarWidth - SystemInformation.Border3DSize.Width, SystemInformation.Border3DSize.Height, this.ClientRectangle.Right - SystemInformation.Border3DSize.Width, this.ClientRectangle.Bottom - SystemInformation.Border3DSize.Height);
			}
		}

		/// <summary>
		/// Builds a new menu on every open. The menu width is the larger of the control width and
		/// the widest item, and every row gets that width and ItemHeight.
		/// </summary>
		private void Open()
		{
			var menu = new ContextMenuStrip();
			menu.ShowImageMargin = false;

			int maxmenuwidth = Width;
			if (items.Count > 0)
			{
				maxmenuwidth = Math.Max(this.Width, items.Max(o => SystemRenderer.GetItemWidth(o, this.Font, this.InfoFont)));
			}

			foreach (object o in items)
			{
				// Collections without systems get no row, which also keeps the Max call below from
				// running on an empty sequence.
				if (o is CoordinateSystemCollectionResource &&
					(o as CoordinateSystemCollectionResource).CoordinateSystems.Count() == 0)
					continue;

				// Per-iteration copy, so each click handler captures its own item.
				object mc = o;
				SystemMenuStripItem item = new SystemMenuStripItem(mc, new Size(maxmenuwidth, ItemHeight), this.Font, this.InfoFont);
				if (o is CoordinateSystemCollectionResource)
				{
					int maxdropdownwidth = (o as CoordinateSystemCollectionResource).CoordinateSystems.Max(c => SystemRenderer.GetItemWidth(c, this.Font, this.InfoFont));
					foreach (var cs in (o as CoordinateSystemCollectionResource).CoordinateSystems)
					{
						object subobject = cs;
						var subitem = new SystemMenuStripItem(subobject, new Size(maxdropdownwidth, ItemHeight), this.Font, this.InfoFont);
						// A submenu row is checked only when it is the selected object itself,
						// compared by reference.
						subitem.Checked = subobject == this.SelectedItem;
						subitem.Click += (s, e) =>
						{
							SelectedItem = subobject;
						};
						item.DropDownItems.Add(subitem);
					}
				}
				// A collection row is checked when the collection itself is selected or when any
				// of its systems is the selected system.
				item.Checked = (mc == this.SelectedItem || (mc is CoordinateSystemCollectionResource && (mc as CoordinateSystemCollectionResource).CoordinateSystems.Any(cs => cs == this.SelectedSystem)));
				item.Click += (s, e) =>
				{
					SelectedItem = mc;
					(((s as SystemMenuStripItem).Owner) as ContextMenuStrip).Close();
				};
				menu.Items.Add(item);
			}

			menu.MinimumSize = new Size(maxmenuwidth, menu.Height);
			foreach (var dropdownitem in menu.Items.OfType<SystemMenuStripItem>().Where(i => i.System is CoordinateSystemCollectionResource))
			{
				// Each submenu is at least as wide as its widest system, measured the same way as
				// its rows.
				dropdownitem.DropDown.MinimumSize = new Size((dropdownitem.System as CoordinateSystemCollectionResource).CoordinateSystems.Max(c => SystemRenderer.GetItemWidth(c, this.Font, this.InfoFont)), dropdownitem.Height);
			}
			// Clears the open flag when the menu closes, so the next click can reopen it and the
			// button paints normally again.
			menu.Closed += (object s, ToolStripDropDownClosedEventArgs e) =>
				{
					DropDown = false;
					Invalidate();
				};
			// The menu opens directly under the control, and the button repaints in its pressed
			// state.
			menu.Show(this, 0, Height);
			DropDown = true;
			Invalidate();
		}

		private void OnSelectedIndexChanged()
		{
			// The picker request is raised before SelectedIndexChanged, and only when the sentinel
			// is selected and has a handler.
			if (SelectedItem == pickerItem && PickerActivationRequested != null)
				PickerActivationRequested(this, EventArgs.Empty);
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, EventArgs.Empty);
			Invalidate();
		}
		ToolTip tooltip;

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			tooltip.Active = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// The tooltip applies only to a single selected system while the pointer is left of
			// the button. It is shown when the needed width exceeds the client width minus two
			// scrollbar widths, and it is set once per activation until the mouse leaves or the
			// text fits.
			if (e.Location.X < ButtonRectangle.Left && SelectedSystem != null)
			{
				var detailsText = SystemRenderer.GetSystemDetails(SelectedSystem);
				if (SystemRenderer.GetItemWidth(SelectedSystem, Font, InfoFont) > ClientSize.Width - 2 * SystemInformation.VerticalScrollBarWidth)
				{
					if (!tooltip.Active)
					{
						tooltip.Active = true;
						tooltip.ToolTipTitle = SelectedSystem.Caption;
						tooltip.SetToolTip(this, detailsText);
					}
				}
				else
				{
					tooltip.Active = false;
				}
			}
		}

		private void OnEnablePickerActivationChanged()
		{
			if (EnablePickerActivation)
			{
				if (!Items.Contains(pickerItem))
				{
					Items.Add(pickerItem);
				}
			}
			else
			{
				Items.Remove(pickerItem);
			}
		}

		private Font CreateInfoFont()
		{
			// The details font has the same family at 95% of the control's font size.
			return new Font(Font.FontFamily, Font.Size * 0.95f);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// Clicks while the menu is flagged open do nothing.
			if (!DropDown)
				Open();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			e.Graphics.FillRectangle(SystemBrushes.Window, this.ClientRectangle);

			SystemRenderer.RenderSystem(e, SelectedItem, Font, InfoFont, this.ClientRectangle);

			// Uses themed combo-box drawing when visual styles are available, and classic control
			// painting with a sunken border otherwise.
			if (ComboBoxRenderer.IsSupported)
			{
				ComboBoxRenderer.DrawDropDownButton(e.Graphics, ButtonRectangle, DropDown ? System.Windows.Forms.VisualStyles.ComboBoxState.Pressed : System.Windows.Forms.VisualStyles.ComboBoxState.Normal);
				ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Flat);
			}
			else
			{
				ControlPaint.DrawComboButton(e.Graphics, ButtonRectangle, DropDown ? ButtonState.Pushed : ButtonState.Normal);
				ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Sunken);
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

			// Rows are three font heights tall, for example 39 pixels for a 13-pixel font.
			ItemHeight = (Font.Height * 3);

			// The previous details font is disposed only after its replacement is in place.
			var oldfont = InfoFont;
			InfoFont = CreateInfoFont();
			if (oldfont != null)
				oldfont.Dispose();
		}
		bool disposed = false;

		protected override void Dispose(bool disposing)
		{
			// The flag keeps the details font and tooltip from being disposed twice when Dispose
			// runs again.
			if (!disposed)
			{
				if (infoFont != null)
				{
					infoFont.Dispose();
				}
				if (tooltip != null)
				{
					tooltip.Dispose();
				}

				disposed = true;
			}
			base.Dispose(disposing);
		}
	}
}
