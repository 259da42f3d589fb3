/*
 * Describes a resource passed to editors and dialogs; every member is settable except Calculated.
 */
using WelreVio.Program;

namespace WelreVio.Data
{
    public interface IDataResource
    {
        bool IsDefault { get; set; }
        string Caption { get; set; }
        string Details { get; set; }
        string Identifier { get; set; }
        DataResourceSourceType Source { get; set; }
        bool Calculated { get; }
        bool Enabled { get; set; }
        Port Port { get; set; }
    }
}
