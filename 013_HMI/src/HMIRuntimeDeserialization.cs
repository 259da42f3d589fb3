/*
 * Builds a live HMI from its XML description at runtime. It creates the components, gives each one
 * a runtime site, registers them with the state manager, and connects component properties or
 * events to program variables found through the program analyzer. Input and output binders collect
 * in two lists while controls are deserialized, and CreateRuntimeBinder hands them over, so it
 * belongs after DeserializeControls. The object registers itself as the extender list service when
 * it is built. DeserializeControls fills the provider array between preloading and building the
 * tree, then clears the site of each component in the base class's map.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.ComponentModel.Design;
using System.Linq;
using Garmetra;
using String = System.String;
using Type = System.Type;
using System.Reflection;

namespace HMI
{
        #region Deserialization

        public class HMIRuntimeDeserialization : HMIDeserializationBase, IExtenderListService
        {
            /// <summary>
            /// Shared across all bindings made by this instance, so several components bound to the
            /// same program source reuse one binder instead of creating duplicates.
            /// </summary>
            protected List<Data.InputPropertyBinder> createdInputBinders = new List<Data.InputPropertyBinder>();
            protected List<Data.OutputBinder> createdOutputBinders = new List<Data.OutputBinder>();

            private IContainer componentsContainer;
            private HMIServiceContainer serviceProvider;
            IStateManager stateManager;
            Data.IHMIEventHandler eventExecutionHandler;
            ZENLEVIO.Common.ProgramAnalyzer programAnalyzer;
            /// <summary>
            /// Starts empty so GetExtenderProviders never returns null, even if it is queried
            /// before DeserializeControls has collected the providers.
            /// </summary>
            private IExtenderProvider[] extenderProviders =  new IExtenderProvider[0];

            public HMIRuntimeDeserialization (IContainer componentsContainer, HMIServiceContainer serviceProvider,
                ZENLEVIO.Common.ProgramAnalyzer programAnalyzer)
            {
                // Registered before the other services are read, so any component created later
                // through this service container can find this object as its extender list.
                serviceProvider.AddService(typeof(IExtenderListService), this);
                this.programAnalyzer = programAnalyzer;
                this.componentsContainer = componentsContainer;
                this.serviceProvider = serviceProvider;

                // Either service may be absent. CreateComponent and AddComponentEventBinding check
                // for null and skip the related work, so the HMI still loads without state saving
                // or event handling.
                stateManager = (IStateManager)serviceProvider.GetService(typeof(IStateManager));
                eventExecutionHandler = (Data.IHMIEventHandler)serviceProvider.GetService(typeof(Data.IHMIEventHandler));
            }

            /// <summary>
            /// Virtual so a subclass can supply a different variable binder. Each output binding
            /// calls it once per matching macrofilter.
            /// </summary>
            protected virtual Data.VariableBinder GetVariableBinder(string variableName)
            {
                return new Data.VariableBinder(variableName);
            }

            protected override void AddComponentInputBinding(IComponent component, string propertyName, IComponent provider, string macroName, int variantIndex, string variable)
            {
                if (programAnalyzer == null)
                    throw new InvalidOperationException("Program is not loaded to HMI data binding loader.");

                int filterInstanceIndex;
                string portName;
                // Resolves the variable inside the given macrofilter variant to the filter
                // instance and port that produce it. Binders are keyed on that resolved source,
                // not on the variable name.
                programAnalyzer.FindIdentifierSource(macroName, variable, variantIndex, out filterInstanceIndex, out portName);

                Data.InputPropertyBinder binder = null;
                // Linear search for a binder with the same macro, filter instance, port and
                // variant. Two components showing the same variable in the same variant end up in
                // one binder, with one AddComponent call each.
                foreach (Data.InputPropertyBinder b in createdInputBinders)
                {
                    if (b.MacroName == macroName &&
                        b.FilterInstanceIndex == filterInstanceIndex &&
                        b.FilterPortName == portName &&
                        b.VariantIndex == variantIndex)
                    {
                        binder = b;
                        break;
                    }
                }

                if (binder == null)
                {
                    binder = new Data.InputPropertyBinder(macroName, variantIndex, filterInstanceIndex, portName);
                    createdInputBinders.Add(binder);
                }

                binder.AddComponent(component, propertyName, provider);
            }

            protected override void AddComponentOutputBinding(IComponent component, string propertyName, IComponent provider, string variable)
            {
                // One output binder is needed per macrofilter that reads the variable as an input.
                // For example, a variable read by three macrofilters gives three binders, and each
                // receives its own variable binder.
                foreach (string macroName in programAnalyzer.GetMacrofiltersUsingInputVariable(variable))
                {
                    Data.OutputBinder binder = null;
                    foreach (Data.OutputBinder ob in createdOutputBinders)
                    {
                        // Reuse is keyed on macro, component and property name, so binding a
                        // second variable to the same property adds another variable to the
                        // existing binder.
                        if (ob.MacroName == macroName && ob.Component == component && ob.PropertyName == propertyName)
                        {
                            binder = ob;
                            break;
                        }
                    }
                    if (binder == null)
                    {
                        // A property wins over an event of the same name. The provider argument
                        // picks the extender-supplied property rather than the component's own
                        // one.
                        PropertyDescriptor propertyDesc = PropertyHelper.GetProperty(component, propertyName, provider);
                        if (propertyDesc != null)
                            binder = new Data.OutputPropertyBinder(macroName, component, propertyDesc, provider);
                        else if (provider == null)
                        {
                            // Events are tried only when there is no extender provider, because
                            // extender providers supply properties, not events.
                            EventDescriptor eventDesc = TypeDescriptor.GetEvents(component)[propertyName];
                            if (eventDesc != null)
                                binder = new Data.OutputEventBinder(macroName, component, eventDesc);
                        }
                        if (binder == null)
                            throw new InvalidOperationException(String.Format("Component \"{0}\" has no property or event \"{1}\".", component, propertyName));

                        createdOutputBinders.Add(binder);
                    }
                    // Runs for new and reused binders alike, so every call adds one more variable
                    // binder to the matching binder.
                    binder.AddVariable(GetVariableBinder(variable));
                }
            }

            protected override void AddComponentEventBinding(IComponent component, string eventName, string handlerName)
            {
                // With no event handler service, event bindings from the XML are silently ignored
                // rather than reported.
                if (eventExecutionHandler == null)
                    return;

                EventDescriptor eventDesc = TypeDescriptor.GetEvents(component)[eventName];
                if (eventDesc == null)
                    throw new InvalidOperationException(String.Format("Component \"{0}\" has no event \"{1}\".", component, eventName));

                var macroStruct = programAnalyzer.GetMacrofilter(handlerName);
                // Only a macrofilter whose Structure union holds a TaskStructure may handle an
                // event. Any other kind fails the whole load with an exception.
                if (macroStruct["Structure"].asUnion().TypeName != "TaskStructure")
                    throw new InvalidOperationException(String.Format("Event handling macrofilter \"{0}\" is not a Task macrofilter.", handlerName));

                var b = new Data.EventBinder(eventDesc, macroStruct, eventExecutionHandler);
                b.BindToEvent(component, eventDesc);
            }

            protected override Component CreateComponent(Type controlType, string name)
            {
                Component component;

                // A constructor taking an IContainer is preferred, so the component can attach
                // itself to the shared container. In that case the name is not applied here.
                var ctor1 = controlType.GetConstructor (new Type[] {typeof (IContainer)});
                if (ctor1 != null)
                    component = (Component)ctor1.Invoke(new object[] { componentsContainer });
                else
                {
                    // Without a container constructor a public parameterless one must exist,
                    // otherwise this call fails.
                    component = (Component)controlType.GetConstructor (Type.EmptyTypes).Invoke (null);

                    // Controls only take the name and are not added to the container, since they
                    // live in the control tree. Other components go into the container under their
                    // name, or unnamed if none is given.
                    if (component is Control)
                    {
                        if (!String.IsNullOrEmpty(name))
                            ((Control)component).Name = name;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty (name))
                            componentsContainer.Add(component);
                        else
                            componentsContainer.Add(component, name);
                    }
                }

                // Replaces any site the container may have assigned, so each component sees the
                // HMI service provider while the tree is being built.
                component.Site = new RuntimeSite(component, name, serviceProvider, componentsContainer);

                if (component is IServiceConsumer)
                    ((IServiceConsumer)component).SetHMIServiceProvider(serviceProvider);

                // Components with an empty or null name are skipped by the state manager, and a
                // repeated name makes it throw.
                if (stateManager != null)
                    stateManager.AddComponent(name, component);

                return component;
            }

            /// <summary>
            /// Designer-only attributes stored in the XML are ignored at runtime.
            /// </summary>
            protected override void LoadComponentDesignerAttributes(IComponent component, XmlNode node)
            {
            }

            public Data.HMIRuntimeBindingManager CreateRuntimeBinder()
            {
                // Passes both accumulated binder lists, so it should be called after
                // DeserializeControls has finished.
                return new Data.HMIRuntimeBindingManager(createdInputBinders, createdOutputBinders);
            }

            #region IExtenderListService Members

            public IExtenderProvider[] GetExtenderProviders()
            {
                return this.extenderProviders;
            }

            #endregion

            public override void DeserializeControls(Control rootControl, XmlNode data)
            {
                // Extender providers are gathered after preloading and before
                // InternalDeserializeControls, so extended properties can be resolved during the
                // main pass. Afterwards the sites are cleared, and PropertyHelper.GetProvider then
                // returns null for these components.
                PreloadControls(rootControl, data);
                
                // Setup extender providers
                this.extenderProviders = this.components.Values.OfType<IExtenderProvider>().ToArray();

                // Deserialize the components tree
                InternalDeserializeControls(rootControl, data);

                foreach (var component in this.components.Values)
                    component.Site = null;
            }

            #region Runtime Site

            /// <summary>
            /// Minimal runtime site: it reports no design mode, has a fixed name and forwards
            /// service requests to the HMI service provider.
            /// </summary>
            internal class RuntimeSite : ISite, IServiceProvider
            {
                IComponent component;
                string name;
                IServiceProvider serviceProvider;
                IContainer container;

                public RuntimeSite(IComponent component, string name, IServiceProvider serviceProvider, IContainer container)
                {
                    this.component = component;
                    this.name = name;
                    this.serviceProvider = serviceProvider;
                    this.container = container;
                }

                #region ISite Members

                public IComponent Component
                {
                    get { return component; }
                }

                public IContainer Container
                {
                    get { return container; }
                }

                public bool DesignMode
                {
                    get { return false; }
                }

                public string Name
                {
                    get { return name; }
                    // Names are fixed once sited, so renaming a component at runtime throws.
                    set { throw new InvalidOperationException(); }
                }

                #endregion

                #region IServiceProvider Members

                public object GetService(Type serviceType)
                {
                    return serviceProvider.GetService(serviceType);
                }

                #endregion
            }

            #endregion
        }

        #endregion
}
