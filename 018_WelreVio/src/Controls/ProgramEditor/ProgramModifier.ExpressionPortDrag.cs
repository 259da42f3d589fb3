/*
 * Adds an input or output port to the expression filter at the end of a connection being drawn,
 * choosing the direction by whether the drag started from an output. The port type comes from the
 * start element, unwrapped from its ranged form and dropped when generic. The port name is built
 * from the start element's name with an "in" or "out" default. The new port is returned so the
 * caller can connect to it, except when the drag started from a port.
 */
namespace WelreVio.Controls.ProgramEditor
{
    using WelreVio.Expressions;
    using WelreVio.Program;
    using WelreVio.Repository;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    public partial class ProgramModifier
    {

        public async Task<Port> AddExpressionPortAsync(ConnectionLines.IConnectionMaker connectionMaker, MacrofilterVariant variant)
        {
            if (connectionMaker.EndElement.Type != ProgramElementType.FilterInstance)
                throw new ArgumentException("Invalid end element of connection maker.");

            if (connectionMaker.EndElement.FilterInstance.FilterType.FilterKind != FilterKind.ExpressionsFilter)
                throw new ArgumentException("Cannot add expression port to the non-expression filter.");

            // A null or generic type leaves the new port untyped; GetNonRangedType strips the
            // range wrapper so the port gets the plain element type.
            PinDataType dataType = GetStartElementDataType(connectionMaker, false);
            if (dataType != null)
                dataType = dataType.GetNonRangedType();
            if (dataType != null && dataType.IsGeneric)
                dataType = null;

            FilterInstance endInstance = connectionMaker.EndElement.FilterInstance;
            ExpressionRepoItem expressionItem = endInstance.FilterType as ExpressionRepoItem;
            string startName = GetStartElementName(connectionMaker);
            bool isArray = connectionMaker.StartElementType != null && connectionMaker.StartElementType.IsArray;

            Port port;
            if (connectionMaker.IsRootAnOutput)
            {
                PinDataType sourceType;
                if (connectionMaker.Outputs.Any())
                {
                    OutputPort firstOutput = connectionMaker.Outputs.First();
                    // Only the first output decides the source type, resolved for the given
                    // variant within the end element's macrofilter section; with no outputs it
                    // stays null.
                    sourceType = Connection.FindOutputVariant(firstOutput, connectionMaker.EndElement.ParentMacrofilterSection, variant).DataType;
                }
                else
                {
                    sourceType = null;
                }

                ExpressionInput input = AddExpressionInput(endInstance, GetDefaultPortName(expressionItem, "in", ProgramModel.CreatePortName(startName, isArray, true)), dataType, sourceType);
                // The null-conditional keeps port null when no input was added, and the same holds
                // for the output branch below.
                port = input?.Parent.Instance.FindInput(input);
            }
            else
            {
                ExpressionOutput output = await AddExpressionOutput(endInstance, GetDefaultPortName(expressionItem, "out", ProgramModel.CreatePortName(startName, isArray, true)), true, dataType);
                port = output?.Parent.Instance.FindOutput(output);
            }

            // When the start element is itself a port, null is returned even though a port was
            // added above.
            if (connectionMaker.StartElement.Type == ProgramElementType.Port)
                return null;

            return port;
        }
    }
}
