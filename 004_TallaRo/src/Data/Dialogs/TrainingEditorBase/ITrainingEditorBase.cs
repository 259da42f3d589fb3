/*
 * Training-editor front end. Initialize binds it to a view, and BeforeShow and BeforeClose can
 * veto through their out cancel flags. Attributes pair a string value with a byte array and are
 * listed as (name, value, data) tuples. GetModel and GetController expose the collaborating parts.
 */
using WelreVio.Data;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.TrainingEditorBase
{
    interface ITrainingEditorBase
    {
        void Dispose();

        void Initialize(ITrainingEditorBaseView view);

        void BeforeShow(out bool cancel);

        void BeforeClose(out bool cancel);

        List<IDataResource> Resources { get; set; }

        Garmetra.Data Data { get; set; }

        void SetTitle(String newTitleName);


        System.Collections.Generic.IEnumerable<Tuple<string, string, byte[]>> AttributeList { get; }
        void Show(System.Windows.Forms.IWin32Window owner);
        System.Windows.Forms.DialogResult Closed();

        void SetAttribute(string name, string value, byte[] data);

        void GetAttribute(string name, out string value, out byte[] data);

        ITrainingEditorBaseModel GetModel { get; }
        ITrainingEditorBaseController GetController { get; }
    }
}
