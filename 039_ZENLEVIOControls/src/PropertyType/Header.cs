/*
 * Draws and lays out the column header row of the properties grid, reading column positions,
 * widths and titles from the controller's ColumnManager. Selector columns show an icon. The Value
 * column shows its title with an optional rerun-state icon beside it, and other columns show a
 * centered, ellipsis-trimmed title. Splitter lines follow at each visible column's left edge and
 * after the last visible column. A nested accessible object reports the header to accessibility
 * tools, and GetTooltipX supplies the tip for the column under an x position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TallaRo.Controls;

namespace ZENLEVIO.Controls.PropertyType
{
    internal class Header : BaseProperty
    {
        internal override AccessibleObject CreateAccessibleObject()
        {
            return new HeaderAccessibleObject(this);
        }

        /// <summary>
        /// Accessibility wrapper that reports the whole header as one selectable column-header
        /// element.
        /// </summary>
        public class HeaderAccessibleObject : AccessibleObject
        {
            private Header header;

            public HeaderAccessibleObject(Header header)
            {
                this.header = header;
            }

            public override string Name
            {
                get
                {
                    return "Header " + header.GetType().ToString();
                }
            }

            public override Rectangle Bounds
            {
                get
                {
                    // Top is in control coordinates, so it is converted to screen space; the width
                    // is the full line width and the height is the header height.
                    var origin = header.ParentController.PointToScreen(new Point(0, header.Top));
                    return new Rectangle(
                        origin.X,
                        origin.Y,
                        header.ParentController.Manager.LineWidth,
                        header.ParentController.Manager.HeaderHeight);
                }
            }

            public override AccessibleStates State
            {
                get
                {
                    return AccessibleStates.Selectable;
                }
            }

            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.ColumnHeader;
                }
            }

            /// <summary>
            /// x and y are screen coordinates; they are tested directly against Bounds, which is
            /// computed in screen space.
            /// </summary>
            public override AccessibleObject HitTest(int x, int y)
            {
                var point = new Point(x, y);
                if (!Bounds.Contains(point))
                    return null;

                return this;
            }
        }

        /// <summary>
        /// Shared format for plain column titles: centered both ways, trimmed with an ellipsis, and
        /// limited to whole lines.
        /// </summary>
        private static readonly StringFormat labelFormat = new StringFormat()
        {
            Trimming = StringTrimming.EllipsisCharacter,
            FormatFlags = StringFormatFlags.LineLimit,
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
        };

        private ColumnManager Manager
        {
            get
            {
                return ParentController.Manager;
            }
        }

        public Header(PropertiesControl controller) : base(controller, null)
        {
        }

        private string RerunTooltip  
        {
            get
            {
                // Starts with the rerun reason and a blank line when a reason is set, or with a
                // single newline otherwise. A sentence is then added for the Active or Inactive
                // state; other states add nothing.
                var reasonStr = Environment.NewLine;
                if (!String.IsNullOrEmpty(ParentController.RerunReason))
                    reasonStr = ParentController.Tr("Reason") + ": " + ParentController.RerunReason + Environment.NewLine + Environment.NewLine;

                switch ((ParentController.Rerun))
                {
                    case PropertiesControl.RerunState.Active:
                        reasonStr += ParentController.Tr("For this filter changes will be applied immediately");
                        break;
                    case PropertiesControl.RerunState.Inactive:
                        reasonStr += ParentController.Tr("For this filter changes will be applied in the next iteration.");
                        break;
                }

                return reasonStr;
            }
        }

        private Image RerunIcon
        {
            get
            {
                // Null for any state other than Active or Inactive, in which case the Value column
                // draws no icon.
                Image icon;
                switch ((ParentController.Rerun))
                {
                    case PropertiesControl.RerunState.Active:
                        icon = ParentController.RerunIcon;
                        break;
                    case PropertiesControl.RerunState.Inactive:
                        icon = ParentController.RerunOffIcon;
                        break;
                    default:
                        icon = null;
                        break;
                }

                return icon;
            }
        }

        public override void DrawRow(Point scroll, Graphics context)
        {
            for (int indeks = 0; indeks < Manager.ColumnsCount; indeks++)
            {
                ColumnManager.ColumnSettings column = Manager[indeks];
                // Hidden columns are skipped here and in the splitter loop below.
                if (column.Hidden)
                    continue;

                if (column.Name == ColumnName.OptionalSelector)
                {
                    // These sizes are base pixel sizes; DrawIcon rescales them for the current
                    // DPI.
                    DrawIcon(scroll, context, indeks, ParentController.GearIcon, 16, 16);
                }
                else if (column.Name == ColumnName.HiddenSelector)
                {
                    DrawIcon(scroll, context, indeks, ParentController.VisibilityIcon, 18, 10);
                }
                else if (column.Name == ColumnName.Connected)
                {
                    DrawIcon(scroll, context, indeks, ParentController.ConnectIcon, 17, 13);
                }
                else if (column.Name == ColumnName.Value)
                {
                    Image icon = RerunIcon;
                    Size iconSize = Size.Empty;
                    if (icon != null)
                        iconSize = new Size((int)(16f * HighDPIHelper.RelativeDPI), (int)(16f * HighDPIHelper.RelativeDPI));

                    SizeF textSize = context.MeasureString(column.Title, ParentController.Font);
                    Rectangle bound = ColumnBound(indeks);
                    int spacing = 5;

                    // Text and icon are centered as one block. The total width is the text width
                    // plus 5 of spacing plus the icon width, for example 60 + 5 + 16 = 81.
                    int totalWidth = (int)textSize.Width;
                    if (iconSize.Width != 0)
                        totalWidth += spacing + iconSize.Width;

                    int textX = Utilities.CenterOffset(totalWidth, bound.Width) + bound.Left + scroll.X;
                    int textY = Utilities.CenterOffset((int)textSize.Height, bound.Height) + bound.Top;

                    context.DrawString(
                        column.Title,
                        ParentController.Font,
                        ParentController.ForegroundBrush,
                        textX,
                        textY);

                    // The icon is placed directly after the text, separated by the same spacing
                    // that went into the centered width.
                    if (icon != null)
                    {
                        int iconY = Utilities.CenterOffset(iconSize.Height, bound.Height);
                        context.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        context.DrawImage(
                            icon,
                            textX + (int)textSize.Width + spacing,
                            iconY,
                            iconSize.Width,
                            iconSize.Height);
                    }
                }
                else
                {
                    Rectangle bound = ColumnBound(indeks);
                    context.DrawString(
                        column.Title,
                        ParentController.Font,
                        ParentController.ForegroundBrush,
                        new RectangleF(bound.X + scroll.X, scroll.Y, bound.Width, bound.Height),
                        labelFormat);
                }
            }

            // Separators are drawn after all titles so that no title paints over them.
            for (int i = 0; i < Manager.ColumnsCount; i++)
            {
                if (Manager[i].Hidden)
                    continue;
                int splitterPosition = Manager[i].Left;
                context.DrawLine(ParentController.GridColor, splitterPosition + scroll.X, scroll.Y, splitterPosition + scroll.X, Manager.HeaderHeight + scroll.Y);
            }

            var lastVisibleColumnName = Manager.GetLastVisibleColumn();
            if (lastVisibleColumnName != ColumnName.None)
            {
                // The closing line sits at the right edge of the last visible column, its Left
                // plus its Width.
                int lastPosition = Manager[lastVisibleColumnName].Left + Manager[lastVisibleColumnName].Width;
                context.DrawLine(ParentController.GridColor, lastPosition + scroll.X, scroll.Y, lastPosition + scroll.X, Manager.HeaderHeight + scroll.Y);
            }
        }

        /// <summary>
        /// Draws icon centered in column i. When the scaled icon is wider than the column, its
        /// right part is clipped rather than the whole icon being squeezed.
        /// </summary>
        private void DrawIcon(Point offset, Graphics context, int i, Image icon, int width, int height)
        {
            int iconHeight = HighDPIHelper.Rescale(height, null, 0);
            int iconWidth = HighDPIHelper.Rescale(width, null, 0);

            int offset_x = Utilities.CenterOffset(iconWidth, Manager[i].Width);
            int offset_y = Utilities.CenterOffset(iconHeight, Manager.HeaderHeight);

            // A negative offset, which comes from an icon wider than its column, is clamped so the
            // icon starts at the column's left edge.
            offset_x = Math.Max(0, offset_x);

            var iconRectangle = new Rectangle(
                offset.X + Manager[i].Left + offset_x,
                offset.Y + offset_y,
                iconWidth,
                iconHeight);

            float k = 1;
            // Measures how far the icon's right edge passes the column's right edge. For example,
            // a 20-pixel icon clamped to the left of a 15-pixel column overlaps by 5, so k = 1 -
            // 5/20 = 0.75. The drawn width then becomes 15, and cropRect takes the left 75% of the
            // source image, which keeps the icon's proportions.
            int overlap = iconRectangle.Right - Manager[i].Left - offset.X - Manager[i].Width;
            if (overlap > 0)
            {
                k = 1 - overlap / ((float)iconRectangle.Width);
                iconRectangle = new Rectangle(iconRectangle.X, iconRectangle.Y, (int)(iconRectangle.Width * k), iconRectangle.Height);
            }

            var cropRect = new Rectangle(0, 0, (int)(icon.Width * k), icon.Height);

            context.InterpolationMode = InterpolationMode.HighQualityBicubic;
            context.DrawImage(icon, iconRectangle, cropRect, GraphicsUnit.Pixel);
        }

        public override int ComputeLayout(int topPosition)
        {
            // The header is one header-height tall; the returned value is the top of the next row.
            Top = topPosition;
            Height = ParentController.Manager.HeaderHeight;
            return Height + Top;
        }

        public override BaseProperty GetItemAtXY(int x, int y)
        {
            // Any point inside the row resolves to the header itself.
            if (!InItemRegion(x, y))
                return null;
            return this;
        }

        public override void Invalidate()
        {
            // A header change affects the whole grid, so the controller's layout is invalidated
            // and repainted instead of just this row.
            ParentController.InvalidateLayout();
            ParentController.ForceRepaint();
        }

        /// <summary>
        /// The header holds no value, so there is nothing to update.
        /// </summary>
        public override void UpdateControl()
        {
        }

        /// <summary>
        /// Returns the column tip for the column under x. For the Value column with a known rerun
        /// state, it appends a period, a blank line, the state name and RerunTooltip.
        /// </summary>
        public string GetTooltipX(int x)
        {
            ColumnName columnName = Manager.GetColumnName(x);
            string retValue = Manager[columnName].Tip;
            if (columnName == ColumnName.Value)
            {
                if (ParentController.Rerun != PropertiesControl.RerunState.Unknown)
                {
                    retValue += ".";
                    String rerunTip = RerunTooltip;
                    if (!String.IsNullOrEmpty(rerunTip))
                    {
                        retValue += Environment.NewLine + Environment.NewLine;
                        retValue += ParentController.Tr("Rerun state ") + ": " + ParentController.Rerun + Environment.NewLine + rerunTip;
                    }
                }
            }
            return retValue;
        }
    }
}
