/*
 * Shared delegate types; the ref parameters let handlers pass a result, such as handled or a type
 * name, back to the raiser.
 */
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs
{
    internal delegate void GarmetraTypeRequestedEventHandler(string name, ref string type);

    internal delegate void ModelCreated();

    public delegate void MouseUpChain(object sender, MouseEventArgs args, ref bool handled);

    public delegate int ProgressEventHandler(object sender);

    public delegate void RefAction<T>(ref T data);
}
