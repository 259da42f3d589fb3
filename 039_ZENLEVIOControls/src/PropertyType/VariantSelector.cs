/*
 * Shows a "Filter" row where the user chooses among filter variants. The options list holds the
 * current option first, followed by every element, and the "VariantList" plugin edits it.
 * GetValueAsUnwrappedData returns that same list object. SetValueFromData accepts only strings
 * that appear in options. On a real change it updates currentOption, calls the base class and
 * raises FilterVariantChanged.
 */
namespace ZENLEVIO.Controls.PropertyType
{
    using System.Collections.Generic;
    using System.Drawing;
    using Garmetra;

    public class VariantSelector : RValue
    {
        /// <summary>
        /// Static, so it is shared by all instances and holds the text set by the most recent
        /// constructor or Retranslate call.
        /// </summary>
        public static string PropertyName;

        private readonly List options;

        string currentOption;
        readonly string defaultData;
        public FilterVariantChanged FilterVariantChanged;

        public VariantSelector(PropertiesControl parentController, List<string> elements, string defaultOption, string currentOption)
            : base(parentController, "Filter", new StringType(), Garmetra.Type.WriteDataToRValue(new String(currentOption)), null)
        {
            Name = ParentController.Tr("Filter");
            PropertyName = ParentController.Tr("Filter");

            ValueHidden = false;
            Connected = false;
            ForkSelector = false;
            // The default starts as the current option and is replaced below by a non-empty
            // defaultOption.
            defaultData = currentOption;

            this.currentOption = currentOption;

            SetState(ItemState.ManualNotify, true);
            SetState(ItemState.ImportDisabled, true);
            SetState(ItemState.Hideable, false);

            TypeDef optionsType = new TypeDef("VariantList", new ListType("String"));
            options = optionsType.NewData().asList();

            // The first entry is the option current at construction time; later selections do not
            // update it.
            options.Add(new String(currentOption));

            foreach (string element in elements)
            {
                options.Add(new String(element));
            }

            if (!string.IsNullOrEmpty(defaultOption))
            {
                defaultData = defaultOption;
            }
        }

        public string SelectedVariant
        {
            get
            {
                return currentOption;
            }
        }

        protected override Font GetFontStyle(ColumnName columnName)
        {
            if (Connected && columnName == ColumnName.Value)
            {
                return ParentController.BoldFont;
            }

            return columnName == ColumnName.Name ? ParentController.BoldFont : ParentController.Font;
        }

        internal override string GetToolTip(ColumnName selectedColumn)
        {
          return ParentController.Tr("Current filter variant: ") + GetTooltipValue();
        }

        public override string Tooltip
        {
            get
            {
                return
                    ParentController.Tr(
                        "This field allows you to select other filter's variant.")
                    + "\n\n" + GetToolTip(ColumnName.Default);
            }

            // Assignments are ignored, so the tooltip is always built from the current variant.
            set
            {
            }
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
                // The editor can be opened only while the program is not active.
                return !ParentController.IsProgramActive();
            }
        }

        public override void SetValueFromData(Data data)
        {
            if (data.TypeKind == TypeKind.LIST)
            {
                // Plugin results arrive as a list, and only its first item is taken as the chosen
                // variant.
                data = data.asList()[0];
            }

            bool goodData = false;

            // Linear search by string value; a variant not in options is dropped silently.
            for (int i = 0; i < options.Count; ++i)
            {
                if (data.asString().Value == options[i].asString().Value)
                {
                    goodData = true;
                    break;
                }
            }

            if (!goodData)
            {
                return;
            }

            // Choosing the current variant again neither updates the base value nor raises the
            // event.
            if (currentOption != data.asString().Value)
            {
                currentOption = data.asString().Value;

                base.SetValueFromData(data);

                if (FilterVariantChanged != null)
                {
                    FilterVariantChanged(this, currentOption);
                }
            }
        }

        public override void SetDefaultData()
        {
            if (IsManualDefaultMode)
            {
                ParentController.RemoteSetDefaultData(this);
            }
            else
            {
                // The default goes through the same check, so a default that is not in options
                // leaves the selection unchanged.
                SetValueFromData(new String(defaultData));
            }
        }

        public override Data GetValueAsUnwrappedData()
        {
            return options;
        }

        public override void OpenPlugin(bool fastOpen)
        {
            ParentController.CreateEditPlugin(this, "VariantList", Name, fastOpen);
        }

        public override bool CopyPasteEnabled
        {
            get
            {
                return false;
            }
        }

        internal override bool IsHideable
        {
            get
            {
                return false;
            }
        }

        public override void DrawRow(Point position, Graphics context)
        {
            base.DrawRow(position, context);

            // Draws a grid line along the bottom pixel row of this row across the full line width,
            // setting it apart from the rows below.
            context.DrawLine(
                ParentController.GridColor,
                0,
                (position.Y + ParentController.Manager.LineHeight) - 1,
                ParentController.Manager.LineWidth,
                (position.Y + ParentController.Manager.LineHeight) - 1);
        }

        internal override void Retranslate()
        {
            Name = ParentController.Tr("Filter");
            PropertyName = ParentController.Tr("Filter");

            base.Retranslate();
        }
    }
}
