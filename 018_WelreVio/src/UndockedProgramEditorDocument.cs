/*
 * Hosts an undocked program editor panel as a document that fills it, takes the panel's title and
 * keeps it updated as that title changes. It remembers the last undocked bounds so that a
 * descriptor can store them and so that they are used again when the document is undocked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using TD.SandDock;

namespace WelreVio
{
    internal class UndockedProgramEditorDocument : BasePreviewDocument
    {
        private readonly UndockedProgramEditorPanel panel;
        private Rectangle undockedBounds;

        public ProgramEditor Editor { get { return this.panel.ProgramEditorPanel; } }

        public UndockedProgramEditorDocument(UndockedProgramEditorPanel panel, Rectangle initialBounds)
        {
            this.Guid = Guid.NewGuid();
            this.CloseAction = DockControlCloseAction.Dispose;
            this.panel = panel;
            this.Text = panel.Text;
            // Keeps the document title the same as the panel title.
            panel.TextChanged += UndockedProgramEditorDocument_TextChanged;
            this.panel.Dock = DockStyle.Fill;

            this.SuspendLayout();
            this.Controls.Add(panel);
            this.ResumeLayout();

            this.undockedBounds = AdjustUndockedRect(initialBounds);
        }

        private void UndockedProgramEditorDocument_TextChanged(object sender, EventArgs e)
        {
            this.Text = panel.Text;
        }

        public override IDataPreviewDocumentDescriptor CreateDescriptor()
        {
            // Save in undocked format.
            Rectangle delta = DocumentFloatingWindow.AdjustWindowRect(Rectangle.Empty);

            // Subtracts, field by field, the adjustment that AdjustWindowRect returns for an empty
            // rectangle; with an example delta of (-4,-24,8,28), bounds (100,100,400,300) are
            // saved as (104,124,392,272).
            Rectangle rect = new Rectangle(
                this.undockedBounds.X - delta.X,
                this.undockedBounds.Y - delta.Y,
                this.undockedBounds.Width - delta.Width,
                this.undockedBounds.Height - delta.Height);

            return new UndockedProgramEditorDocumentDescriptor(this.panel.MacroVariant, this.panel.ProgramEditorPanel.Canvas.MacrofilterInstance, rect);
        }

        /// <summary>
        /// The bounds are saved whatever the value of undocked, so the last ones reported are kept.
        /// </summary>
        public override void NotifyUndockedState(Rectangle bounds, bool undocked)
        {
            // Save undocked bounds for purpose of creating descriptors in case when this document is docked
            this.undockedBounds = bounds;
        }

        public override Rectangle PrefferedUndockedRect
        {
            // Empty bounds fall back to the base class preference.
            get { return this.undockedBounds.IsEmpty ? base.PrefferedUndockedRect : this.undockedBounds; }
        }

        /// <summary>
        /// Closing this document does not count as a change to the program.
        /// </summary>
        public override bool DocumentCloseIsAProgramModification { get { return false; } }
    }
}
