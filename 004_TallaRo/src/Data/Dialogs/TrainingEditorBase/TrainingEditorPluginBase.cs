/*
 * Adapts a training editor of type T to the data dialog and attribute container interfaces by
 * forwarding data, resources and attributes to one editor created with the plugin. ShowDialog
 * drives that editor in a fixed order: Initialize, BeforeShow, SetTitle, Show, then Closed for the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZENLEVIO.Forms;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs.TrainingEditorBase
{
    internal abstract class TrainingEditorPluginBase<T> : IDataDialog, IAttributeContainer
        where T : ITrainingEditorBase, new()
    {
        private string titleName;

        /// <summary>
        /// Created once per plugin; every call below goes to this same instance.
        /// </summary>
        internal readonly ITrainingEditorBase Editor = new T();

        public abstract string[] DataTypes { get; }

        public void Dispose()
        {
            Editor.Dispose();
        }

        public void SetData(object data, string displayName)
        {
            Editor.Data = (Garmetra.Data) data;
            // The title is held here and passed to the editor only when the dialog is shown.
            titleName = displayName;
        }

        public DialogResult ShowDialog(Control owner)
        {
            // Passing null lets the editor build its own default view.
            return ShowDialog(owner, null);
        }

        public DialogResult ShowDialog(Control owner, ITrainingEditorBaseView view)
        {
            Editor.Initialize(view);
            bool cancel;

            Editor.BeforeShow(out cancel);
            // A cancel from BeforeShow returns Cancel without setting the title or showing
            // anything.
            if (cancel)
            {
                return DialogResult.Cancel;
            }

            Editor.SetTitle(titleName);
            Editor.Show(owner);

            return Editor.Closed();
        }

        public object GetData()
        {
            // Returns whatever Data the editor holds after editing.
            return Editor.Data;
        }

        public void SetResources(List<IDataResource> resources)
        {
            Editor.Resources = resources;
        }

        public List<IDataResource> GetResources()
        {
            return Editor.Resources;
        }
        public IEditorState State { get; set; }

        public void SetAttribute(string name, string value, byte[] data)
        {
            Editor.SetAttribute(name, value, data);
        }

        /// <summary>
        /// Always returns a tuple; an unknown name gives one with both items null.
        /// </summary>
        public Tuple<string, byte[]> GetAttribute(string name)
        {
            string value;
            byte[] data;
            Editor.GetAttribute(name, out value, out data);
            return new Tuple<string, byte[]>(value, data);
        }

        /// <summary>
        /// Re-yields the editor's attribute triples lazily.
        /// </summary>
        public IEnumerable<Tuple<string, string, byte[]>> Attributes()
        {
            foreach (var attributePair in Editor.AttributeList)
            {
                yield return attributePair;
            }
        }
    }
}
