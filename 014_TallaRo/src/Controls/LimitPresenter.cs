/*
 * Holds an ordered list of cell elements that make up one editable line, with helpers that create
 * text-box, combo-box and info-tip elements and wire their handlers. The minimum size lays the
 * elements side by side: widths add up and height is that of the tallest element.
 * ValueValidationArgs carries a value to Validate handlers, which report back through IsValid and
 * Message.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using ZENLEVIO.Controls;

namespace TallaRo.Controls
{
    // Artículos: https://msdn.microsoft.com/en-us/library/vstudio/ms229042.aspx
    //            https://msdn.microsoft.com/en-us/library/ms229059.aspx
    public class ValueValidationArgs<T>
    {
        public T Value { get; }
        /// <summary>
        /// Starts false, so a handler has to set it for the value to be accepted.
        /// </summary>
        public bool IsValid { get; set; }
        public string Message { get; set; }

        public ValueValidationArgs(T value)
        {
            this.Value = value;
        }
    }

    public class LimitPresenter
    {
        List<CellElement> cellElements = new List<CellElement>();

        /// <summary>
        /// For example, elements of 80×20 and 40×24 give 120×24; with no elements the result is
        /// Size.Empty.
        /// </summary>
        public Size GetMinimumSize(Graphics graphics, Font font)
        {
            var result = Size.Empty;
            foreach (var cellElement in cellElements)
            {
                var size = cellElement.GetSize(graphics, font);
                result.Width += size.Width;
                result.Height = System.Math.Max(result.Height, size.Height);
            }
            return result;
        }

        internal IEnumerable<CellElement> CellElements => cellElements;

        public void Clear() => cellElements.Clear();

        public void AddInfoTip(string tipText)
        {
            cellElements.Add(new InfoTipElement(tipText));
        }

        /// <summary>
        /// The tooltip becomes the element's Hint; null handlers are simply not attached.
        /// </summary>
        public void AddAutoTextBox(string text, System.Action<string> textChangedHandler, System.Action<ValueValidationArgs<string>> validationHandler, string tooltip, System.Func<AutoTextBox, AutoComplete> complectionGetter)
        {
            AutoEditBoxCellElement cell = new AutoEditBoxCellElement(text, complectionGetter) { Hint = tooltip };
            if (textChangedHandler != null)
                cell.TextChanged += textChangedHandler;
            if (validationHandler != null)
                cell.Validate += validationHandler;
            cellElements.Add(cell);
        }

        public void AddComboBox<T>(T selectedItem, T[] items, System.Action<T> selectedItemChangedHandler, System.Windows.Forms.ListControlConvertEventHandler formatHandler = null)
        {
            ComboBoxCellElement<T> cell = new ComboBoxCellElement<T>(items);
            // The selection is set before the handler is attached, so setting the initial value
            // raises no change callback.
            cell.SelectedItem = selectedItem;
            cell.SelectedItemChanged += selectedItemChangedHandler;
            if (formatHandler != null)
                cell.Format += formatHandler;
            cellElements.Add(cell);
        }

        public void AddComboBox<T>(T selectedItem, System.Action<T> selectedItemChangedHandler,
            System.Windows.Forms.ListControlConvertEventHandler formatHandler = null) 
            where T : struct, System.IConvertible
        {
            // The constraint also admits non-enum structs such as int, so the enum check happens
            // at run time; the list is every value returned by Enum.GetValues for the type.
            if (!typeof(T).IsEnum)
                throw new System.ArgumentException("This method overload expects an enum type");

            AddComboBox(selectedItem, System.Enum.GetValues(typeof(T)).OfType<T>().ToArray(), selectedItemChangedHandler, formatHandler);
        }
    }
}
