/*
 * A text part that runs a callback when activated, in one of two styles. In link mode it reacts to
 * a single click, shows a hand cursor and is underlined while hot. Otherwise it needs a double
 * click and looks like plain text. BlockLabel gives each hot part a ZIndex of 1 when the label is
 * built.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Drawing;
using TallaRo.Studio;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        [System.Diagnostics.DebuggerDisplay("HotLabelPart: {FormattedText}")]
        private partial class HotLabelPart : TextLabelPart, IHotActionElement, IHotElement
        {
            /// <summary>
            /// Receives the part itself, the activation point, the controller and the activation
            /// method. The queue chooser uses the part's location to place its menu.
            /// </summary>
            readonly Action<IHotActionElement, Point?, IViewController, HotElementActivationMethod> command;

            public HotLabelPart(string text, LabelProperties properties, Action<IHotActionElement, Point?, IViewController, HotElementActivationMethod> command)
                : base(text, properties)
            {
                this.command = command;
            }

            /// <summary>
            /// The factory never sets LinkMode, so its hot parts stay in double-click mode unless a
            /// caller turns link mode on.
            /// </summary>
            public bool CanActivate(Point? point, HotElementActivationMethod method)
            {
                if (LinkMode)
                {
                    return method == HotElementActivationMethod.Click;
                }
                else
                {
                    return method == HotElementActivationMethod.DoubleClick;
                }
            }

            public bool LinkMode { get; set; }

            public bool IsHot { get; set; }

            public int ZIndex { get; set; }

            bool IHotElement.Visible { get; set; }

            bool IHotElement.CanHide { get; set; }

            public Cursor Cursor
            {
                get
                {
                    if (LinkMode)
                        return TallaRo.Studio.Cursors.Hand;
                    else
                        return System.Windows.Forms.Cursors.Default;
                }
            }

            /// <summary>
            /// Does not check CanActivate itself; the callback gets the method and may filter on
            /// it.
            /// </summary>
            public virtual void Activate(Point? location, IViewController controller, HotElementActivationMethod method)
            {
                command(this, location, controller, method);
            }

            public bool ContainsPoint(Point location)
            {
                return Bounds.Contains(location);
            }

            /// <summary>
            /// Left empty on purpose. Drawing happens through the ILabelPart.Paint override below,
            /// which BlockLabel calls for every part.
            /// </summary>
            void IHotElement.Paint(PaintEventArgs args)
            {
            }

            public override void Paint(Font font, PaintEventArgs args)
            {
                if (IsHot && LinkMode)
                {
                    // A temporary underlined copy of the font is made for each paint and disposed
                    // right after.
                    using (Font linkFont = new Font(font, font.Style | FontStyle.Underline))
                    {
                        base.Paint(linkFont, args);
                    }
                }
                else
                {
                    base.Paint(font, args);
                }
            }
        }
    }
}
