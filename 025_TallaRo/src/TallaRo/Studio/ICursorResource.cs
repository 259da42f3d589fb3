using System;
using System.Windows.Forms;

namespace TallaRo.Studio
{
    /// <summary>
    /// A cursor made at run time; disposing it frees the cursor.
    /// </summary>
    public interface ICursorResource : IDisposable
    {
        Cursor Cursor { get; }
    }
}
