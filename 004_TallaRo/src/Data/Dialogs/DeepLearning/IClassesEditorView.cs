/*
 * Class editor view contract. It has enable flags for the buttons and the list, the list contents
 * as an untyped IList with update bracketing, and factories for the input box, the color dialog
 * and message boxes.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IClassesEditorView : IDisposable
    {
        int SelectedClassIndex { get; set; }
        bool RemoveButtonEnabled { get; set; }
        bool ClassesListEnabled { get; set; }
        bool RenameButtonEnable { get; set; }
        bool ChangeColorButtonEnabled { get; set; }

        /// <summary>
        /// To access this properties use methods in controller
        /// (for example IClassesEditorController.NewClass())
        /// no to modify things here directly
        /// </summary>
        IClassesEditorController Controller { get; set; }

        bool ClassCreationDisabled { get; set; }

        /// <summary>
        /// A non-generic IList, so its items are untyped objects to the caller.
        /// </summary>
        IList ClassesList { get; }

        void ClassesListInvalidate();
        /// <summary>
        /// Bracket bulk edits of ClassesList with these two calls, in this order.
        /// </summary>
        void ClassesListBeginUpdate();
        void ClassesListEndUpdate();

        DialogResult ShowDialog(IWin32Window parent);

        IInputTextMessageBox CreateInputBox();

        DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon);

        DialogResult ShowMessageBox(ZENLEVIO.Forms.MessageBoxParameters parameters);

        IWin32Window Form { get; }

        IColorDialog CreateColorDialog();
    }
}
