/*
 * Provides a grid cell element that shows a string as a cached bitmap while idle and, once editing
 * starts, hosts an AutoTextBox with optional auto-completion. Edits reach the Text setter from the
 * box's Leave handler or from OnAcceptPendingChanges. The setter runs the Validate subscribers: on
 * rejection it shows any message and restores the box, otherwise it stores the value, marks the
 * bitmap dirty and raises TextChanged and then OnChanged. The isDirty flag is shared by the
 * setter, size changes, deactivation and Paint, so the bitmap is re-rendered only after something
 * that affects it has changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using ZENLEVIO.Forms;

using static TallaRo.Controls.SciTextRenderer;

namespace TallaRo.Controls
{
    class AutoEditBoxCellElement : ControlCellElement
    {
        /// <summary>
        /// Raised with the new text only after the text has passed validation and been stored.
        /// </summary>
        public event Action<string> TextChanged;
        public event Action<ValueValidationArgs<string>> Validate;

        string text;
        /// <summary>
        /// Cached rendering of the text that Paint draws; it is rebuilt at the paint rectangle's
        /// size whenever isDirty is set or no bitmap exists.
        /// </summary>
        Bitmap textImage;
        AutoTextBox TextBox => Control as AutoTextBox;
        /// <summary>
        /// Factory that builds the auto-completion helper for each newly created text box; when
        /// null, no auto-completion is attached.
        /// </summary>
        readonly Func<AutoTextBox, AutoComplete> complectionGetter;
        AutoComplete autoCompete;
        /// <summary>
        /// Starts true so the first Paint renders the bitmap; set again by anything that changes
        /// the text, the size or the bitmap.
        /// </summary>
        bool isDirty = true;

        public string Text
        {
            get => text;
            set
            {
                // Assigning the same string does nothing, so re-accepting an unchanged box raises
                // no events and runs no validation.
                if (!string.Equals(text, value))
                {
                    if (!OnValidate(value, out string message))
                    {
                        if (!string.IsNullOrEmpty(message))
                            ZENLEVIO.Forms.MessageBox.ShowCustom(new MessageBoxParameters
                            {
                                Owner = Control,
                                Message = message,
                                Header = Translator.Tr("Invalid limit definition"),
						        Buttons = MessageBoxButtons.OK,
						        Icon = MessageBoxIcon.Warning
					        });

                        // On rejection the stored text stays as it was and the editor is rolled
                        // back to it, so OnAcceptPendingChanges sees the two match again only
                        // through this reset.
                        if (TextBox != null)
                            TextBox.Text = text;
                    }
                    else
                    {
                        text = value;
                        isDirty = true;
                        OnTextChanged();
                        OnChanged();
                    }
                }
            }
        }

        public AutoEditBoxCellElement(string text, Func<AutoTextBox, AutoComplete> complectionGetter)
        {
            this.text = text;
            this.complectionGetter = complectionGetter;
            Docked = true;
        }

        protected override void OnSizeChanged()
        {
            isDirty = true;
            base.OnSizeChanged();
        }

        /// <summary>
        /// With no subscribers every value is accepted with an empty message; otherwise one args
        /// object is passed to every handler, and its final IsValid and Message are what count, so
        /// with several handlers the last assignment wins.
        /// </summary>
        private bool OnValidate(string value, out string message)
        {
            if (Validate == null)
            {
                message = string.Empty;
                return true;
            }
            else
            {
                ValueValidationArgs<string> args = new ValueValidationArgs<string>(value);
                Validate(args);
                message = args.Message;
                return args.IsValid;
            }
        }

        private void OnTextChanged() => TextChanged?.Invoke(Text);


        /// <summary>
        /// Pushes the editor's text through the Text setter and returns true only if the stored
        /// text now equals the box's text; without an editor there is nothing pending, so it
        /// succeeds.
        /// </summary>
        protected override bool OnAcceptPendingChanges()
        {
            if (TextBox != null)
            {
                Text = TextBox.Text;
                return string.Equals(Text, TextBox.Text);
            }
            return true;
        }

        public override Size GetSize(Graphics graphics, Font font)
        {
            // Width is the measured text but at least five font heights, so even an empty string
            // gets a usable cell; a 13-pixel font gives a 65-pixel minimum.
            var size = MeasureText(Text, font, Size.Empty, Padding.Empty);
            size.Width = Math.Max(size.Width, font.Height * 5);
            return size;
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            // Inicializamos textImage pronto para evitar una situación en que textImage sea null, 
            // resulte un parpadeo y TextBox sea destruido en ese mismo instante ("Available when IsEditing=true").
            if (Size.Width > 0 && Size.Height > 0)
            {
                textImage = new Bitmap(Size.Width, Size.Height);
                isDirty = true;
            }

            // The auto-completion helper belongs to the editor of the edit that just ended, so it
            // is released here and rebuilt in CreateControl.
            this.autoCompete?.Dispose();
            this.autoCompete = null;
        }
        private void RedrawTextImage(Font font, Color textColor, Rectangle rect)
        {
            textImage?.Dispose();
            if (rect.Width > 0 && rect.Height > 0)
            {
                textImage = new Bitmap(rect.Width, rect.Height);
                // Centres the text vertically: a 24-pixel rect with a 14-pixel font gives 5 pixels
                // of padding above and below.
                int verticalPadding = (rect.Height - font.Height) / 2;
                RenderText(textImage, textColor, Color.White, Text, font, new Rectangle(Point.Empty, rect.Size), new Padding(0, verticalPadding, 0, verticalPadding), null);

                isDirty = false;
            }
            else
            {
                // A zero-sized rect leaves no bitmap and keeps isDirty set, so the next Paint
                // tries again.
                textImage = null;
                isDirty = true;
            }
        }

        public override void Paint(PaintEventArgs e, Font font, Color textColor, Rectangle rect)
        {
            // While editing, the hosted text box covers the cell, so nothing is drawn here.
            if (IsEditing)
                return;

            // Pregeneramos una imagen y la guardamos para no invocar al raster del texto cada
            // vez que se pinta y optimizar así el "scroll" vertical de las rejillas.
            if (isDirty || textImage == null)
                RedrawTextImage(font, Enabled ? textColor : SystemColors.GrayText, rect);
            if (textImage == null)
                return;

            // Centres the bitmap vertically within rect; the offset matters only when the cached
            // bitmap's height differs from rect's height.
            Rectangle targetRect = new Rectangle(rect.Left, rect.Top + (rect.Height - textImage.Height) / 2, textImage.Width, textImage.Height);
            e.Graphics.DrawImage(textImage, targetRect);
            e.Graphics.DrawRectangle(Pens.Silver, targetRect);
        }

        protected override Control CreateControl(Point location, Control parentControl)
        {
            // The editor's height and text insets come from the grid's RowHeight and RowPadding,
            // so any other parent is rejected.
            if (!(parentControl is Grid grid))
                throw new ArgumentException("Invalid parent control for cell element", nameof(parentControl));

            var result = new AutoTextBox
            {
                Text = Text,
                BorderStyle = BorderStyle.FixedSingle,
                Width = Size.Width + 1, // +1 por si el MeasureText() nos deja por debajo
                Location = new Point(location.X - Margin.Left, location.Y - Margin.Top),
                Height = grid.RowHeight - grid.RowPadding.Vertical + 1,
                HScrollBar = false, // Desactivamos desplazamiento HZ 
                VScrollBar = false, // Desactivamos desplazamiento VT,
                ExtraAscent = grid.RowPadding.Top - 1, // evitamos mostrar medio carácter de más arriba y debajo
                ExtraDescent = grid.RowPadding.Bottom - 1 
            };
            result.SetFont(parentControl.Font);
            result.Margins[2].Width = 0;
            // Leaving the box commits through the Text setter, which validates the value and may
            // roll the box back.
            result.Leave += (s, e) => Text = (s as AutoTextBox).Text;
            result.KeyDown += (s, e) =>
            {
                AutoTextBox tb = s as AutoTextBox;
                // Modifiers are masked off, so Shift+Enter or Ctrl+Escape act like the plain keys.
                // Return moves focus to the parent, which fires Leave and so commits; Escape first
                // restores the stored text, so the Leave that follows commits an unchanged value.
                switch (e.KeyData & ~Keys.Modifiers)
                {
                    case Keys.Return:
                        tb.Parent?.Focus();
                        e.Handled = true;
                        break;
                    case Keys.Escape:
                        tb.Text = Text;
                        tb.Parent?.Focus();
                        e.Handled = true;
                        break;
                }
            };
            result.SelectAll();
            // Any helper left from an earlier editor is disposed before the factory attaches a new
            // one to this box.
            this.autoCompete?.Dispose();
            this.autoCompete = complectionGetter?.Invoke(result);

            return result;
        }
    }
}
