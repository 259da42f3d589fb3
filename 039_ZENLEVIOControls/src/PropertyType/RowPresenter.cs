/*
 * Draws and drives one row of a property grid. A row lays out itself and its expanded children
 * vertically, paints each column cell (name, tip, type, value, selector checkboxes and icons)
 * through shared drawing helpers, and turns clicks and context-menu commands into calls on
 * abstract value operations that subclasses implement. Geometry comes from the owning controller's
 * column manager, so column Left/Width, LineHeight, ButtonOffset and WorkspaceSize are shared
 * state read on each paint and click. ComputeLayout must run before DrawRow, which relies on the
 * Height it sets. Copy, paste, import and export go through the controller's OnRequestIoOperation
 * and report changes through UpdateData, and a nested accessible class exposes each column as a
 * text child.
 */
using TallaRo.Controls;

using Garmetra;

using ZENLEVIO.Common;
using ZENLEVIO.Forms;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace ZENLEVIO.Controls.PropertyType
{
    /// <summary>
    /// Base for property rows whose subclasses supply value access through the abstract members.
    /// This class handles painting, layout, hit testing, click handling and context-menu
    /// construction on top of those members.
    /// </summary>
    public abstract class RowPresenter : BaseProperty
    {
        #region Constants

        /// <summary>
        /// Upper bound on characters passed to measuring and drawing. DrawColumnString cuts longer
        /// text to this many characters before both steps, so a huge value shows only its first
        /// 3000 characters, ended with an ellipsis if the cell is too narrow.
        /// </summary>
        public const int MaxStringLengthToDraw = 3000;
        /// <summary>
        /// Logical pixel size of the editor button icon. It is also the horizontal space reserved
        /// before value text when an icon sits at the left of the value cell, and it is DPI-scaled
        /// at each use.
        /// </summary>
        private const int SourceIconWidth = 15;

        #endregion Constants

        #region Public Enums

        /// <summary>
        /// Horizontal placement of an image within its column, consumed by DrawColumnImage. Left
        /// starts at the column's left edge, Right puts the image flush against the right edge, and
        /// Center splits the remaining space.
        /// </summary>
        public enum Alignment
        {
            Left,
            Right,
            Center
        }

        /// <summary>
        /// Editing style reported to accessibility clients: Inline when the row has an editor,
        /// Dialog when it only has a plugin, None otherwise.
        /// </summary>
        public enum EditorType
        {
            Dialog,
            Inline,
            None,
        }

        #endregion Public Enums

        #region Private Enums

        /// <summary>
        /// Selects which image DrawConnectionButton paints: Create for rows already connected,
        /// Disabled for unconnected rows that have sources available.
        /// </summary>
        private enum ConnectionButtonState
        {
            Create,
            Disabled
        }

        #endregion Private Enums

        #region Public Classes

        /// <summary>
        /// Accessible child representing one column cell of a row. It carries a text value captured
        /// at creation and computes its screen bounds on demand from the owning row.
        /// </summary>
        public class StringAccessibleObject : AccessibleObject
        {
            #region Private Fields

            /// <summary>
            /// Column title taken from the column manager at construction; the Name setter
            /// overwrites it.
            /// </summary>
            private string name;
            private string value;
            private BaseProperty parentProperty;
            private ColumnName col_name;
            /// <summary>
            /// Prefix prepended to the column title in Name. The only caller in this class passes
            /// an empty string, so there Name equals the title.
            /// </summary>
            private readonly string propName;

            #endregion Private Fields

            #region Public Constructors

            public StringAccessibleObject(string value, BaseProperty parentProperty, ColumnName col_name, string propName)
            {
                // The explicit cast throws InvalidCastException when the parent is not a
                // RowPresenter, so only rows of this class can own these children.
                var parameter = (RowPresenter)parentProperty;
                this.name = parameter.ParentController.Manager[col_name].Title;
                this.value = value;
                this.col_name = col_name;
                this.propName = propName;
                this.parentProperty = parentProperty;
            }

            #endregion Public Constructors

            #region Public Properties

            public override Rectangle Bounds
            {
                get
                {
                    // Converts the row's top edge from control to screen coordinates. The scroll
                    // offset is subtracted next so that a scrolled grid reports where the cell
                    // actually appears.
                    Point windowLocation = ((RowPresenter)parentProperty).ParentController.PointToScreen(new Point(0, parentProperty.Top));
                    Point scroll = ((RowPresenter)parentProperty).ParentController.ScrollOffset;
                    ColumnManager manager = ((RowPresenter)parentProperty).ParentController.Manager;

                    // Example: row screen origin (500, 300), scroll (0, 40), column Left 120,
                    // Width 80 and LineHeight 20 give a rectangle at (620, 260) sized 80 by 20.
                    return new Rectangle(windowLocation.X - scroll.X + manager[col_name].Left, windowLocation.Y - scroll.Y, manager[col_name].Width, manager.LineHeight);
                }
            }

            /// <summary>
            /// Getter and setter are asymmetric: reading returns prefix plus title, while writing
            /// replaces only the title, so the prefix survives a rename.
            /// </summary>
            public override string Name { get { return propName + name; } set { name = value; } }

            public override string Value
            {
                get
                {
                    return value;
                }
                set
                {
                    this.value = value;
                }
            }

            #endregion Public Properties
        }

        #endregion Public Classes

        #region Abstract Methods

        /// <summary>
        /// Value operations implemented by subclasses. Painting, menus and clicks call them to read
        /// the value and its nil state, toggle nil, reset to default and change visibility.
        /// </summary>
        public abstract bool IsValueNil();

        public abstract string GetValueAsString();

        public abstract string GetTypeAsString();

        public abstract void SetNil();

        public abstract void RestoreFromNil();

        public abstract void SetDefaultData();

        public abstract void Hide();

        public abstract void Show();

        #endregion Abstract Methods

        /// <summary>
        /// Supplies the accessibility object that exposes this row and one child per column.
        /// </summary>
        internal override AccessibleObject CreateAccessibleObject()
        {
            return new RowPresenterAccessibleObject(this);
        }

        #region Public Properties

        /// <summary>
        /// Optional and Conditional both make the value nillable. They differ only in display (Auto
        /// versus Nil in GetColumnValueText), and only subclasses set them.
        /// </summary>
        public bool Optional { get; protected set; }

        public bool Conditional { get; protected set; }

        public string Name { get; protected set; } // name displayed in Properties Control

        /// <summary>
        /// A row can be hidden only if it cannot be disabled, the controller has hiding switched
        /// on, it is marked Hideable, it is not connected, and it is either top-level or marked
        /// Groupped. The hidden-selector icon, its click and the Hide/Show menu items all depend on
        /// this.
        /// </summary>
        internal virtual bool IsHideable {
            get
            {
                return !HasState(ItemState.CanBeDisabled) && !ParentController.HidingDisabled
                    && HasState(ItemState.Hideable) && !Connected && (Parent == null || HasState(ItemState.Groupped));
            }
        }

        public string AlternativeName { get; set; }

        /// <summary>
        /// A non-empty AlternativeName wins, otherwise Name is shown; an empty AlternativeName
        /// counts as unset.
        /// </summary>
        public string VisibleName
        {
            get
            {
                if (!string.IsNullOrEmpty(AlternativeName))
                    return AlternativeName;
                return Name;
            }
        }

        public bool Nillable => Optional || Conditional;

        #endregion Public Properties

        #region Constructions

        protected RowPresenter(PropertiesControl controller, BaseProperty parent) : base(controller, parent)
        {
        }

        #endregion Constructions

        #region Public Methods

        /// <summary>
        /// Hit test in control coordinates. A point outside this row's region returns null. When
        /// the row is expanded with children, each child is asked in order and the first non-null
        /// answer wins, so the deepest matching row is returned. Otherwise the row itself matches.
        /// </summary>
        public override BaseProperty GetItemAtXY(int x, int y)
        {
            if (!InItemRegion(x, y))
                return null;

            if (ChildCount != 0 && Expanded)

                foreach (BaseProperty item in this.Items)
                {
                    var retVal = item.GetItemAtXY(x, y);
                    if (retVal != null)
                        return retVal;
                }

            return this;
        }

        /// <summary>
        /// Assigns vertical positions depth-first and returns the y just below this row and its
        /// visible descendants. Example: topPosition 100, LineHeight 20, and two expanded children
        /// of heights 20 and 60 give Top 100, children at 120 and 140, return value 200 and Height
        /// 100. A collapsed or childless row gets Height equal to LineHeight.
        /// </summary>
        public override int ComputeLayout(int topPosition)
        {
            Top = topPosition;
            topPosition += ParentController.Manager.LineHeight;

            if (Expandable && Expanded && ChildCount > 0)
            {
                foreach (BaseProperty p in Items)
                {
                    // Each child is placed at the running position, and the loop then advances by
                    // the Height that this recursive call has just set.
                    p.ComputeLayout(topPosition);
                    topPosition += p.Height;
                }
            }

            Height = topPosition - Top;
            return topPosition;
        }

        /// <summary>
        /// Chooses the value cell text in priority order: Connected, then nil Optional as Auto,
        /// then nil Conditional as Nil, then a dash when type details are hidden, else the subclass
        /// value. A nil row that is both Optional and Conditional shows Auto. Labels pass through
        /// the controller's Tr translation.
        /// </summary>
        public virtual string GetColumnValueText()
        {
            if (Connected)
                return ParentController.Tr("Connected");
            if (IsValueNil() && Optional)
                return ParentController.Tr("Auto");
            if (IsValueNil() && Conditional)
                return ParentController.Tr("Nil");
            if (TypeDetailsHidden)
                return "-";
            return GetValueAsString();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Value cells of unconnected rows are bold when they differ from default. In manual
        /// default mode the IsManuallyDefault flag decides instead of IsDefaultValue. Every other
        /// case uses the control's normal font.
        /// </summary>
        protected virtual Font GetFontStyle(ColumnName columnName)
        {
            if (columnName == ColumnName.Value && !Connected)
            {
                if (IsManualDefaultMode)
                {
                    if (!IsManuallyDefault)
                        return ParentController.BoldFont;
                }
                else if (!IsDefaultValue)
                {
                    return ParentController.BoldFont;
                }
            }
            return ParentController.Font;
        }

        /// <summary>
        /// Draws one text cell. xOffset shifts text right and narrows it, for example to leave room
        /// for an icon. centered centers the text within the usable width. leftMargin only trims
        /// the right end. Empty text and hidden columns draw nothing, and cells outside the
        /// horizontal workspace are skipped.
        /// </summary>
        protected void DrawColumnString(Graphics context, int xOffset, string text, ColumnName columnName, int posX, int posY, bool centered = false, int leftMargin = 0)
        {
            if (string.IsNullOrEmpty(text))
                return;

            // Tabs become four spaces, and line breaks become visible placeholder characters, so
            // multi-line values stay on one line of the grid.
            text = text.Replace("\t", "    ");
            text = text.Replace("\n", "□");
            text = text.Replace("\r", "▫");

            if (ParentController.Manager[columnName].Hidden)
                return;

            ColumnManager manager = ParentController.Manager;
            int indentOffset = 0;
            int centerOffset = 0;
            int rightOffset = 0;
            Color fontColor = GetFontColor(columnName);
            // Vertical offset that centers the font within the line. It is added to the text point
            // but removed again for the bounds, which rely on VerticalCenter instead.
            int yOffset = Utilities.CenterOffset(ParentController.Font.Height, ParentController.Manager.LineHeight);

            // The first column is indented by the size for IntendLevel + 1, one level more than
            // the row's depth.
            if (ParentController.Manager.IsFirstColumn(columnName))
                indentOffset = ParentController.Manager.GetIndentSize(IntendLevel + 1);

            if (columnName == ColumnName.Value)
            {
                // Value cells reserve the editor button's width at the right when the row has an
                // editor and a non-nil, unconnected value. rightOffset is negative, so adding it
                // shrinks the width.
                if (this is IPluginDataProvider && ((IPluginDataProvider)this).HasEditor && !Connected && !IsValueNil())
                    rightOffset = -manager.EditorButtonSize;
            }

            if (centered)
            {
                // Only the first MaxStringLengthToDraw characters are measured. The centering
                // width excludes the reserved editor space and xOffset.
                string textToMerasure = text;
                if (textToMerasure.Length > MaxStringLengthToDraw)
                    textToMerasure = text.Substring(0, MaxStringLengthToDraw);
                centerOffset = Utilities.CenterOffset((int)context.MeasureString(textToMerasure, ParentController.Font).Width,
                    manager[columnName].Width + rightOffset - xOffset);
            }

            // Gray text marks nil values in the Value column and disabled rows (both only when
            // unconnected), and read-only rows in any column. This applies only while the row is
            // neither hovered nor selected, so highlighted rows keep the color from GetFontColor.
            if (!HasState(ItemState.Hover) && !HasState(ItemState.Selected))
            {
                if (columnName == ColumnName.Value && IsValueNil() && !Connected ||
                    (IsDisabled && !Connected ||
                    IsReadonly))
                {
                    fontColor = SystemColors.GrayText;
                }
            }

            // Each column except Name starts its text after ButtonOffset.
            int columnButtonOffset = manager.ButtonOffset;
            if (columnName == ColumnName.Name)
                columnButtonOffset = 0;

            Point point = new Point(columnButtonOffset + indentOffset + centerOffset + posX + manager[columnName].Left,
                                    posY + yOffset);

            // Usable width is the column width minus centering and indent, shrunk by the reserved
            // editor space. The rectangle then also subtracts xOffset, ButtonOffset and
            // leftMargin. Example: width 150, indent 0, not centered, editor reserve 16, xOffset
            // 15 and ButtonOffset 4 give 150 - 16 = 134, then 134 - 15 - 4 = 115 pixels.
            int maxWidth = manager[columnName].Width - centerOffset - indentOffset + rightOffset;
            Rectangle bounds = new Rectangle(xOffset + point.X,
                                             point.Y - yOffset,
                                                maxWidth - xOffset - columnButtonOffset - leftMargin,
                                                manager.LineHeight);

            // Horizontal culling: a box starting past the workspace width or ending left of zero
            // is not drawn.
            if (bounds.Left > manager.WorkspaceSize.Width || bounds.Right < 0)
                return;

            // Let's avoid crashes due long string drawing.
            if (text.Length > MaxStringLengthToDraw)
                text = text.Substring(0, MaxStringLengthToDraw);

            // TextRenderer ends overflowing text with an ellipsis, treats ampersands literally
            // rather than as mnemonic prefixes, and centers vertically within the full line
            // height.
            TextRenderer.DrawText(context,
                                    text,
                                    GetFontStyle(columnName),
                                    bounds,
                                    fontColor,
                                    Color.Transparent,
                                    TextFormatFlags.EndEllipsis |
                                    TextFormatFlags.NoPrefix |
                                    TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Centers a checkbox glyph in the cell, one pixel below exact vertical centering. The
        /// glyph is culled by its left edge, with a 10-pixel allowance to the left of zero.
        /// </summary>
        protected void DrawColumnCheckBox(Graphics context, bool state, ColumnName columnName, int posX, int posY, bool hidden)
        {
            if (ParentController.Manager[columnName].Hidden)
                return;

            var boxSize = System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(context, CheckBoxState.UncheckedNormal);
            int yCenterOffset = posY + Utilities.CenterOffset(boxSize.Height, ParentController.Manager.LineHeight) + 1;

            int xCenterOffset = posX + ParentController.Manager[columnName].Left +
                                Utilities.CenterOffset(boxSize.Width, ParentController.Manager[columnName].Width);

            if (xCenterOffset > ParentController.Manager.WorkspaceSize.Width || xCenterOffset + 10 < 0)
                return;

            CheckBoxState checkBoxState;
            // The disabled glyph is used only when the whole control is disabled and the row is
            // neither read-only nor frozen. In every other case the normal glyph is drawn.
            if (!ParentController.Enabled && !IsReadonly && !IsFrozen)
                checkBoxState = state ? CheckBoxState.CheckedDisabled : CheckBoxState.UncheckedDisabled;
            else
                checkBoxState = state ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;

            CheckBoxRenderer.DrawCheckBox(context,
                                            new Point(xCenterOffset, yCenterOffset),
                                            checkBoxState);
        }

        /// <summary>
        /// Draws an icon at a DPI-scaled 16 by 16 size. When the icon would extend past the
        /// column's right edge, destination and source are cropped by the same ratio, so the
        /// visible part is clipped rather than squashed.
        /// </summary>
        protected void DrawColumnImage(Graphics context, Image img, ColumnName columnName, int posX, int posY, Alignment alignment = Alignment.Center)
        {
            if (ParentController.Manager[columnName].Hidden)
                return;

            var imgSize = new Size(PropertiesControl.ScaleDpiX(16), PropertiesControl.ScaleDpiY(16));
            int yCenterOffset = posY + Utilities.CenterOffset(imgSize.Height, ParentController.Manager.LineHeight) + 1;

            int xCenterOffset = posX + ParentController.Manager[columnName].Left;
            if (alignment == Alignment.Center)
                xCenterOffset += Utilities.CenterOffset(imgSize.Width, ParentController.Manager[columnName].Width);
            else if (alignment == Alignment.Right)
                xCenterOffset += ParentController.Manager[columnName].Width - imgSize.Width;

            if (xCenterOffset > ParentController.Manager.WorkspaceSize.Width || xCenterOffset + 10 < 0)
                return;

            // Example: a 32-pixel-wide source drawn at 16 pixels, with only 10 pixels left in the
            // column, gets a 10-pixel destination and a source width of 32 * 10 / 16 = 20, keeping
            // the scale.
            int needWidth = xCenterOffset - ParentController.Manager[columnName].Left;
            int maxIconWidth = Math.Min(ParentController.Manager[columnName].Width - needWidth, imgSize.Width);
            Rectangle destinationImageRectangle = new Rectangle(
                                            xCenterOffset, yCenterOffset,
                                            maxIconWidth,
                                            imgSize.Height);
            Rectangle sourceImageRectangle = new Rectangle(0, 0, img.Width * maxIconWidth / imgSize.Width, img.Height);

            // The interpolation mode is set on the caller's Graphics and stays set after this
            // method returns.
            context.InterpolationMode = InterpolationMode.HighQualityBicubic;
            context.DrawImage(img, destinationImageRectangle, sourceImageRectangle, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Paints a push button filling the cell minus a one-pixel border, with the image scaled by
        /// RelativeDPI and centered on it. Nothing is drawn when the cell lies outside the current
        /// clip region.
        /// </summary>
        protected void DrawColumnImageButton(Graphics context, Image img, ColumnName columnName, int posX, int posY)
        {
            if (ParentController.Manager[columnName].Hidden)
                return;

            Size proposedSize = new Size((int)(img.Size.Width * HighDPIHelper.RelativeDPI), (int)(img.Size.Height * HighDPIHelper.RelativeDPI));

            int boxHeight = ParentController.Manager.LineHeight - 1;
            int boxWidth = ParentController.Manager[columnName].Width - 1;
            int boxLeft = ParentController.Manager[columnName].Left;

            var boundingRectangle = new Rectangle(posX + boxLeft + 1, posY + 1, boxWidth, boxHeight);

            int xCenterOffset = Utilities.CenterOffset(proposedSize.Width, boundingRectangle.Width);
            int yCenterOffset = Utilities.CenterOffset(proposedSize.Height, boundingRectangle.Height);

            Rectangle finalRect = new Rectangle(boundingRectangle.X + xCenterOffset, boundingRectangle.Y + yCenterOffset + 1, proposedSize.Width, proposedSize.Height);

            if (!context.ClipBounds.IntersectsWith(boundingRectangle))
                return;

            ButtonRenderer.DrawButton(context, boundingRectangle, PushButtonState.Normal);
            context.DrawImage(img, finalRect);
        }

        /// <summary>
        /// Paints the editor icon right-aligned in the Value column, ButtonOffset pixels in from
        /// its right edge, as a rescaled SourceIconWidth square. The larger 64 image variants are
        /// chosen when the relative DPI exceeds 1. Hidden Value columns and disabled rows get no
        /// button.
        /// </summary>
        protected void DrawEditorButton(Graphics context, int posX, int posY)
        {
            var manager = ParentController.Manager;

            if (manager[ColumnName.Value].Hidden || IsDisabled)
                return;

            bool shouldBeSmaller = HighDPIHelper.RelativeDPI > 1;
            Image image = shouldBeSmaller ? ParentController.EditorImage64 : ParentController.EditorImage;
            if (!ParentController.Enabled || IsFrozen)
                image = shouldBeSmaller ? ParentController.EditorImageDisabled64 : ParentController.EditorImage;

            int width = HighDPIHelper.Rescale(SourceIconWidth);
            int height = HighDPIHelper.Rescale(SourceIconWidth);
            int yCenterOffset = posY + Utilities.CenterOffset(height, manager.LineHeight) + 1;
            int xCenterOffset = posX + manager[ColumnName.Value].Right - width - manager.ButtonOffset;

            Rectangle finalRect = new Rectangle(xCenterOffset, yCenterOffset, width, height);
            Rectangle sourceRect = new Rectangle(0, 0, image.Width, image.Height);

            context.InterpolationMode = InterpolationMode.HighQualityBicubic;
            context.DrawImage(image, finalRect, sourceRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Draws an image at its native pixel size, either centered in the column or starting
        /// ButtonOffset from its left edge. Unlike DrawColumnImage, it neither scales, crops nor
        /// culls.
        /// </summary>
        protected void DrawImageInColumn(Point offset, Graphics context, ColumnName column, Image image, bool center)
        {
            if (ParentController.Manager[column].Hidden)
                return;

            int width = ParentController.Manager[column].Width;
            int left = ParentController.Manager[column].Left;
            int yCenterOffset = offset.Y + Utilities.CenterOffset(image.Height, ParentController.Manager.LineHeight);
            int xCenterOffset = offset.X + (center ? Utilities.CenterOffset(image.Width, width) : ParentController.Manager.ButtonOffset);
            context.DrawImage(image, xCenterOffset + left, yCenterOffset + 1, image.Width, image.Height);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Paints the row's cells in a fixed order: name, tip, type and value first, then the
        /// connection button, optional checkbox, hidden selector and default checkbox. Disabled
        /// rows stop after the value, so no interactive selectors appear on them.
        /// </summary>
        protected void DrawLabels(Point position, Graphics context)
        {
            DrawNameLabel(context, position);

            // Tip column
            DrawColumnString(context, 0, Tooltip, ColumnName.Tip, position.X, position.Y);

            // Type column
            DrawColumnString(context, 0, GetTypeAsString(), ColumnName.Type, position.X, position.Y);

            DrawValueLabel(context, position);

            if (IsDisabled)
                return;

            // Connected rows show the connection button with its Create image; Zombie rows are
            // excluded.
            if (Connected && !(this is Zombie))
                DrawConnectionButton(context, position, ConnectionButtonState.Create);

            if (Optional || Conditional)
            {
                // The optional checkbox is checked when a value is present. Because this branch
                // runs only for unconnected rows, the Connected term never changes the result.
                if (!Connected)
                    DrawColumnCheckBox(context, !IsValueNil() || Connected, ColumnName.OptionalSelector, position.X, position.Y, Connected || ValueHidden);
            }

            DrawHiddenSelector(context, position);

            // Partial rows show the default checkbox only when they are also Groupped.
            if (!HasState(ItemState.Partial) || HasState(ItemState.Groupped))
            {
                if (!Connected)
                    DrawColumnCheckBox(context, this.IsDefaultValue, ColumnName.Default, position.X, position.Y, Connected);
            }
        }

        /// <summary>
        /// Hideable rows show the PropertyHidden or PropertyVisible image for their current state.
        /// Non-hideable connected rows show PropertyDisabled, and other rows leave the cell empty.
        /// </summary>
        private void DrawHiddenSelector(Graphics context, Point position)
        {
            if (IsHideable)
            {
                if (ValueHidden)
                    DrawColumnImage(context, ParentController.PropertyHidden, ColumnName.HiddenSelector, position.X, position.Y);
                else
                    DrawColumnImage(context, ParentController.PropertyVisible, ColumnName.HiddenSelector, position.X, position.Y);
            }
            else
            {
                if (this.Connected)
                    DrawColumnImage(context, ParentController.PropertyDisabled, ColumnName.HiddenSelector, position.X, position.Y);
            }
        }

        /// <summary>
        /// Chooses one rendering of the value cell, first match wins: disabled text, a dash for
        /// frozen rows that hide values, the connected view, the Various label, or the normal value
        /// text. Nothing is drawn here while this row owns the controller's open plugin.
        /// </summary>
        private void DrawValueLabel(Graphics context, Point position)
        {
            if (ParentController.Manager[ColumnName.Value].Hidden)
                return;

            // Icon reserve width; text drawn beside a left-aligned icon is shifted right by this
            // amount.
            int width = PropertiesControl.ScaleDpiX(SourceIconWidth);
            if (HasState(ItemState.Disabled))
            {
                DrawColumnString(context, 0, ParentController.Tr("Disabled"), ColumnName.Value, position.X, position.Y);
            }
            else if (IsFrozen && !ShowValueInFrozenState)
            {
                DrawColumnString(context, 0, "-", ColumnName.Value, position.X, position.Y);
            }
            else if (Connected)
            {
                // Connected Zombie rows draw their value text after the error icon and skip the
                // RValue handling below.
                if (this is Zombie)
                {
                    DrawColumnString(context, width, GetValueAsString(), ColumnName.Value, position.X, position.Y);
                    DrawColumnImage(context, ParentController.ErrorIcon, ColumnName.Value, position.X + 3, position.Y, Alignment.Left);
                    return;
                }

                // Only RValue rows carry the data source shown in a connected cell; any other
                // connected row draws nothing more here.
                RValue rvalue = this as RValue;
                if (rvalue == null)
                    return;

                Image imgSource = ParentController.GetPropertySourceType(rvalue);

                // The data source name is the cell text, and label-type sources first get a tinted
                // background behind that text.
                if (!string.IsNullOrEmpty(rvalue.DataSource))
                {
                    DataSource dataSource = ParentController.GetPropertyDataSource(rvalue);
                    if (dataSource != null && dataSource.SourceType == DataSource.Type.Label)
                        DrawConnectionLabel(context, position, width, rvalue, dataSource);

                    DrawColumnString(context, width, rvalue.DataSource, ColumnName.Value, position.X, position.Y);
                }

                if (!ParentController.Manager[ColumnName.Value].Hidden)
                {
                    // A drop-down button appears at the right of the cell only while hovered or
                    // selected. It is a scaled 18 pixels wide and sits 1 pixel in from the top and
                    // right. ComboBoxRenderer is used when visual styles support it, otherwise the
                    // classic ControlPaint look.
                    if (HasState(ItemState.Hover) || HasState(ItemState.Selected))
                    {
                        Rectangle columnSize = ColumnBound(ColumnName.Value);
                        int y = 1;
                        int x = PropertiesControl.ScaleDpiX(18);
                        Rectangle buttonRect = new Rectangle(columnSize.Right - x - y, columnSize.Top + y, x, columnSize.Height - 3);
                        if (ComboBoxRenderer.IsSupported)
                            ComboBoxRenderer.DrawDropDownButton(context, buttonRect, ComboBoxState.Normal);
                        else
                            ControlPaint.DrawComboButton(context, buttonRect, ButtonState.Normal);
                    }
                }

                // The source-type image takes the left icon slot. The error icon goes there only
                // when no source image exists and the RValue enables it.
                if (imgSource != null)
                    DrawColumnImage(context, imgSource, ColumnName.Value, position.X + 3, position.Y, Alignment.Left);
                else if (rvalue.ErrorIconEnabled)
                    DrawColumnImage(context, ParentController.ErrorIcon, ColumnName.Value, position.X + 3, position.Y, Alignment.Left);
            }
            else if (HasState(ItemState.VariousValues))
            {
                // Rows in the VariousValues state show the translated Various label, with a Click
                // to edit hint added while hovered.
                string variousText = ParentController.Tr("Various");
                if (IsHovered)
                    variousText = string.Format("{0} ({1})", variousText, ParentController.Tr("Click to edit"));
                DrawColumnString(context, 0, variousText, ColumnName.Value, position.X, position.Y);
            }
            else if (!ParentController.IsPluginOpen || ParentController.PluginOwner != this)
            {
                // Zombie rows pair the error icon with their value text shifted past it.
                if (this is Zombie)
                {
                    DrawColumnImage(context, ParentController.ErrorIcon, ColumnName.Value, position.X + 3, position.Y, Alignment.Left);
                    DrawColumnString(context, width, GetColumnValueText(), ColumnName.Value, position.X, position.Y);
                }
                else
                {
                    DrawColumnString(context, 0, GetColumnValueText(), ColumnName.Value, position.X, position.Y);
                }
            }
        }

        /// <summary>
        /// Tints the area behind a label-type data source name with the source color at alpha 80.
        /// The text is measured in the row's value font, within the width left after the icon and
        /// ButtonOffset. The two fills form the box without its four corner pixels. Example: a 50
        /// by 14 box at (10, 5) shrinks to (11, 6, 48, 12), then fills (10, 6, 50, 12) and (11, 5,
        /// 48, 14). Their overlap is painted twice and looks darker.
        /// </summary>
        private Point DrawConnectionLabel(Graphics context, Point position, int imgWidth, RValue rvalue, DataSource dataSource)
        {
            Font font = this.GetFontStyle(ColumnName.Value);
            var columnWidth = ParentController.Manager[ColumnName.Value].Width - imgWidth - ParentController.Manager.ButtonOffset;
            var actualSize = TextRenderer.MeasureText(
                                                context,
                                                rvalue.DataSource,
                                                font,
                                                new Size(columnWidth, 0),
                                                TextFormatFlags.WordEllipsis);
            Rectangle rect = new Rectangle(
                                                position.X + imgWidth +
                                                ParentController.Manager.ButtonOffset + ParentController.Manager[ColumnName.Value].Left,
                                                position.Y + Utilities.CenterOffset(
                                                                            ParentController.Font.Height,
                                                                            ParentController.Manager.LineHeight),
                                                actualSize.Width, actualSize.Height);
            rect.Inflate(-1, -1);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(80, dataSource.Color)))
            {
                rect.Inflate(1, 0);
                context.FillRectangle(brush, rect);
                rect.Inflate(-1, 1);
                context.FillRectangle(brush, rect);
            }
            return position;
        }

        /// <summary>
        /// Name text moves right by a scaled 12 pixels when the row shows both the fork symbol and
        /// an expand toggle. This is the same 12-pixel step DrawRow adds to the fork position.
        /// </summary>
        private void DrawNameLabel(Graphics context, Point position)
        {
            int width = 0;
            if (ForkSelector)
            {
                if (Expandable && !AlwaysExpanded)
                    width += PropertiesControl.ScaleDpiX(12);
            }
            DrawColumnString(context, width, VisibleName, ColumnName.Name, position.X, position.Y);
        }

        private void DrawConnectionButton(Graphics context, Point position, ConnectionButtonState state)
        {
            Image image = ParentController.ConnectionCreate;

            if (state == ConnectionButtonState.Disabled)
                image = ParentController.ConnectionDisabled;

            DrawColumnImageButton(context, image, ColumnName.Connected, position.X, position.Y);
        }

        /// <summary>
        /// Paints this row and, when expanded, its descendants below it. A row is skipped when its
        /// whole block lies above the view or its top is below the workspace. After the background
        /// and labels come the expand toggle, fork symbol, editor button and grid line, then the
        /// children, then the connection button in its Disabled state.
        /// </summary>
        public override void DrawRow(Point position, Graphics context)
        {
            ColumnManager manager = ParentController.Manager;

            if (position.Y + this.Height < 0)
                return;

            if (position.Y > manager.WorkspaceSize.Height)
                return;

            Rectangle lineBound = new Rectangle(0, position.Y + 1, manager.LineWidth, manager.LineHeight - 1);

            context.FillRectangle(GetBackColorBrush(), lineBound);

            // Partial rows repaint their indentation area in stripes from the deepest level
            // outward, each stripe starting at the row's left edge, so later, shallower stripes
            // paint over earlier ones. Level 1 uses the plain background, and deeper levels
            // alternate two brushes by odd or even level.
            if (HasState(ItemState.Partial))
            {
                for (int i = this.IntendLevel; i > 0; i--)
                {
                    if (i == 1)
                        context.FillRectangle(ParentController.BackgroundBrush,
                                                 position.X,
                                                 position.Y + 1,
                                                 manager.GetIndentSize(i),
                                                 manager.LineHeight - 1);
                    else
                        context.FillRectangle(i % 2 == 1 ? ParentController.FirstBackgroundBrush : ParentController.SecondBackgroundBrush,
                                                 position.X,
                                                 position.Y + 1,
                                                 manager.GetIndentSize(i),
                                                 manager.LineHeight - 1);
                }
            }

            var yCenterOffset = position.Y + Utilities.CenterOffset(ParentController.MinusImage.Height,
                                                                    manager.LineHeight);

            DrawLabels(position, context);

            // The toggle appears under the same conditions that make the first column clickable in
            // OnClick and add Collapse or Toggle to the menu. It is centered in one indent step
            // placed after the row's own indent, plus 4 pixels.
            if (Expandable && !IsValueNil() && !AlwaysExpanded && !IsDisabled)
            {
                // The + - toggle button.
                Image img = Expanded ? ParentController.MinusImage : ParentController.PlusImage;
                int width = PropertiesControl.ScaleDpiX(img.Width);
                int height = PropertiesControl.ScaleDpiY(img.Height);
                int xCenterOffset = position.X +
                                    Utilities.CenterOffset(width, manager.GetIndentSize(1)) +
                                    manager.GetIndentSize(IntendLevel) + 4;
                context.DrawImage(img,
                                    xCenterOffset,
                                    yCenterOffset,
                                    width,
                                    height);
            }

            if (ForkSelector)
            {
                // The fork symbol.
                int width = (int)(ParentController.ForkImage.Width * HighDPIHelper.RelativeDPI);
                int height = (int)(ParentController.ForkImage.Height * HighDPIHelper.RelativeDPI);
                // These names are swapped: xCenterOffset holds the vertical position and
                // forkYCenterOffset the horizontal one, and the DrawImage call passes them in that
                // swapped order.
                int xCenterOffset = position.Y +
                                            Utilities.CenterOffset(height, manager.LineHeight);
                int forkYCenterOffset = position.X +
                                    Utilities.CenterOffset(width, manager.GetIndentSize(1)) +
                                    manager.GetIndentSize(IntendLevel) + 4;
                // When an expand toggle is present, the fork moves a further 12 DPI-scaled pixels
                // to the right.
                if (Expandable && !AlwaysExpanded)
                    forkYCenterOffset += (int)(12 * HighDPIHelper.RelativeDPI);

                context.DrawImage(ParentController.ForkImage,
                                    forkYCenterOffset,
                                    xCenterOffset,
                                    width,
                                    height);
            }

            // Unconnected rows whose plugin provider reports an editor get the editor button in
            // the Value column.
            if (this is IPluginDataProvider && ((IPluginDataProvider)this).HasEditor && !Connected)
            {
                DrawEditorButton(context, position.X, position.Y);
            }

            // bottom line
            context.DrawLine(ParentController.GridColor,
                                0,
                                position.Y + manager.LineHeight,
                                manager.LineWidth,
                                position.Y + manager.LineHeight);

            // Children are drawn from the line below this row, stopping once the running top
            // passes the workspace bottom. Children entirely above the view are not drawn, but
            // their Height still advances the position, so rows further down stay aligned.
            if (Expandable && Expanded)
            {
                var currentPosition = manager.LineHeight + position.Y;

                foreach (BaseProperty p in this.Items)
                {
                    if (currentPosition > manager.WorkspaceSize.Height)
                        break;

                    Point newPosition = new Point(position.X, currentPosition);

                    if (currentPosition + p.Height > 0)
                        p.DrawRow(newPosition, context);
                    currentPosition += p.Height;
                }

                // bottom line
                context.DrawLine(ParentController.GridColor,
                                    0,
                                    position.Y + Height,
                                    manager.LineWidth,
                                    position.Y + Height);
            }

            // An unconnected row with at least one available source gets the connection button in
            // its Disabled image.
            int sourcesAmount = ParentController.SourcesAvailableForProperty(this);
            if (!Connected && sourcesAmount > 0)
                DrawConnectionButton(context, position, ConnectionButtonState.Disabled);
        }

        /// <summary>
        /// Expanding a nil value does nothing. Otherwise the row is marked expanded and the layout
        /// is invalidated. The controller then scrolls to the last child and then to this row, in
        /// that order, before a forced repaint.
        /// </summary>
        public void Expand()
        {
            if (IsValueNil())
                return;

            this.Expanded = true;
            ParentController.InvalidateLayout();

            if (Items != null && Items.Count > 0)
            {
                var lastItem = Items[Items.Count - 1];
                ParentController.ScrollToItem(lastItem);
                ParentController.ScrollToItem(this);
            }

            ParentController.ForceRepaint();
        }

        /// <summary>
        /// Collapsing needs no scrolling; Invalidate performs the relayout and repaint.
        /// </summary>
        public void Collapse()
        {
            Expanded = false;
            Invalidate();
        }

        /// <summary>
        /// Copies the display string of a non-nil value as plain text, using a dash for an empty
        /// string. Clipboard failures are shown in a message box instead of propagating.
        /// </summary>
        private void CopyValueAsText()
        {
            if (IsValueNil())
                return;

            string textToCopy = this.GetValueAsString();
            if (string.IsNullOrEmpty(textToCopy))
                textToCopy = "-";

            try
            {
                Clipboard.SetText(textToCopy);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Clipboard operation failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Hook for parent rows to add items to a child's context menu; the base yields nothing.
        /// </summary>
        public virtual IEnumerable<ContextMenuItem> GetMenuItemsFromParent(RowPresenter child)
        {
            yield break;
        }

        /// <summary>
        /// Builds the context menu lazily as an iterator, so conditions are read while the menu
        /// enumerates it. Connected rows get only the structure expansion commands. Other rows get,
        /// in order: parent contributions, Hide/Show, port disable/enable, Set Optional/Restore,
        /// expansion commands, Collapse/Toggle, Set Default, then copy, paste, import and export.
        /// addSeparator records whether an earlier group was emitted, so later groups can be
        /// preceded by a divider.
        /// </summary>
        public virtual IEnumerable<ContextMenuItem> GetMenuItems()
        {
            if (Connected)
            {
                foreach (var item in PrepareExpansionTools(false))
                    yield return item;
            }
            else
            {
                RowPresenter parent = Parent as RowPresenter;
                if (parent != null)
                {
                    var items = parent.GetMenuItemsFromParent(this);
                    foreach (var item in items)
                    {
                        yield return item;
                    }
                }

                bool addSeparator = false;

                if (IsHideable && !ParentController.IsEditingLocked())
                {
                    if (!ValueHidden)
                    {
                        yield return new ContextMenuItem(ParentController.Tr("Hide"), Hide, Keys.H | Keys.Control);
                    }
                    else
                    {
                        yield return new ContextMenuItem(ParentController.Tr("Show"), Show, Keys.H | Keys.Control);
                    }
                    addSeparator = true;
                }
                if (HasState(ItemState.CanBeDisabled) && !ValueHidden)
                {
                    // Disabling sets the Disabled state before hiding, and this group always emits
                    // its own separator.
                    yield return new ContextMenuItem(ParentController.Tr("Disable Port in this Variant"), () =>
                    {
                        SetState(ItemState.Disabled, true);
                        Hide();
                    }, Keys.E | Keys.Control);
                    yield return new ContextMenuItem("-");
                }
                if (HasState(ItemState.Disabled))
                {
                    yield return new ContextMenuItem(ParentController.Tr("Enable Port in this Variant"), Show, Keys.E | Keys.Control);
                    addSeparator = true;
                }

                // Nil toggling is offered as Set Optional Value for present values and Restore
                // Value for nil ones, both on Ctrl+P.
                if ((Optional || Conditional) && !ParentController.IsEditingLocked() && !IsDisabled)
                {
                    if (!IsValueNil())
                        yield return new ContextMenuItem(ParentController.Tr("Set Optional Value"), SetNil, Keys.P | Keys.Control, !IsReadonly);
                    else
                        yield return new ContextMenuItem(ParentController.Tr("Restore Value"), RestoreFromNil, Keys.P | Keys.Control, !IsReadonly);
                    addSeparator = true;
                }

                foreach (var item in PrepareExpansionTools(true))
                    yield return item;

                // Same conditions as the toggle drawn in DrawRow and the first-column click in
                // OnClick.
                if (Expandable &&
                    !IsValueNil() &&
                    !AlwaysExpanded &&
                    !IsDisabled)
                {
                    if (addSeparator)
                        yield return new ContextMenuItem("-");

                    if (Expanded)
                        yield return new ContextMenuItem(ParentController.Tr("Collapse Items"), Collapse);
                    else
                        yield return new ContextMenuItem(ParentController.Tr("Toggle Items"), Expand);
                    addSeparator = true;
                }

                // Set Default is omitted for connected, locked, disabled or read-only rows, and
                // for subclasses that hide it.
                if (!(Connected || ParentController.IsEditingLocked() || HideSettingDefaultValue || IsDisabled || IsReadonly))
                {
                    if (addSeparator)
                        yield return new ContextMenuItem("-");

                    yield return new ContextMenuItem(ParentController.Tr("Set Default"), SetDefaultData,
                        Keys.D | Keys.Control, !IsManuallyDefault);
                }

                // Copy requires a present value, while Paste and Import require an editable row.
                // Import and Export are suppressed by the ImportDisabled state. Every command here
                // except Copy as Text also needs the controller's IO operations enabled.
                if (!Connected)
                {
                    if (!IsValueNil() && CopyPasteEnabled && !IsDisabled)
                    {
                        yield return new ContextMenuItem(ParentController.Tr("Copy as Text"), CopyValueAsText);

                        if (ParentController.IoOperationsEnabled)
                            yield return new ContextMenuItem(ParentController.Tr("Copy"), CopyValue,
                                                           Keys.C | Keys.Control, CanCopyValue(), ContextMenuItemIcon.Copy);
                    }

                    if (!ParentController.IsEditingLocked() && CopyPasteEnabled && ParentController.IoOperationsEnabled && !IsDisabled && !IsReadonly)
                    {
                        yield return new ContextMenuItem(ParentController.Tr("Paste"), PasteValue,
                                                       Keys.V | Keys.Control, CanPasteValue(), ContextMenuItemIcon.Paste);

                        if (!HasState(ItemState.ImportDisabled) && !IsDisabled)
                            yield return new ContextMenuItem(ParentController.Tr("Import from AVDATA File..."), ImportFromFile) { Icon = ContextMenuItemIcon.ImportFromFile };
                    }

                    if (!HasState(ItemState.ImportDisabled) && ParentController.IoOperationsEnabled && !IsDisabled)
                        yield return new ContextMenuItem(ParentController.Tr("Export to AVDATA File..."), ExportToFile) { Icon = ContextMenuItemIcon.ExportToFile };
                }
            }
        }

        /// <summary>
        /// Yields Expand and Un-expand Structure Fields commands as the controller allows. When
        /// addSeparator is true, each command gets its own preceding divider, so if both are
        /// available two dividers appear.
        /// </summary>
        private IEnumerable<ContextMenuItem> PrepareExpansionTools(bool addSeparator)
        {
            if (ParentController.CanExpandProperties(this))
            {
                if (addSeparator)
                    yield return new ContextMenuItem("-");

                yield return new ContextMenuItem(ParentController.Tr("Expand Structure Fields"),
                                () => ParentController.ExpandProperties(this)) { Icon = ContextMenuItemIcon.ExpandItem };
            }

            if (ParentController.CanUnExpandProperties(this))
            {
                if (addSeparator)
                    yield return new ContextMenuItem("-");

                yield return new ContextMenuItem(ParentController.Tr("Un-expand Structure Fields"),
                                () => ParentController.UnExpandProperties(this)) { Icon = ContextMenuItemIcon.UnExpandItem };
            }
        }

        /// <summary>
        /// Sends the unwrapped value and its Garmetra type to the controller, which returns the
        /// clipboard payload. Only an IDataObject result is put on the clipboard; any other result
        /// leaves the clipboard untouched. Exceptions are shown to the user.
        /// </summary>
        internal virtual void CopyValue()
        {
            if (!(this is IPluginDataProvider))
                return;

            try
            {
                IPluginDataProvider provider = this as IPluginDataProvider;
                if (provider != null)
                {
                    var requestTuple = Tuple.Create(provider.GetValueAsUnwrappedData(), provider.GetGarmetraType());
                    var dataObjectResult = ParentController.OnRequestIoOperation(this, IoOperation.CopyValueToClipboard, requestTuple);

                    if (dataObjectResult is IDataObject dataObject)
                    {
                        Clipboard.SetDataObject(dataObject);
                        this.Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                ZENLEVIO.Forms.MessageBox.Show(ParentController.Tr("Cannot copy value"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copy is possible for plugin data providers whose subclass allows copy and paste; the
        /// value itself is not inspected.
        /// </summary>
        internal bool CanCopyValue()
        {
            return (this is IPluginDataProvider) && CopyPasteEnabled;
        }

        /// <summary>
        /// Asks the controller whether the clipboard content fits this row's type. A non-provider
        /// row, any exception while reading the clipboard, or a null answer means false; a non-null
        /// answer is unboxed as bool. This runs while GetMenuItems is enumerated.
        /// </summary>
        internal bool CanPasteValue()
        {
            if (!(this is IPluginDataProvider))
                return false;

            IPluginDataProvider provider = this as IPluginDataProvider;
            if (provider == null)
                return false;

            IDataObject dataObject;
            try
            {
                dataObject = Clipboard.GetDataObject();
            }
            catch
            {
                return false;
            }

            var request = Tuple.Create(dataObject, provider.GetGarmetraType());
            var dataObjectResult = ParentController.OnRequestIoOperation(this, IoOperation.TryPasteData, request);

            if (dataObjectResult == null)
                return false;

            return (bool)dataObjectResult;
        }

        /// <summary>
        /// Lets the controller convert the clipboard content to Data for this row's type, and a
        /// non-Data result changes nothing. On success the value is set and the root property is
        /// reported as changed with reason ValuePasted. The report carries the RValue full name, or
        /// null for other rows, and the row is then redrawn.
        /// </summary>
        internal virtual void PasteValue()
        {
            if (!(this is IPluginDataProvider))
                return;

            IPluginDataProvider provider = this as IPluginDataProvider;
            if (provider == null)
                return;

            try
            {
                var request = Tuple.Create(Clipboard.GetDataObject(), provider.GetGarmetraType());
                var dataObjectResult = ParentController.OnRequestIoOperation(this, IoOperation.PasteData, request);

                Data data = dataObjectResult as Data;
                if (data != null)
                {
                    provider.SetValueFromData(data);
                    RValue rvalue = this as RValue;
                    ParentController.UpdateData(GetRootProperty(), ChangeReason.ValuePasted, rvalue == null ? null : rvalue.GetFullName());
                    this.Invalidate();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, ParentController.Tr("Properties"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads a value from a file the user chooses, and cancelling the dialog changes nothing.
        /// The controller reads the file for this row's type. A non-null result is applied and
        /// reported like a paste, but with reason ValueImported.
        /// </summary>
        private void ImportFromFile()
        {
            IPluginDataProvider provider = this as IPluginDataProvider;
            if (provider == null)
                return;

            OpenFileDialog ofDialog = new OpenFileDialog()
            {
                Filter = ParentController.Tr("AVDATA Files (*.avdata)|*.avdata|All Files (*.*)|*.*")
            };

            if (ofDialog.ShowDialog() != DialogResult.OK)
                return;

            Tuple<string, Garmetra.Type> paramTuple = new Tuple<string, Garmetra.Type>(ofDialog.FileName, provider.GetGarmetraType());
            var dataObjectResult = this.ParentController.OnRequestIoOperation(this, IoOperation.LoadDataFromAvdata, paramTuple);

            if (dataObjectResult != null)
            {
                provider.SetValueFromData(dataObjectResult as Garmetra.Data);
                RValue rvalue = this as RValue;
                this.ParentController.UpdateData(GetRootProperty(), ChangeReason.ValueImported, rvalue == null ? null : rvalue.GetFullName());
                this.Invalidate();
            }
        }

        /// <summary>
        /// Writes the current unwrapped value and its type to a chosen file through the controller.
        /// Only an explicit false result shows an error; a null or any non-bool result counts as
        /// success.
        /// </summary>
        private void ExportToFile()
        {
            if (!(this is IPluginDataProvider))
                return;

            IPluginDataProvider provider = this as IPluginDataProvider;
            if (provider == null)
                return;

            SaveFileDialog ofDialog = new SaveFileDialog()
            {
                Filter = ParentController.Tr("AVDATA Files(*.avdata)|*.avdata")
            };

            if (ofDialog.ShowDialog() != DialogResult.OK)
                return;

            var paramTuple = Tuple.Create(ofDialog.FileName, provider.GetValueAsUnwrappedData(), provider.GetGarmetraType());
            var operationResult = ParentController.OnRequestIoOperation(this, IoOperation.SaveDataToFile, paramTuple);
            if (operationResult is bool success && success == false)
            {
                ZENLEVIO.Forms.MessageBox.Show(ParentController.Tr("Could not save data"), "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Passes the update request upward; a root row has no parent, so nothing happens.
        /// </summary>
        public override void UpdateControl()
        {
            Parent?.UpdateControl();
        }

        /// <summary>
        /// Row-level changes trigger a full layout pass and a repaint of the whole control, since a
        /// size change in one row moves the rows below it.
        /// </summary>
        public override void Invalidate()
        {
            ParentController.InvalidateLayout();
            ParentController.ForceRepaint();
        }

        /// <summary>
        /// Dispatches the click by the column under the pointer. Clicks outside columns, and clicks
        /// on connected rows, do nothing beyond the base handling. In the first column, an
        /// expandable non-nil row toggles expansion wherever the click lands. The Value column
        /// opens the editor or plugin, the hidden selector toggles visibility, and the optional
        /// selector toggles nil.
        /// </summary>
        internal override void OnClick(MouseEventArgs e)
        {
            base.OnClick(e);
            ColumnName colName = ParentController.Manager.GetColumnName(e.X);
            if (colName == ColumnName.None)
                return;

            if (Connected)
                return;

            //Check if user clicked [+] sign
            if (Expandable && ParentController.Manager.IsFirstColumn(colName) && !IsValueNil() && !AlwaysExpanded && !IsDisabled)
            {
                if (Expanded)
                    Collapse();
                else
                    Expand();
                return;
            }

            if (colName == ColumnName.Value)
            {
                if (this is IPluginDataProvider && !HasState(ItemState.Disabled) && !IsReadonly)
                {
                    IPluginDataProvider provider = (IPluginDataProvider)this;

                    // For VariousValues rows, the plugin is preferred over the editor. An
                    // expandable row with neither leaves the Various state, expands, and emits
                    // RestoreFromVarious so listeners are told.
                    if (HasState(ItemState.VariousValues))
                    {
                        if (provider.HasPlugin)
                            provider.OpenPlugin();
                        else if (provider.HasEditor)
                            provider.OpenEditor();

                        else if (this.Expandable)
                        {
                            SetState(ItemState.VariousValues, false);
                            this.Expand();
                            ParentController.EmitChangeEvent(this as IPluginDataProvider, ChangeReason.RestoreFromVarious);
                        }
                    }
                    else
                    {
                        // When exactly one of editor or plugin exists, that one opens; with
                        // neither, an expandable row toggles.
                        if (provider.HasEditor && !provider.HasPlugin)
                            provider.OpenEditor();
                        else if (!provider.HasEditor && provider.HasPlugin)
                            provider.OpenPlugin();
                        else if (provider.HasEditor && provider.HasPlugin)
                        {
                            // With both an editor and a plugin, the click position decides: within
                            // editor-button width plus 10 pixels of the column's right edge opens
                            // the editor, anywhere else opens the plugin. Example: column Left
                            // 200, Width 150, button width 16. A click at x 330 leaves 20 pixels
                            // (below 26) and opens the editor; a click at x 300 leaves 50 and
                            // opens the plugin.
                            int needWidth = e.X - ParentController.Manager[ColumnName.Value].Left;
                            int editorButtonSize = PropertiesControl.ScaleDpiX(ParentController.EditorImageWidth);
                            if (ParentController.Manager[ColumnName.Value].Width - needWidth < editorButtonSize + 10)
                                provider.OpenEditor();
                            else
                                provider.OpenPlugin();
                        }
                        else if (Expandable)
                        {
                            if (Expanded)
                                Collapse();
                            else
                                Expand();
                        }
                    }
                }
            }
            else if (colName == ColumnName.HiddenSelector && IsHideable && !IsReadonly)
            {
                // This branch is reached only when IsHideable holds, so clicks on this column do
                // nothing for other rows.
                if (ValueHidden)
                    Show();
                else
                    Hide();
            }
            else if ((Optional || Conditional) && colName == ColumnName.OptionalSelector &&
                !IsDisabled &&
                !IsReadonly)
            {
                // Toggles between nil and restored, the same operations as the Ctrl+P menu item.
                if (!IsValueNil())
                    SetNil();
                else
                    RestoreFromNil();
            }
        }

        /// <summary>
        /// Subclasses override this to report an optional type; the base reports false.
        /// </summary>
        public virtual bool HasOptionalType()
        {
            return false;
        }

        /// <summary>
        /// Subclasses may turn copy and paste off. This gates Copy, Copy as Text, Paste and Import
        /// in the menu, as well as CanCopyValue.
        /// </summary>
        public virtual bool CopyPasteEnabled { get { return true; } }

        /// <summary>
        /// Subclasses return true to drop Set Default from the menu.
        /// </summary>
        public virtual bool HideSettingDefaultValue { get { return false; } }

        /// <summary>
        /// Disabled rows show a fixed translated message instead of their tooltip.
        /// </summary>
        internal override string GetToolTip(ColumnName selectedColumn)
        {
            if (IsDisabled)
                return ParentController.Tr("This field is disabled");
            return Tooltip;
        }

        /// <summary>
        /// Builds a path by walking up the parents until a Group or the root. Structure parents add
        /// their name and a dot, while Array and other RowPresenter parents add their name with no
        /// separator. Any other parent type clears the path collected so far while the walk
        /// continues. Example: field x inside Structure s inside Group g yields s.x; an Array named
        /// a directly above b yields ab.
        /// </summary>
        public string GetFullName()
        {
            var parent = this.Parent;
            var fullname = Name;

            while (parent != null)
            {
                if (parent is Group)
                    break;

                if (parent is Structure)
                    fullname = (parent as Structure).Name + "." + fullname;
                else if (parent is ZENLEVIO.Controls.PropertyType.Array)
                    fullname = (parent as ZENLEVIO.Controls.PropertyType.Array).Name + fullname;
                else if (parent is RowPresenter)
                    fullname = (parent as RowPresenter).Name + fullname;
                else
                    fullname = "";

                parent = parent.Parent;
            }

            return fullname;
        }

        #endregion Private Methods

        #region Public Classes

        /// <summary>
        /// Accessibility view of a row. Value reports the same text as the value cell, and extra
        /// properties expose the connection state, editor style, type and selector states as
        /// strings. After the base children, one text child is added per column.
        /// </summary>
        public class RowPresenterAccessibleObject : BasePropertyAccessibleObject
        {
            private RowPresenter PresenterProperty => (RowPresenter)this.Property;

            public RowPresenterAccessibleObject(RowPresenter presenter) : base(presenter)
            {
            }

            private ColumnManager Manager => Property.ParentController.Manager;

            public override string Value => PresenterProperty.GetColumnValueText();

            public EditorType EditorType
            {
                get
                {
                    if (PresenterProperty is IPluginDataProvider)
                    {
                        IPluginDataProvider provider = this.PresenterProperty as IPluginDataProvider;
                        if (provider.HasEditor)
                            return EditorType.Inline;
                        else if (provider.HasPlugin)
                            return EditorType.Dialog;
                    }
                    return EditorType.None;
                }
            }

            public bool Connected => PresenterProperty.Connected;

            public override string Name => PresenterProperty.Name;

            /// <summary>
            /// Reports True or False for the nil state of nillable rows, and None otherwise.
            /// </summary>
            public string OptionalSelector
            {
                get
                {
                    if (PresenterProperty.Conditional || PresenterProperty.Optional)
                        return PresenterProperty.IsValueNil().ToString();
                    else
                        return "None";
                }
            }

            /// <summary>
            /// Only top-level rows report their hidden state; nested rows report None.
            /// </summary>
            public string HiddenSelector
            {
                get
                {
                    if (PresenterProperty.Parent == null)
                        return PresenterProperty.ValueHidden.ToString();
                    else
                        return "None";
                }
            }

            public string Type => PresenterProperty.GetTypeAsString();

            /// <summary>
            /// Builds the text for one column child. The Value text gets pipe-separated flags: a
            /// connected row's text becomes its translated Connected label followed by |Connected,
            /// and a provider with both tools gets |Editor|Plugin appended. Columns with no case
            /// keep Unknown. The empty prefix makes the child's Name equal the column title.
            /// </summary>
            private StringAccessibleObject createChildFromColumn(ColumnName name)
            {
                string value = "Unknown";
                switch (name)
                {
                    case ColumnName.Name:
                        value = PresenterProperty.Name;
                        break;

                    case ColumnName.Value:
                        value = this.PresenterProperty.GetColumnValueText() + (PresenterProperty.Connected ? "|Connected" : "");
                        if (PresenterProperty is IPluginDataProvider)
                        {
                            IPluginDataProvider provider = this.PresenterProperty as IPluginDataProvider;
                            value = value + (provider.HasEditor ? "|Editor" : "") + (provider.HasPlugin ? "|Plugin" : "");
                        }
                        break;

                    case ColumnName.OptionalSelector:
                        if (PresenterProperty.Conditional || PresenterProperty.Optional)
                            value = PresenterProperty.IsValueNil().ToString();
                        else
                            value = "None";
                        break;

                    case ColumnName.HiddenSelector:
                        if (PresenterProperty.Parent == null)
                            value = PresenterProperty.ValueHidden.ToString();
                        else
                            value = "None";
                        break;

                    case ColumnName.Type:
                        value = this.PresenterProperty.GetTypeAsString();
                        break;
                }

                return new StringAccessibleObject(value, this.Property, name, "");
            }

            /// <summary>
            /// Base children come first, followed by one column child per manager column in index
            /// order.
            /// </summary>
            protected override List<AccessibleObject> GetChildAccessibleObjects()
            {
                List<AccessibleObject> retVal = base.GetChildAccessibleObjects();

                for (int i = 0; i < this.Manager.ColumnsCount; i++)
                    retVal.Add(createChildFromColumn(this.Manager[i].Name));

                return retVal;
            }
        }

        #endregion Public Classes
    }
}
