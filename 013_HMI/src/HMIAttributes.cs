using System;

namespace HMI
{
	/// <summary>
	/// Direction of the port a control property or event gets in the program. Input carries data
	/// from the program into the control, Output from the control into the program. The hidden
	/// flags give a port that is hidden until shown in the ports dialog; Volatile makes every
	/// program value be written to the property even when it equals the cached one.
	/// The controls name the directions in several ways; each name below stands for one of them.
	/// </summary>
	[Flags]
	public enum HMIPortDirection
	{
		None = 0,
		Input = 1,
		Output = 2,
		InputHidden = 4,
		OutputHidden = 8,
		Volatile = 16,

		InputOutput = Input | Output,
		HiddenInput = Input | InputHidden,
		HiddenOutput = Output | OutputHidden,

		In = Input, IN = Input, Write = Input, WriteUseEditor = Input, Parameter = Input, Store = Input,
		Out = Output, OUT = Output, Get = Output, ReadOnly = Output, OutputValue = Output, Event = Output,
		InOut = InputOutput, ReadWrite = InputOutput, Bidirectional = InputOutput, All = InputOutput,
		State = InputOutput, STATE = InputOutput, SYNC = InputOutput,
		Trigger = Input | Volatile, WriteTrigger = Input | Volatile,
		AdvancedOut = HiddenOutput, AdvancedInOut = HiddenInput | HiddenOutput,
		Internal = None,
	}

	/// <summary>
	/// Gives a control property or event a port in the program.
	/// </summary>
	public sealed class HMIPortPropertyAttribute : Attribute
	{
		public HMIPortPropertyAttribute(HMIPortDirection direction)
		{
			Direction = direction;
		}

		public HMIPortDirection Direction { get; }

		/// <summary>
		/// Place of the port among the control's ports; ports without it go last.
		/// </summary>
		public int SortingOrder { get; set; } = int.MaxValue;

		public bool IsInput { get { return (Direction & HMIPortDirection.Input) != 0; } }
		public bool IsOutput { get { return (Direction & HMIPortDirection.Output) != 0; } }
		public bool IsInputHidden { get { return (Direction & HMIPortDirection.InputHidden) != 0; } }
		public bool IsOutputHidden { get { return (Direction & HMIPortDirection.OutputHidden) != 0; } }
		public bool IsVolatile { get { return (Direction & HMIPortDirection.Volatile) != 0; } }
	}

	/// <summary>
	/// Shows (true) or hides (false) a member in the HMI designer.
	/// </summary>
	public sealed class HMIBrowsableAttribute : Attribute
	{
		public HMIBrowsableAttribute(bool value)
		{
			Value = value;
		}

		public bool Value { get; }
	}

	/// <summary>
	/// Category of the HMI toolbox a control appears in.
	/// </summary>
	public sealed class HMIToolboxAttribute : Attribute
	{
		public HMIToolboxAttribute(string categoryName)
		{
			CategoryName = categoryName;
		}

		public string CategoryName { get; }

		public bool IsVisible { get; set; } = true;
	}

	/// <summary>
	/// Marks a property whose value is saved and loaded with the application state.
	/// </summary>
	public sealed class HMIStatePortAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks a property that holds a reference to another component of the same form.
	/// </summary>
	public sealed class HMIComponentAssociationPropertyAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks a component type of which a form may hold only one.
	/// </summary>
	public sealed class HMISingletonComponentAttribute : Attribute
	{
	}

	/// <summary>
	/// Whether the virtual keyboard opens for a control.
	/// </summary>
	public enum VirtualKeyboardControlVisibility
	{
		Automatic,
		Show,
		ShowForNumPadOnly,
		DoNotShow,
		Hidden = DoNotShow,
		Off = DoNotShow,
	}

	public sealed class VirtualKeyboardVisibilityAttribute : Attribute
	{
		public VirtualKeyboardVisibilityAttribute(VirtualKeyboardControlVisibility visibility)
		{
			Visibility = visibility;
		}

		public VirtualKeyboardControlVisibility Visibility { get; }
	}

	/// <summary>
	/// Garmetra type of the port of a property, by type name (e.g. "Integer", "File?").
	/// </summary>
	public sealed class GarmetraTypeAttribute : Attribute
	{
		public GarmetraTypeAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public bool IsNillable { get; set; }

		public double Min { get; set; } = double.NaN;

		public double Max { get; set; } = double.NaN;

		public Garmetra.Type GetGarmetraType()
		{
			return Garmetra.Type.Env.GetType(Name);
		}
	}

	/// <summary>
	/// Marks a property or event whose port moved to another member: connections made to the
	/// old name are taken over by the new one.
	/// </summary>
	public sealed class HMIPortMovedAttribute : Attribute
	{
		public HMIPortMovedAttribute(string newPropertyName)
		{
			NewPropetyName = newPropertyName;
		}

		public string NewPropetyName { get; }
	}
}
