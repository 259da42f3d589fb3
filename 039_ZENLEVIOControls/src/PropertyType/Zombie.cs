/*
 * Stands in for a property whose type or value cannot be shown. It is drawn on the
 * invalid-property brush and shows translated "Unknown" and "Invalid value" texts. It has no
 * context menu, cannot be hidden, and ignores nil, default, hide and show commands.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using System.Collections.Generic;
    using System.Drawing;

    public class Zombie : RowPresenter
    {
        internal override Brush CustomBackBrush
        {
            get
            {
                return ParentController.InvalidPropertyBrush;
            }
        }

        public Zombie(PropertiesControl parentController, string name, bool isHidden, bool isConnected, string tip)
            : base(parentController, null)
        {
            Name = name;
            Connected = isConnected;

            SetState(ItemState.CustomBackColor, true);
        }

        public override void SetNil()
        {
        }

        public override void RestoreFromNil()
        {
        }

        public override void SetDefaultData()
        {
        }

        public override void Hide()
        {
        }

        public override void Show()
        {
        }

        internal override bool IsHideable
        {
            get
            {
                return false;
            }
        }

        public override bool IsValueNil()
        {
            return false;
        }

        public override string GetTypeAsString()
        {
            return ParentController.Tr("Unknown");
        }

        public override string GetValueAsString()
        {
            return ParentController.Tr("Invalid value");
        }

        public override IEnumerable<ContextMenuItem> GetMenuItems()
        {
            // No context menu entries are offered for this row.
            yield break;
        }

        protected override Color GetFontColor(ColumnName columnName)
        {
            // Unlike the uninstantiated row, a hidden value also turns gray here, and gray wins
            // over the hover and selection highlight.
            if (!ParentController.Enabled || ValueHidden || IsFrozen)
            {
                return SystemColors.GrayText;
            }

            if (HasState(ItemState.Hover) || HasState(ItemState.Selected))
            {
                return SystemColors.HighlightText;
            }

            // A connected row uses the control's normal text colour; otherwise the base class
            // chooses.
            if (Connected)
            {
                return ParentController.ForeColor;
            }

            return base.GetFontColor(columnName);
        }

        protected override Font GetFontStyle(ColumnName columnName)
        {
            return ParentController.Font;
        }
    }
}
