using WelreVio.Controls.ProgramEditor.ConnectionLines;
using WelreVio.Program;
using ZENLEVIO.Common;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace WelreVio.Controls.ProgramEditor
{
    /// <summary>
    /// Global port that serves as a global path part.
    /// </summary>
    internal class LinkPortConnector : ExternalOutputConnector
    {
        /// <summary>
        /// Initializes a new instance of LinkPortConnector.
        /// </summary>
        /// <param name="port">Port represented by this instance.</param>
        /// <param name="view">A reference to view that will contain this element.</param>
        public LinkPortConnector(LinkParameterPort port, IProgramView view) : base(port, view)
        { }

        /// <summary>
        /// Link ports always show this fixed label instead of the bunch name.
        /// </summary>
        public override string Name => "FILE";
    }
}
