using System.ComponentModel;
using System.Xml;

namespace WelreVio.CodeGeneration
{
    /// <summary>
    /// Specifies code generator behavior.
    /// </summary>
    public class CodeGenSettings
    {
        /// <summary>
        /// Specify program name, output path and namespace.
        /// </summary>
        [DefaultValue(null)]
        public string ProgramName { get; set; }

        /// <summary>
        /// Specify final Program program absolute directory.
        /// </summary>
        [DefaultValue(null)]
        public string OutputPath { get; set; }

        /// <summary>
        /// Specify source constants directory.
        /// </summary>
        [DefaultValue(null)]
        public string ConstsSourceDir { get; set; }

        /// <summary>
        /// Override the default generated code namespace.
        /// </summary>
        [DefaultValue(null)]
        public string CodeNamespace { get; set; }

        /// <summary>
        /// Every property here needs a DefaultValue: Reset uses it at construction and load, and
        /// SaveTo skips values equal to it.
        /// </summary>
        [DefaultValue(false)]
        public bool NoProjectGeneration { get; set; }

        [DefaultValue(false)]
        public bool EmitDebugComments { get; set; }


        [DefaultValue(false)]
        public bool GenerateDiagnosticInstances { get; set; }

        [DefaultValue(true)]
        public bool GenerateFunctionInputRangeCheck { get; set; }

        [DefaultValue(true)]
        public bool GenerateErrorHandlers { get; set; }

        /// <summary>
        /// Enables merge optimization, that reduces number of %Program subroutines (filter functional blocks).
        /// </summary>
        [DefaultValue(true)]
        public bool EnableFunctionalBlockMergeOptimization { get; set; }

        [DefaultValue(true)]
        public bool EnableExpressionsOptimization { get; set; }

        [DefaultValue(true)]
        public bool EnableFunctionOutputVariablesUse { get; set; }

        [DefaultValue(true)]
        public bool HideUnreferencedFunctionArguments { get; set; }



        /// <summary>
        /// In-place processing enables reduction of memory on GarmetraContainer type values through by 
        /// reusing memory of absolute container type sources. It disables image copy operations. 
        /// Currently affects only primary source fork output ports.
        /// </summary>
        /// <see cref="WelreVio.Program.Port.AllowInPlaceProcessing"/>
        [DefaultValue(true)]
        public bool EnableInPlaceProcessing { get; set; }

        /// <summary>
        /// If true, allow optimization pass to reorder filters. Usually call to top level
        /// IO filters should appear in the same order as in the program, unless reodering is
        /// necessary to select proper operation flow (before idle section).
        /// </summary>
        [DefaultValue(false)]
        public bool AllowIOFiltersOrderChange { get; set; }

        /// <summary>
        /// If true, allow optimization pass to reorder filters. Usually call to top level
        /// filters should appear in the same order as in the program, unless reodering is
        /// necessary to gather common code.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowInstancesReordering { get; set; }


        [DefaultValue(true)]
        public bool UsePersistantDynamicObjects { get; set; }

        /// <summary>
        /// Reset runs so that properties marked true start true instead of the CLR default false.
        /// </summary>
        public CodeGenSettings()
        {
            Reset();
        }

        /// <summary>
        /// Restores default settings.
        /// </summary>
        private void Reset()
        {
            // Only properties with a DefaultValue are reset; any other property keeps its current
            // value.
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this))
            {
                DefaultValueAttribute defattr = prop.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (defattr != null)
                {
                    prop.SetValue(this, defattr.Value);
                }
            }
        }

        /// <summary>
        /// Only string, bool and int are supported. A blank or whitespace string reads as null, and
        /// unparsable bool or int text leaves the default in place.
        /// </summary>
        private void LoadProperty(PropertyDescriptor property, XmlNode node)
        {
            if (property.PropertyType == typeof(string))
            {
                string value = node.InnerText.Trim();
                if (value == string.Empty)
                    value = null;
                property.SetValue(this, value);
            }
            else if (property.PropertyType == typeof(bool))
            {
                bool value;
                if (bool.TryParse(node.InnerText, out value))
                    property.SetValue(this, value);
            }
            else if (property.PropertyType == typeof(int))
            {
                int value;
                if (int.TryParse(node.InnerText, out value))
                    property.SetValue(this, value);
            }
            else
            {
                // This throw is caught in LoadFrom, which then resets every setting.
                throw new System.Exception("Not supported type in code generator settings deserialization.");
            }
        }

        /// <summary>
        /// Null is written as empty text, which LoadProperty reads back as null.
        /// </summary>
        private void SaveProperty(XmlNode node, object value)
        {
            if (value == null)
                node.InnerText = string.Empty;
            else if (value.GetType() == typeof(string))
                node.InnerText = (string)value;
            else if (value.GetType() == typeof(bool) || value.GetType() == typeof(int))
                node.InnerText = value.ToString();
            else
                throw new System.Exception("Not supported type in code generator settings serialization.");
        }

        /// <summary>
        /// Loading is all or nothing: an unsupported property type resets every setting, including
        /// ones already read. Missing elements keep their defaults.
        /// </summary>
        public void LoadFrom(XmlNode node)
        {
            Reset();
            try
            {
                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this))
                {
                    // Elements are matched by property name, so renaming a property loses its
                    // saved value.
                    XmlNode propNode = node[prop.Name];
                    if (propNode != null && propNode.NodeType == XmlNodeType.Element)
                    {
                        LoadProperty(prop, propNode);
                    }
                }
            }
            catch
            {
                Reset();
            }
        }

        private static void SaveXmlElement(XmlNode parent, string name, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = value;
            parent.AppendChild(element);
        }

        /// <summary>
        /// Only values that differ from the default are written, so a saved file follows later
        /// changes to the defaults.
        /// </summary>
        public void SaveTo(XmlNode node)
        {
            foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this))
            {
                object value = prop.GetValue(this);

                DefaultValueAttribute defattr = prop.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                // The null check is needed because null.Equals cannot be called; a null value
                // matches only a null default.
                if (defattr != null && ((value == null) ? (defattr.Value == null) : value.Equals(defattr.Value)))
                    continue;

                XmlElement element = node.OwnerDocument.CreateElement(prop.Name);
                SaveProperty(element, value);
                node.AppendChild(element);
            }
        }

        /// <summary>
        /// A shallow copy is enough while every property is a string or a value type.
        /// </summary>
        public CodeGenSettings Clone() => (CodeGenSettings)this.MemberwiseClone();

    }    
}
