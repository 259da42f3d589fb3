/*
 * Shows one typed value as a row in a property grid and lets it be edited, reset or set to Nil.
 * The value is a struct whose "Literal" field is a union, and LiteralUnion is re-read from it
 * after each change. The constructor resolves the declared type by following type references and
 * peeling Optional or Conditional wrappers. It then asks DataHandlerManager whether an inline
 * editor or a dialog plugin handles that type. Setting Nil, restoring from Nil, resetting to
 * default, hiding and showing each notify ParentController with a ChangeReason and clear the
 * cached default checks. The static GetRValueType and CreateFromType pick which row class to build
 * from the literal's type name and the default data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using ZENLEVIO.Controls;

using WelreVio.Data;

namespace ZENLEVIO.Controls.PropertyType
{
	/// <summary>
	/// Exposes itself through Property and passes editor and plugin requests to ParentController,
	/// which calls back through UpdateValue or SetValueFromData.
	/// </summary>
	public class RValue: RowPresenter, IPluginDataProvider
	{
		/// <summary>
		/// SetNil keeps a clone here. RestoreFromNil uses it only when neither the parent's store
		/// nor the controller's shadow yields data, and then clears it.
		/// </summary>
		protected Garmetra.Data storedValue = null; // Stored for Nil trick
		/// <summary>
		/// Set by SetDefaultData. While it is null, IsDefaultValue and IsDefaultValueOfType report
		/// true.
		/// </summary>
		protected Garmetra.Data DefaultData = null;
		/// <summary>
		/// Holds the "Literal" union read into LiteralUnion. After any assignment, LiteralUnion
		/// must be re-read, or the Nil and type checks go stale.
		/// </summary>
		protected Garmetra.Struct Value;
		protected Garmetra.Union LiteralUnion;
		/// <summary>
		/// Set from the DataHandlerUsage flags in the constructor. The disabled flags are copied
		/// from a parent RValue and changed by SetEditorAvailability and SetPluginAvailability.
		/// </summary>
		protected bool hasEditor = false;
		protected bool hasPlugin = false;
		protected bool editorDisabled = false;
		protected bool pluginDisabled = false;

		/// <summary>
		/// Cache flags for the two default checks. InvalidateCachedTypes clears both; the stored
		/// results are valid only while their flag is set.
		/// </summary>
		protected bool isDefaultCheckCached = false;
		protected bool isDefaultOfTypeCheckCached = false;
		protected bool isDefaultStored = false;
		protected bool isDefaultOfTypeStored = false;

		/// <summary>
		/// FullTypeRef is the type exactly as passed, and its name is used for display and handler
		/// lookup. FullType is its root when it was a type reference. The Unwrapped fields stay
		/// null unless FullType is Optional or Conditional.
		/// </summary>
		public readonly string FullTypeName;
		public readonly Garmetra.Type FullType;
		public readonly Garmetra.Type FullTypeRef;
		public readonly Garmetra.Type UnwrappedType;
		public readonly Garmetra.Type UnwrappedTypeRef;
		public readonly string UnwrappedTypeName;

		/// <summary>
		/// GetRValueType returns every member except Auto. CreateFromType builds a plain RValue for
		/// both Auto and Normal.
		/// </summary>
		public enum Type
		{
		    Normal,
		    Structure,
		    Array,
            ExternalArray,
            ExternalStructure,
            ExternalBlob,
            Auto
        }

        public bool NotEditableWhenProgramIsRunning { get; set; } = false;

        /// <summary>
        /// A readonly row never offers an editor. Otherwise both a registered inline handler and
        /// the absence of a disable are needed.
        /// </summary>
        public virtual bool HasEditor
        {
	        get
	        {
		        if (IsReadonly)
			        return false;
                return hasEditor && !editorDisabled;
	        }
        }

        public virtual bool HasPlugin
        {
			get
	        {
		        if (IsReadonly)
			        return false;
                return hasPlugin && !pluginDisabled;
	        }
		}

		/// <summary>
		/// A Nil value always reads as collapsed, whatever state is stored in the base class.
		/// </summary>
		public override bool Expanded
		{
			get { return base.Expanded && !IsValueNil(); }
			internal set { base.Expanded = value; }
		}

		public bool ErrorIconEnabled { get; set; } = false;

		/// <summary>
		/// Shared setup for the public constructor. A row with a parent is marked Partial, takes
		/// the parent's custom back colour when the parent has one, and follows the parent's
		/// manual-default mode.
		/// </summary>
		private RValue(PropertiesControl parentController, string name, BaseProperty parent)
            : base(parentController, parent)
		{
			Name = name;
			Expanded = false;
			
			SetState(ItemState.Selectable, true);
			SetState(ItemState.Hideable, true);

			hasEditor = false;
			hasPlugin = false;
		    TypeDetailsHidden = false;

            if (parent != null)
			{
			    SetState(ItemState.Partial, true);
                if(parent.HasState(ItemState.CustomBackColor))
                    SetCustomBackColor(parent.CustomBackBrush);

			    IsManualDefaultMode = parent.IsManualDefaultMode;
            }
		}

		/// <summary>
		/// Value and LiteralUnion are assigned only when value is non-null. The type fields are
		/// always filled from type.
		/// </summary>
		public RValue(PropertiesControl parentController, string name, Garmetra.Type type, Garmetra.Struct value, BaseProperty parent)
			: this(parentController, name, parent)
		{
		    if (value != null)
		    {
		        Value = value;
                LiteralUnion = Value["Literal"].asUnion();
		    }

            FullType = type;
			FullTypeRef = type;
			UnwrappedType = null;

			// Kind checks below need the root kind, so a reference is followed here, while
			// FullTypeRef keeps the referenced name.
			if (FullType.Kind == Garmetra.TypeKind.TYPEREF)
				FullType = FullType.GetRootType();

            Conditional = FullType.Kind == Garmetra.TypeKind.CONDITIONAL;
			Optional = FullType.Kind == Garmetra.TypeKind.OPTIONAL;

			if (Conditional) 
                UnwrappedType = FullType.asConditionalType().ItemType;
			if (Optional)
				UnwrappedType = FullType.asOptionalType().ItemType;

            // Either the resolved type or the reference can hide details. For wrapped types this
            // is overwritten below by the inner type's setting alone.
            TypeDetailsHidden = FullType.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS) || type.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS);

			if (UnwrappedType != null)
			{
				UnwrappedTypeRef = UnwrappedType;

				// A referenced inner type is replaced by its root only when the root is a struct
				// or list. Other references keep their alias, so UnwrappedTypeName stays the alias
				// name.
				if (UnwrappedType.Kind == Garmetra.TypeKind.TYPEREF)
				{
					Garmetra.Type rootType = UnwrappedType.GetRootType();
					if (rootType.Kind == Garmetra.TypeKind.STRUCT
						|| rootType.Kind == Garmetra.TypeKind.LIST)
		        		UnwrappedType = rootType;
				}
                UnwrappedTypeName = UnwrappedType.Name;

                TypeDetailsHidden = UnwrappedType.GetSetting(Garmetra.TypeSettings.HIDDEN_FIELDS);
			}
        
            FullTypeName = FullType.Name;

		    
		    DataHandlerUsage usage;
            // The lookup tries names from the most specific outward: first the inner reference
            // name, then the unwrapped name, and then, only for a still-referenced inner type
            // whose root is "Line2D", the root name. Unwrapped types fall back to the root name
            // only when it is "Line2D".
            if (Optional || Conditional)
            {
                usage = DataHandlerManager.Instance.GetTypeEditUsage(UnwrappedTypeRef.Name);
                if (usage == DataHandlerUsage.None)
                {
                    usage = DataHandlerManager.Instance.GetTypeEditUsage(UnwrappedType.Name);

                    // True only when the inner reference was not resolved above, because its root
                    // was neither a struct nor a list.
                    bool isHeld = UnwrappedType.Kind == Garmetra.TypeKind.TYPEREF;
                    if (usage == DataHandlerUsage.None && isHeld)
                        if (UnwrappedType.GetRootType().Name == "Line2D")
                            usage = DataHandlerManager.Instance.GetTypeEditUsage(UnwrappedType.GetRootType().Name);
                }
            }
            else
            {
                usage = DataHandlerManager.Instance.GetTypeEditUsage(FullTypeRef.Name);
                if (usage == DataHandlerUsage.None && FullType.Name == "Line2D")
                    usage = DataHandlerManager.Instance.GetTypeEditUsage(FullType.Name);
            }
            
            // The Inline bit enables the editor and the Dialog bit enables the plugin. A usage of
            // None leaves both off.
            hasEditor = (usage & DataHandlerUsage.Inline) > 0;
            hasPlugin = (usage & DataHandlerUsage.Dialog) > 0;


            // A child created under an RValue starts with the same editor and plugin availability
            // as its parent.
            RValue parvalue = parent as RValue;
            if (parvalue != null)
            {
                editorDisabled = parvalue.editorDisabled;
                pluginDisabled = parvalue.pluginDisabled;
            }
        }

		public string DataSource { get; set; }

        public bool MarkIfDefault { get; set; }

	    /// <summary>
	    /// Clears the cached default checks so the next read compares against the new default.
	    /// </summary>
	    public void SetDefaultData(Garmetra.Data value)
		{
            DefaultData = value;
            InvalidateCachedTypes();
        }

        public override string GetTypeAsString()
		{
			return FullTypeRef.Name;
		}
		
		public override bool IsValueNil()
		{
			return LiteralUnion.Value.IsNil;
		}
		
		/// <summary>
		/// A Null literal shows as "Nil" for Conditional and "Auto" for Optional. Any other type
		/// falls through to the union's own text.
		/// </summary>
		public override string GetValueAsString()
		{
			if (LiteralUnion.Value is Garmetra.Null)
			{
				if (Conditional) return "Nil";
				if (Optional) return "Auto";
			}
			
			return LiteralUnion.Value.ToString();
		}

		public BaseProperty Property
		{
			get { return this; }
		}
		
		public bool IsIdentifierType()
		{
			return LiteralUnion.TypeName == "Identifier";
		}
		
		public bool IsStructValue()
		{
			return LiteralUnion.Value.TypeName == "Struct";
		}

		public bool IsArrayValue()
		{
			return LiteralUnion.Value.TypeName == "Array";
		}

		/// <summary>
		/// For wrapped types the struct is converted with the inner reference type, so callers get
		/// the item data rather than the wrapper.
		/// </summary>
		public virtual Garmetra.Data GetValueAsUnwrappedData()
		{
			if (Optional || Conditional)
				return Garmetra.Type.CreateDataFromRValue(UnwrappedTypeRef, Value);
			else
				return Garmetra.Type.CreateDataFromRValue(FullTypeRef, Value);
		}
		
		/// <summary>
		/// Assigns into the existing Value object, re-reads the union, and only then redraws, so
		/// UpdateControl sees the new literal.
		/// </summary>
		public virtual void SetValueFromData(Garmetra.Data data)
		{
			InvalidateCachedTypes();
			Garmetra.Struct modifiedValue = Garmetra.Type.WriteDataToRValue(data);
			Value.AssignFrom(modifiedValue);
			LiteralUnion = Value["Literal"].asUnion();
			
			UpdateControl();
		}
		
		public virtual Garmetra.Struct GetValue()
		{
			return Value;
		}

		/// <summary>
		/// Refuses when there is no editor, when the row is connected or when it is frozen. Wrapped
		/// types are edited under their inner reference name.
		/// </summary>
		public virtual void OpenEditor()
		{
			if (!HasEditor || Connected || IsFrozen)
				return;

			InvalidateCachedTypes();

			string typeName;
			if (Optional || Conditional)
				typeName = UnwrappedTypeRef.Name;
			else
				typeName = FullTypeRef.Name;

			ParentController.OpenDialogEditor(this, typeName, GetFullName());
		}

		/// <summary>
		/// A normal open first restores a Nil value. A fast open leaves Nil alone, and both modes
		/// return without a plugin if the value is still Nil. Identifier literals are opened under
		/// the type name "Enum".
		/// </summary>
		public virtual void OpenPlugin(bool fastOpen)
		{
			if (!HasPlugin || Connected || IsFrozen)
				return;

			InvalidateCachedTypes();

			if (!fastOpen && IsValueNil())
		        RestoreFromNil();

			if (IsValueNil())
				return;

			string typeName;
			if (IsIdentifierType())
				typeName = "Enum";
			else if (Optional || Conditional)
				typeName = UnwrappedTypeRef.Name;
			else
				typeName = FullTypeRef.Name;
			
			ParentController.CreateEditPlugin(this, typeName, GetFullName(), fastOpen);
		}

		public Garmetra.Type GetGarmetraType()
		{
			return FullTypeRef;
		}

		/// <summary>
		/// Does nothing when the controller does not allow hiding or the row is connected. A row
		/// that can be disabled becomes Disabled, and Show reverses this swap. The cache is cleared
		/// both before and after the controller update.
		/// </summary>
		public override void Hide()
		{
			if (!ParentController.IsHideAvaiable())
				return;
			if (Connected)
				return;
			
			InvalidateCachedTypes();
			ValueHidden = true;
			
			if (HasState(ItemState.CanBeDisabled))
			{
				SetState(ItemState.Disabled, true);
				SetState(ItemState.CanBeDisabled, false);
			}

			UpdateControl();
			
			// propagate changes to mainview
			ParentController.UpdateData(GetRootProperty(), ChangeReason.HideValue, GetFullName());
			
			ParentController.InvalidateLayout();
			ParentController.ForceRepaint();
			InvalidateCachedTypes();
		}
		
		/// <summary>
		/// Manual-default mode bypasses the cache entirely. Otherwise DefaultData is serialized and
		/// compared with Value, a conversion exception counts as not default, and a missing value
		/// or default counts as default. The result is kept until InvalidateCachedTypes runs.
		/// </summary>
		public override bool IsDefaultValue
		{
			get
			{
			    if(IsManualDefaultMode)
			        return IsManuallyDefault;
			    if (isDefaultCheckCached)
			        return isDefaultStored;
			    
				if (Value != null && DefaultData != null)
				{
					try
					{
					    Garmetra.Struct defaultValue = Garmetra.Type.WriteDataToRValue(DefaultData);
					    isDefaultStored = defaultValue.Equals(Value);
					}
					catch (Exception)
					{
					    isDefaultStored = false;
					}
				}
				else isDefaultStored = true;
			    
			    isDefaultCheckCached = true;
				return isDefaultStored;
			}
		}

		/// <summary>
		/// Same comparison as IsDefaultValue, but without the manual-mode shortcut and with its own
		/// cache.
		/// </summary>
		public override bool IsDefaultValueOfType
		{
			get
			{
				if (isDefaultOfTypeCheckCached)
					return isDefaultOfTypeStored;
				
				if (Value != null && DefaultData != null)
				{
					try
					{
						Garmetra.Struct defaultValue = Garmetra.Type.WriteDataToRValue(DefaultData);
					    bool isDefault = defaultValue.Equals(Value);
						isDefaultOfTypeStored = isDefault;
					}
					catch (Exception)
					{
					    isDefaultOfTypeStored = false;
					}
				}
				else
				    isDefaultOfTypeStored = true;
				
				isDefaultOfTypeCheckCached = true;
				return isDefaultOfTypeStored;
			}
		}

		/// <summary>
		/// Undoes Hide. It re-expands rows marked AlwaysExpanded and turns Disabled back into
		/// CanBeDisabled.
		/// </summary>
		public override void Show()
		{
			if (!ParentController.IsHideAvaiable())
				return;

			if (Connected)
				return;

			InvalidateCachedTypes();
			ValueHidden = false;
			
			// propagate changes to mainview
			ParentController.UpdateData(GetRootProperty(), ChangeReason.ShowValue, GetFullName() );
			
			if (AlwaysExpanded) Expand();
			
			if (HasState(ItemState.Disabled))
			{
				SetState(ItemState.Disabled, false);
				SetState(ItemState.CanBeDisabled, true);
			}
			
			ParentController.InvalidateLayout();
			ParentController.ForceRepaint();
		}

		/// <summary>
		/// Ignored for rows that are not Nillable. Redrawing is suspended for the whole change, and
		/// the finally block resumes it even if a step throws.
		/// </summary>
		public override void SetNil()
		{
			if (!Nillable) return;

		    ParentController.SuspendRedrawing();
		    
		    try
		    {
		        InvalidateCachedTypes();
		        // Two separate clones are taken: one kept locally and one handed to the parent's
		        // store under this row's full name. RestoreFromNil can therefore recover from
		        // either.
		        storedValue = Value.Clone();
				
				// store data in parent
			    if (Parent != null && Parent is RValue)
				    (Parent as RValue).StoreData(GetFullName(), Value.Clone());

				Garmetra.Struct nilValue = Garmetra.Type.WriteDataToRValue(new Garmetra.Null());
				Value.AssignFrom(nilValue);
				LiteralUnion = Value["Literal"].asUnion();

				UpdateControl();
				
				// The getter already reports collapsed for Nil. This also clears the stored flag,
				// so restoring does not reopen the row.
				Expanded = false;
				
				// propagate changes to mainview
				ParentController.UpdateData(GetRootProperty(), ChangeReason.NilValueSet, GetFullName() );
				
				ParentController.InvalidateLayout();
				Invalidate();
		    }
		    finally
		    {
		        ParentController.ResumeRedrawing();
		    }
        }

		/// <summary>
		/// Clears both default-check caches, so the next IsDefaultValue or IsDefaultValueOfType
		/// read recomputes.
		/// </summary>
		protected void InvalidateCachedTypes()
		{
			isDefaultCheckCached = false;
			isDefaultOfTypeCheckCached = false;
		}
		
		/// <summary>
		/// Hooks for subclasses with children. The base only clears the caches.
		/// </summary>
		public virtual void UpdateChildsToDefaults()
		{
			InvalidateCachedTypes();
		}
		
		public virtual void UpdateChilds()
		{
			InvalidateCachedTypes();
		}

		/// <summary>
		/// In manual-default mode the reset is delegated to the controller. Otherwise the default
		/// is written through SetValueFromData and children are reset before the controller is
		/// told.
		/// </summary>
		public override void SetDefaultData()
		{
		    if (IsManualDefaultMode)
		    {
		        ParentController.RemoteSetDefaultData(this);
		        return;
		    }

		    ParentController.SuspendRedrawing();
		    
		    try
		    {
		        InvalidateCachedTypes();
				
				SetValueFromData(DefaultData);
				
				UpdateControl();
				UpdateChildsToDefaults();
				
				// propagate changes to mainview
				ParentController.UpdateData(GetRootProperty(), ChangeReason.DefaultValueSet, GetFullName());
				
				Invalidate();
		    }
		    finally
		    {
		        ParentController.ResumeRedrawing();
		    }
		}

		/// <summary>
		/// Restore sources in order of precedence: the parent's store, then the controller's shadow
		/// value, then the local clone from SetNil, then a value built from the defaults.
		/// </summary>
		public override void RestoreFromNil()
		{
		    InvalidateCachedTypes();
		    
			try
			{
			    ParentController.SuspendRedrawing();
				
				// try restore value from shadow
				Garmetra.Data data = ParentController.GetRestoredValue(this);
				
				// try restore from parent
				Garmetra.Data modifiedData = null;
				RValue pParent = Parent as RValue;
			    if (pParent != null)
			    {
					// The parent's entry is read and then cleared, so a later restore cannot reuse
					// it.
					modifiedData = pParent.RestoreData(GetFullName());
					pParent.StoreData(GetFullName(), null);
			    }
			    
				// process recovered data
				Garmetra.Struct value = null;
			    if (modifiedData != null)
			    {
			        // The parent's store and storedValue both hold struct clones made by SetNil,
			        // so they are cast back rather than converted.
			        value = (Garmetra.Struct)modifiedData;
			    }
			    else if (data != null)
			    {
					value = Garmetra.Type.WriteDataToRValue(data);
			    }
			    else if (storedValue != null)
			    {
					value = (Garmetra.Struct)storedValue;
					storedValue = null;
			    }
				else if (storedValue == null)
				{
					// With no stored copy and a missing or Nil default on a Conditional or Optional
					// type, a new wrapper is created and filled with its default non-nil item.
					// Writing the default back would leave the row Nil.
					if ((DefaultData == null || DefaultData.IsNil) && (Conditional || Optional))
					{
					    // Both instances come from the full wrapper type. Only the second is
					    // switched to its default non-nil item, and it is then copied into the
					    // first before conversion.
					    Garmetra.Data autoData = FullType.NewData();
                        Garmetra.Data autoDataRestoredNil = FullType.NewData();

                        if (autoDataRestoredNil.IsNil)
						{
							if (autoDataRestoredNil.TypeKind == Garmetra.TypeKind.CONDITIONAL)
								autoDataRestoredNil.asConditional().AssignDefaultNotNilData();

							if (autoDataRestoredNil.TypeKind == Garmetra.TypeKind.OPTIONAL)
								autoDataRestoredNil.asOptional().AssignDefaultNotNilData();
						}

                        autoData.AssignFrom(autoDataRestoredNil);
                        value = Garmetra.Type.WriteDataToRValue(autoData);
					}
					else
					{
						// Reached when a non-nil default exists or the type is not wrapped. The
						// stored default is written back as is.
						value = Garmetra.Type.WriteDataToRValue(DefaultData);
					}
				}

				// Assigns into the existing Value object and re-reads the union.
				// UpdateChildsToDefaults then lets subclasses rebuild their children.
				AssignRValue(value);
				
				UpdateChildsToDefaults();
				
				UpdateControl();
				
				// propagate changes to mainview
				ParentController.UpdateData(GetRootProperty(), ChangeReason.RestoreFromNil, GetFullName() );
				
				Invalidate();
			}
			finally
			{
			    ParentController.ResumeRedrawing();
			}
		}

		/// <summary>
		/// Serializes the data to the struct form and passes it to UpdateValue.
		/// </summary>
		public void UpdateGarmetraValue(Garmetra.Data data)
		{
			Garmetra.Struct rValue = Garmetra.Type.WriteDataToRValue(data);
			UpdateValue(rValue);
		}

		/// <summary>
		/// Anything that is not a struct is ignored. Rows that are not Partial skip equal values.
		/// Partial rows always take the incoming object itself as Value, while other rows copy it
		/// into their existing Value. If this row owns the open plugin, the plugin first receives
		/// the data converted with FullTypeRef.
		/// </summary>
		public override void UpdateValue(object data)
		{
			Garmetra.Struct rValue = data as Garmetra.Struct;
			if (rValue == null) return;
		    if (!HasState(ItemState.Partial) && Value.Equals(rValue)) return;
		    
		    InvalidateCachedTypes();

			if (ParentController.PluginOwner == this)
			{
				Garmetra.Data modifiedData = Garmetra.Type.CreateDataFromRValue(FullTypeRef, rValue);
				ParentController.SetPluginValue(modifiedData);
			}
			
			if (HasState(ItemState.Partial))
				Value = rValue;
			else
				Value.AssignFrom(rValue);
			
			LiteralUnion = Value["Literal"].asUnion();
			
			UpdateControl();
			UpdateChilds();
			
			Invalidate();
		}
		
        /// <summary>
        /// Classifies the value with GetRValueType and builds the matching row class.
        /// </summary>
        public static RValue CreateFromRValue(PropertiesControl parent, string name, Garmetra.Type type, Garmetra.Struct value, Garmetra.Data defaultData, RowPresenter propertyParent = null)
		{
            return CreateFromType(GetRValueType(value, defaultData, type), parent, name, type, value, defaultData, propertyParent);
		}

        /// <summary>
        /// ExternalBlob is the only subclass built without the default data. Every row gets
        /// SetDefaultData afterwards when a default is given.
        /// </summary>
        protected static RValue CreateFromType(RValue.Type propertyType, PropertiesControl parent, string name,
            Garmetra.Type type, Garmetra.Struct value, Garmetra.Data defaultData, RowPresenter propertyParent)
        {
            RValue p = null;
            if (propertyType == RValue.Type.Structure)
                p = new Structure(parent, name, type, value, propertyParent, defaultData);
            else if (propertyType == RValue.Type.Array)
                p = new Array(parent, name, type, value, propertyParent, defaultData);
            else if (propertyType == RValue.Type.ExternalArray)
                p = new ExternalArray(parent, name, type, value, propertyParent, defaultData);
            else if (propertyType == RValue.Type.ExternalStructure)
                p = new ExternalStructure(parent, name, type, value, propertyParent, defaultData);
            else if (propertyType == RValue.Type.ExternalBlob)
                p = new ExternalBlob(parent, name, type, value, propertyParent);
            else if (propertyType == RValue.Type.Auto)
                p = new RValue(parent, name, type, value, propertyParent);
            else
                p = new RValue(parent, name, type, value, propertyParent);

            if (defaultData != null)
                p.SetDefaultData(defaultData);

            return p;
        }

        /// <summary>
        /// Example: a literal named "Null" whose default is an Optional holding struct data becomes
        /// "Struct" and returns Structure. If that default's inner kind is NULL, the declared
        /// type's wrapped item root decides instead.
        /// </summary>
        public static RValue.Type GetRValueType(Garmetra.Struct value, Garmetra.Data defaultData, Garmetra.Type type)
        {
            string literalTypeName = value["Literal"].asUnion().TypeName;

            // Special case for Nil data. Try to deteact structure/array from DefaultData
            if (defaultData != null && literalTypeName == "Null")
            {
                Garmetra.TypeKind defaultDataKind = defaultData.TypeKind;
                if (defaultData.TypeKind == Garmetra.TypeKind.CONDITIONAL)
                    defaultDataKind = defaultData.asConditional().Value.TypeKind;
                else if (defaultData.TypeKind == Garmetra.TypeKind.OPTIONAL)
                    defaultDataKind = defaultData.asOptional().Value.TypeKind;

                if (defaultDataKind == Garmetra.TypeKind.STRUCT)
                    literalTypeName = "Struct";
                else if (defaultDataKind == Garmetra.TypeKind.LIST)
                    literalTypeName = "Array";

                //type to auto
                if (defaultDataKind == Garmetra.TypeKind.NULL)
                {
                    Garmetra.Type rootType = type.GetRootType();

                    if (rootType.Kind == Garmetra.TypeKind.CONDITIONAL)
                        defaultDataKind = rootType.asConditionalType().ItemType.GetRootType().Kind;
                    else if (rootType.Kind == Garmetra.TypeKind.OPTIONAL)
                        defaultDataKind = rootType.asOptionalType().ItemType.GetRootType().Kind;

                    if (defaultDataKind == Garmetra.TypeKind.STRUCT)
                        literalTypeName = "Struct";
                    else if (defaultDataKind == Garmetra.TypeKind.LIST)
                        literalTypeName = "Array";
                }
            }
                
            if (literalTypeName == "Struct")
                return RValue.Type.Structure;

            if (literalTypeName == "Array")
                return RValue.Type.Array;

            
            // Peels a Conditional and then an Optional, each time taking the item's root, so a
            // Conditional holding an Optional ends at the inner item.
            Garmetra.Type internalType = type.GetRootType();

            if (internalType.Kind == Garmetra.TypeKind.CONDITIONAL)
                internalType = internalType.asConditionalType().ItemType.GetRootType();

            if (internalType.Kind == Garmetra.TypeKind.OPTIONAL)
                internalType = internalType.asOptionalType().ItemType.GetRootType();
    

            // A missing default is built from the type, as the factory does, since this and the
            // next two checks read defaultData.TypeKind.
            if (defaultData == null)
                defaultData = CreateDefaultData(type);
            if (literalTypeName == "ExternalData" && defaultData.TypeKind == Garmetra.TypeKind.BLOB)
                return RValue.Type.ExternalBlob;

            Garmetra.TypeSettings settings = type.Settings;

            // Example: an "ExternalData" literal with a Conditional default over a type whose
            // inner root is a list returns ExternalArray. The same shape with a struct inner root
            // reaches ExternalStructure below.
            if (literalTypeName == "ExternalData" && 
                (defaultData.TypeKind == Garmetra.TypeKind.LIST || 
                (defaultData.TypeKind == Garmetra.TypeKind.NULL && internalType.Kind == Garmetra.TypeKind.LIST) ||
                (defaultData.TypeKind == Garmetra.TypeKind.CONDITIONAL && internalType.Kind == Garmetra.TypeKind.LIST) ||
                (defaultData.TypeKind == Garmetra.TypeKind.OPTIONAL && internalType.Kind == Garmetra.TypeKind.LIST)))
                return RValue.Type.ExternalArray;

            
            if (literalTypeName == "ExternalData" &&
                (defaultData.TypeKind == Garmetra.TypeKind.STRUCT ||
                (defaultData.TypeKind == Garmetra.TypeKind.NULL && internalType.Kind == Garmetra.TypeKind.STRUCT) ||
                (defaultData.TypeKind == Garmetra.TypeKind.CONDITIONAL && internalType.Kind == Garmetra.TypeKind.STRUCT) ||
                (defaultData.TypeKind == Garmetra.TypeKind.OPTIONAL && internalType.Kind == Garmetra.TypeKind.STRUCT)))
                return RValue.Type.ExternalStructure;

            // Reached by every other case, including a Null literal with no struct or list default
            // or inner type.
            return RValue.Type.Normal;
        }


	    /// <summary>
	    /// For Optional or Conditional types, directly or through a reference, returns fresh data
	    /// of the item type. A reference whose root is not a wrapper falls through to NewData on
	    /// the reference itself.
	    /// </summary>
	    public static Garmetra.Data CreateDefaultData(Garmetra.Type type)
		{
            if (type.Kind == Garmetra.TypeKind.TYPEREF)
            {
                Garmetra.Type rootType = type.GetRootType();
			    
                if (rootType.Kind == Garmetra.TypeKind.OPTIONAL)
			        return rootType.asOptionalType().ItemType.NewData();
                else if (rootType.Kind == Garmetra.TypeKind.CONDITIONAL)
			        return rootType.asConditionalType().ItemType.NewData();
            }

            if (type.Kind == Garmetra.TypeKind.OPTIONAL)
		        return type.asOptionalType().ItemType.NewData();
            if (type.Kind == Garmetra.TypeKind.CONDITIONAL)
                return type.asConditionalType().ItemType.NewData();

		    return type.NewData();
		}

        /// <summary>
        /// Children are called with the default applyToChildren of true, so the whole RValue
        /// subtree is updated. The walk does not go below a child that is not an RValue.
        /// </summary>
        public void SetEditorAvailability(bool editorAvailable, bool applyToChildren = true)
        {
            editorDisabled = !editorAvailable;

            if (!applyToChildren)
                return;

            for (int prop = 0; prop < ChildCount; prop++)
            {
                RValue childProperty = GetChild(prop) as RValue;
                childProperty?.SetEditorAvailability(editorAvailable);
            }
        }

        /// <summary>
        /// Same walk as SetEditorAvailability, applied to the plugin flag.
        /// </summary>
        public void SetPluginAvailability(bool pluginAvailable, bool applyToChildren = true)
        {
            pluginDisabled = !pluginAvailable;

            if (applyToChildren)
	            for (int prop = 0; prop < ChildCount; prop++)
	            {
		            BaseProperty pr = GetChild(prop);
		            if (pr is RValue)
		            ((RValue)pr).SetPluginAvailability(pluginAvailable);
	            }
        }

		
		private static bool IsOptionalType(Garmetra.Type type)
		{
			return type.Kind == Garmetra.TypeKind.OPTIONAL || type.Kind == Garmetra.TypeKind.CONDITIONAL;
		}

		private static bool HasStructOptionalElements(Garmetra.Type structType)
		{
			Garmetra.StructType st = structType.asStructType();
			for (int i = 0; i < st.FieldCount; i++)
			{
				if (HasOptionalType(st.GetFieldType(i).GetRootType()))
					return true;
			}
			return false;
		}

		private static bool HasArrayOptionalElements(Garmetra.Type arrayType)
		{
			return HasOptionalType(arrayType.asListType().ItemsType.GetRootType());
		}

		/// <summary>
		/// Recurses through list item types and struct field types. Example: a struct with a field
		/// that is a list of Optional items returns true.
		/// </summary>
		public static bool HasOptionalType(Garmetra.Type type)
		{
			Garmetra.Type r = type.GetRootType();

			if (IsOptionalType(r))
				return true;
			if (r.Kind == Garmetra.TypeKind.LIST)
				return HasArrayOptionalElements(r);
			else if (r.Kind == Garmetra.TypeKind.STRUCT)
				return HasStructOptionalElements(r);

			return false;
		}

		/// <summary>
		/// Checks the resolved FullType, so a reference to an Optional also counts.
		/// </summary>
		public override bool HasOptionalType()
		{
			return HasOptionalType(FullType);
		}

		public virtual void AssignRValue(Garmetra.Struct rValue)
		{
			InvalidateCachedTypes();
			Value.AssignFrom(rValue);
			LiteralUnion = Value["Literal"].asUnion();
		}

		/// <summary>
		/// The base class stores nothing. RestoreData returns null, so RestoreFromNil falls back to
		/// the shadow value, the local clone or the defaults.
		/// </summary>
		public virtual Garmetra.Data RestoreData(string name)
		{
			return null;
		}

		public virtual void StoreData(string name, Garmetra.Data data)
		{
		}

		public void SetName(string name)
		{
			Name = name;
		}
		
		/// <summary>
		/// A non-Nil value with hidden details, or of type "Image", is drawn by DataVisualizer.
		/// Hovering over the value column of an editable Nil row shows a translated click hint.
		/// </summary>
		public override string GetColumnValueText()
		{
			if ((TypeDetailsHidden || FullTypeRef.Name == "Image") && !IsValueNil())
				return DataVisualizer.VisualizeRValue(FullTypeRef, Value, IsDefaultValue);
			
			if (HasState(ItemState.Hover) && (HasEditor || HasPlugin) && ParentController.SelectedColumn == ColumnName.Value)
			{
				if (IsValueNil() && Optional)
					return ParentController.Tr("Auto (Click to edit)");
				if (IsValueNil() && Conditional)
					return ParentController.Tr("Nil (Click to edit)");
			}
			
			return base.GetColumnValueText();
		}

		/// <summary>
		/// Connected and Nil rows use the base text. Otherwise DataVisualizer is used when it
		/// supports the value, or for "Image".
		/// </summary>
		public string GetTooltipValue()
		{
		    if (Connected)
		        return base.GetColumnValueText();
			if (IsValueNil())
			    return base.GetColumnValueText();

			if (DataVisualizer.IsVisualizationSupported(FullTypeRef, Value) || FullTypeRef.Name == "Image")
				return DataVisualizer.VisualizeRValue(FullTypeRef, Value, IsDefaultValue);
			
			return base.GetColumnValueText();
		}

		/// <summary>
		/// Returns null when there is no default. String defaults are quoted, an empty one becomes
		/// the translated "Empty String", and hidden details without visualization show "-".
		/// </summary>
		public string GetTooltipDefaultValue()
		{
			if (DefaultData == null)
				return null;

			if ((TypeDetailsHidden || FullTypeRef.Name == "Image") && !IsValueNil())
			{
				Garmetra.Struct val = Garmetra.Type.WriteDataToRValue(DefaultData);
				return DataVisualizer.VisualizeRValue(FullTypeRef, val, IsDefaultValue);
			}

			if (DefaultData is Garmetra.Null)
			{
				if (Conditional)
					return "Nil";
				
				if (Optional)
					return "Auto";
			}

			if (TypeDetailsHidden)
				return "-";

			Garmetra.String primitiveString = DefaultData as Garmetra.String;
			if (primitiveString != null)
			{
				if (string.IsNullOrEmpty(primitiveString.Value))
					return ParentController.Tr("Empty String");

				return "\"" + primitiveString.Value + "\"";
			}

			return DefaultData.ToString();
		}

		/// <summary>
		/// Only the float, double, int and long type classes have a range. Wrappers and lists
		/// report their item's range. An item that is still a reference matches no case and yields
		/// an empty string.
		/// </summary>
		public string GetRangeTooltip()
        {
            string GetSimpleTypeRange(Garmetra.Type simpleType)
            {
                switch (simpleType)
                {
                    case Garmetra.FloatType floatType:
                        return floatType.Range;
                    case Garmetra.DoubleType doubleType:
                        return doubleType.Range;
                    case Garmetra.IntType intType:
                        return intType.Range;
                    case Garmetra.LongType longType:
                        return longType.Range;
                }

                return string.Empty;
            }

            switch (FullType)
            {
                case Garmetra.FloatType type:
                    return type.Range;
                case Garmetra.DoubleType type:
                    return type.Range;
                case Garmetra.IntType type:
                    return type.Range;
                case Garmetra.LongType type:
                    return type.Range;
                case Garmetra.OptionalType type:
                    return GetSimpleTypeRange(type.ItemType);
                case Garmetra.ConditionalType type:
                    return GetSimpleTypeRange(type.ItemType);
                case Garmetra.ListType type:
                    return GetSimpleTypeRange(type.ItemsType);
            }

            return GetSimpleTypeRange(FullType);
        }

		/// <summary>
		/// The connection column gets its own text. For disabled rows, mixed selections are
		/// explained first. Details are appended unless simple tooltips are on or this row's own
		/// readonly flag is set, and the text is then passed with 30 to
		/// TallaRo.StringHelpers.ReduceLinesWidth.
		/// </summary>
		internal override string GetToolTip(ColumnName selectedColumn)
		{
			if (selectedColumn == ColumnName.Connected)
			{
				int sourcesCount = ParentController.SourcesAvailableForProperty(this);
			    
				if (Connected)
					return ParentController.Tr("Modify connection");
			    if (sourcesCount == 0)
			        return ParentController.Tr("No sources available.");
			    return ParentController.Tr("Sources available:") + " " + sourcesCount;
			}
			
			if (IsDisabled)
			{
				if (HasState(ItemState.VariousValues))
					return ParentController.Tr("Various values present in current selection");
				return ParentController.Tr("This field is disabled");
			}
			
			String text = AlternativeName ?? Name;
			
			// A mandatory row still at its default and not connected gets a warning line after its
			// name.
			if (MarkIfDefault)
			{
			    if (IsDefaultValueOfType || IsDefaultValue)
			    {
			        if (!Connected)
					{
						text += "\n";
						text += ParentController.Tr("The mandatory input must be set before use.") + "\n\n";
					}
			    }
			}

		    if (!ParentController.SimpleTooltips && !isReadonly)
		    {
		        text += "\n";
		        text += ParentController.Tr("Type") + ":       " + EllipsisString(GetTypeAsString()) + "\n";
		        if (!Connected)
		            text += ParentController.Tr("Value") + ":      " + EllipsisString(GetTooltipValue()) + "\n";

			    string def = EllipsisString(GetTooltipDefaultValue());
                if (!string.IsNullOrEmpty(def) && !IsManualDefaultMode)
		            text += ParentController.Tr("Default") + ":   " + def + "\n";

			    string range = EllipsisString(GetRangeTooltip());
			    if(!string.IsNullOrEmpty(range))
				    text += ParentController.Tr("Range") + ":     " + range + "\n";

		        if (!string.IsNullOrEmpty(Tooltip))
		            text += "\n" + Tooltip;
		    }
		    else if (!string.IsNullOrEmpty(Tooltip))
		        text += "\n\n" + Tooltip;

		    return TallaRo.StringHelpers.ReduceLinesWidth(text, 30);
		}
		
		/// <summary>
		/// Cuts only when longer than the limit plus three. With the limit of 100, a 104-character
		/// value becomes 100 characters plus "..." and a 103-character value stays whole. Null
		/// passes through unchanged.
		/// </summary>
		private string EllipsisString(string value)
		{
			if(value != null && value.Length > characterLimit + 3)
				return value.Substring(0, characterLimit) + "...";
			else
				return value;
		}

	    int characterLimit = 100;
		
		/// <summary>
		/// Mandatory rows still at their default, and not connected, use the mandatory brushes.
		/// Selected takes priority over hover.
		/// </summary>
		protected override Brush GetBackColorBrush()
		{
		    if (MarkIfDefault && !Connected)
		    {
		        if (IsDefaultValueOfType || IsDefaultValue)
		        {
                    if(HasState(ItemState.Selected))
		                return ParentController.MandatorySelectedPortBrush;

					if (HasState(ItemState.Hover))
						return ParentController.MandatoryHoverPortBrush;

					return ParentController.MandatoryPortBrush;
				}
			}
			
			return base.GetBackColorBrush();
		}
		
		/// <summary>
		/// Readonly when its own flag is set, when any ancestor is readonly through the parent's
		/// getter, or when NotEditableWhenProgramIsRunning is set while the controller reports an
		/// active program.
		/// </summary>
		public override bool IsReadonly
		{
			get
			{
				if (isReadonly)
			        return true;
				if (Parent != null && Parent.IsReadonly)
					return true;

				bool isProgramActive = ParentController.IsProgramActive();

				if (NotEditableWhenProgramIsRunning && isProgramActive)
					return true;
				return false;
			}
			set { isReadonly = value; }
		}
		private bool isReadonly;

		/// <summary>
		/// Only the value column of an unconnected row can be bold. In manual mode bold marks a
		/// value that is not manually default. Otherwise a Nil that matches the type default stays
		/// normal and any non-default value is bold.
		/// </summary>
		protected override Font GetFontStyle(ColumnName columnName)
		{
			if (columnName == ColumnName.Value && !Connected)
			{
				if (Connected)
					return ParentController.BoldFont;

				if (IsManualDefaultMode)
				{
					if (!IsManuallyDefault)
						return ParentController.BoldFont;
				}
				else
				{
				    if (IsDefaultValueOfType && IsValueNil())
					    return ParentController.Font;
				    if (!IsDefaultValue)
				        return ParentController.BoldFont;
				}
			}

			return ParentController.Font;
		}
	}
}
