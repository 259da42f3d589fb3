using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Garmetra;
using GarmetraTypes = Garmetra;
using WelreVio.Program.Problems;
using WelreVio.ProgramAnalysis;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
	/// <summary> Property of macrofilter input. </summary>
	[DebuggerDisplay("{FullLocationDescription} ({GetType().Name, nq})")]
	public class MacrofilterStartPortProperty : VariantableStartPort, ILabelablePort
	{
		/// <summary>
		/// Type name used to build the saved record, which holds the base port name and the
		/// property name.
		/// </summary>
		public const string GarmetraTypeName = "OutputArg";

		internal enum StartPortSourceType
		{
			Input,
			Register
		}

		private PinDataType _dataType;
		private string _dataSourceLabel;

		public string BasePortName
		{
			get { return BasePort.Name; }
		}

		public override bool IsFork
		{
			get { return false; }
		}

		public override string Name
		{
			// Names have the form "base.property"; the same string is the Identifier and the key
			// for attributes and sibling lookup.
			get { return string.Format("{0}.{1}", BasePortName, Property); }
		}

		public override PortPropertyName Property { get; }

		public override PinDataType DataType
		{
			get { return _dataType; }
		}

		public VariantableStartPort BasePort { get; }

		internal StartPortSourceType BasePortType
		{
			// Only registers and macrofilter inputs can be base ports; any other kind throws
			// NotSupportedException.
			get
			{
				var port = BasePort;
				if (port is RegisterVariantableStartPort)
					return StartPortSourceType.Register;
				if (port is MacrofilterInput)
					return StartPortSourceType.Input;
				throw new NotSupportedException();
			}
		} 

		public override IntPtr ExecutorBlockPtr
		{
			get
			{
				switch (BasePortType)
				{
					case StartPortSourceType.Register: return ParentMacro.ExecutorRegisterInputsBlockPtr;
					case StartPortSourceType.Input: return ParentMacro.ExecutorInputsBlockPtr;
					default:
						throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Connected when either the regular port or the dropped-nullability port is connected.
		/// </summary>
		public override bool IsConnected { get { return Port.IsConnected || PortWithDroppedNullability?.IsConnected == true; } }

		public override string Tip { get { return ""; } }

		public override string Identifier { get { return Name; } }

		public override string ShortLocationDescription
		{
			get { return string.Format(Translator.Tr("Macrofilter start port property ({0})"), Name); }
		}

		public override string FullLocationDescription
		{
			get { return string.Format(Translator.Tr("Macrofilter {0} start port property ({1})"), ParentDescription.FullLocationDescription, Name); }
		}

		public override string ItemType
		{
			get { return Translator.Tr("Macrofilter start port property"); }
		}

		public MacrofilterStartPortProperty(VariantableStartPort basePort, PinDataType type, PortPropertyName property)
			: base(basePort.ParentMacro)
		{
			BasePort = basePort;
			Property = property;
			_dataType = type;

			// The fields are assigned before this check, but the exception still stops the object
			// from being used.
			if (type == null || type.IsGeneric)
				throw new ArgumentException();

			InitPort(basePort.ParentMacro);
		}

		private MacrofilterStartPortProperty(MacrofilterStartPortProperty stencil, Macrofilter parentMacrofilter)
			: base(stencil, parentMacrofilter)
		{
			Property = stencil.Property;
			_dataType = stencil._dataType;

			BasePort = parentMacrofilter.FindInput(stencil.BasePortName);
			if (BasePort == null)
			{
				// First throws when no register matches, so the null check after it never sees
				// null from this branch.
				var somewhere = parentMacrofilter.Registers.First(reg => reg.StartPort.Name == stencil.BasePortName);
				if (somewhere != null)
				{
					BasePort = somewhere.StartPort;
				}
			}

			if (BasePort == null)
				throw new Exception("Source port not found during cloning " + stencil.Name);

			// Assumes the stencil's Port is a MacrofilterVariantStartPortProperty, which InitPort
			// always creates.
			Port = (stencil.Port as MacrofilterVariantStartPortProperty).CloneDeep(this);
			PortWithDroppedNullability = stencil.PortWithDroppedNullability.CloneDeep(this);
			_dataType = stencil._dataType;
			_dataSourceLabel = stencil._dataSourceLabel;
		}

		internal Struct ToGarmetra()
		{
			var result = new Struct(GarmetraTypes.Type.Env.GetType(GarmetraTypeName));
			var basePortName = BasePortName;

			// In some early formats $prev register called 'prev#k'. When resyncing ports this name was used, which was wrong because it has nothing to
			// do with prev. Extension in this case was saved with every filter that was affected in macrofilter. With 5.1.1 macrofilter connections are
			// ofcourse compatible so prev name is considered not existing so extensions are just removed but we have to keep compatibility here so this
			// if statement is needed.
			if (basePortName.StartsWith("prev"))
				basePortName = "reg" + basePortName.Substring(4);
			result["Name"].asString().Value = basePortName;
			result["Property"].asString().Value = Property.ToString();

			return result;
		}

		internal static MacrofilterStartPortProperty FromGarmetra(Macrofilter parentMacro, Struct desc)
		{
			var name = desc["Name"].asString().Value;
			var property = desc["Property"].asString().Value;

			VariantableStartPort basePort;
			// The kind of base port is chosen by the name prefix: "reg" for registers, "in" for
			// inputs; any other name is rejected.
			if (name.StartsWith("reg"))
				basePort = parentMacro.FindRegister(name).StartPort;
			else if (name.StartsWith("in"))
				basePort = parentMacro.FindInput(name);
			else
				throw new ArgumentException("Invalid macrofilter input property name");

			// Throws when the base port's type has no such property.
			var type = StructOutputAnalyzer.GetPortType(basePort, property);
			if (type == null)
				throw new ArgumentException(string.Format("Can not create property '{0}' of port '{1}'", property, basePort.Name));

			return new MacrofilterStartPortProperty(basePort, type, (PortPropertyName)property);
		}

		public override VariantableStartPort FindSibling(ProgramModel clonedModel)
		{
			return clonedModel.AllMacrofilters.First(macrofilter => macrofilter.Name == ParentMacro.Name).FindStartPortProperty(Name);
		}

		// This method exists because it has to be called from constructor and inside stencil constructor.
		// Virtual calls from constructors are improper and warned by ReSharper.
		internal sealed override void InitPort(Macrofilter parentMacro)
		{
			// Creates both the regular port and the dropped-nullability port; both are used by
			// IsConnected and by cloning.
			Port = new MacrofilterVariantStartPortProperty(this, parentMacro);
			PortWithDroppedNullability = new DroppedNullabilityPropertyPort(this, parentMacro);
		}

		/// <summary>
		///     Move macro filter input property up or down.
		/// </summary>
		/// <param name="delta"> Number of positions to move, if negative then move up. </param>
		/// <returns> true if operation succeed, false otherwise. </returns>
		public override bool Move(int delta)
		{
			ChangeService.BeginTransaction();
			try
			{
				return ParentMacro.MoveStartPortProperty(this, delta);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary> Removed label assiged to this port. </summary>
		protected override void OnBeforeRemoved()
		{
			base.OnBeforeRemoved();
            // Clearing the label before removal releases the label name for other ports.
            DataSourceLabel = null;
		}

		/// <summary> Removes macro filter input property. </summary>
		/// <remarks> If operation is not allowed then <see cref="InvalidPortOperationException"/> is raised. </remarks>
		public void Remove()
		{
			ChangeService.BeginTransaction();
			try
			{
				ParentMacro.RemoveStartPortProperty(this);
			}
			finally
			{
				ChangeService.EndTransaction();
			}
		}

		/// <summary> Called when base port gets new data type. </summary>
		internal void ResyncToBasePortTypeChange()
		{
			var newType = StructOutputAnalyzer.GetPortType(BasePort, Property.ToString());

			// Type not found, base port is to be removed.
			if (newType == null)
			{
				// The base type no longer has this property, so the property port is removed.
				Remove();
				return;
			}

			if (_dataType != newType)
			{
				// Execution state is reset before the type changes, then observers are notified.
				ResetExecutionState();

				_dataType = newType;
				NotifyTypeChange();
			}
		}
		
		/// <summary> Creates deep clone of this port. Clone is inserted in cloned parent macrofilter. </summary>
		/// <param name="clonedParentMacrofilter"> Cloned parent container of this port. </param>
		/// <returns> Cloned port. </returns>
		public MacrofilterStartPortProperty CloneDeep(Macrofilter clonedParentMacrofilter)
		{
			if (clonedParentMacrofilter == null)
				throw new NullReferenceException("Parent macrofilter can't be null");
			return new MacrofilterStartPortProperty(this, clonedParentMacrofilter);
		}


		#region ILabelablePort Members

		/// <summary>
		/// Label name. If null, then there is no label on this port.
		/// </summary>
		public string DataSourceLabel
		{
			get { return _dataSourceLabel; }
			set
            {
                InternalSetLabel(value);
            }
		}

		private void InternalSetLabel(string value)
		{
			// A repeated value does nothing and raises no change event.
			if (value == _dataSourceLabel)
			{
				return;
			}

			// A label already used by an input, property or register in this macrofilter is
			// ignored without error; null or empty clears the label without a uniqueness check.
			if (!string.IsNullOrEmpty(value))
			{
				var alreadyUsed = ParentMacro.Inputs.Any(i => i.DataSourceLabel == value);
				if (alreadyUsed)
				{
					return;
				}
				alreadyUsed = ParentMacro.StartPortProperties.Any(i => i.DataSourceLabel == value);
				if (alreadyUsed)
				{
					return;
				}

				alreadyUsed = ParentMacro.Registers.Any(i => i.DataSourceLabel == value);
				if (alreadyUsed)
				{
					return;
				}
			}

			ParentProgram.ChangeService.BeginTransaction();
			try
			{
				var oldValue = _dataSourceLabel;
				_dataSourceLabel = value;

				// The old value is passed so the change service can record or undo the label
				// change.
				ParentProgram.ChangeService.OnMacrofilterStartPortPropertLabelChanged(this, oldValue);
			}
			finally
			{
				ParentProgram.ChangeService.EndTransaction();
			}
			
		}


		/// <summary>
		/// Indicates whether there is label assigned to this port.
		/// </summary>
		public bool HasLabel
		{
			get { return !string.IsNullOrEmpty(DataSourceLabel); }
		}

		/// <summary>
		/// Reads all attributes from list and sets port state accordingly.
		/// </summary>
		public void ReadAttributes(List attributes)
		{
			for (var i = 0; i < attributes.Count; ++i)
			{
				var attribute = Attribute.FromStruct(attributes[i].asStruct());

				// The list may hold attributes for many ports; only those whose parameter equals
				// this port's full name apply.
				if (attribute.Parameter != Name)
				{
					continue;
				}

				// Some filters contain invalid attributes (user added manually); only the label is read.
				if (attribute.Type == AttributeType.LabelDataSource)
					DataSourceLabel = attribute.Value;
			}
		}

		/// <summary>
		/// Writes all attributes into list
		/// </summary>
		public void WriteAttributes(List attributes)
		{
			if (HasLabel)
			{
				attributes.Add(Attribute.MakeStruct(AttributeType.LabelDataSource, Name,
					DataSourceLabel));
			}
		}

		#endregion

		public override bool HasIssues(ProgramProblemLevelCollection levels)
		{
			if (base.HasIssues(levels))
				return true;

			string explanation;
			// Label problems are reported only when errors are requested; HasIssues and GetIssues
			// must use the same condition.
			if (levels.Contains(ProgramProblemLevel.Error) &&
				HasLabel &&
				!DataSourceHelper.CanLabelPort(this, DataSourceLabel, out explanation))
				return true;

			return false;
		}

		public override IEnumerable<IProgramProblem> GetIssues(ProgramProblemLevelCollection levels)
		{
			foreach (var problem in base.GetIssues(levels))
			{
				yield return problem;
			}
			string explanation;
			if (levels.Contains(ProgramProblemLevel.Error) &&
				HasLabel &&
				!DataSourceHelper.CanLabelPort(this, DataSourceLabel, out explanation))
			{
				yield return new InvalidDataSourceLabelNameProblem(this, explanation);
			}
		}
	}
}
