using System.Collections.Generic;
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using System.Linq;

namespace WelreVio.Controls.ProgramEditor {
    /// <summary>
    /// Helper class representing libek-portu/a port-block in the context of a group form output block port.
    /// </summary>
    /// <seealso cref="OutputPort"/>
    internal class VariantStartConnector : BlockOutputConnector, IOutputGroupConnector {

        public new VariantStartPort Port {
            get {
                return base.Port as VariantStartPort;
            }
        }

        /// <summary>
        /// Gets <see cref="OutputPort"/>s represented by this libek-portu/public port-block.
        /// </summary>
        public IEnumerable<OutputPort> Outputs {
            get {
                // The start port always comes first. A fork also yields the shared
                // dropped-nullability output, but only when some variant allows it.
                yield return Port;
                if (Port.Parent.IsFork) {
                    if (Port.ParentMacro.Variants.Any(v => v.CanDropForkNillability))
                        yield return Port.ParentMacro.ForkWithDroppedNullability;
                }
            }
        }

        public override bool Contains(WelreVio.Program.Port port) {
            if (port is OutputPort output) {
                // Checks membership against Outputs, so a port matches only while it is one of the
                // outputs yielded above; input ports never match.
                return Outputs.Contains(output);
            }
            return false;
        }

        public override bool IsConnected {
            get {
                // Counts as connected when any of the represented outputs is connected, including
                // the fork output with dropped nullability.
                return Outputs.Any(port => port.IsConnected);
            }
        }

        #region Построение

        /// <summary>
        /// Requires <paramref name="port"/> to be <see cref="OutputPort"/>.
        /// </summary>
        /// <param name="port"><see cref="VariantStartPort"/> to be represented by this <see cref="VariantStartConnector"/>.</param>
        /// <param name="parentContainer">Container where the <see cref="VariantStartConnector"/> is to be drawn.</param>
        /// <param name="arraySyncVisualization">Visualization of input arrays synchronization.</param>
        public VariantStartConnector(VariantStartPort port, Block parentContainer, ArraySyncGroupVisualization arraySyncVisualization)
            : base(port, parentContainer, arraySyncVisualization) {
        }
        
        #endregion

        public Port FindOutput(InputPort input) {
            return WelreVio.Program.Connection.FindOutputVariant(Port, input);
        }
    }
}
