using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using BravaRex;
using Region = BravaRex.Region;
using Size = System.Drawing.Size;

namespace TallaRo.Data.Dialogs.OcrEditors
{
    /// <summary>
    /// Dialog that makes character samples from a font: every letter typed is drawn in the chosen
    /// font and size, and the drawn pixels, cropped to the letter, become its region. Letters that
    /// draw nothing (spaces) get a region with an empty frame. The preview shows the letters at the
    /// classifier's normalization size.
    /// </summary>
    internal class ArtificialFontCreator : Form
    {
        private readonly int normalizationWidth;
        private readonly int normalizationHeight;
        private readonly TextBox letters = new TextBox();
        private readonly ComboBox fonts = new ComboBox();
        private readonly NumericUpDown size = new NumericUpDown();
        private readonly PictureBox preview = new PictureBox();

        /// <summary>
        /// One region per letter, in the order of Letters; filled when OK is pressed.
        /// </summary>
        public SafeList<Region> Regions { get; private set; }

        public List<char> Letters { get; private set; }

        public ArtificialFontCreator(int normalizationWidth, int normalizationHeight)
        {
            this.normalizationWidth = Math.Max(1, normalizationWidth);
            this.normalizationHeight = Math.Max(1, normalizationHeight);
            Regions = new SafeList<Region>();
            Letters = new List<char>();

            Text = Translator.Tr("Create Samples from Font");
            ClientSize = new Size(420, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            letters.SetBounds(10, 10, 400, 22);
            letters.Text = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            fonts.SetBounds(10, 40, 300, 22);
            fonts.DropDownStyle = ComboBoxStyle.DropDownList;
            fonts.Items.AddRange(FontFamily.Families.Select(f => (object)f.Name).ToArray());
            FontName = SystemFonts.DefaultFont.FontFamily.Name;
            size.SetBounds(320, 40, 90, 22);
            size.DecimalPlaces = 1;
            size.Minimum = 4;
            size.Maximum = 500;
            size.Value = 16;
            preview.SetBounds(10, 70, 400, 150);
            preview.BackColor = Color.White;

            var ok = new Button { Text = Translator.Tr("OK"), DialogResult = DialogResult.OK, Bounds = new Rectangle(250, 228, 75, 25) };
            var cancel = new Button { Text = Translator.Tr("Cancel"), DialogResult = DialogResult.Cancel, Bounds = new Rectangle(335, 228, 75, 25) };
            ok.Click += (s, e) => CreateRegions();
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { letters, fonts, size, preview, ok, cancel });

            letters.TextChanged += (s, e) => preview.Invalidate();
            fonts.SelectedIndexChanged += (s, e) => preview.Invalidate();
            size.ValueChanged += (s, e) => preview.Invalidate();
            preview.Paint += PreviewPaint;
        }

        public string FontName
        {
            get { return (string)fonts.SelectedItem ?? SystemFonts.DefaultFont.FontFamily.Name; }
            set
            {
                int index = fonts.Items.IndexOf(value);
                if (index >= 0)
                    fonts.SelectedIndex = index;
            }
        }

        public float FontSize
        {
            get { return (float)size.Value; }
            set { size.Value = Math.Min(size.Maximum, Math.Max(size.Minimum, (decimal)value)); }
        }

        private IEnumerable<char> TypedLetters()
        {
            return letters.Text.Where(c => c != '\r' && c != '\n');
        }

        private void CreateRegions()
        {
            Regions.Clear();
            Letters.Clear();
            using (var font = new Font(FontName, FontSize, GraphicsUnit.Pixel))
            {
                foreach (char letter in TypedLetters())
                {
                    int width, height;
                    var runs = DrawLetter(letter, font, out width, out height);
                    Regions.Add(new Region(width, height, runs.ToArray()));
                    Letters.Add(letter);
                }
            }
        }

        /// <summary>
        /// Draws the letter white on black without smoothing and returns the runs of its pixels,
        /// moved so the frame (width x height) is the letter's bounding box; empty for a blank.
        /// </summary>
        private static List<PointRun> DrawLetter(char letter, Font font, out int width, out int height)
        {
            var text = letter.ToString();
            Size canvas = TextRenderer.MeasureText(text, font);
            var runs = new List<PointRun>();
            using (var bitmap = new Bitmap(Math.Max(1, canvas.Width), Math.Max(1, canvas.Height)))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Black);
                    g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                    g.DrawString(text, font, Brushes.White, 0, 0);
                }
                int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
                for (int y = 0; y < bitmap.Height; y++)
                {
                    int start = -1;
                    for (int x = 0; x <= bitmap.Width; x++)
                    {
                        bool on = x < bitmap.Width && bitmap.GetPixel(x, y).G > 127;
                        if (on && start < 0)
                            start = x;
                        if (!on && start >= 0)
                        {
                            runs.Add(new PointRun(start, y, x - start));
                            left = Math.Min(left, start);
                            right = Math.Max(right, x - 1);
                            top = Math.Min(top, y);
                            bottom = y;
                            start = -1;
                        }
                    }
                }
                if (right < 0)
                {
                    width = height = 0;
                    return runs;
                }
                width = right - left + 1;
                height = bottom - top + 1;
                return runs.Select(r => new PointRun(r.X - left, r.Y - top, r.Length)).ToList();
            }
        }

        private void PreviewPaint(object sender, PaintEventArgs e)
        {
            // Each letter is drawn scaled into a cell of the normalization size, as the classifier
            // will compare it.
            using (var font = new Font(FontName, FontSize, GraphicsUnit.Pixel))
            {
                int perRow = Math.Max(1, preview.Width / (normalizationWidth + 2));
                int i = 0;
                foreach (char letter in TypedLetters())
                {
                    int width, height;
                    var runs = DrawLetter(letter, font, out width, out height);
                    var cell = new Rectangle((i % perRow) * (normalizationWidth + 2), (i / perRow) * (normalizationHeight + 2), normalizationWidth, normalizationHeight);
                    i++;
                    if (width == 0)
                        continue;
                    var state = e.Graphics.Save();
                    e.Graphics.TranslateTransform(cell.X, cell.Y);
                    e.Graphics.ScaleTransform(cell.Width / (float)width, cell.Height / (float)height);
                    foreach (var run in runs)
                        e.Graphics.FillRectangle(Brushes.Black, run.X, run.Y, run.Length, 1);
                    e.Graphics.Restore(state);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Regions.Dispose();
            base.Dispose(disposing);
        }
    }
}
