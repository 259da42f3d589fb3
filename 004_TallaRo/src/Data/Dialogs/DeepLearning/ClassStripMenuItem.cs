/*
 * Menu item standing for one training class. Its text is the class name, and both Tag and Class
 * hold the class. Its image is a Height-by-Height bitmap filled with the class colour, and the
 * item disposes that bitmap along with itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    class ClassStripMenuItem : ToolStripMenuItem
    {
        public Config.TrainingClass Class { get; }

        public ClassStripMenuItem (Config.TrainingClass newClass)
            : base ()
        {
            Tag = newClass;
            Text = newClass.Name;
            Image = new Bitmap (Height, Height);
            ImageScaling = ToolStripItemImageScaling.SizeToFit;

            Class = newClass;
            using (Graphics g = Graphics.FromImage (Image))
                g.Clear (Class.AsColor);
        }

        protected override void Dispose (Boolean disposing)
        {
            base.Dispose (disposing);
            Image?.Dispose ();
        }
    }
}
