/*
 * Lets the user pick one string from a fixed list, edited only through the "ReadOnlyStringList"
 * plugin. The choice is kept as an index into elements. Display and data output read that index,
 * and -1 stands for no selection.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using System.Collections.Generic;
    using Garmetra;

    public class Selector : RValue
    {
        readonly List<string> elements = new List<string>();
        int index;

        public Selector(PropertiesControl controller, string name, List<string> elements, string selected)
            : base(controller, name, Garmetra.Type.Env.GetType("String"), null, null)
        {
            // Replaces the list from the field initializer; the caller's list object is kept and
            // not copied.
            this.elements = elements;
            Value = Garmetra.Type.WriteDataToRValue(new String(string.Empty));

            // A value that is not in the list throws. If the list has duplicates, the first match
            // is chosen.
            if (elements.Contains(selected))
            {
                index = elements.IndexOf(selected);
            }
            else
            {
                throw new System.Exception("Invalid selected value");
            }
        }

        /// <summary>
        /// An index outside the list throws from the list indexer before the other constructor
        /// runs.
        /// </summary>
        public Selector(PropertiesControl controller, string name, List<string> elements, int index)
            : this(controller, name, elements, elements[index])
        {
        }

        public override bool IsValueNil()
        {
            return false;
        }

        public override string GetValueAsString()
        {
            return index == -1 ? string.Empty : elements[index];
        }

        public override string GetTypeAsString()
        {
            return "ReadOnlyStringList";
        }

        public override void OpenPlugin(bool fastOpen)
        {
            ParentController.CreateEditPlugin(this, "ReadOnlyStringList", Name, fastOpen);
        }

        public override void SetValueFromData(Data data)
        {
            if (data != null)
            {
                // Plugin data is expected as a list whose first item is the selection. An unknown
                // string sets index to -1.
                String selectedValue = data.asList()[0].asString();
                index = elements.IndexOf(selectedValue.Value);
            }
            else
            {
                // Null data resets the choice to the first element.
                index = 0;
            }
        }

        public override Data GetValueAsUnwrappedData()
        {
            List list = new List("String");
            if (index == -1)
            {
                return list;
            }

            // The selected value comes first, then the whole list. Example: elements [a, b] with
            // index 1 give [b, a, b].
            list.Add(new String(elements[index]));
            foreach (var element in elements)
            {
                list.Add(new String(element));
            }

            return list;
        }

        public override bool HasEditor
        {
            get
            {
                return false;
            }
        }

        public override bool HasPlugin
        {
            get
            {
                return true;
            }
        }
    }
}
