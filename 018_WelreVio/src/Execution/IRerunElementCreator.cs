/*
 * Creates a rerunable element for an execution unit id and a macrofilter instance.
 */
using WelreVio.Program;

namespace WelreVio.Execution
{
    internal interface IRerunElementCreator
    {
        BaseRerunableElement Create(int executionUnitId, MacrofilterInstance rerunMacroInstance);
    }
}
