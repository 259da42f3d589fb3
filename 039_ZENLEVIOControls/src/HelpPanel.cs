/*
 * Draws a help area for a properties control: either the selected row's name, tooltip and a
 * clickable data type with a help button, or a generic title, description, optional icon and "Show
 * help..." link, or a placeholder when neither applies. The paint methods record hit rectangles
 * for the link, type link and type button, OnMouseMove tests the pointer against them to set hover
 * flags, and OnMouseClick turns the hovered target into a help page path passed to the parent. A
 * 5-pixel strip along the top works as a resize grip: a press there starts resizing, and each move
 * and the release report the vertical offset to the parent. Because the hit rectangles are only
 * written while painting, hover detection follows whatever was last drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ZENLEVIO.Controls.Properties;
using ZENLEVIO.Controls.PropertyType;
using Panel = System.Windows.Forms.Panel;
using Cursors = TallaRo.Studio.Cursors;
using TallaRo.Controls;

namespace ZENLEVIO.Controls
{
    class HelpPanel : Panel
    {
        /// <summary>
        /// Supplies the selected item, brushes and translations, and receives help requests, resize
        /// offsets and the close request.
        /// </summary>
        readonly PropertiesControl parent;
        public string Title;
        public string Description;
        public string Link;
        public Image Icon;
        /// <summary>
        /// While false, TypeHelpAvailable is false, so the type line and help button are neither
        /// drawn nor clickable.
        /// </summary>
        public bool DrawTypeInfo = false;
        /// <summary>
        /// Set by a press inside the top grip strip and cleared on mouse release.
        /// </summary>
        public bool IsResizing;

        /// <summary>
        /// These keep their last painted position even after the content changes, which is why each
        /// hover test also checks availability.
        /// </summary>
        private Rectangle showLinkRectangle;
        private Rectangle typeLinkRectangle;
        private Rectangle typeButtonRectangle;
        private Point downPoint;
        private readonly Button closeButton;

        private bool showLinkHovered;
        /// <summary>
        /// The setter repaints only when the value actually changes, so ordinary mouse moves do not
        /// invalidate the panel every time.
        /// </summary>
        public bool ShowLinkHovered
        {
            get { return showLinkHovered; }
            private set
            {
                if (showLinkHovered == value) return;
                showLinkHovered = value;
                Invalidate();
            }
        }

        private bool typeLinkHovered;
        public bool TypeLinkHovered
        {
            get { return typeLinkHovered; }
            private set
            {
                if (typeLinkHovered == value) return;
                typeLinkHovered = value;
                Invalidate();
            }
        }

        private bool typeButtonHovered;
        public bool TypeButtonHovered
        {
            get { return typeButtonHovered; }
            private set
            {
                if (typeButtonHovered == value) return;
                typeButtonHovered = value;
                Invalidate();
            }
        }

        private bool TypeHelpAvailable
        {
            get
            {
                // Type help needs DrawTypeInfo, a selected RValue whose type is not a user type,
                // and a selection that is not a VariantSelector.
                if (!DrawTypeInfo) return false;
                RValue right = parent.SelectedItem as RValue;
                if (right == null) return false;
                return !right.GetGarmetraType().IsUserType && !(right is VariantSelector);
            }
        }

        private bool LinkAvailable
        {
            // The generic link is drawn whenever Link is set, but it can only be hovered or
            // clicked while nothing is selected.
            get { return parent.SelectedItem == null && Link != null; }
        }


        public HelpPanel(PropertiesControl parent)
        {
            this.parent = parent;
            // ResizeRedraw repaints on every size change so the layout is recomputed, and double
            // buffering keeps repaints from flickering.
            SetStyle(ControlStyles.ResizeRedraw, true);
            DoubleBuffered = true;

            closeButton = new Button()
            {
                Image = ZENLEVIO.Controls.Properties.Resources.down.ScaleImage(),
                AutoSize = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
                Visible = true
            };
            closeButton.Width = 22;
            closeButton.Height = 22;
            // Width may not be final yet, so OnSizeChanged repeats this placement.
            closeButton.Left = Width - closeButton.Width - 5;
            closeButton.Top = 5;
            // Closing goes through the parent's property instead of hiding the panel directly.
            closeButton.Click += (sender, args) => parent.ContextHelpVisible = false;

            Controls.Add(closeButton);

        }

        protected override void OnSizeChanged(EventArgs e)
        {
            closeButton.Left = Width - closeButton.Width - 5;
            closeButton.Top = 5;
            base.OnSizeChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the scaled image created in the constructor.
            closeButton?.Image.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Strips trailing "*", "?" and "Array" suffixes repeatedly in any order, e.g.
        /// "IntegerArray?*" becomes "IntegerArray?", then "IntegerArray", then "Integer"; any type
        /// starting with "&lt;T&gt;" collapses to "&lt;T&gt;".
        /// </summary>
        private static string ExtractBasicType(string dataType)
        {
            if (dataType.StartsWith("<T>"))
            {
                return "<T>";
            }

            while (true)
            {
                if (dataType.EndsWith("*"))
                {
                    dataType = dataType.Remove(dataType.Length - 1);
                }
                else if (dataType.EndsWith("?"))
                {
                    dataType = dataType.Remove(dataType.Length - 1);
                }
                else if (dataType.EndsWith("Array"))
                {
                    dataType = dataType.Remove(dataType.Length - 5);
                }
                else
                {
                    break;
                }
            }

            return dataType;
        }

        /// <summary>
        /// Replaces the basic type with "T", e.g. "IntegerArray*" has basic type "Integer" and
        /// becomes "TArray*"; Replace swaps every occurrence of the basic type.
        /// </summary>
        private static string ExtractBasicTypeInTNotation(string dataType)
        {
            if (dataType.StartsWith("<T>"))
            {
                return dataType;
            }

            string basicType = ExtractBasicType(dataType);

            return dataType.Replace(basicType, "T");
        }

        /// <summary>
        /// Only the first hovered target in the order link, type link, type button is handled, and
        /// ReleasePlugin(true) runs on every click, even when nothing is hovered.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (ShowLinkHovered)
            {
                parent.RequestHelp(Link);
            }
            else if (TypeLinkHovered)
            {
                RowPresenter selected = parent.SelectedItem as RowPresenter;
                if (selected == null) return;
                var basicType = ExtractBasicType(selected.GetTypeAsString());
                // For a type "Integer*" this requests "datatypes/Integer.html".
                parent.RequestHelp($"datatypes/{basicType}.html");
            }
            else if (TypeButtonHovered)
            {
                RowPresenter selected = parent.SelectedItem as RowPresenter;
                if (selected == null) return;
                // Generic types open the generic filters page; every other type opens the general
                // data types page.
                if (ExtractBasicTypeInTNotation(selected.GetTypeAsString()).StartsWith("<T>"))
                {
                    parent.RequestHelp($"programming_model/GenericFilters.html");
                }
                else
                {
                    parent.RequestHelp($"programming_model/DataTypes.html");
                }
            }
            parent.ReleasePlugin(true);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Each flag requires both availability and containment; the property setters repaint
            // when a flag flips.
            ShowLinkHovered = LinkAvailable && showLinkRectangle.Contains(e.Location);
            TypeLinkHovered = TypeHelpAvailable && typeLinkRectangle.Contains(e.Location);
            TypeButtonHovered = TypeHelpAvailable && typeButtonRectangle.Contains(e.Location);
            if (ShowLinkHovered || TypeLinkHovered || TypeButtonHovered) Cursor = Cursors.Hand;
            else ResetCursor();

            // The grip cursor overrides the hand cursor in the top 5 pixels.
            if (e.Location.Y < 5)
                Cursor = System.Windows.Forms.Cursors.SizeNS;


            if (IsResizing)
            {
                // The offset is measured from the press point on every move, so the parent resizes
                // continuously while dragging.
                int dy = e.Location.Y - downPoint.Y;
                parent.ResizeHelp(dy);
                Cursor = System.Windows.Forms.Cursors.SizeNS;
            }


            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a press inside the top 5 pixels starts resizing.
            if (e.Location.Y < 5)
            {
                downPoint = e.Location;
                IsResizing = true;
            }

            // Any press or release on the panel closes an open selector menu in the parent.
            parent.HideSelectorMenuIfOpened();

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (IsResizing)
            {
                // Reports the final offset once more before ending the resize.
                int dy = e.Location.Y - downPoint.Y;
                parent.ResizeHelp(dy);
                IsResizing = false;
            }

            parent.HideSelectorMenuIfOpened();

            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;

            Rectangle helpRectangle = new Rectangle(0, 0, Width, Height);

            g.FillRectangle(parent.BackgroundBrush, helpRectangle);
            // The extra lines at y -1 and -2 lie above the panel's own area.
            g.DrawLine(SystemPens.ControlDark, new Point(helpRectangle.Left, helpRectangle.Top), new Point(helpRectangle.Right, helpRectangle.Top));
            g.DrawLine(SystemPens.ControlLight, new Point(helpRectangle.Left, helpRectangle.Top - 1), new Point(helpRectangle.Right, helpRectangle.Top - 1));
            g.DrawLine(SystemPens.ControlLight, new Point(helpRectangle.Left, helpRectangle.Top - 2), new Point(helpRectangle.Right, helpRectangle.Top - 2));

            // Top margin of the first text line, scaled for the current DPI.
            int typeLine1 = PropertiesControl.ScaleDpiY(5);

            // Text that does not fit its box ends with an ellipsis.
            StringFormat format = new StringFormat
            {
                Trimming = StringTrimming.EllipsisCharacter
            };

            using (format)
            {
                // Headings use a bold font two points larger than the panel font.
                using (Font boldFont = new Font(Font.FontFamily, Font.Size + 2, Font.Style | FontStyle.Bold))
                {
                    // A selected row takes priority; generic help needs both Title and
                    // Description; otherwise the translated placeholder is shown.
                    RowPresenter presenter = parent.SelectedItem as RowPresenter;
                    if (presenter != null)
                    {
                        DrawHelpForRowPresenter(presenter, g, boldFont, typeLine1, helpRectangle, format);
                    }
                    else if (Description != null && Title != null)
                    {
                        DrawGenericHelp(g, boldFont, typeLine1, helpRectangle, format);
                    }
                    else
                    {
                        string emptyHelp = parent.Tr("No element selected.");
                        SizeF size = g.MeasureString(emptyHelp, boldFont);
                        g.DrawString(emptyHelp, boldFont, parent.ForegroundBrush, new RectangleF(5, typeLine1, helpRectangle.Width - 30, size.Height), format);
                    }
                }
            }
        }

        private void DrawGenericHelp(Graphics g, Font boldFont, int line1, Rectangle helpRectangle, StringFormat format)
        {
            var titleSize = g.MeasureString(Title, boldFont);

            // The icon is 16 pixels scaled by the DPI factor, and the title then starts after the
            // icon plus a 4-pixel gap.
            if (Icon != null)
            {
                g.DrawImage(Icon, 5, line1, 16 * HighDPIHelper.RelativeDPI, 16 * HighDPIHelper.RelativeDPI);
            }

            const int iconWidth = 16;
            if (Icon == null)
            {
                g.DrawString(Title, boldFont, parent.ForegroundBrush, new RectangleF(5, line1, helpRectangle.Width - 30, titleSize.Height), format);
            }
            else
            {
                g.DrawString(Title, boldFont, parent.ForegroundBrush, new RectangleF(5 + (iconWidth + 4) * HighDPIHelper.RelativeDPI, line1, helpRectangle.Width - (39 + 16) * HighDPIHelper.RelativeDPI, titleSize.Height), format);
            }

            // The description is wrapped to the panel width minus 10 scaled pixels, and its
            // measured height sets the box height.
            var dataSize = g.MeasureString(Description, Font, new SizeF(Width - (int)(10 * HighDPIHelper.RelativeDPI), 0), format);

            var descriptionBox = new Rectangle(5, line1 + boldFont.Height + 6.Rescale(), Width - 10.Rescale(), (int)dataSize.Height);

            g.DrawString(Description, Font, parent.ForegroundBrush, descriptionBox, format);

            if (Link != null)
            {
                const string message = "Show help...";
                using (var linkFont = new Font(Font.FontFamily, Font.Size, Font.Style | FontStyle.Underline))
                {
                    string linkMessage = parent.Tr(message);
                    var linkTextSize = g.MeasureString(linkMessage, linkFont);

                    // Right-aligns the link in the description box, e.g. box x 5, width 290, text
                    // width 80 gives 5 + 290 - 5 - 80 + 3 = 213; negative results clamp to 0.
                    int linkX = descriptionBox.X + descriptionBox.Width - 5 - (int)linkTextSize.Width + 3;
                    linkX = Math.Max(0, linkX);

                    // Pins the link 5 pixels above the bottom edge, but never above the
                    // description's bottom, so a long description pushes it down.
                    int linkY = Math.Max(Height - (int)linkTextSize.Height - 5,
                        descriptionBox.Y + descriptionBox.Height);

                    Rectangle linkRect = new Rectangle(linkX, linkY, (int)linkTextSize.Width + 3, (int)Math.Min(Width, linkTextSize.Height));
                    // Stored for OnMouseMove; unlike the type link it stays blue when hovered.
                    showLinkRectangle = linkRect;
                    g.DrawString(linkMessage, linkFont, Brushes.Blue, linkRect, format);
                }
            }
        }

        private void DrawHelpForRowPresenter(RowPresenter presenter, Graphics g, Font boldFont, int line1, Rectangle helpRectangle, StringFormat format)
        {
            var rowPresenter = presenter;
            var nameSize = g.MeasureString(rowPresenter.Tooltip, boldFont);
            // Shows AlternativeName when set, else Name, while the heading height is measured from
            // the tooltip text.
            g.DrawString(rowPresenter.AlternativeName ?? rowPresenter.Name, boldFont, parent.ForegroundBrush, new RectangleF(5, line1, helpRectangle.Width - 30, nameSize.Height), format);

            // Wraps the tooltip at Width - 10 without DPI scaling, unlike the generic description.
            var dataSize = g.MeasureString(rowPresenter.Tooltip, Font, Width - 10);

            var descriptionBox = new Rectangle(5, line1 + boldFont.Height + 6, Width - 10, (int)dataSize.Height);

            g.DrawString(rowPresenter.Tooltip, Font, parent.ForegroundBrush, descriptionBox);

            // When type help is unavailable, painting stops here and the type rectangles keep
            // their old values.
            if (!TypeHelpAvailable)
                return;

            // The type string is drawn as a link immediately after the translated "Type: " label,
            // 5 pixels below the description.
            var typeLabelSize = g.MeasureString(parent.Tr("Type: "), Font);
            g.DrawString(parent.Tr("Type: "), Font, parent.ForegroundBrush, descriptionBox.X, descriptionBox.Bottom + 5);

            using (var linkFont = new Font(Font.FontFamily, Font.Size, Font.Style | FontStyle.Underline))
            {
                var typeLinkTextSize = g.MeasureString(rowPresenter.GetTypeAsString(), linkFont);
                var typeLinkRect = new Rectangle(descriptionBox.X + (int)typeLabelSize.Width,
                    descriptionBox.Bottom + 5,
                    (int)typeLinkTextSize.Width + 3, (int)typeLinkTextSize.Height);

                typeLinkRectangle = typeLinkRect;

                g.DrawString(rowPresenter.GetTypeAsString(), linkFont, TypeLinkHovered ? Brushes.Red : Brushes.Blue, typeLinkRect);

                // The help button is 16 scaled pixels square, 5 scaled pixels right of the type
                // link and raised 2 scaled pixels.
                typeButtonRectangle = new Rectangle(typeLinkRect.Right + (int)(5 * HighDPIHelper.RelativeDPI), typeLinkRect.Y - (int)(2 * HighDPIHelper.RelativeDPI),
                    (int)(16 * HighDPIHelper.RelativeDPI), (int)(16 * HighDPIHelper.RelativeDPI));

                // A hovered button is drawn 1 scaled pixel larger on each side.
                var buttonBkg = new Rectangle(typeButtonRectangle.X - (int)(1 * HighDPIHelper.RelativeDPI), typeButtonRectangle.Y - (int)(1 * HighDPIHelper.RelativeDPI), typeButtonRectangle.Width + (int)(2 * HighDPIHelper.RelativeDPI), typeButtonRectangle.Height + (int)(2 * HighDPIHelper.RelativeDPI));
                g.DrawImage(Resources.help_16px, TypeButtonHovered ? buttonBkg : typeButtonRectangle);
            }
        }
    }
}
