/*
 * Makes the presenter build calibration rows: each Create call returns a new CalibrationViewItem
 * for the given parent and view mode.
 */
using ElementsPresenterControl;

namespace TallaRo.Data.Dialogs.CalibrationV2
{
    public class CalibrationFactory : ViewElementAbstractFactory
    {
        public override ViewElement Create(ElementsPresenter parent, ViewModeType viewMode)
        {
            return new CalibrationViewItem(parent, viewMode);
        }
    }
}
