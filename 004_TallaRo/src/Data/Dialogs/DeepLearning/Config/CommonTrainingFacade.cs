/*
 * Base facade for training-config property editors: it holds the shared TrainingConfig and answers
 * per-property queries for visibility, disabling, read-only state and overridden type, name,
 * description and default, which subclasses extend by property name.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace TallaRo.Data.Dialogs.DeepLearning.Config
{
    public class CommonTrainingFacade : PropertyFacade
    {
        protected readonly TrainingConfig config;

        /// <summary>
        /// Protected, so only subclasses are built; InstanceSegmentationConfigFacade passes the
        /// same object it keeps as parent.
        /// </summary>
        protected CommonTrainingFacade(TrainingConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// CustomParameters is shown only when VersionInformation.IsTrunk is true; every other name
        /// is visible.
        /// </summary>
        public virtual bool IsPropertyVisible(string name)
        {
            switch (name)
            {
                case "CustomParameters":
                    return VersionInformation.IsTrunk;

                default:
                    return true;
            }
        }

        /// <summary>
        /// ToGrayscale, matched case-insensitively, is disabled only when there is at least one
        /// element and every element has ImageDepth 1. The Any check matters because All is true on
        /// an empty list; a null element compares unequal and keeps the property enabled.
        /// </summary>
        public virtual bool IsPropertyDisabled(string name)
        {
            if (name.Equals("ToGrayscale", StringComparison.OrdinalIgnoreCase) && config.Elements.Any())
            {
                if (config.Elements.All(element => element?.ImageDepth == 1))
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool IsPropertyReadonly(string name)
        {
            return false;
        }

        [DisplayName("Custom Parameters")]
        public string CustomParameters
        {
            get { return config.CustomParameters; }

            set { config.CustomParameters = value; }
        }


        /// <summary>
        /// Returns null for every name, as do the other Overriden methods below; subclasses
        /// override them per property.
        /// </summary>
        public virtual string OverridenPropertyType(string name)
        {
            switch (name)
            {
                default:
                    return null;
            }
        }

        public virtual string OverridenPropertyName(string name)
        {
            return null;
        }

        public virtual string OverridenPropertyDescription(string name)
        {
            return null;
        }

        public virtual object OverridenPropertyDefault(string name)
        {
            return null;
        }
    }
}
