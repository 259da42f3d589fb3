using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using ZENLEVIO.Common;
using HMI.Controls;


namespace HMI.Design.Designers
{
    /// <summary>
    /// Designer dla przycisku stron
    /// </summary>
    internal class MultiPanelSwitchButtonDesigner : BaseButtonDesigner
    {
        private DesignerVerbCollection verbs;

        /// <summary>
        /// Initializes the designer with the specified component.
        /// </summary>
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
        }

        /// <summary>
        /// Called by the host for a newly created component immediately after it is instantiated
        /// </summary>
        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);

            // Inicjowanie tekstu przycisku
            string siteName = Component.Site.Name;  
            // 22 is the length of "multiPanelSwitchButton". For example, "multiPanelSwitchButton3"
            // gets the text "pageSwitch3", while the bare prefix keeps the default text.
            if (siteName.StartsWith("multiPanelSwitchButton") && siteName.Length > 22)
            {
                string buttonNewText = "pageSwitch" + siteName.Substring(22);
                TypeDescriptor.GetProperties(Component)["Text"].SetValue(Component, buttonNewText); 
            }
        }

        /// <summary>
        /// Gets a collection of designer verbs
        /// </summary>
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // Built once and reused on later reads.
                if (this.verbs == null)
                {
                    this.verbs = new DesignerVerbCollection();
                    this.verbs.Add(new DesignerVerb(Translator.Tr("Link Page..."), new EventHandler(OnSelectPage)));
                }

                return this.verbs;
            }
        }

        private void ShowEditor()
        {
            IUIService srv = (IUIService)GetService(typeof(IUIService));
            // Uses the designer's dialog owner window so the dialog opens modal to the design
            // surface.
            using (var dlg = new MultiPanelSwitchButtonDialog((MultiPanelSwitchButton)Component))
            {
                dlg.ShowDialog(srv.GetDialogOwnerWindow());
            }
        }

        /// <summary>
        /// Called by the host when the default verb is invoked
        /// </summary>
        public override void DoDefaultAction()
        {
            // The default action and the "Link Page..." verb open the same dialog.
            ShowEditor();
        }

        private void OnSelectPage(object sender, EventArgs e)
        {
            ShowEditor();
        }

    }
}
