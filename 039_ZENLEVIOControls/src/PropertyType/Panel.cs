/*
 * Row type that shows a strip of clickable entries, each tied to a column and carrying a callback
 * with its own argument. Panel owns the entries and recomputes their rectangles from the
 * ColumnManager on each ComputeLayout. It paints the row background with indentation bands and
 * passes clicks to the entries with y made relative to the row top. Selecting the row selects its
 * first entry so that PressButton can fire it. Clicks are ignored while the controller is
 * disabled, the parent is read-only, the row is frozen or the panel is disabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo;

namespace ZENLEVIO.Controls.PropertyType
{
    public class Panel : BaseProperty
    {
        /// <summary>
        /// Clickable area tied to one column. OnClick checks a row-relative point against its
        /// rectangle, and FireEvent passes the stored Data to Function.
        /// </summary>
        public class PanelButton
        {
            /// <summary>
            /// Upper limit, in pixels, on the drawn width, whatever the column width.
            /// </summary>
            public const Int32 MaxButtonWidth = 150;

            protected Int32 X;
            protected Int32 Y;
            protected String Text;
            protected Int32 Width;
            protected Int32 Height;
            protected ColumnName Name;
            protected Object Data;
            protected SingleParamFunction Function;

            public Boolean Selected
            {
                get;
                set;
            }

            public PanelButton(ColumnName name, String text, SingleParamFunction function, Object data)
            {
                Name = name;
                Text = text;
                Function = function;
                Data = data;
            }

            internal virtual void Draw(Point position, Graphics context, ColumnManager manager, Boolean enabled)
            {
                // An entry with ColumnName.None keeps whatever X, Y, Width and Height it already
                // holds, because UpdateDimensions changes nothing for it.
                if (Name != ColumnName.None)
                    UpdateDimensions(manager);

                // For example, a column 201 wide gives Width 200, which is capped at 150 and then
                // reduced by ButtonOffset on both sides; X is shifted right by one ButtonOffset to
                // match.
                var rect = new Rectangle
                {
                    X = X + position.X + manager.ButtonOffset,
                    Y = Y + position.Y,
                    Width = Math.Min(MaxButtonWidth, Width) - manager.ButtonOffset * 2,
                    Height = Height
                };

                ButtonRenderer.DrawButton(
                    context,
                    rect,
                    Text,
                    SystemFonts.DefaultFont,
                    TextFormatFlags.HorizontalCenter,
                    Selected,
                    System.Windows.Forms.VisualStyles.PushButtonState.Normal);
            }

            public void UpdateDimensions(ColumnManager manager)
            {
                if (Name != ColumnName.None)
                {
                    X = manager[Name].Left + 1; // left border
                    Y = 0;
                    Width = manager[Name].Width - 1; // right border
                    Height = manager.LineHeight;
                }
            }

            public virtual void FireEvent()
            {
                // A null callback makes the click do nothing.
                if (Function == null)
                    return;

                Function.Invoke(Data);
            }

            /// <summary>
            /// The point must be relative to the row top. The test is strict, so a point exactly on
            /// an edge does not fire.
            /// </summary>
            public void OnClick(Int32 clickX, Int32 clickY)
            {
                if (clickX <= X || clickY <= Y || clickY >= Height + Y || clickX >= Width + X)
                    return;

                FireEvent();
            }

        }

        /// <summary>
        /// Drawn as underlined text instead of a push button: blue when enabled and dark gray when
        /// not.
        /// </summary>
        public class PanelLink : PanelButton
        {
            public PanelLink(ColumnName name, String text, SingleParamFunction function, Object data)
                : base(name, text, function, data)
            {
            }

            internal override void Draw(Point position, Graphics context, ColumnManager manager, Boolean enabled)
            {
                if (Name != ColumnName.None)
                    UpdateDimensions(manager);

                var rect = new Rectangle
                {
                    X = X + position.X + manager.ButtonOffset,
                    Y = Y + position.Y,
                    Width = Math.Min(PanelButton.MaxButtonWidth, Width) - manager.ButtonOffset * 2,
                    Height = Height
                };

                // The underlined font is created on each draw and disposed at the end of the
                // block.
                using (var font = new Font(SystemFonts.DefaultFont, SystemFonts.DefaultFont.Style | FontStyle.Underline))
                {
                    if (enabled)
                        TextRenderer.DrawText(
                            context,
                            Text,
                            font,
                            rect,
                            Color.MediumBlue,
                            Color.Transparent,
                            TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
                    else
                        TextRenderer.DrawText(
                            context,
                            Text,
                            font,
                            rect,
                            SystemColors.ControlDarkDark,
                            Color.Transparent,
                            TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
                }
            }

        }

        /// <summary>
        /// Filled only through AddButton, so every entry is a PanelLink.
        /// </summary>
        private List<PanelButton> buttons;
        /// <summary>
        /// Entry fired by PressButton; null when no entry is selected.
        /// </summary>
        private PanelButton selectedButton;

        public Boolean Enabled { get; set; }

        public Panel(BaseProperty parent, PropertiesControl controller) : base(controller, parent)
        {
            buttons = new List<PanelButton>();
            Enabled = true;

            SetState(ItemState.Selectable, true);
        }

        public void AddButton(String text, ColumnName name, SingleParamFunction function, Object data)
        {
            buttons.Add(new PanelLink(name, text, function, data));
        }

        /// <summary>
        /// Chooses the brush by priority: selection highlight, then a custom color, then, when
        /// HighlightOddPartial is set, the second brush for an odd IntendLevel and the first for an
        /// even one; otherwise the first brush.
        /// </summary>
        protected override Brush GetBackColorBrush()
        {
            if (HasState(ItemState.Selected))
                return SystemBrushes.Highlight;

            if (HasState(ItemState.CustomBackColor))
                return CustomBackBrush;

            if (ParentController.HighlightOddPartial)
            {
                if (IntendLevel % 2 != 0)
                    return ParentController.SecondBackgroundBrush;
                else
                    return ParentController.FirstBackgroundBrush;
            }

            return ParentController.FirstBackgroundBrush;
        }

        public override void DrawRow(Point offset, Graphics context)
        {
            var manager = ParentController.Manager;
            context.FillRectangle(
                GetBackColorBrush(),
                offset.X,
                offset.Y + 1,
                manager.LineWidth,
                manager.LineHeight - 1);
            // Indent bands are painted from the deepest level down. Each starts at offset.X with
            // the width that GetIndentSize gives for its level, so later fills cover the left part
            // of earlier ones. Level 1 uses the plain background, other odd levels the first brush
            // and even levels the second.
            for (var i = IntendLevel; i > 0; i--)
                if (i == 1)
                    context.FillRectangle(
                        ParentController.BackgroundBrush,
                        offset.X,
                        offset.Y + 1,
                        manager.GetIndentSize(i),
                        manager.LineHeight - 1);
                else
                {
                    var brush = i % 2 == 1 ? ParentController.FirstBackgroundBrush : ParentController.SecondBackgroundBrush;
                    context.FillRectangle(
                        brush,
                        offset.X,
                        offset.Y + 1,
                        manager.GetIndentSize(i),
                        manager.LineHeight - 1);
                }

            for (var i = 0; i < buttons.Count; i++)
                buttons[i].Draw(offset, context, manager, ParentController.Enabled && !Parent.IsReadonly && Enabled);
        }

        private void selectButton(Int32 id)
        {
            if (id > buttons.Count)
                return;

            // Every entry is cleared first so that only one is marked selected.
            foreach (var button in buttons)
                button.Selected = false;

            buttons[id].Selected = true;
            selectedButton = buttons[id];
        }

        private void unselect()
        {
            if (selectedButton == null)
                return;

            foreach (var button in buttons)
                button.Selected = false;

            selectedButton = null;
        }

        internal override void OnPropertySelectChanged(Boolean newState)
        {
            base.OnPropertySelectChanged(newState);

            if (buttons.Count == 0)
                return;

            // Selecting the row selects the first entry, and deselecting the row clears any
            // selection.
            if (newState)
                selectButton(0);
            else
                unselect();
        }

        public void PressButton()
        {
            if (selectedButton == null)
                return;

            selectedButton.FireEvent();
        }

        public override Int32 ComputeLayout(Int32 topPosition)
        {
            Top = topPosition;
            Height = ParentController.Manager.LineHeight;

            // Entry rectangles follow the current column sizes, so they are recomputed on every
            // layout pass.
            for (var i = 0; i < buttons.Count; i++)
                buttons[i].UpdateDimensions(ParentController.Manager);

            return Height + Top;
        }

        public override BaseProperty GetItemAtXY(Int32 x, Int32 y)
        {
            if (!InItemRegion(x, y))
                return null;

            return this;
        }

        public override void Invalidate()
        {
        }

        public override void UpdateControl()
        {
        }

        public override Boolean IsReadonly
        {
            get
            {
                // A read-only parent makes the panel read-only whatever its own state is.
                if (Parent != null && Parent.IsReadonly)
                    return true;

                return base.IsReadonly;
            }
        }

        internal override void OnClick(MouseEventArgs e)
        {
            base.OnClick(e);
            if (!ParentController.Enabled || Parent.IsReadonly || IsFrozen || !Enabled)
                return;

            foreach (var button in buttons)
                button.OnClick(e.X, e.Y - Top);
        }

    }
}
