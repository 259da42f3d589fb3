/*
 * Serves as the shared base for the model editor controls, adding designer settings for complexity
 * level, the info message, the load-image button and the default background image.
 * FillAdditionalResources turns these settings into a ComplexityLevelResource and a
 * TemplateMatchingResource, added after the base class's own resources. FillAdditionalAttributes
 * writes the background choice as a text attribute. Derived classes pass only a type name and a
 * window title; the icon is always "CreateModel_16.png".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using WelreVio.Imaging;
namespace HMI.ShapeDesigners
{
	/// <summary>
	/// Base class for model designer controls.
	/// </summary>
	internal class ModelEditorBase<T> : ShapeDesigners.ButtonDesignerWithPluginConfiguration<T> where T : BasicGarmetraType,new()
	{

        /// <summary>
        /// Holds 0 for Basic and 2 for Expert. This number, not the enum, is what
        /// ComplexityLevelResource receives.
        /// </summary>
        private int _complexityLevel = 0;
        /// <summary>
        /// Allow change complexity level
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [DefaultValue(false)]
        [System.ComponentModel.Category("Behavior")]
        [HMIPortProperty(HMIPortDirection.Store)]
        [Description("Allows to change plugin complexity level.")]
        public bool AllowChangingLevel
        {
            get { return _allowChangingLevel; }
            set { _allowChangingLevel = value; }
        }
        private bool _allowChangingLevel = false;
        /// <summary>
        /// DefaultValue(true) only tells the designer which value counts as the default. The
        /// constructor is what actually sets true, so the attribute and the constructor must be
        /// changed together.
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [DefaultValue(true)]
        [System.ComponentModel.Category("Behavior")]
        [HMIPortProperty(HMIPortDirection.Store)]
        [Description("Controls displaying plugin info message.")]
        public bool InfoMessageVisible { get; set; }
        [Browsable(true)]
        [HMIBrowsable(true)]
        [DefaultValue(true)]
        [System.ComponentModel.Category("Behavior")]
        [HMIPortProperty(HMIPortDirection.Store)]
        [Description("Controls displaying load image button.")]
        public bool LoadImageButtonVisible { get; set; }
        [Browsable(true)]
        [HMIBrowsable(true)]
        [System.ComponentModel.Category("Behavior")]
        [Description("Default plugin complexity level.")]
        public PluignComplexityLevel ComplexityLevel 
        {
            get
            {
                if (_complexityLevel == 0)
                {
                    return PluignComplexityLevel.Basic;
                }
                else
                {
                    return PluignComplexityLevel.Expert;
                }
            }
            set
            {
                // For example, setting Expert stores 2, and the getter reads that back as Expert
                // because it is not 0.
                _complexityLevel = value == PluignComplexityLevel.Basic ? 0 : 2;
            }
        }

        public enum PluignComplexityLevel
        {
            Basic,
            Expert
        }

        public ModelEditorBase(string typeName, string windowTitle)
            : base(typeName, windowTitle, "CreateModel_16.png")
        {
            _complexityLevel = 0;
            _allowChangingLevel = false;
            InfoMessageVisible = true;
            LoadImageButtonVisible = true;
        }

        [Browsable(false)]
        [HMIBrowsable(false)]
        [HMIPortProperty(HMIPortDirection.None)]
        [Description("Message to be shown inside designer window.")]
        public string Message { get; set; }

        /// <summary>
        /// FillAdditionalAttributes writes the member names as attribute text, so renaming a member
        /// changes the stored value.
        /// </summary>
        public enum DefaultBackgroundImagType
        {
            StoredImage,
            ReferenceImage
        }

        /// <summary>
        /// This property is not set in the constructor, so it starts as StoredImage, the enum's
        /// first member.
        /// </summary>
        [Browsable(true)]
        [HMIBrowsable(true)]
        [System.ComponentModel.Category("Behavior")]
        [Description("Default background image which should be opened when editor starts.")]
        public DefaultBackgroundImagType DefaultBackgroundImage { get; set; }

        protected override void FillAdditionalResources(List<WelreVio.Data.IDataResource> resources)
        {
            base.FillAdditionalResources(resources);
            resources.Add(new WelreVio.Data.ComplexityLevelResource(_complexityLevel, _allowChangingLevel));
            // The first TemplateMatchingResource argument is always false here; the other two pass
            // the button and message visibility settings.
            resources.Add(new WelreVio.Data.TemplateMatchingResource(false, LoadImageButtonVisible, InfoMessageVisible));
        }
        protected override void FillAdditionalAttributes(WelreVio.Data.IAttributeContainer container)
        {
            base.FillAdditionalAttributes(container);
            // Writes the enum name, for example "ReferenceImage", under FIRST_PAGE_AT_LOAD, with a
            // null third argument.
            container.SetAttribute("FIRST_PAGE_AT_LOAD", DefaultBackgroundImage.ToString(), null);
        }


        /// <summary>
        /// A serializable wrapper for a byte array. Data holds the array that was passed in, not a
        /// copy, and only the constructor can set it.
        /// </summary>
        [Serializable]
        public class PluginConfigurationData
        {
            public PluginConfigurationData(byte[] data)
            {
                Data = data;
            }
            public byte[] Data
            {
                get;
                private set;
            }
        }

    }
}
