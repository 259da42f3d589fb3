/*
 * Descriptions of zombie input and output pins, built from Garmetra structs or from explicit
 * values. An input carries a hide flag, a data source label, a name and an optional constant
 * value. An output carries a pin type, a name and optional limits, a capacity model and a memory
 * limit, each left null when its key is absent.
 */
using Garmetra;

namespace WelreVio.Repository
{
    using Data = Garmetra.Data;
    internal class FilterRepoZombieInput : IRuntimeParameterDescription
    {
        /// <summary>
        /// The "hide", "data_source_label" and "name" fields are always read. "const_value" is
        /// optional; when it is absent, the three-argument constructor stores a Garmetra Null.
        /// </summary>
        public static FilterRepoZombieInput FromGarmetra(Struct input)
        {
            if (input.hasKey("const_value"))
            {
                return new FilterRepoZombieInput(input.fieldValue("hide").asBool(), input.fieldValue("data_source_label").asStr(),
                                                 input.fieldValue("name").asStr(), input.fieldValue("const_value"));
            }
            else
            {
                return new FilterRepoZombieInput(input.fieldValue("hide").asBool(), input.fieldValue("data_source_label").asStr(),
                                                 input.fieldValue("name").asStr());
            }
        }

        /// <summary>
        /// A C# null passed as constantValue is kept as null; IsRuntime and IsConstant treat it the
        /// same as a Garmetra Null.
        /// </summary>
        public FilterRepoZombieInput(bool hide, string dataSourceLabel, string name, Data constantValue)
        {
            hide_ = hide;
            dataSourceLabel_ = dataSourceLabel;
            name_ = name;
            constValue_ = constantValue;
        }

        /// <summary>
        /// Stores an Garmetra Null rather than a C# null, so ConstantValue always returns a Data object
        /// for inputs built here.
        /// </summary>
        public FilterRepoZombieInput(bool hide, string dataSourceLabel, string name)
        {
            hide_ = hide;
            dataSourceLabel_ = dataSourceLabel;
            name_ = name;
            constValue_ = Garmetra.Null.makeNull();
        }

        public string RuntimeParamName { get { return Name; } }

        public bool Hide { get { return hide_; } }
        public string DataSourceLabel { get { return dataSourceLabel_; } }
        public string Name { get { return name_; } }

        public Data ConstantValue { get { return constValue_; } }

        /// <summary>
        /// An input counts as constant only when it holds a real value; both a C# null and an Garmetra
        /// Null mean runtime.
        /// </summary>
        public bool IsConstant { get { return ValueNotNull; } }

        /// <summary>
        /// ValueNotNull and IsRuntime are exact opposites for every stored value.
        /// </summary>
        public bool ValueNotNull { get { return constValue_ != null && !(constValue_ is Garmetra.Null); } }
        public bool IsRuntime { get { return constValue_ == null || constValue_ is Garmetra.Null; } }

        private bool hide_;
        private string dataSourceLabel_;
        private string name_;
        private Data constValue_;
    }

    internal class FilterRepoZombieOutput : IRuntimeParameterDescription
    {
        /// <summary>
        /// Reads the pin type from the "type" field, then applies the same parsing as the overload
        /// that takes a type.
        /// </summary>
        public static FilterRepoZombieOutput FromGarmetra(Struct output)
        {
            PinDataType type = new PinDataType(output.fieldValue("type"));
            return FromGarmetra(output, type);
        }

        /// <summary>
        /// Each of "limit", "element_limit", "capacity_model" and "memory_limit" is parsed only
        /// when its key is present and is otherwise null; "name" must be present.
        /// </summary>
        public static FilterRepoZombieOutput FromGarmetra(Struct output, PinDataType type)
        {
            DataSourceLimit limit = null;
            DataSourceLimit elementLimit = null;

            if (output.hasKey("limit"))
            {
                limit = DataSourceLimit.FromGarmetra(output.fieldValue("limit"));
            }
            if (output.hasKey("element_limit"))
            {
                elementLimit = DataSourceLimit.FromGarmetra(output.fieldValue("element_limit"));
            }

            VariableCapacityModel capacityModel = output.hasKey("capacity_model") ?
                                                  VariableCapacityModel.FromGarmetra(output.fieldValue("capacity_model")) :
                                                  null;

            MemoryLimit memoryLimit = output.hasKey("memory_limit") ? MemoryLimit.FromGarmetra(output.fieldValue("memory_limit")) : null;

            return new FilterRepoZombieOutput(type, output.fieldValue("name").asStr(), limit, elementLimit, capacityModel, memoryLimit);
        }

        /// <summary>
        /// Builds a description from only a type and a name, with all four optional parts null.
        /// </summary>
        public static FilterRepoZombieOutput FromOutput(PinDataType type, string name)
        {
            return new FilterRepoZombieOutput(type, name, null, null, null, null);
        }

        public FilterRepoZombieOutput(PinDataType type, string name, DataSourceLimit limit, DataSourceLimit elementLimit, VariableCapacityModel capacityModel, MemoryLimit memoryLimit)
        {
            type_ = type;
            name_ = name;
            limit_ = limit;
            elementLimit_ = elementLimit;
            capacityModel_ = capacityModel;
            memoryLimit_ = memoryLimit;
        }

        public string RuntimeParamName { get { return Name; } }
        public PinDataType Type { get { return type_; } }
        public string Name { get { return name_; } }
        public DataSourceLimit Limit { get { return limit_; } }
        public DataSourceLimit ElementLimit { get { return elementLimit_; } }
        public VariableCapacityModel CapacityModel { get { return capacityModel_; } }
        public MemoryLimit MemoryLimit { get { return memoryLimit_; } }

        private PinDataType type_;
        private string name_;
        private DataSourceLimit limit_;
        private DataSourceLimit elementLimit_;
        private VariableCapacityModel capacityModel_;
        private MemoryLimit memoryLimit_;
    }
}
