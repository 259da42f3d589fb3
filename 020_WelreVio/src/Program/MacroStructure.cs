/*
 * Structural kinds of a macrofilter: task, step or variant step, with Task as zero.
 */
namespace WelreVio.Program
{
    public enum MacroStructure
    {
        Task = 0,
        Step = 1,
        VariantStep = 2
    }
}
