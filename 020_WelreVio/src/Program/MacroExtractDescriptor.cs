using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Program
{
    /// <summary>
    /// Contains information how a macro should be extracted.
    /// </summary>
    public class MacroExtractDescriptor
    {
		public readonly IList<InputMapping> Inputs;
		public readonly IList<OutputMapping> Outputs;
		public readonly TransformType AvailableTransforms;
		public readonly ConnectionMode ConditionalMode;
        public readonly ConnectionMode ItemMode;

        /// <summary>
        /// Program model of the main module where the macro is defined.
        /// </summary>
        private readonly ProgramModel programModel;

        /// <summary>
        /// Macro should be extracted as a new macro inside the main module in which it is defined.
        /// </summary>
        /// <param name="macro">Macro being extracted.</param>
        /// <param name="inputsMapping">Mapping between macro inputs and output ports of the macro in the program containing it.</param>
        internal MacroExtractDescriptor(Macrofilter macro, IDictionary<OutputPort, MacrofilterInput> inputsMapping,
            ConnectionMode.ModeFlags conditionMode, ConnectionMode.ModeFlags itemMode)
        {
            // Inputs come from the given mapping, not from macro.Inputs, whose count is only used
            // as the capacity.
            this.programModel = macro.ParentProgram;
			var inputs = new List<InputMapping>(macro.Inputs.Count);
			var outputs = new List<OutputMapping>(macro.Outputs.Count);
			foreach (var input in inputsMapping)
			{
				inputs.Add(new InputMapping(input.Key, input.Value)); 
			}
			foreach (MacrofilterOutput output in macro.Outputs)
			{
				outputs.Add(new OutputMapping(output.Name, output.DataType));
			}
			Inputs = inputs.AsReadOnly();
			Outputs = outputs.AsReadOnly();

			// Union of the transforms any single input allows; each flag is applied to outputs
			// only if some input permits it.
			AvailableTransforms = TransformType.NoChange;
			foreach (var input in inputs)
				AvailableTransforms |= input.GetAvailableTransformations();

            this.ConditionalMode = new ConnectionMode(conditionMode);
            this.ItemMode = new ConnectionMode(itemMode);
        }

        /// <summary>
        /// Transform type of the main module's output port that the macro is connected to.
        /// </summary>
        public PinDataType GetTransformedOutputType(OutputMapping output, TransformType transform)
        {
		    PinDataType type = output.MinimalDataType;

            //Drop the ITEM modifier, if it is allowed by templating configuration
            if ((AvailableTransforms & TransformType.DropItem) != 0 && transform < TransformType.DropItem && !type.IsNillable)
            {
                if (this.ItemMode.IsConditional)
                    type = type.MakeConditionalType();
                else if (this.ItemMode.IsOptional)
                    type = type.MakeOptionalType();
            }

            //Drop the ARRAY modifier, if it is allowed by templating configuration
            if ((AvailableTransforms & TransformType.DropArray) != 0 && transform < TransformType.DropArray)
                type = type.MakeArrayType();

            //Drop the CONDITIONAL modifier, if it is allowed by templating configuration
            if ((AvailableTransforms & TransformType.DropConditional) != 0 && transform < TransformType.DropConditional && !type.IsNillable)
            {
                if (this.ConditionalMode.IsConditional)
                    type = type.MakeConditionalType();
                else if (this.ConditionalMode.IsOptional)
                    type = type.MakeOptionalType();
            }

            return type;
        }


        /// <summary>
        /// Returns mapping of original macro inputs into output ports of the main module. The mapping is build according to the specified transform.
        /// </summary>
        public Dictionary<OutputPort, PinDataType> GetTransformedMappings(TransformType transform)
        {
            var instanceInputs = new Dictionary<OutputPort, PinDataType>();
			foreach (InputMapping input in Inputs)
				instanceInputs.Add(input.BaseSourceOutput, input.GetTransformedType(transform));
            return instanceInputs;
        }

        /// <summary>
        /// Used to create temporary macro input.
        /// </summary>
        private Macrofilter tempMacrofilter;

        /// <summary>
        /// Creates a temporary macro input, that is next used to find common base type used for matching with given input port.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="transform">The transform.</param>
        /// <returns></returns>
        public MacrofilterInput CreateTempMacrofilterInput(InputMapping input, TransformType transform)
        {
            if (tempMacrofilter == null)
            {
                tempMacrofilter = new TempMacrofilter("~TempMacrofilter`2", programModel.MainModule, MacroStructure.Task, Repository.MacroAccess.Public);
                tempMacrofilter.SuspendModeAutomation();
            }
			return new MacrofilterInput(tempMacrofilter, input.Name, input.GetTransformedType(transform), string.Empty, null);
        }


		/// <summary>
		/// Represents a mapping between an output port of an module and data type assigned to particluar input of an macro
		/// </summary>
		public class InputMapping
		{
			public readonly string Name;
			public readonly OutputPort BaseSourceOutput;
			public readonly PinDataType BaseDataType;
			public readonly PinDataType MinimalDataType;

			public InputMapping(OutputPort baseSourceOutput, MacrofilterInput macroInput)
			{
				this.Name = macroInput.Name;
				this.BaseSourceOutput = baseSourceOutput;
				this.BaseDataType = baseSourceOutput.DataType.GetNonRangedType();
				this.MinimalDataType = macroInput.DataType.GetNonRangedType();
			}

			/// <summary>
			/// Works outward to inward: strip the conditional when the base has more array rank or
			/// the macro input is not nillable, then strip one array level, then flag an item
			/// modifier on the element.
			/// </summary>
			public TransformType GetAvailableTransformations()
			{
                TransformType transform = TransformType.NoChange;
                PinDataType baseType = this.BaseDataType;

                if (baseType.IsNillable)
                {
                    //Post-steps: drop the CONDITIONAL modifier and drop the ITEM modifier
                    bool dropConditional = baseType.ArrayRank > MinimalDataType.ArrayRank || !MinimalDataType.IsNillable;
                    if (dropConditional)
                    {
                        transform |= TransformType.DropConditional;
                        baseType = baseType.GetBasicType();
                    }
                }

                if (!baseType.IsNillable && baseType.ArrayRank > MinimalDataType.ArrayRank)
                {
                    transform |= TransformType.DropArray;
                    baseType = baseType.GetArrayItemType();
                    if (baseType.IsNillable && !MinimalDataType.IsNillable)
                        transform |= TransformType.DropItem;
                }

                return transform;
			}

			/// <summary>
			/// Applies the same steps as GetAvailableTransformations, but only up to the requested
			/// level, since the flag values are ordered 1 &lt; 2 &lt; 4.
			/// </summary>
			public PinDataType GetTransformedType(TransformType transform)
			{
                PinDataType type = this.BaseDataType;

                if (transform >= TransformType.DropConditional && type.IsNillable)
                {
                    bool dropConditional = type.ArrayRank > this.MinimalDataType.ArrayRank || !this.MinimalDataType.IsNillable;
                    if (dropConditional)
                        type = type.GetBasicType();
                }

                if (transform >= TransformType.DropArray && !type.IsNillable && type.ArrayRank > this.MinimalDataType.ArrayRank)
			    {
			        type = type.GetArrayItemType();
                    if (transform >= TransformType.DropItem && type.IsNillable && !this.MinimalDataType.IsNillable)
                        type = type.GetBasicType();
                }

                return type;
			}
		}

		public class OutputMapping
		{
			public readonly string Name;
			public readonly PinDataType MinimalDataType;

			public OutputMapping(string name, PinDataType minimalDataType)
			{
				this.Name = name;
				this.MinimalDataType = minimalDataType;
			}
		}

		/// <summary>
		/// Values are compared with &lt; and &gt;= as levels as well as combined as flags, so their
		/// numeric order matters.
		/// </summary>
		[Flags]
		public enum TransformType
		{
			NoChange = 0,
			DropConditional = 1,
			DropArray = 2,
			DropItem = 4,
		}
    }
}
