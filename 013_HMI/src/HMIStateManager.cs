/*
 * Saves and restores the values of component properties marked with HMIStatePortAttribute, as an
 * XML document with root element HMIState. Under that root, each component gets an element named
 * after it, holding one child element per property. Components must be registered by name through
 * AddComponent before any save or load. Either operation can cover the whole HMI or only the
 * controls nested under a given container, and the root control stands for the whole HMI.
 * StateSaved and StateLoaded fire after a save or load succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;

namespace HMI
{
    /// <summary>
    /// Keeps an ordered list of named components and a root control, which bounds the parent walk
    /// when state is limited to one container.
    /// </summary>
    public class HMIStateManager : IStateManager
    {
        private string projectDirectory;

        private sealed class ComponentEntry
        {
            public string Name;
            public object Component;
        }

        private List<ComponentEntry> components = new List<ComponentEntry> ();
        private Control rootControl;

        public event StateLoadEventHandler StateLoaded;
        public event StateLoadEventHandler StateSaved;

        /// <summary>
        /// A null or whitespace path, or any failure while resolving it, leaves ProjectDirectory
        /// null instead of failing construction. For example, a relative path "proj/app.hmi" gives
        /// the full path of the "proj" directory.
        /// </summary>
        public HMIStateManager(string projectFilePath, Control rootControl)
        {
            if (rootControl == null)
                throw new ArgumentNullException("rootControl");

            this.rootControl = rootControl;

            try 
            {
                if (projectFilePath != null)
                {
                    projectFilePath = projectFilePath.Trim();
                    if (projectFilePath == String.Empty)
                        projectFilePath = null;
                }
                if (projectFilePath != null)
                {
                    this.projectDirectory = Path.GetDirectoryName(Path.GetFullPath(projectFilePath));
                }
                else
                {
                    this.projectDirectory = null;
                }
            } 
            catch 
            {
                this.projectDirectory = null;
                return;
            }
        }

        /// <summary>
        /// Unnamed components are dropped silently because their state could not be matched by
        /// name. A duplicate name throws, since saved elements are looked up by name.
        /// </summary>
        public void AddComponent(string name, object component)
        {
            if (!String.IsNullOrEmpty(name))
            {
                if (components.Exists(i => i.Name == name))
                    throw new InvalidOperationException(String.Format("Component with name \"{0}\" already exists in HMI.", name));
                components.Add (new ComponentEntry () { 
                    Name = name,
                    Component = component
                });
            }
        }

        #region Save State

        /// <summary>
        /// The component element is created only when the first marked property appears, so
        /// components without state ports add nothing to the document. The component and property
        /// names become element names and must be valid XML names.
        /// </summary>
        private void SaveComponentState(string componentName, object component, XmlElement parentNode)
        {
            XmlElement componentNode = null;
            
            foreach (PropertyDescriptor propertyDesc in TypeDescriptor.GetProperties(component))
            {
                if (propertyDesc.Attributes[typeof(HMIStatePortAttribute)] != null)
                {
                    if (componentNode == null)
                        componentNode = parentNode.OwnerDocument.CreateElement (componentName);

                    var node = componentNode.OwnerDocument.CreateElement(propertyDesc.Name);

                    if (!SerializationCommon.SerializeProperty(propertyDesc, component, node))
                        throw new InvalidOperationException(String.Format("Unable to store state of property \"{0}\" in component \"{1}\".", propertyDesc.Name, componentName));

                    componentNode.AppendChild (node);
                }
            }

            if (componentNode != null && !componentNode.IsEmpty)
                parentNode.AppendChild(componentNode);
        }

        #endregion

        #region Load State

        /// <summary>
        /// A missing component element or property element resets that property to its default
        /// instead of keeping its current value. Any failure is rethrown with the property name,
        /// and LoadState wraps it again with the component name.
        /// </summary>
        private void LoadComponentSate(object component, XmlElement componentNode)
        {
            foreach (PropertyDescriptor propertyDesc in TypeDescriptor.GetProperties(component))
            {
                if (propertyDesc.Attributes[typeof(HMIStatePortAttribute)] != null)
                {
                    try 
                    {
                        XmlElement node = null;
                        if (componentNode != null)
                            node = componentNode[propertyDesc.Name];

                        if (node != null)
                            SerializationCommon.DeserializeProperty(propertyDesc, component, node);
                        else
                            propertyDesc.ResetValue(component);

                    } catch (Exception ex)
                    {
                        throw new InvalidOperationException(String.Format("Unable to load value of property \"{0}\". {1}", propertyDesc.Name, ex.Message), ex);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Walks up the parent chain looking for the container and stops at the root control. For a
        /// button inside a group box: with the group box as container it returns true at once; with
        /// another panel it climbs to the root, breaks and returns false.
        /// </summary>
        private bool IsParentedBy(Control control, Control parent)
        {
            while (control != null)
            {
                if (control.Parent == parent)
                    return true;
                control = control.Parent;
                if (control == rootControl)
                    break;
            }
            return false;
        }

        /// <summary>
        /// Non-control components become null here and are never treated as parented. They are
        /// saved or loaded only when the whole HMI is covered.
        /// </summary>
        private bool IsParentedBy(object component, Control parent)
        {
            return IsParentedBy (component as Control, parent);
        }

        private XmlDocument SaveState(Control container)
        {
            var doc = new XmlDocument ();
            var rootNode = doc.CreateElement ("HMIState");
            doc.AppendChild (rootNode);
            if (container == null)
            {
                foreach (var c in components)
                {
                    SaveComponentState(c.Name, c.Component, rootNode);
                }
            }
            else
            {
                foreach (var c in components)
                {
                    if (IsParentedBy(c.Component, container))
                        SaveComponentState(c.Name, c.Component, rootNode);
                }
            }
            return doc;
        }

        private void LoadState(XmlDocument document, Control container)
        {
            var root = document.DocumentElement;
            // Rejects documents whose root is not HMIState before any component is touched.
            if (root == null || root.Name != "HMIState")
                throw new InvalidOperationException ("HMI state document does not contain root element \"HMIState\".");

            foreach (var c in components)
            {
                if (container == null || IsParentedBy(c.Component, container))
                {
                    try 
                    {
                        LoadComponentSate (c.Component, root [c.Name]);
                    } catch (Exception ex)
                    {
                        throw new InvalidOperationException(String.Format("Failed to load state of component \"{0}\". {1}", c.Name, ex.Message), ex);
                    }
                }
            }
        }

        public void SaveState(string fileName, Control container)
        {
            // Passing the root control means the whole HMI. It becomes null, which is also the
            // container value handed to StateSaved.
            if (container == rootControl)
                container = null;
            SaveState(container).Save(fileName);
            if (StateSaved != null)
                StateSaved(fileName, container);
        }

        public void LoadState(string fileName, Control container)
        {
            if (container == rootControl)
                container = null;
            var document = new XmlDocument ();
            // Loading the file throws on a missing or malformed file, and StateLoaded is raised
            // only after every component has loaded without error.
            document.Load(fileName);
            LoadState(document, container);
            if (StateLoaded != null)
                StateLoaded(fileName, container);
        }

        public string ProjectDirectory
        {
            get { return projectDirectory; }
        }
    }
}
