/*
 * Exposes one named property of an existing repository output as a port of its own. The public
 * constructor works out the port's data type once, using the parent filter's type parameter, and
 * sets the default hidden state. To find the same port in another repository item, the private
 * copy constructor binds it to the output with the same name there. Tooltips are read on demand
 * from the struct field whose name matches the property.
 */
using System.Linq;
using WelreVio.ProgramAnalysis;
using WelreVio.Repository;
using Garmetra;

namespace WelreVio.Program
{
    public class FilterInstanceVirtualRepoOutput : IRepoOutput, IRepoPort
    {
        private readonly PinDataType parentFilterTypeParam;
        public string[] PortsExpandedByDefault { get; } = new string[0];

        public FilterInstanceVirtualRepoOutput(IRepoOutput baseRepo, PortPropertyName propertyName, PinDataType parentFilterTypeParam)
        {
            this.parentFilterTypeParam = parentFilterTypeParam;

            // Type is resolved once here, and clones copy it rather than calling the analyzer
            // again, so later changes to the base output's type are not picked up.
            Type = StructOutputAnalyzer.GetPortType(baseRepo, (string)propertyName, parentFilterTypeParam, DataTypePattern.Empty);
            BaseRepo = baseRepo;
            Property = propertyName;

            // Status-named properties and the statistics output start hidden; any other property
            // keeps the default value of DefaultHiddenState.
            if (StructOutputAnalyzer.IsStatusName(propertyName) || propertyName.Equals(OutputProperty.Statistics.Name))
            {
                DefaultHiddenState = PortDefaultHiddenState.Hidden;
            }
        }
        
        private FilterInstanceVirtualRepoOutput(FilterInstanceVirtualRepoOutput stencil, IRepoOutput newBaseRepo)
        {
            BaseRepo = newBaseRepo;
            Property = stencil.Property;
            parentFilterTypeParam = stencil.parentFilterTypeParam;
            Type = stencil.Type;
            DefaultHiddenState = stencil.DefaultHiddenState;
        }

        public IRepoOutput BaseRepo { get; }

        public bool IsDiagnostic => BaseRepo.IsDiagnostic;

        public string BasePortName => BaseRepo.Name;

        /// <summary>
        /// The port name is the base output's name followed by the property, so each property of
        /// one base output gets a distinct name.
        /// </summary>
        public string Name => (BaseRepo.Name + Property).ToString();

        public PortPropertyName Property { get; }

        public string Tip => GetTip();

        public PinDataType Type { get; }
        
        public bool IsValid => true;

        public PortDefaultHiddenState DefaultHiddenState { get; }
        
        public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            return CloneDeep(repoItem);
        }

        public string GetFieldTooltip(Garmetra.Type garmetraType)
        {
            if (garmetraType.GetRootType() is StructType structType)
            {
                // A missing field gives -1 and so an empty tip, as does a root type that is not a
                // struct.
                int index = structType.IndexOf(Property.ToString());
                if (index >= 0)
                {
                    return structType.GetFieldTip(index);
                }
            }
            return string.Empty;
        }

        private string GetTip()
        {
            PinDataType type = BaseRepo.Type;
            // For a generic base type, the fields come from the parent filter's type parameter
            // instead; if that parameter is null or invalid, the tip is empty.
            if (type.IsGeneric)
            {
                if (parentFilterTypeParam?.IsValid == true)
                {
                    return GetFieldTooltip(parentFilterTypeParam.ToGarmetraType());
                }
            }
            else
            {
                return GetFieldTooltip(type.ToGarmetraType());
            }
            return string.Empty;
        }

        public FilterInstanceVirtualRepoOutput CloneDeep(IRepoItem repoItem)
        {
            // First throws InvalidOperationException if the other item has no output with the base
            // output's name; the match is made by name only.
            return new FilterInstanceVirtualRepoOutput(this, repoItem.Outputs.First(repo => repo.Name == BaseRepo.Name));
        }
    }
}
