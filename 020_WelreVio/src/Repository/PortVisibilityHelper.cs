/*
 * Chooses the default hidden state of the port called name from its HiddenByDefault flag and a
 * list of (port name, state text) overrides.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreVio.Repository
{
    static class PortVisibilityHelper
    {
        internal static Program.PortDefaultHiddenState ComputeDefaultVisibility(Garmetra.Struct data, List<Tuple<string, string>> hiddenPorts, string name)
        {
            var defaultHiddenState = Program.PortDefaultHiddenState.Visible;

            var hiddenByDefault = data["HiddenByDefault"].asBool().Value;
            
            // Only the first override for the name counts. When an override exists,
            // HiddenByDefault is ignored: "Compact" or "Minimal" give HiddenInMinimal and any
            // other text leaves the port Visible. Without an override, HiddenByDefault true gives
            // Hidden.
            var hiddenPort = hiddenPorts.FirstOrDefault(p => p.Item1 == name);
            if (hiddenPort == null)
            {
                if (hiddenByDefault)
                {
                    defaultHiddenState = Program.PortDefaultHiddenState.Hidden;
                }
            }
            else
            {
                // "Compact" is the deprecated state of HiddenInMinimal
                if (hiddenPort.Item2 == "Compact")
                {
                    defaultHiddenState = Program.PortDefaultHiddenState.HiddenInMinimal;
                }

                if (hiddenPort.Item2 == "Minimal")
                {
                    defaultHiddenState = Program.PortDefaultHiddenState.HiddenInMinimal;
                }
            }

            return defaultHiddenState;
        }
    }
}
