/*
 * Port whose data source carries a settable label, plus a flag saying one exists.
 */
namespace WelreVio.Program
{
    public interface ILabelablePort
    {
        string DataSourceLabel { get; set; }

        bool HasLabel { get; }
    }
}
