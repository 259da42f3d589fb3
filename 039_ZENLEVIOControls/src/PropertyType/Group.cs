/*
 * Presents a named, non-editable row that groups other rows. It is never nil, ignores nil and
 * default commands, and disables copy/paste and import. Its value text is a brace-wrapped list of
 * the values of its RowPresenter children. Whether it can be hidden comes from a constructor flag;
 * Hide and Show change ValueHidden, report the change to the controller and repaint.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using System.Drawing;
    using System.Linq;

    public class Group : RowPresenter
    {
        private readonly bool canBeHidden;

        public Group(PropertiesControl controller, string name, bool canBeHidden, bool isHidden)
            : base(controller, null)
        {
            Name = name;
            // The Hideable state is cleared, but IsHideable below reads canBeHidden instead of
            // that state.
            SetState(ItemState.Hideable, false);
            SetState(ItemState.ImportDisabled, true);
            Expanded = true;
            this.canBeHidden = canBeHidden;
            ValueHidden = isHidden;
        }

        internal override bool IsHideable
        {
            get
            {
                return this.canBeHidden;
            }
        }

        public override bool IsValueNil()
        {
            return false;
        }

        public override string GetValueAsString()
        {
            if (Items == null)
            {
                return string.Empty;
            }

            // Only RowPresenter items count, and a connected child shows as "-". Example: values
            // "1", a connected child and "x" give "{1;-;x}".
            return "{" + string.Join(";", Items.OfType<RowPresenter>().Select(i => i.Connected ? "-" : i.GetValueAsString()).ToArray()) + "}";
        }

        public override string GetTypeAsString()
        {
            return string.Empty;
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
            // When the group cannot be hidden, the call is silently ignored.
            if (IsHideable)
            {
                ValueHidden = true;
                ParentController.UpdateData(this, Name, true, null, ChangeReason.HideValue, Name);
                ParentController.ForceRepaint();
            }
        }

        public override void Show()
        {
            if (IsHideable)
            {
                ValueHidden = false;
                ParentController.UpdateData(this, Name, false, null, ChangeReason.ShowValue, Name);
                ParentController.ForceRepaint();
            }
        }

        public override bool CopyPasteEnabled
        {
            get { return false; }
        }

        public override bool HideSettingDefaultValue
        {
            get { return true; }
        }

        public override bool HasOptionalType()
        {
            if (Items == null)
            {
                return false;
            }

            // True as soon as any RowPresenter child has an optional type. Without items the
            // result is false.
            return Items.OfType<RowPresenter>().Any(i => i.HasOptionalType());
        }

        internal override string GetToolTip(ColumnName selectedColumn)
        {
            return ParentController.Tr("Parameters group: ") + this.Name;
        }

        protected override Font GetFontStyle(ColumnName columnName)
        {
            return ParentController.Font;
        }
    }
}
