/*
 * Delegate signatures for program-model events; each takes the sender plus an event-arguments
 * object, except MacrofilterInstanceEventHandler, which passes the MacrofilterInstance directly.
 */
namespace WelreVio.Program
{
    public delegate void AttachmentEventHandler(object sender, AttachmentEventArgs e);

    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);

    public delegate void FilterInstanceEventHandler(object sender, FilterInstanceEventArgs e);

    public delegate void GlobalParameterEventHandler(object sender, GlobalParameterEventArgs e);

    public delegate void InstanceInputEventHandler(object sender, InstanceInputEventArgs e);

    public delegate void MacrofilterEventHandler(object sender, MacrofilterEventArgs e);

    /// <summary>
    /// Subscribers receive the instance itself rather than an event-arguments wrapper.
    /// </summary>
    public delegate void MacrofilterInstanceEventHandler(object sender, MacrofilterInstance instance);

    public delegate void MacrofilterVariantEventHandler(object sender, MacrofilterVariantEventArgs e);

    public delegate void ModuleUserTypeEventHandler(object sender, ModuleUserTypeEventArgs e);

    public delegate void QueueEventHandler(object sender, QueueEventArgs e);

    public delegate void StartingMacrofilterEventHandler(object sender, StartingMacrofilterEventArgs e);

    /// <summary>
    /// The second parameter is named endPort but is typed as VariantEndPortEventArgs, so handlers
    /// read the port through the event arguments.
    /// </summary>
    public delegate void VariantEndPortDefaultDataChangedEventHandler(object sender, VariantEndPortEventArgs endPort);
}
