/*
 * Minimal training-editor view, shown modally against an owner and wired to a controller through
 * SetController. It accepts loading error text.
 */
using TallaRo.Data.Dialogs.GoldenTemplateV2;
using TallaRo.Shapes;
using WelreVio.Data;
using BravaRex;
using ZENLEVIO.Common;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.TrainingEditorBase
{
    public interface ITrainingEditorBaseView
    {
        void Dispose();

        void SetTitle(string titleName);
        DialogResult ShowDialog(IWin32Window owner);

        void SetController(ITrainingEditorBaseController controller);
        void AddLoadingError(string s);
    }    

}
