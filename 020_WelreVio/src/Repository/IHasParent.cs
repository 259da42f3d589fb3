using WelreVio.Program;
using WelreVio.Repository;

namespace WelreVio.Repository
{
    /// <summary>
    /// Something having parent module.
    /// </summary>
    public interface IHasParent
    {
        /// <summary>
        /// Returns parent module.
        /// </summary>
        ProgramModule ParentModule { get; }
    }
}
