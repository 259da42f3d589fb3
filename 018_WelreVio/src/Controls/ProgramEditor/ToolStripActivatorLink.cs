using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TallaRo.Controls;

namespace WelreVio.Controls.ProgramEditor
{
    internal class ToolStripActivatorLink : HotLink
    {
        private readonly Func<IEnumerable<ToolStripItem>> itemGetter;

        public bool Centered { get; set; }

        /// <summary>
        /// The base gets a null activator because activation is overridden to open a menu instead.
        /// </summary>
        public ToolStripActivatorLink(string text, Func<IEnumerable<ToolStripItem>> itemGetter) : base(text, null)
        {
            if (itemGetter == null) throw new ArgumentNullException(nameof(itemGetter));
            this.itemGetter = itemGetter;
        }

        /// <summary>
        /// Activates this item.
        /// </summary>
        /// <param name="location">The location, at which activation should be processed.</param>
        /// <param name="controller">Reference to the controller.</param>
        /// <param name="method">The method of activation used.</param>
        public override void Activate(Point? location, IViewController controller, HotElementActivationMethod method)
        {
            // Without a click position, for instance when activated from the keyboard, the menu
            // anchors at the link's bottom-left corner.
            if (location == null) location = new Point(Bounds.Left, Bounds.Bottom);
            controller.ShowToolStrip(
                itemGetter(),
                new Point(location.Value.X, Bounds.Bottom + HighDPIHelper.Rescale(3)),
                Centered);
        }
    }
}
