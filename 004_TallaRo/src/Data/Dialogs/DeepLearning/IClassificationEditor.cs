/*
 * Classification editor events: opening the classes editor and removing the current element.
 */
using TallaRo.Data.Dialogs.DeepLearning.Controls;
using TallaRo.Data.Dialogs.DeepLearning.Properties;
using WelreVio.Data;
using ZENLEVIO.Forms;
using System;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    interface IClassificationEditor
    {
        event EventHandler ClassesEditorButtonPressed;

        event Action RemoveCurrentElementRequested;
    }
}
