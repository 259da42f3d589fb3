/*
 * Exposes the tooltip providers that an object hosts.
 */
using System.Collections.Generic;

namespace WelreVio.Controls.ProgramEditor
{
    internal interface IToolTipProviderHost
    {
        IEnumerable<IToolTipProvider> ToolTipProviders { get; }
    }
}
