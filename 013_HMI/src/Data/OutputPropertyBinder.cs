using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace HMI.Data
{
    /// <summary>
    /// Represents a binder of executor internal object of type T (data) to an object, such as GUI component, with
    /// data of type S using an access methods.
    /// 
    /// Each time when the value of the executor data object is changed, the change method of the
    /// binder is called and it is able to update the bound type S object using allocated converter.
    /// </summary>
    public abstract class OutputBinder: IDisposable
    {
        #region OUTPUT CODE BINDER CLASS

        /// <summary>
        /// Initializes new instance of the OutputBinder class.
        /// </summary>
        /// <param name="macroName">Name of the macrofilter to bind data to.</param>
        /// <param name="component">GUI/HMI component to bind.</param>
        /// <param name="converterType">Type of the output data to convert.</param>
        protected OutputBinder(string macroName, Object component, Type converterType)
        {
            // One converter per binder, chosen by the component value type, is shared by all
            // variables written from this binder.
            converter = GarmetraConverterFactory.GetConverter(converterType);
            if (converter == null)
                throw new Exception(String.Format("Unable to bind component property with data type {0}, no appropriate converter found.", converterType.Name));
            this.macroName = macroName;            
            this.component = component;
            this.variables = new List<VariableBinder>();
        }

        /// <summary>
        /// Adds new variable to be updated on update of the macrofilter.
        /// </summary>
        /// <param name="binder">Binder of the variable to update.</param>
        public void AddVariable(VariableBinder binder)
        {
            variables.Add(binder);
        }

        public string MacroName { get { return macroName; } }

        public Object Component { get { return component; } }

        /// <summary>
        /// Gets the name of bound property.
        /// </summary>
        /// <returns>Returns name of bound property.</returns>
        public abstract string PropertyName { get; }


        /// <summary>
        /// Updates set of variables with data read from binded property.
        /// </summary>
        public abstract void Update();

        /// <summary>
        /// Resets the component to initial state.
        /// </summary>
        public virtual void Reset()
        {
            // Only the variables' executor bindings are cleared; the list of variables stays.
            foreach (VariableBinder binder in variables)
            {
                binder.Reset();
            }
        }

        /// <summary>
        /// Sets value to variables.
        /// </summary>
        protected void SetData(Object value)
        {
            // Each variable converts the same value on its own; an exception from one variable
            // stops the rest from being written.
            foreach (VariableBinder variable in variables)
            {
                variable.SetValue(value, converter);
            }
        }

        /// <summary>
        /// Dispose all allocated resources.
        /// </summary>
        public virtual void Dispose()
        {
            // Clears only references; variables keep their executor caches, and subclasses must
            // unhook handlers before calling this.
            variables.Clear();
            component = null;
        }

        #endregion

        /// <summary>
        /// Macrofilter name this binding belongs to.
        /// </summary>
        private string macroName = null;

        /// <summary>
        /// The component this binder belongs to.
        /// </summary>
        private Object component;

        /// <summary>
        /// List of variables bounded to this binder to update when the component changes.
        /// </summary>
        private List<VariableBinder> variables = null;

        /// <summary>
        /// Converter of the output variables.
        /// </summary>
        protected IGarmetraConverter converter = null;
    } // class OutputBinder

    /// <summary>
    /// OutputPropertyBinder implements a binder of executor internal code to a HMI component property.
    /// 
    /// During an update, the binder call appropriate runtime method retrieved from the bounded code.
    /// </summary>
    public sealed class OutputPropertyBinder : OutputBinder
    {
        /// <summary>
        /// Initializes new instance of the OutputPropertyBinder class.
        /// </summary>
        /// <param name="macroName">Name of the macro to bind data to.</param>
        /// <param name="component">Component to bind to.</param>
        /// <param name="property">Component property to update.</param>
        /// <param name="provider">A provider of the property, or null for a direct property.</param>
        public OutputPropertyBinder(string macroName, Object component, PropertyDescriptor property, IComponent provider)
            : base(macroName, component, property.PropertyType)
        {
            this.property = property;
            if (provider == null)
                getter = CreateInstanceGetter(property, component);
            else
                getter = CreateExtendedGetter(property, component, provider);
            if (getter == null)
                throw new InvalidOperationException(String.Format("Unable to create runtime getter of property \"{0}\" of component \"{1}\".", property.Name, component));
        }

        private static GetterHelper CreateInstanceGetter(PropertyDescriptor property, Object component)
        {
            // A public instance property with the same name and exact type is required; otherwise
            // null is returned and the constructor throws.
            PropertyInfo getterProperty = component.GetType().GetProperty(property.Name, BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance, null, property.PropertyType, Type.EmptyTypes, null);
            if (getterProperty == null)
                return null; // Property is not accessible.
            MethodInfo getterMethod = getterProperty.GetGetMethod();
            if (getterMethod == null)
                return null; // Property is not accessible for reading.
            // Create runtime helper getter.
            return (GetterHelper)typeof(TypedGetterHelper<>).MakeGenericType(new Type[] { property.PropertyType }).
                GetConstructor(new Type[] { typeof(Object), typeof(MethodInfo) }).Invoke(new Object[] { component, getterMethod });
        }

        private static GetterHelper CreateExtendedGetter(PropertyDescriptor property, Object component, IComponent provider)
        {
            ProvidePropertyAttribute provAttr = PropertyHelper.GetProvideProperty(provider, property.Name);
            if (provAttr == null)
                return null; // provider has no mapping for specified property.
            Type componentType = Type.GetType(provAttr.ReceiverTypeName);
            if (componentType == null)
                return null;
            // The extender getter must be named "Get" plus the property name and take exactly one
            // parameter of the receiver type.
            MethodInfo getterMethod = provider.GetType().GetMethod("Get" + property.Name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance,
                null, new Type[] { componentType }, null);
            if (getterMethod == null)
                return null; // Invalid or unsupported property.
            // The return type only needs to be assignable to the property type, but binding the
            // delegate to the exact-T signature can still fail in CreateDelegate.
            if (!property.PropertyType.IsAssignableFrom(getterMethod.ReturnType))
                return null;
            // Create runtime getter for extended property.
            return (GetterHelper)typeof(ExtendedTypedGetterHelper<,>).MakeGenericType(new Type[] { property.PropertyType, componentType }).
                   GetConstructor(new Type[] { typeof(Object), typeof(Object), typeof(MethodInfo) }).Invoke(new Object[] { provider, component, getterMethod });
        }

        /// <summary>
        /// Gets the name of bound property.
        /// </summary>
        /// <returns>Returns name of bound property.</returns>
        public override string PropertyName
        {
            get { return property.Name; }
        }

        /// <summary>
        /// Updates set of variables with data read from binded property.
        /// </summary>
        public override void Update()
        {
            // Reads the current value and forwards it on every Update, changed or not.
            Object value = getter.GetValue();
            SetData(value);
        }

        /// <summary>
        /// Descriptor of the bound component property.
        /// </summary>
        private PropertyDescriptor property;

        /// <summary>
        /// Helper object for runtime invoking getter method of the component property.
        /// </summary>
        private GetterHelper getter;
    }

    /// <summary>
    /// OutputEventBinder implements a binder of executor internal code to a HMI component event.
    /// 
    /// During an update, the binder call appropriate runtime method retrieved from the bounded code.
    /// </summary>
    public sealed class OutputEventBinder: OutputBinder
    {
        /// <summary>
        /// Initializes new instance of the OutputEventBinder class.
        /// </summary>
        /// <param name="macroName">Name of the macro to bind event to.</param>
        /// <param name="component">Component to take bind to.</param>
        /// <param name="event">Event to bind.</param>
        public OutputEventBinder(string macroName, Object component, EventDescriptor @event)
            : base(macroName, component, typeof(bool))
        {
            this.@event = @event;
            // The event is modelled as a bool: true for one update after it fires, false
            // otherwise.
            MethodInfo handlerInfo = typeof(OutputEventBinder).GetMethod("Handler", BindingFlags.NonPublic | BindingFlags.Instance);
            this.handlerDelegate = System.Delegate.CreateDelegate(@event.EventType, this, handlerInfo);
            @event.AddEventHandler(component, this.handlerDelegate);
            nextValue = false;
            // currentValue starts true, so the first Update without an event writes false and
            // initialises the variables.
            currentValue = true;
        }

        public override void Dispose()
        {
            // Component is checked because the base Dispose clears it; a second Dispose skips
            // unhooking.
            if (@event != null && Component != null && handlerDelegate != null)
            {
                @event.RemoveEventHandler(Component, handlerDelegate);
                this.@event = null;
                this.handlerDelegate = null;
            }
            base.Dispose();
        }

        private void Handler(object sender, EventArgs e)
        {
            // Any number of events between two updates collapse into a single true pulse.
            nextValue = true;
        }

        #region OutputEventBinder Members

        public override string PropertyName
        {
            get { return @event.Name;  }
        }

        public override void Update()
        {
            // Example: event, Update → true; Update → false; Update → nothing is written until the
            // next event.
            if (nextValue)
            {
                SetData(true);
                currentValue = true;
                nextValue = false;
            }
            else
            {
                if (currentValue)
                {
                    SetData(false);
                    currentValue = false;
                }
            }
        }

        public override void Reset()
        {
            nextValue = false;
            // Goes back to the constructor state, so the first Update after a reset writes false
            // again.
            currentValue = true;
            base.Reset();
        }

        #endregion

        /// <summary>
        /// The bound component event.
        /// </summary>
        private EventDescriptor @event;

        /// <summary>
        /// Handler attached to the component event.
        /// </summary>
        private System.Delegate handlerDelegate;

        /// <summary>
        /// Indicates whether the event was raised since the last update.
        /// </summary>
        private bool nextValue;

        /// <summary>
        /// Value last written to the variables.
        /// </summary>
        private bool currentValue;
    }
} // namespace HMI.Data
