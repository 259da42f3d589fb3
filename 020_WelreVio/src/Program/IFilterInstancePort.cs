/*
 * Minimal view of a port owned by a filter instance: parent, name and virtual flag.
 */
namespace WelreVio.Program
{
    public interface IFilterInstancePort
    {
        FilterInstance ParentFilter { get; }
        string Name { get; }
        bool IsVirtual { get; }
    }
}
