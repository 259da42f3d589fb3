/*
 * Lists where a data resource comes from, as held in IDataResource.Source; Unknown comes first, so
 * it is the zero default.
 */
namespace WelreVio.Data
{
    public enum DataResourceSourceType
    {
        Unknown,
        GlobalParameter,
        Input,
        Output,
        MacrofilterInput,
        File,
        MacrofilterRegister,
        StoredData,
        EmptyResource,
        ROI,
        Combined,
        Local,
        Global,
        IntermediateOutput,
        OutputCopy,
        Saved,
        Constant,
        Runtime,
        LoadedFromName
    }
}
