/*
 * Supplies the variant-level ports of a macrofilter input. `MacrofilterVariantInput` is the port
 * that `MacrofilterInput` owns, and it forwards its data type and default to that input. The
 * dropped-nullability ports expose a fork's value with the nullable wrapper removed, as the basic
 * type of the parent. Each class deep-clones onto a new parent and finds its counterpart in a
 * cloned program model.
 */
using System;
using System.Linq;
using Garmetra;

namespace WelreVio.Program
{
	public class MacrofilterVariantInput : VariantStartPort
	{
		public new MacrofilterInput Parent
		{
			get{ return (MacrofilterInput) base.Parent; }
		}

		public override bool IsVisibleOutsideMacro { get { return true; } }

		public Garmetra.Data DefaultData { get { return Parent.DefaultData; } }

		/// <summary>
		/// The type is always read from the owning input, so a type change there is seen here
		/// without copying.
		/// </summary>
		public override PinDataType DataType { get { return Parent.DataType; } }
		
		internal MacrofilterVariantInput(MacrofilterInput parent, Macrofilter macrofilter)
			: base(parent, macrofilter)
		{
		}

		MacrofilterVariantInput(MacrofilterVariantInput stencil, MacrofilterInput parentInput)
			: base(stencil, parentInput)
		{

		}
		
		public MacrofilterVariantInput CloneDeep(MacrofilterInput clonedParentInput)
		{
			if (clonedParentInput == null)
				throw new NullReferenceException("Parent input can't be null");
			return new MacrofilterVariantInput(this, clonedParentInput);
		}
		
		public override Port FindSibling(ProgramModel clonedModel)
		{
			// `First` throws `InvalidOperationException` if the cloned macrofilter has no input
			// with this port's name.
			return ParentMacro.FindSibling(clonedModel)
				.Inputs.First(i => i.Name == Name)
				.Port;
		}
	}

	public class DroppedNullabilityInputPort : VariantStartPort
	{
		public override bool IsVisibleOutsideMacro { get { return true; } }
		/// <summary>
		/// Null whenever the parent is not a `MacrofilterInput`.
		/// </summary>
		public Garmetra.Data DefaultData { get { return (Parent as MacrofilterInput)?.DefaultData; } }
		/// <summary>
		/// The type exposed is the basic type of the parent's type, with nullability dropped.
		/// </summary>
		public override PinDataType DataType { get { return Parent.DataType.GetBasicType(); } }

		/// <summary>
		/// A macrofilter input is its own parent, and a register supplies its `StartPort`. Any
		/// other fork kind raises `ArgumentException`.
		/// </summary>
		public static VariantableStartPort GetParentFromFork(IForkablePort fork)
		{
			if (fork is MacrofilterInput input)
				return input;
			if (fork is MacrofilterRegister register)
				return register.StartPort;
			throw new ArgumentException();
		}

		internal DroppedNullabilityInputPort(IForkablePort port) : base(GetParentFromFork(port), port.ParentMacro) { }
		internal DroppedNullabilityInputPort(VariantableStartPort parent, Macrofilter macrofilter) : base(parent, macrofilter) { }

		protected DroppedNullabilityInputPort(DroppedNullabilityInputPort stencil, VariantableStartPort parentInput)
			: base(stencil, parentInput) { }

		public virtual DroppedNullabilityInputPort CloneDeep(VariantableStartPort clonedPort)
		{
			if (clonedPort == null)
				throw new NullReferenceException("Parent input can't be null");
			return new DroppedNullabilityInputPort(this, clonedPort);
		}

		public override Port FindSibling(ProgramModel clonedModel)
		{
			// Whatever the parent, the sibling is the cloned macrofilter's
			// `ForkWithDroppedNullability` port.
			return ParentMacro.FindSibling(clonedModel).ForkWithDroppedNullability;
		}
	}

	public class DroppedNullabilityPropertyPort : DroppedNullabilityInputPort
	{
		/// <summary>
		/// The cast assumes the parent is a `MacrofilterStartPortProperty`. With any other parent,
		/// `as` yields null and dereferencing it throws.
		/// </summary>
		public override PortPropertyName Property => (Parent as MacrofilterStartPortProperty).Property;

		internal DroppedNullabilityPropertyPort(IForkablePort port) : base(port) { }
		internal DroppedNullabilityPropertyPort(VariantableStartPort parent, Macrofilter macrofilter) : base(parent, macrofilter) { }

		DroppedNullabilityPropertyPort(DroppedNullabilityInputPort stencil, VariantableStartPort parentInput)
			: base(stencil, parentInput) { }

		/// <summary>
		/// The override keeps the subclass type when cloning, so a property port stays a property
		/// port.
		/// </summary>
		public override DroppedNullabilityInputPort CloneDeep(VariantableStartPort clonedPort)
		{
			if (clonedPort == null)
				throw new NullReferenceException("Parent input can't be null");
			return new DroppedNullabilityPropertyPort(this, clonedPort);
		}
	}
}
