using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace HMI
{
    /// <summary>
    /// The RuntimePanel class can contain both controls (in a normal manner) and (much less often used) non-visual components.
    /// </summary>
    public class RuntimePanel : Panel, IContainer
    {
        /// <summary>
        /// Initializes a new instance of the HMI.RuntimePanel class.
        /// </summary>
        public RuntimePanel()
        {
            components = new List<IComponent>();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the HMI.RuntimePanel and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The base disposes child controls first. Each component's site is cleared before it
            // is disposed, and the list is emptied.
            base.Dispose(disposing);
            if (disposing)
            {            
                // Dispose components
                foreach (IComponent c in components)
                {
                    c.Site = null;
                    c.Dispose();
                }
                components.Clear();
            }
        }

        #region IContainer
        /// <summary>
        /// Retrieves all the components in the System.ComponentModel.IContainer.
        /// </summary>
        public ComponentCollection Components
        {
            // Returns a snapshot; later Add or Remove calls do not change it.
            get { return new ComponentCollection(components.ToArray()); }
        }

        /// <summary>
        /// Adds an System.ComponentModel.IComponent to the System.ComponentModel.IContainer, checking that the name is not used by another component.
        /// </summary>
        /// <param name="component">The System.ComponentModel.IComponent to add.</param>
        /// <param name="name">The name of the component, which must be unique in the container.</param>
        /// <exception cref="ArgumentException">
        /// Name is already in use.
        /// </exception>
        public void Add(IComponent component, string name)
        {
            // Uniqueness is checked only against sited components. Components added without a name
            // take no part in it.
            if (components.Any(c => c.Site != null && c.Site.Name == name))
                throw new ArgumentException(String.Format("Component with name \"{0}\" already exists in the container", name));

            // Each named component gets its own empty ServiceContainer, so no HMI services are
            // reachable through this site until a caller replaces it.
            component.Site = new HMIRuntimeDeserialization.RuntimeSite(component, name, new System.ComponentModel.Design.ServiceContainer(), this);
            components.Add(component);
        }

        public void Add(IComponent component)
        {
            // Unnamed components get no site, and no duplicate check is made.
            components.Add(component);
        }

        public void Remove(IComponent component)
        {
            // The site is not cleared and the component is not disposed; the caller owns it
            // afterwards.
            components.Remove(component);
        }

        #endregion

        private List<IComponent> components;
    }
}
