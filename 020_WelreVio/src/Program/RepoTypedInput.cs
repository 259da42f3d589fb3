using WelreVio.Repository;
using System;
using WelreVio.Program.Problems;
using Garmetra;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    // IMPORTANT! Port classes don't contain any meaingul public fields, properties or methods.
    // Instead, public and protected members are introduced in one or several derived classes
    // Not-abstract classes but generic classes with 1 to 1 type parameter (T is T and not T2)
    // can introduce public members, because there is no chance for users to create
    // more derived classes from generic classes (e.g. MacroVariantOutput<string> is this kind of
    // class and it can introduce public members).
    public abstract class GarmetraTypedInput : InputPort, IHideablePort
    {
        protected IRepoInput pinType;
        protected PinDataType dataType;
        /// <summary>
        /// May be the same object as lastNonNilDefaultData; the setters write into that shared
        /// instance.
        /// </summary>
        protected Data defaultData; // may be a Reference
        /// <summary>
        /// Buffer reused as defaultData whenever a non-nil value is assigned, keeping its concrete
        /// type.
        /// </summary>
        protected Data lastNonNilDefaultData;

        public abstract void OnDefaultDataChanged();

        public abstract bool IsHiddable { get; }

        public abstract bool IsInternal { get; set; }

        public abstract bool IsHidden { get; set; }

        public abstract bool IsExpanded { get; internal set; }

        public abstract IGarmetraInputsContainer ParentContainer { get; }

        protected ConnectionMode connectionMode = ConnectionMode.Normal;

        /// <summary>
        /// A generic pin type keeps the repository default as-is; a concrete one runs it through
        /// the nil handling of InternalSetDefaultData.
        /// </summary>
        internal GarmetraTypedInput(IRepoInput pinType , PinDataType typeParam)
        {
            if (pinType == null)
                throw new ArgumentException("Pin type must not be null.");

            this.pinType = pinType;

            dataType = FindPinDataType(pinType, typeParam);
            ContainsDefaultValue = true;

            // Concrete types get a fresh instance of their own type; otherwise the repository
            // default is used, or Null when there is none.
            if (dataType.IsValid && !dataType.IsGeneric)
                lastNonNilDefaultData = dataType.ToGarmetraType().NewData();
            else
                lastNonNilDefaultData = pinType.DefaultData ?? new Null();

            // Set here and cleared only by the DefaultData setter or RefreshDefaultDataType.
            DefaultDataUndefined = true;
            if (pinType.Type.IsGeneric)
            {
                defaultData = lastNonNilDefaultData;
            }
            else
            {
                InternalSetDefaultData(pinType.DefaultData);
            }
        }

        /// <summary>
        /// Deep clones keep the copy's default values independent of the stencil; ignored issues
        /// are not copied.
        /// </summary>
        protected GarmetraTypedInput(GarmetraTypedInput stencil)
            : base(stencil)
        {
            dataType = stencil.dataType;
            defaultData = stencil.defaultData.CloneDepth();
            lastNonNilDefaultData = stencil.lastNonNilDefaultData.CloneDepth();
            connectionMode = stencil.connectionMode;
            ExternalValue = stencil.ExternalValue;
            ContainsDefaultValue = stencil.ContainsDefaultValue;
        }

        /// <summary>
        /// Only a generic pin type takes the given type parameter, and only when that parameter is
        /// itself concrete; otherwise the declared type stays.
        /// </summary>
        protected PinDataType FindPinDataType(IRepoInput pinType, PinDataType typeParam)
        {
            if (pinType.Type.IsGeneric && !typeParam.IsGeneric)
                return pinType.Type.Concretize(typeParam);
            else
                return pinType.Type;
        }

        /// <summary>
        /// Flag signalling that value of input port is not valid -- is undefined.
        /// </summary>
        public bool DefaultDataUndefined { get; protected set; }

        #region IValidatableItem Members
        public override bool IsValid => this.dataType.IsValid && this.pinType.IsValid;
        #endregion

        #region region - Program Problems -
        public override IProgramProblem GetProblemDescription()
        {
            if (this.IsValid)
                throw new ApplicationException("Valid object can't return the problem description.");

            return new InvalidPortDescription(this);
        }
        #endregion

        /// <summary>
        /// Provides information about the source of the external port value.
        /// </summary>
        public string ExternalValue { get; set; }

        public IRepoInput InputType => pinType;

        public override PinDataType DataType => dataType;

        public bool ContainsDefaultValue { get; protected set; }

        /// <summary>
        /// Gets or sets the default value or constant.
        ///
        /// Do not use it for type base enum lists (setup mode lists). Use it only if the input type&apos;s runtime data type
        /// equals Garmetra.LabeledValue structure (e.g. universal inputs, basic enums). For custom enums (setup mode lists) use
        /// dedicated properties in derived classes.
        /// </summary>
        public Data DefaultData
        {
            // Returns a clone, so edits to the result do not change the port; use the setter to
            // apply them.
            get
            {
                if (defaultData == null)
                    return null;
                else
                    return defaultData.Clone();
            }
            // Unlike SetDefaultData, this also marks the value as defined and refreshes
            // ContainsDefaultValue.
            set
            {
                this.SetDefaultData(value);
                this.DefaultDataUndefined = false;
                ResetDefaultDataCache();
            }
        }

        /// <summary>
        /// True when the value equals either the repository default or a fresh instance of the
        /// type.
        /// </summary>
        public bool IsDefaultDataDefaultForItsType => defaultData.Equals(InputType.DefaultData) || DataType.ToGarmetraType().IsDefaultValue(defaultData);

        /// <summary>
        /// Generic or invalid types always report false.
        /// </summary>
        public void ResetDefaultDataCache()
        {
            if (DataType.IsGeneric || !DataType.IsValid)
                ContainsDefaultValue = false;
            else
                ContainsDefaultValue = IsDefaultDataDefaultForItsType;
        }

        /// <summary>
        /// Each derived class should override this method to perform checking of Garmetra type and Garmetra data
        /// compatibility. If input is not compatible with argument data, this method must throw an exception.
        /// </summary>
        /// <param name="newData"></param>
        protected virtual void OnBeforeDefaultDataChanged(Data newData)
        {
        }

        public Data LastNonNilDefaultData => lastNonNilDefaultData.Clone();

        protected internal override ConnectionMode ConnectionMode => connectionMode;

        /// <summary>
        /// The undo action is recorded before the value changes so it captures the old value; it is
        /// skipped when the port has no program or the undo engine is off.
        /// </summary>
        public bool SetDefaultData(Data data)
        {
            if (ChangeService != null && ChangeService.IsUndoEngineActive)
                ChangeService.UndoEngine.AddUndoAction(new InputConstValueChangedUndoAction(this));

            // Overrides throw here for incompatible data, before anything is changed.
            this.OnBeforeDefaultDataChanged(data);
            bool ret = this.InternalSetDefaultData(data);
            if (ret)
                this.OnDefaultDataChanged();
            return ret;
        }

        /// <summary>
        /// Sets the defaultData variable. This method is required
        /// to handle the case when nil is assigned to non-nillabe default data.
        /// </summary>
        internal bool InternalSetDefaultData(Data value)
        {
            // Nil on a concrete type: a nillable type stores a nil instance; otherwise it falls
            // back to the repository default, or a fresh default instance.
            if ((value == null || value.IsNil) && dataType.IsValid && !dataType.IsGeneric)
            {
                if (dataType.IsNillable)
                {
                    defaultData = dataType.ToGarmetraType().NewData();
                    defaultData.AssignFrom(value);
                    return true;
                }
                else if (pinType.DefaultData != null && !(pinType.DefaultData is Null))
                    return this.InternalSetDefaultData(pinType.DefaultData);
                else
                {
                    defaultData = dataType.ToGarmetraType().NewData();
                    // A fresh instance replaces the reuse buffer too, keeping the two aliased.
                    lastNonNilDefaultData = defaultData;
                    return true;
                }
            }
            else if (value != null)
            {
                // The value is copied into the typed buffer rather than stored, so defaultData
                // keeps its concrete type.
                defaultData = lastNonNilDefaultData;
                defaultData.AssignFrom(value);
                return true;
            }
            // A nil value on a generic or invalid type leaves the default unchanged but still
            // reports success.
            return true;
        }

        /// <summary>
        /// After a type change the buffer is rebuilt for the new type and the current value is
        /// assigned into it.
        /// </summary>
        internal void RefreshDefaultDataType()
        {
            if(dataType.IsGeneric)
                return;

            lastNonNilDefaultData = dataType.IsValid ? dataType.ToGarmetraType().NewData() : new Null();

            this.InternalSetDefaultData(defaultData);
            this.DefaultDataUndefined = false;
            ResetDefaultDataCache();
        }
    }

    public static class GarmetraTypeExtensions
    {
        /// <summary>
        /// Compares against a fresh instance, so each call allocates one.
        /// </summary>
        public static bool IsDefaultValue(this Garmetra.Type type, Garmetra.Data data)
        {
            return type.NewData().Equals(data);
        }
    }
}
