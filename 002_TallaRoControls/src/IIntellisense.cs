/*
 * Contract for the language service behind AutoTextBox, which supplies autocomplete items, call
 * signature tips, styling and colouring, highlight colours, and hints recomputed by Update.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TallaRo.Controls
{
    public interface IIntellisense
    {
        AutoCompleteActivatorType GetAutoCompleteActivatorType(string text, int position, out int startPosition);

        // returns all items for automatic autocompletion;
        AutoCompleteItem[] GetAutoCompleteItems(string context, int length);

        IEnumerable<TextHint> Hints { get; }

        IEnumerable<CallSignature> GetSignatureTips(string context, int position);

        int GetSignatureArgumentIndexAt(string context, int position);

        int GetSignatureBegin(string context, int position);

        void Style(Control control);

        void Colorize(Control control);

        /// <summary>
        /// AutoTextBox calls this right before reading Hints, so Hints reflects the most recent
        /// Update.
        /// </summary>
        void Update(Control control);

        bool IsCallTipsActivator(char c);

        IEnumerable<Color> GetHighlightColors();
    }
}
