/*
 * Holds static helpers for the model editor that draw path outlines, mark one diagnostic point,
 * and ask the user for a background image. They keep no state and dispose each pen and dialog they
 * create.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BravaRex;

using ZENLEVIO.Forms;
using TallaRo.GridSearch;
using WelreVio.Data;

namespace TallaRo.Data.Dialogs.TMEditor
{
    class ModelEditorHelperClass
    {
        /// <summary>
        /// Draws each path as straight segments in a fixed light red, with coordinates truncated to
        /// whole pixels; null input draws nothing, and paths with fewer than two points are
        /// skipped.
        /// </summary>
        public static void DrawEdges(Graphics g, IEnumerable<Path> paths)
        {
            if (paths == null)
                return;
            
            using (var pen = new Pen(Color.FromArgb(255, 94, 94), 1.0f))
            {
                foreach (Path path in paths)
                {
                    if (path.Size <= 1)
                        continue;

                    for (int j = 1; j < path.Size; j++)
                        g.DrawLine(pen, (int)path[j - 1].X, (int)path[j - 1].Y, (int)path[j].X, (int)path[j].Y);

                    // A closed path gets one more segment from the last point back to the first,
                    // so a closed 3-point path draws 3 segments instead of 2.
                    if (path.Closed)
                        g.DrawLine(pen, (int)path[path.Size - 1].X, (int)path[path.Size - 1].Y, (int)path[0].X, path[0].Y);
                }
            }
        }

        /// <summary>
        /// Paints a frozen Point shape twice, first with a gray pen 4 units wide and then with a
        /// yellow pen 2 units wide on top, both scaled by the DPI factor, so the yellow marker has
        /// a gray rim; a missing value draws nothing.
        /// </summary>
        public static void DrawDiagnosticPoint(Point2D? point, IDisplay canvas, PaintEventArgs args)
        {
            if (!point.HasValue)
                return;

            var shape = new Shapes.Point(canvas) { X = point.Value.X, Y = point.Value.Y, Frozen = true };
            using (var blackPen = new Pen(Brushes.Gray, 4.0f * Controls.HighDPIHelper.RelativeDPI))
            using (var yellowPen = new Pen(Brushes.Yellow, 2.0f * Controls.HighDPIHelper.RelativeDPI))
            {
                try
                {
                    shape.Paint(args, blackPen);
                    shape.Paint(args, yellowPen);

                }
                catch
                {
                    //These lines are crossing zero-th frame and keep crushing
                }
            }
        }

        /// <summary>
        /// Returns null when the user cancels or the loader returns null; when loading throws, an
        /// error box is shown and the dialog reopens so another file can be picked.
        /// </summary>
        public static BackgroundImageResource LoadImage(IWin32Window parent, BackgroundSelector backgroundSelector)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The first filter entry covers bmp, png, jpg or jpeg and tif or tiff; the second
                // allows any file.
                dialog.Filter = $"{Translator.Tr("Image Files")} (*.bmp, *.png, *.jpg, *.tif)|*.bmp;*.png;*.jpg;*.jpeg;*.tif;*.tiff|{Translator.Tr("All Files")} (*.*)|*.*";

                var success = false;
                while (!success)
                {
                    success = true;
                    // Cancel leaves success true, so continue ends the loop and the method returns
                    // null.
                    if (dialog.ShowDialog(parent) != DialogResult.OK)
                        continue;

                    try
                    {
                        Garmetra.Struct idilImage = ModelManager.LoadImage(dialog.FileName);

                        if (idilImage != null)
                            return new BackgroundImageResource { Image = idilImage, Caption = System.IO.Path.GetFileName(dialog.FileName), Identifier = "" };
                    }
                    catch (Exception e)
                    {
                        ZENLEVIO.Forms.MessageBox.Show(parent, "", Translator.Tr("Could not load image"), e.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        success = false;
                    }
                }
            }

            return null;
        }
    }
}
