/*
 * Measures and draws the entries of the program editor's macrofilter navigation tree, list and
 * combo box, one FilterContainer at a time. A container is empty, a macrofilter or a variant.
 * GetItemText chooses the caption. MeasureItem and DrawItem both use GetItemText and GetFont, so
 * the measured width and the drawn text share the same wording and bold style. DrawItem paints in
 * a fixed order: an optional rounded background, the text, the item icon, the expand glyph, and
 * HMI and I/O markers after the text. Only in combo-box selection mode does it add the owning root
 * instance's name and a background-task icon. The layout constants are scaled by RelativeDPI once,
 * when the class is first used.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Colors;
using TallaRo.Controls;
using System.Drawing;
using WelreVio.Repository;
using System.Drawing.Drawing2D;
using WelreVio.Program;
using static WelreVio.Resources.MacrofiltersNavigator;

namespace WelreVio.Controls.ProgramEditor
{
	static class NavigationItemRenderer
	{
		/// <summary>
		/// Each size is a base pixel count multiplied by RelativeDPI and truncated to int. For
		/// example, with a factor of 1.5, IndentationStep becomes 18 and MacroImageWidth becomes
		/// 24.
		/// </summary>
		public static int SideMargin { get; } = (int)(3 * HighDPIHelper.RelativeDPI);
		public static int IndentationStep { get; } = (int)(12 * HighDPIHelper.RelativeDPI);
		public static int MacroImageWidth { get; } = (int)(16 * HighDPIHelper.RelativeDPI);
		public static int ExpandIconMargin { get; } = (int)(17 * HighDPIHelper.RelativeDPI);


		/// <summary>
		/// Empty containers show Caption. In combo-box selection mode the item shows the variant or
		/// macrofilter name, plus a translated suffix when its instance is a ghost. In tree view a
		/// variant shows its label. Every other case falls back to Caption.
		/// </summary>
		public static string GetItemText(FilterContainer item, NavigationView navigationView, bool isComboBoxSelection)
		{
			if (item.IsEmpty)
			{
				return item.Caption;
			}

			if (isComboBoxSelection)
			{
				string ghost = String.Empty;
				if(item.MacrofilterInstance.IsGhostInstance)
					ghost = " " + ZENLEVIO.Common.Translator.Tr("(not in current program)");

				if (item.Kind == FilterContainerKind.Variant)
					return item.MacrofilterVariant.Name + ghost;
				else
					return item.Macrofilter.Name + ghost;
			}
			else if (navigationView == NavigationView.Tree)
			{
				if (item.Kind == FilterContainerKind.Variant)
				{
					return item.MacrofilterVariant.Label.ToString();
				}
			}

			return item.Caption;
		}

		/// <summary>
		/// Only a macrofilter that is the start macrofilter gets bold. The caller owns the returned
		/// Font and must dispose it, as MeasureItem and DrawItem do with using.
		/// </summary>
		static Font GetFont(FilterContainer item, NavigationItemState itemState)
		{
			FontStyle fontStyle = FontStyle.Regular;
			if (item.Kind == FilterContainerKind.Macrofilter && item.Macrofilter.IsStart)
			{
				fontStyle = FontStyle.Bold;
			}

			return new Font(SystemFonts.DefaultFont, fontStyle);
		}

		/// <summary>
		/// Text is measured as for a non-selection item, so the ghost suffix and the appended
		/// variant label are not counted. With includeMargin, the width also covers the side
		/// margin, the icon column, the indentation and a fixed 20 pixels that are not DPI-scaled.
		/// For example, at factor 1 and indentation 2, it adds 3+16+24+20 = 63 pixels.
		/// </summary>
		public static Size MeasureItem(FilterContainer item, NavigationItemState itemState, NavigationView navigationView, bool includeMargin)
		{
			using (var font = GetFont(item, itemState))
			{
				Size result = TextRenderer.MeasureText(GetItemText(item, navigationView, false), font, Size.Empty, TextFormatFlags.NoPrefix);
				if (includeMargin)
				{
					int dropDownIconWidth = 20;
					int totalMargin = SideMargin + MacroImageWidth + itemState.Indentation * IndentationStep + dropDownIconWidth;
					result = new Size(result.Width + totalMargin, result.Height);
				}
				return result;
			}
		}

		public static void DrawItem(Graphics graphics, Rectangle boundingRectangle, FilterContainer item, NavigationItemState itemState, NavigationView navigationView, ComboBoxState textBoxState, bool doIndent, bool isComboBoxSelection, bool listItem)
		{
			string itemText = GetItemText(item, navigationView, isComboBoxSelection);


			
			// Space is reserved left of the icon for the expand glyph. Combo-box selection
			// reserves none because the glyph is not drawn there.
			int dropDownIconWidth = ExpandIconMargin;
			if (isComboBoxSelection)
			{
				dropDownIconWidth = 0;
			}

			int indentation = 0;
			if (doIndent)
			{
				indentation = IndentationStep * itemState.Indentation;
			}

			bool hasHmi = false;
			bool hasIo = false;
			var root = item.MacrofilterInstance;
			MacrofilterInstance macroInstance = null;
			// macroInstance is the root worker instance of the item's instance within its program.
			// It is used later to lighten the text of non-start workers and to name the owning
			// macro in the combo box.
			if(root != null)
				macroInstance = MacrofilterHelper.GetRootWorkerInstance(root, root.Macrofilter.ParentProgram);
						
			if (item.Kind == FilterContainerKind.Macrofilter)
			{
				// A variant-step macrofilter drawn outside a list gets its active variant's label
				// appended in parentheses. If no variant is active it uses the first variant, and
				// if there are no variants nothing is appended.
				if(item.Macrofilter.Structure == MacroStructure.VariantStep && !listItem)
				{
					var variant = item.Macrofilter.FindActiveVariant() ?? item.Macrofilter.Variants.FirstOrDefault();
					if(variant!=null)
						itemText += "(" + variant.Label.Value + ")";
				}
				hasIo = item.Macrofilter.HasIoInstances();
				hasHmi = item.Macrofilter.HasExternalPorts();

			}

			// border
			int borderWidth = 0;
			// The border starts after the side margin and the icon column. Because borderWidth is
			// 0, it spans the full height.
			var border = new Rectangle(boundingRectangle.X + SideMargin + MacroImageWidth, boundingRectangle.Y + borderWidth, boundingRectangle.Width - SideMargin - MacroImageWidth, boundingRectangle.Height - borderWidth);
			int spaceAfterText = 1;

			Color brushColor;
			Color textColor;
			if (textBoxState == ComboBoxState.Pressed)
			{
				brushColor = SystemColors.Highlight;
				textColor = SystemColors.ControlText;
			}
			else if (textBoxState == ComboBoxState.Hot)
			{
				brushColor = SystemColors.HotTrack;
				textColor = SystemColors.HighlightText;
			}
			else if (textBoxState == ComboBoxState.Ambiguous)
			{
				// Ambiguous mixes Highlight and Window 1:2 per channel, and Similar mixes them
				// 1:9. For example, with Highlight R 0 and Window R 255, Ambiguous gives 170 and
				// Similar gives 229.
				brushColor = Color.FromArgb((SystemColors.Highlight.R + SystemColors.Window.R*2) / 3, (SystemColors.Highlight.G + SystemColors.Window.G*2) / 3, (SystemColors.Highlight.B + SystemColors.Window.B*2) / 3);
				textColor = SystemColors.ControlText;
			}
			else if (textBoxState == ComboBoxState.Similar)
			{
				brushColor = Color.FromArgb((SystemColors.Highlight.R + SystemColors.Window.R * 9) / 10, (SystemColors.Highlight.G + SystemColors.Window.G * 9) / 10, (SystemColors.Highlight.B + SystemColors.Window.B * 9) / 10);
				textColor = SystemColors.ControlText;
			}
			else
			{
				// Darker box for 'Ghost' instances.
				if (item.MacrofilterInstance?.IsGhostInstance == true)
				{
					// Ghost instances cut red and green by 10% and raise blue by 10%, capped at
					// 255. On a white window this gives (229, 229, 255).
					brushColor = Color.FromArgb((int)(SystemColors.Window.R*0.9f),
						(int)(SystemColors.Window.G * 0.9f), 
						(int)Math.Min(255f,SystemColors.Window.B * 1.1f));
				}
				else
				{
					brushColor = Color.Transparent;
				}
				textColor = SystemColors.ControlText;
			}

			// In combo-box selection, when the root worker is not the start macrofilter, the text
			// color is blended with the background color using factor 0.7.
			if (isComboBoxSelection &&
				macroInstance?.MacrofilterClass.IsStart == false)
			{	// workers/tasks are lighter
				textColor = RGBColor.Blend(SystemColors.ControlText, brushColor, 0.7f);
			}

			// A transparent background skips the fill entirely.
			if (brushColor != Color.Transparent)
			{
				using (var brush = new SolidBrush(brushColor))
				using (RoundedRectangle.Create(boundingRectangle))
				{
					// The fill starts after SideMargin rather than after the icon column, so it
					// also covers the icon. It stops one pixel above the bottom edge.
					graphics.FillPolygon(brush, RoundedRectangle.GetItemOutlinePath(boundingRectangle.Left + SideMargin,
						boundingRectangle.Top, boundingRectangle.Right, boundingRectangle.Bottom - 1,
						1, RoundedRectangle.CornersFlags.All), FillMode.Winding);
				}
			}

			// The text area is narrowed by the bitmap widths of the HMI and I/O markers, so the
			// ellipsis leaves room for them after the text.
			int iconsWidth = 0;
			if (hasHmi)
			{
				int iW = View_HMI_16px.Width;
				iconsWidth += iW;
			}
			if (hasIo)
			{
				int iW = io.Width;
				iconsWidth += iW;
			}

			border.Width -= iconsWidth;
			// The text is shifted right by the expand-glyph space and the indentation, and loses
			// the same amount of width.
			Rectangle textRectangle = new Rectangle(dropDownIconWidth + border.X + indentation, border.Y, border.Width - indentation - dropDownIconWidth, border.Height - 1);

			// text				
			var textFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;

			Size textSize;
			using (var font = GetFont(item, itemState))
			{
				// textSize is measured on the whole itemText. The marker icons are later placed
				// after this width, including in the split-variant branch below.
				textSize = TextRenderer.MeasureText(graphics, itemText, font, textRectangle.Size, textFlags);

				// split label into Name and (Custom Name)
				if (item.Kind == FilterContainerKind.Variant &&
					!item.MacrofilterVariant.IsTaskVariant)
				{
					// For a default-labelled variant, in tree view itemText equals the label, so
					// only the label is drawn, in italics. Otherwise three pieces are drawn:
					// "ParentName(", then the italic label, then ")" plus any ghost suffix. Each
					// piece is positioned at the sum of the widths measured before it.
					if (item.MacrofilterVariant.Label.IsDefault)
					{
						// default label - don't split, but use a special font
						bool drawVariantName = itemText == item.MacrofilterVariant.Label.ToString();
						string variantNamePrefix = drawVariantName ? "" : $"{item.MacrofilterVariant.ParentMacro.Name}(";

						TextRenderer.DrawText(graphics, variantNamePrefix, font, textRectangle, textColor, Color.Transparent, textFlags);
						// The prefix is measured with NoPadding so the italic label starts
						// directly after it, with no padding gap.
						Size variantNamePrefixSize = TextRenderer.MeasureText(graphics, variantNamePrefix, font, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);

						using (var std = new Font(font, FontStyle.Italic))
						{
							Size variantNameSize = TextRenderer.MeasureText(graphics, item.MacrofilterVariant.Label.ToString(), std, Size.Empty, TextFormatFlags.NoPrefix);
							TextRenderer.DrawText(graphics, item.MacrofilterVariant.Label.ToString(), std, new Rectangle(textRectangle.Left + variantNamePrefixSize.Width, textRectangle.Top, variantNameSize.Width, textRectangle.Height), textColor, Color.Transparent,
								TextFormatFlags.NoClipping | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);

							string sufix = drawVariantName ? "" : ")";
							if(item.MacrofilterInstance.IsGhostInstance)
								sufix = string.Concat(sufix, "  ", ZENLEVIO.Common.Translator.Tr("(not in current program)"));
							Size variantNameSufixSize = TextRenderer.MeasureText(graphics, sufix, font,
								textRectangle.Size, textFlags);
							TextRenderer.DrawText(graphics, sufix, font, 
								new Rectangle(textRectangle.Left + variantNamePrefixSize.Width + variantNameSize.Width, textRectangle.Top, variantNameSufixSize.Width + 5, textRectangle.Height),
								textColor, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
						}
						
					}
					else
					{
						// non-default label - draw without any special formatting
						TextRenderer.DrawText(graphics, itemText, font, textRectangle, textColor, textFlags);
					}
				}
				else
				{
					// regular label - draw without any special formatting
					TextRenderer.DrawText(graphics, itemText, font, textRectangle, textColor, textFlags);
				}
			}




			// icon			
			Image iconImage = null;
			if (item.Kind == FilterContainerKind.Macrofilter)
			{
				IRepoItem repositoryItem = item.Macrofilter;
				// Whichever icon is chosen is drawn as a MacroImageWidth square.
				iconImage = HighDPIHelper.SelectImage(repositoryItem.Icon16, repositoryItem.Icon16, repositoryItem.Icon32);
			}
			else if (item.Kind == FilterContainerKind.Variant)
			{
				if (item.MacrofilterVariant.Structure == VariantStructure.ErrorHandler)
				{
					iconImage = Properties.Resources.error_handler;
				}
				else
				{
					iconImage = item.MacrofilterVariant.Label.IsDefault ? Properties.Resources.default_variant : Properties.Resources.variant;
				}
			}

			if (iconImage != null)
			{
				// The icon sits directly left of where the text starts and is centred vertically
				// in the border.
				graphics.DrawImage(iconImage, dropDownIconWidth + border.Left + indentation - MacroImageWidth, border.Top - 1 + (border.Height - MacroImageWidth) / 2, MacroImageWidth, MacroImageWidth);
			}


			// commands			
			if (itemState.CanExpand && !isComboBoxSelection)
			{
				// Expanded is read with .Value, so any item with CanExpand set must also have
				// Expanded set. The glyph sits 8 unscaled pixels plus the indentation from the
				// left edge.
				Bitmap icon = itemState.Expanded.Value ? collapse : expand;
				int iW = (int)(icon.Width * HighDPIHelper.RelativeDPI);
				int iH = (int)(icon.Height * HighDPIHelper.RelativeDPI);
				int ty = border.Height / 2 - iH / 2;
				graphics.DrawImage(icon, 8 + indentation + boundingRectangle.X, border.Top - 1 + ty, iW, iH);
			}

			// The markers are drawn at DPI-scaled size starting one pixel after the measured text,
			// with a 2-pixel gap after each one.
			int xx = dropDownIconWidth + (border.X) + textSize.Width + spaceAfterText + indentation;
			if (hasHmi)
			{
				Bitmap hmiIcon = View_HMI_16px;
				int iW = (int)(hmiIcon.Width * HighDPIHelper.RelativeDPI);
				int iH = (int)(hmiIcon.Height * HighDPIHelper.RelativeDPI);

				graphics.DrawImage(hmiIcon, xx, border.Y + (border.Height - iH) / 2, iW, iH);
				xx += iW + 2;
			}
			if (hasIo)
			{
				Bitmap ioIcon = io;
				int iW = (int)(ioIcon.Width * HighDPIHelper.RelativeDPI);
				int iH = (int)(ioIcon.Height * HighDPIHelper.RelativeDPI);
				
				graphics.DrawImage(ioIcon, xx, border.Y + (border.Height - iH) / 2, iW, iH);
				xx += iW + 2;
			}
			// Everything below applies only to the combo-box selection.
			if (!isComboBoxSelection)
			{
				return;
			}

			// select item on combo box
			var mainMacroRectangle = new Rectangle(xx, textRectangle.Y, textRectangle.Width - (xx - textRectangle.X) + iconsWidth, textRectangle.Height);
			
			var macroBackgroundIcon = HighDPIHelper.SelectImage(Properties.Resources.macro_background_task_16px, Properties.Resources.macro_background_task_32px, Properties.Resources.macro_background_task_48px);
			// The icon is treated as square by using its height, and it is shrunk to the item
			// height. If the remaining space cannot hold it, nothing more is drawn.
			int macroBackgroundIconWidth = macroBackgroundIcon.Height;
			// resize to fit
			macroBackgroundIconWidth = Math.Min(boundingRectangle.Height, macroBackgroundIconWidth);
			// stop if it doesn't fit
			if (mainMacroRectangle.Width < macroBackgroundIconWidth) return;


			// Nothing more is drawn when there is no root, when the root is a ghost, or when the
			// item is itself the root.
			if (macroInstance == null || macroInstance.IsGhostInstance)
				return;
			// draw only if it's in other macro
			if (item.MacrofilterInstance == macroInstance)
				return;

			var macroParentName = macroInstance.Macrofilter.Name;

			// draw macro text
			Size textSize2 = new Size();
			// The parent name is drawn only when the space exceeds twice the icon width. It is
			// right-aligned and its color is blended 0.5 toward the background. Otherwise
			// textSize2 stays zero, so the icon sits at the right edge.
			if (mainMacroRectangle.Width > 2 * macroBackgroundIconWidth)
			{
				using (var font = GetFont(item, itemState))
				{
					var mainMacroTextSize = mainMacroRectangle.Size;
					// draw text after icon
					// create rect in which to center text
					mainMacroTextSize.Width -= macroBackgroundIconWidth;
					textSize2 = TextRenderer.MeasureText(graphics, macroParentName, font, mainMacroTextSize, textFlags);


					var macroTextRect = new Rectangle(mainMacroRectangle.Right - textSize2.Width, mainMacroRectangle.Top, textSize2.Width, mainMacroRectangle.Height);

					var macroForeTextColor = RGBColor.Blend(textColor, brushColor, 0.5f);

					TextRenderer.DrawText(graphics, macroParentName, font, macroTextRect, macroForeTextColor, textFlags);
				}
			}

			// draw bg icon
			var iconRectangle = new Rectangle(mainMacroRectangle.Right - textSize2.Width - macroBackgroundIconWidth, mainMacroRectangle.Top,
				macroBackgroundIconWidth, macroBackgroundIconWidth);
			graphics.DrawImage(macroBackgroundIcon, iconRectangle);
			// A half-transparent layer of the background color is painted over the icon to mute
			// it.
			using (var brush = new SolidBrush(Color.FromArgb(128, brushColor)))
			{
				graphics.FillRectangle(brush, iconRectangle);
			}
		}
	}
}
