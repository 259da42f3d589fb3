/*
 * Stands for a property whose type has not been chosen yet. It is drawn on the uninstantiated
 * brush and shows a "<T>" placeholder. Clicking the value column, or choosing "Select Type..."
 * from the menu, asks the controller through OnRequestPortInstatiation. Nil and default commands
 * do nothing. The row is always hideable, and Hide and Show report the change to the controller
 * and repaint.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public class Uninstantiated : RowPresenter
    {
        internal override Brush CustomBackBrush
        {
            get
            {
                return ParentController.UninstantiatedPropertyBrush;
            }
        }

        public Uninstantiated(PropertiesControl parentController, string name, bool isHidden, bool isConnected, string tip)
            : base(parentController, null)
        {
            Name = name;
            Connected = isConnected;
            Tooltip = tip;
            ValueHidden = isHidden;

            SetState(ItemState.CustomBackColor, true);
            // The row can be selected even though it has no value to edit.
            SetState(ItemState.Selectable, true);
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

        internal override bool IsHideable
        {
            get
            {
                return true;
            }
        }

        public override bool IsValueNil()
        {
            return false;
        }

        public override string GetTypeAsString()
        {
            return "<T>";
        }

        public override string GetValueAsString()
        {
            return string.Format(
                "<T> ({0})",
                ParentController.Tr("Click to select type"));
        }

        public override IEnumerable<ContextMenuItem> GetMenuItems()
        {
            // "Select Type..." and a separator come first, whatever the row's state.
            yield return new ContextMenuItem(ParentController.Tr("Select Type") + "...", SelectFilterType);
            yield return new ContextMenuItem("-");
            // Hide or Show is offered only while editing is not locked. The label follows
            // ValueHidden, and both use Ctrl+H.
            if (IsHideable && !ParentController.IsEditingLocked())
            {
                if (!ValueHidden)
                {
                    yield return new ContextMenuItem(ParentController.Tr("Hide Property"), Hide, Keys.H | Keys.Control);
                }
                else
                {
                    yield return new ContextMenuItem(ParentController.Tr("Show Property"), Show, Keys.H | Keys.Control);
                }
            }
        }

        protected override Color GetFontColor(ColumnName columnName)
        {
            // Order matters: disabled or frozen gray wins over hover or selection highlight, which
            // wins over the connected colour.
            if (!ParentController.Enabled || IsFrozen)
            {
                return SystemColors.GrayText;
            }

            if (HasState(ItemState.Hover) || HasState(ItemState.Selected))
            {
                return SystemColors.HighlightText;
            }

            if (Connected)
            {
                return ParentController.ForeColor;
            }

            return base.GetFontColor(columnName);
        }

        internal override void OnClick(MouseEventArgs e)
        {
            // Only a click in the value column starts type selection. Clicks elsewhere keep the
            // base behaviour.
            if (ParentController.SelectedColumn == ColumnName.Value)
            {
                SelectFilterType();
            }
            else
            {
                base.OnClick(e);
            }
        }

        private void SelectFilterType()
        {
            ParentController.OnRequestPortInstatiation(this);
        }

        public override void Hide()
        {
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

        public override void OnMouseOver(ColumnName column, ref bool revertCursor, ref bool suppressCursorChange, ref Cursor newCursor)
        {
            // Over the value column the cursor turns into a hand; the two flags ask the caller to
            // keep it and not restore the previous one.
            if (column == ColumnName.Value)
            {
                newCursor = TallaRo.Studio.Cursors.Hand;
                suppressCursorChange = true;
                revertCursor = false;
            }
        }
    }
}
