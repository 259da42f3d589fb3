/*
 * Generic base for training editors that bundles a view, model and controller, each made through a
 * parameterless constructor. Initialize must run before Show, because it creates the parts that
 * Show and Dispose use. Show sets the view's title, runs the view's modal dialog and stores its
 * result for Closed. A name-keyed store holds one string and one byte array per attribute for
 * callers to save and read back.
 */
using ZENLEVIO.Forms;
using WelreVio.Data;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.TrainingEditorBase
{
    internal class TrainingEditorBase<TView, TController, TModel> : ITrainingEditorBase where TView : ITrainingEditorBaseView, new() where TController : ITrainingEditorBaseController, new() where TModel : ITrainingEditorBaseModel, new()
    {
        protected ITrainingEditorBaseView view;
        protected TController controller;
        protected TModel model;
        /// <summary>
        /// Keyed by attribute name; each entry pairs a text value with raw bytes.
        /// </summary>
        protected readonly Dictionary<string, Tuple<string, byte[]>> Attributes = new Dictionary<string, Tuple<string, byte[]>>();
        private string title;
        public DialogResult Result { get; set; }
        public List<IDataResource> Resources { get; set; }

        public Garmetra.Data Data { get; set; }

        public string[] DataTypes
        {
            get { return GetAcceptedTypes(); }
        }

        /// <summary>
        /// The base returns null; subclasses override it to list the data types they accept.
        /// </summary>
        public virtual string[] GetAcceptedTypes() { return null; }

        /// <summary>
        /// Disposes view, model and controller in that order, skipping any that Initialize has not
        /// yet created.
        /// </summary>
        public void Dispose()
        {
            if (view != null)
            {
                view.Dispose();
            }

            if (model != null)
            {
                model.Dispose();
            }

            if (controller != null)
            {
                controller.Dispose();
            }
        }

        /// <summary>
        /// Flattens each entry into a (name, value, data) triple, produced lazily as the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<Tuple<string, string, byte[]>> AttributeList
        {
            get
            {
                foreach (var attributePair in Attributes)
                {
                    yield return
                        new Tuple<string, string, byte[]>(attributePair.Key, attributePair.Value.Item1,
                            attributePair.Value.Item2);
                }
            }
        }

        /// <summary>
        /// A supplied view is used as is, otherwise a new TView is made; model and controller are
        /// new instances on each call.
        /// </summary>
        public virtual void Initialize(ITrainingEditorBaseView newView)
        {
            view = newView ?? new TView();
            model = new TModel();
            controller = new TController();
        }

        /// <summary>
        /// Hook run before showing; the base never cancels.
        /// </summary>
        public virtual void BeforeShow(out bool cancel)
        {
            cancel = false;
        }

        public virtual void BeforeClose(out bool cancel)
        {
            cancel = false;
        }

        public void SetTitle(string newTitleName)
        {
            title = newTitleName;
        }

        public virtual void Show(IWin32Window owner)
        {
            view.SetTitle(title);
            Result = view.ShowDialog(owner);
        }

        public virtual DialogResult Closed()
        {
            return Result;
        }

        public void SetAttribute(string name, string value, byte[] data)
        {
            // Setting an existing name replaces its value and data.
            Attributes[name] = new Tuple<string, byte[]>(value, data);
        }

        public void GetAttribute(string name, out string value, out byte[] data)
        {
            Tuple<string, byte[]> attribute;
            // An unknown name yields null for both outputs.
            if (Attributes.TryGetValue(name, out attribute))
            {
                value = attribute.Item1;
                data = attribute.Item2;
                return;
            }

            value = null;
            data = null;
        }

        public ITrainingEditorBaseModel GetModel
        {
            get { return model; }
        }

        public ITrainingEditorBaseController GetController
        {
            get { return controller; }
        }
    }
}
