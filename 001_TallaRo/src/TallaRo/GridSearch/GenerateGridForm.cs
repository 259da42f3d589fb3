/*
 * Dialog that turns one parameter type into a search grid. The user enables some of its editable
 * properties and enters candidate values, and the dialog builds one instance for every combination
 * of those values. InitControls must run first, because it fills the table and the properties list
 * that GenerateList reads. GenerateList parses each enabled row into typed values, then steps
 * through all combinations with IncreaseState like an odometer. It creates each combination N
 * times and keeps only the instances whose IsValid passes. Every edit reruns it with a cap to
 * refresh the count label, and OK runs it uncapped and stores the result for Objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TallaRo.Controls;
using TallaRo.Data;
using TallaRo.Data.Dialogs;
using WelreVio.GridSearch;
using Common;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace TallaRo.GridSearch
{
    public class GenerateGridForm : Form
    {
        /// <summary>
        /// Holds one entry for each property that passed the filters in InitControls, including
        /// properties whose row is never shown. GenerateList reads only the entries whose checkbox
        /// is ticked.
        /// </summary>
        private readonly List<PropertyEdit> properties = new List<PropertyEdit>();
        /// <summary>
        /// Filled only after OK succeeds, and each success replaces the previous contents.
        /// </summary>
        private readonly List<object> outputData = new List<object>();
        /// <summary>
        /// Monospace font for the value text boxes.
        /// </summary>
        private readonly Font font = new Font(FontFamily.GenericMonospace, DefaultFont.Size);
        private Type type;

        /// <summary>
        /// Matches unsigned integers as min-max with an optional :step, so "5-10:2" yields min 5,
        /// max 10 and step 2. Match looks for the pattern anywhere inside the token.
        /// </summary>
        private readonly Regex rangeRegex = new Regex(@"(?<min>[0-9]+)-(?<max>[0-9]+)(:(?<step>[0-9]+))?", RegexOptions.Compiled);


        /// <summary>
        /// Maps property names to display names and tooltips. GenerateList also passes it to
        /// IsPropertyValid.
        /// </summary>
        private Dictionary<string, FieldDescription> namesMap;

        private IContainer components = null;
        private Panel dataPanel;
        private Button okButton;
        private NumericUpDown numericUpDown1;
        private Label label1;
        private Button cancelButton;
        private TableLayoutPanel table;
        private Label label4;
        private Label label3;
        private Label label2;
        private Panel panel1;
        private Label label5;
        private Label label6;
        private Label numberLabel;
        private ToolTip tooltip;

        public IList<object> Objects => outputData.AsReadOnly();

        public GenerateGridForm()
        {
            this.InitializeComponent();

            Retranslate();
            // Keeps tooltips, which carry the field descriptions, on screen for 30 seconds.
            this.tooltip.AutoPopDelay = 30000;
        }

        /// <summary>
        /// Links a property to the panel holding its value editor and to the enabling checkbox.
        /// That checkbox sits in its own table cell, not inside ParameterPanel.
        /// </summary>
        private class PropertyEdit
        {
            public Panel ParameterPanel { get; set; }
            public CheckBox Checkbox { get; }
            public PropertyInfo Property { get; set; }
            /// <summary>
            /// This is the raw property name, not the namesMap display name, so error messages
            /// built from it show the raw name.
            /// </summary>
            public string Name => this.Property.Name;

            public PropertyEdit(PropertyInfo property, Panel parameterPanel, CheckBox check)
            {
                this.Property = property;
                this.ParameterPanel = parameterPanel;
                this.Checkbox = check;
            }

            /// <summary>
            /// Joins the text of every TextBox and the caption of every ticked CheckBox in the
            /// panel, each followed by a space. For example, ticking "true" and "false" gives "true
            /// false ", which GenerateList splits back into tokens.
            /// </summary>
            public string GetText()
            {
                string text = "";
                foreach (var combo in this.ParameterPanel.Controls)
                {
                    if (combo is TextBox txt)
                    {
                        text += txt.Text + " ";
                    }

                    if (combo is CheckBox chk)
                    {
                        if (chk.Checked)
                        {
                            text += chk.Text + " ";
                        }
                    }
                }

                return text;
            }
        }

        /// <summary>
        /// Pairs a property with its parsed candidate values. During permutation, currentState
        /// holds one index into Values per entry.
        /// </summary>
        private class PropertyValues
        {
            public PropertyInfo Property { get; set; }
            public List<object> Values { get; set; }

            public PropertyValues(PropertyInfo property, List<object> values)
            {
                this.Property = property;
                this.Values = values;
            }
        }

        /// <summary>
        /// Builds one editor per writable property of the type. Enum-backed and bool? properties
        /// get a row of tick boxes, and every other property gets a free-text box. Layout is
        /// suspended while rows are added and resumed once at the end.
        /// </summary>
        public void InitControls(Type type, IList<string> visibleColumns, Dictionary<string, FieldDescription> namesMap)
        {
            this.namesMap = namesMap;
            this.type = type;

            this.table.SuspendLayout();

            AssemblyName detailsAssemblyName = Assembly.GetExecutingAssembly().GetName();

            foreach (var prop in type.GetProperties())
            {
                if (!prop.CanWrite)
                {
                    continue;
                }

                // An attribute whose type name contains "Browsable" hides the property, whatever
                // the attribute's arguments are.
                if (prop.GetCustomAttributes(false).Any(c => c.GetType().Name.Contains("Browsable")))
                {
                    continue;
                }
                // When the executing assembly's build number is below 1000, CustomParameters gets
                // no editor.
                if (detailsAssemblyName.Version.Build < 1000)
                {
                    if (prop.Name == "CustomParameters")
                    {
                        continue;
                    }
                }

                var cb = new CheckBox()
                {
                    AutoSize = false,
                    Dock = DockStyle.Fill,
                    CheckAlign = ContentAlignment.MiddleCenter,
                    Padding = new Padding(0),
                    Margin = new Padding(0),

                };

                
                var la = new Label()
                {
                    Text = prop.Name,
                    AutoSize = false,
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleLeft,


                    Padding = new Padding(0),
                    Margin = new Padding(0),
                };

                // A namesMap entry replaces the label text with its display name and adds its
                // tooltip. Without an entry, the label shows the raw property name.
                if (namesMap.TryGetValue(prop.Name, out FieldDescription fieldDescription))
                {
                    this.tooltip.SetToolTip(la, fieldDescription.Tooltip);
                    la.Text = fieldDescription.Name;
                }

                var pPanel = new Panel()
                {
                    Height = HighDPIHelper.Rescale(25),
                    Dock = DockStyle.Fill,
                    Padding = new Padding(0),
                    Margin = new Padding(0),
                };

                // Ticking the enable box unlocks the editor and recounts the combinations straight
                // away.
                cb.CheckedChanged += (obj, args) =>
                {
                    pPanel.Enabled = cb.Checked;
                    this.UpdatePermutationCount();

                };


                // Properties marked IsValidEnumValue get one tick box per value of the given enum
                // type. HasEmptyValue adds an "(empty)" choice there and for bool?.
                var isValidEnum = prop.GetCustomAttributes(typeof(IsValidEnumValue), true).FirstOrDefault() as IsValidEnumValue;
                bool hasEmptyValue = prop.GetCustomAttributes(typeof(HasEmptyValue), true).FirstOrDefault() != null;

                Panel editPanel;
                if (isValidEnum != null)
                {
                    var checkboxTypePanel = new FlowLayoutPanel()
                    {
                        Dock = DockStyle.Fill,
                    };
                    pPanel.Controls.Add(checkboxTypePanel);
                    editPanel = checkboxTypePanel;

                    var strings = Enum.GetValues(isValidEnum.EnumType).OfType<object>().ToList();

                    // "(empty)" goes first, and GenerateList converts it to an empty string before
                    // parsing.
                    if (hasEmptyValue)
                        strings.Insert(0, "(empty)");

                    foreach (var s in strings)
                    {
                        var checkbox = new CheckBox()
                        {
                            Text = s.ToString(),
                            AutoSize = true,
                        };
                        checkbox.CheckedChanged += (sender, a) =>this.UpdatePermutationCount();
                        checkboxTypePanel.Controls.Add(checkbox);
                    }
                }
                else if (prop.PropertyType == typeof(bool?))
                {
                    var checkboxTypePanel = new FlowLayoutPanel()
                    {
                        Dock = DockStyle.Fill,
                    };
                    pPanel.Controls.Add(checkboxTypePanel);
                    editPanel = checkboxTypePanel;

                    var strings = new List<string>();

                    if (hasEmptyValue)
                        strings.Add("(empty)");

                    strings.Add("true");
                    strings.Add("false");

                    foreach (string s in strings)
                    {
                        var checkbox = new CheckBox()
                        {
                            Text = s.ToString(),
                            AutoSize = true,
                        };
                        checkbox.CheckedChanged += (sender, a) => this.UpdatePermutationCount();
                        checkboxTypePanel.Controls.Add(checkbox);
                    }
                }
                else
                {
                    // Any other property type gets a single text box. Its content is split and
                    // parsed in GenerateList, and each keystroke triggers a recount.
                    var textbox = new TextBox();

                    editPanel = new Panel() { Dock = DockStyle.Fill };
                    pPanel.Controls.Add(editPanel);

                    textbox.Font = this.font;
                    textbox.Width = 450;
                    textbox.TextChanged += (s,a)=>this.UpdatePermutationCount();
                    textbox.Dock = DockStyle.Fill;
                    editPanel.Controls.Add(textbox);
                }
                // The editor stays disabled until its enable box is ticked. GenerateList checks
                // the checkbox, not the panel's state.
                pPanel.Enabled = false;

                // Only properties in visibleColumns get a table row. Hidden ones are still added
                // to properties, but their checkbox is never shown, so it stays unticked and they
                // never take part in generation.
                if (visibleColumns.Contains(prop.Name))
                {
                    // RowCount is raised before the controls are added, so the new row index is
                    // RowCount - 1. The designer header occupies row 0, so the first property
                    // lands in row 1.
                    this.table.RowCount++;
                    this.table.Controls.Add(la, 0, this.table.RowCount - 1);
                    this.table.Controls.Add(cb, 1, this.table.RowCount - 1);
                    this.table.Controls.Add(pPanel, 2, this.table.RowCount - 1);
                }


                this.properties.Add(new PropertyEdit(prop, editPanel, cb));
            }
            // Adds one more row after the last property row.
            this.table.RowCount++;

            this.table.ResumeLayout();
            this.table.PerformLayout();
        }


        /// <summary>
        /// Returns false and an empty output when any value fails to parse or validate, when type
        /// is null, or when no property produced a value. When maxCount is given, generation stops
        /// soon after the cap is passed.
        /// </summary>
        private bool GenerateList(List<string> errors, int? maxCount, out List<object> output)
        { 
            var propertyValuesList = new List<PropertyValues>();
            output = new List<object>();
            errors.Clear();
            bool error = false;

            // generate all possible values when all constraints are applied
            foreach (var prop in this.properties)
            {
                if (!prop.Checkbox.Checked)
                    continue;

                var generatedData = new List<object>();
                var propertyValues = new PropertyValues(prop.Property, generatedData);

                // Semicolons and spaces both separate tokens, and empty pieces are dropped. For
                // example, "1;2  3" gives 1, 2 and 3.
                var texts = prop.GetText().Split(new[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (!texts.Any())
                {
                    errors.Add(Translator.Tr("No values specified for {0}", prop.Name));
                    error = true;
                    continue;
                }
                List<string> strings = new List<string>();

                foreach (var text in texts)
                {
                    var rangeMatch = this.rangeRegex.Match(text);
                    if (rangeMatch.Success)
                    {
                        // range detected
                        string minStr = rangeMatch.Groups["min"].Value;
                        string maxStr = rangeMatch.Groups["max"].Value;
                        string stepStr = rangeMatch.Groups["step"].Value;

                        if (!int.TryParse(minStr, out int min))
                        {
                            continue;
                        }

                        if (!int.TryParse(maxStr, out int max))
                        {
                            continue;
                        }

                        // A reversed range such as "10-5" is skipped without adding an error.
                        if (min > max)
                        {
                            continue;
                        }

                        int step = 1;
                        // A missing, zero or unparseable step falls back to 1.
                        if (int.TryParse(stepStr, out int stepParsed) && stepParsed > 0)
                        {
                            step = stepParsed;
                        }

                        // For "5-10:2" this adds 5, 7 and 9, because the next step, 11, exceeds
                        // max.
                        for (int i = min; i <= max; i += step)
                            strings.Add(i.ToString());
                    }
                    else
                    {
                        if (text == "(empty)")
                            strings.Add("");
                        else
                            strings.Add(text);
                    }
                }


                foreach (var s in strings)
                {

                    object currentValue=null;
                    try
                    {
                        // Nullable properties go through their type converter. Other types use
                        // Convert.ChangeType, which throws on text it cannot convert, and the
                        // catch below records that.
                        if (Nullable.GetUnderlyingType(prop.Property.PropertyType) is Type underlyingType)
                        {
                            var converter = TypeDescriptor.GetConverter(prop.Property.PropertyType);
                            
                            currentValue = converter.ConvertFrom(s);
                        }
                        else
                            currentValue = Convert.ChangeType(s, prop.Property.PropertyType);

                        // A value that fails IsPropertyValid is still kept, but the error flag
                        // makes the whole call return false.
                        if(!BaseParameter.IsPropertyValid(this.type, propertyValues.Property.Name, namesMap, currentValue,
                            out var messages))
                        {
                            errors.AddRange(messages);
                            error = true;
                        }
                    }
                    catch
                    {
                        errors.Add(Translator.Tr("Invalid value '{0}' for field '{1}", s, prop.Name));
                        error = true;
                        continue;
                    }

                    generatedData.Add(currentValue);
                }

                // A property whose tokens produced no strings, for example only a reversed range,
                // is dropped without an error.
                if (generatedData.Any())
                {
                    propertyValuesList.Add(propertyValues);
                }
            }

            // Each slot holds the current value index for one property, and maxValues holds its
            // value count. Every count is at least 1, because only properties with values were
            // kept.
            var currentState = new int[propertyValuesList.Count];
            var maxValues = new int[propertyValuesList.Count];
            for (int i = 0; i < propertyValuesList.Count; i++)
                maxValues[i] = propertyValuesList[i].Values.Count;


            bool exit = false;


            if (this.type == null)
            {
                errors.Add(Translator.Tr("No type specified."));
                error = true;
            }


            if(propertyValuesList.Count == 0)
            {
                errors.Add(Translator.Tr("No valid training configuration found."));
                error = true;
            }

            if (error)
            {
                return false;
            }

            // start to generate all permutations
            while (true)
            {
                // Each combination is instantiated numericUpDown1.Value times, which the designer
                // limits to between 1 and 1000, and the copies are identical.
                for (int i = 0; i < this.numericUpDown1.Value; i++)
                {
                    var obj = Activator.CreateInstance(this.type);
                    for (int j = 0; j < propertyValuesList.Count; j++)
                    {
                        propertyValuesList[j].Property.SetValue(obj, propertyValuesList[j].Values[currentState[j]]);
                    }

                    // The check runs before adding and fires only once output is larger than
                    // maxCount. With a cap of 210, the capped result holds 211 objects, enough to
                    // show that the count is over 200.
                    if (maxCount.HasValue)
                    {
                        if (output.Count > maxCount.Value)
                        {
                            return true;
                        }
                    }

                    string errMsg = "";
                    // A combination that fails IsValid is dropped and does not count toward the
                    // total.
                    if (!(obj as BaseParameter).IsValid(ref errMsg, null))
                    {
                        // invalid permutation...
                        continue;
                    }

                    output.Add(obj);
                }

                // Moves to the next combination, and ends the loop once every combination has been
                // visited.
                exit = IncreaseState(currentState, maxValues, exit);
               
                if (exit)
                    break;
            }
            return true;
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // The capped count decides the early outcomes: 0 shows a warning, and above 200 asks
            // the user to confirm.
            var count = this.GetCombinationsCount(210);


            if (count == 0)
            {
                MessageBox.Show(Translator.Tr("No valid combinations"), Translator.Tr("Provided parameter set does not lead to a valid combination."), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // if big amount of generated data warn user that he will have high amount of trained configurations
            if(count > 200)
            {
                var q = MessageBox.Show(Translator.Tr("Too many combinations"), Translator.Tr("Number of combinations exceeds 200. Do you want to continue?"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (q != DialogResult.Yes)
                    return;
            }
           

            var errors = new List<string>();
            List<object> result;

            // Runs again with no cap to produce the full list.
            if(!GenerateList(errors, null, out result))
            {
                var e1 = string.Join(Environment.NewLine, errors.Distinct());
                MessageBox.Show(Translator.Tr("Error"), e1, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }
            this.outputData.Clear();
            this.outputData.AddRange(result);

            // Setting DialogResult closes the modal dialog, and the caller can then read Objects.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Advances the index array like an odometer with index 0 as the fastest digit: it
        /// increments the first slot that has room and resets full slots to 0 on the way. With
        /// A={1,2} and B={3,4} the order is (0,0), (1,0), (0,1), (1,1), and the next call runs past
        /// the last slot and returns true.
        /// </summary>
        private static bool IncreaseState(int[] current, int[] maxValues, bool exit)
        {
            for (int i = 0; ; i++)
            {
                if (i == maxValues.Length)
                {
                    exit = true;
                    break;
                }

                if (current[i] + 1 < maxValues[i])
                {
                    current[i]++;
                    break;
                }
                else if (current[i] + 1 == maxValues[i])
                {
                    current[i] = 0;
                }
            }

            return exit;
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Replaces the designer texts with translated ones.
        /// </summary>
        private void Retranslate()
        {
            this.Text = Translator.Tr("Generate Search Grid");
            this.cancelButton.Text = Translator.Tr("Cancel");
            this.label1.Text = Translator.Tr("Repeat each combination N times")+":";
            this.okButton.Text = Translator.Tr("OK");
            this.label2.Text = Translator.Tr("Name");
            this.label3.Text = Translator.Tr("Enabled");
            this.label4.Text = Translator.Tr("Values (separated by semicolon or space) or ranges (defined by -) e.g. 1;2;3;5-10:2");

            this.label5.Text = Translator.Tr("The new grid will be created by generating all possible combinations of parameters defined below.");
            this.label6.Text = Translator.Tr("For example, defining the parameters A = {1, 2} and B = {3, 4} will create combinations R = {{A: 1, B: 3}, {A: 2, B: 3}, {A: 1, B: 4}, {A: 2, B: 4}}.");

            // At construction the properties list is still empty, so the label shows 0 until
            // InitControls and the user's edits change it.
            this.UpdatePermutationCount();
        }

        /// <summary>
        /// Any exception during generation, for example from creating or casting an instance,
        /// counts as 0. A failed generation also gives 0 because its output is empty.
        /// </summary>
        private int GetCombinationsCount(int? limit)
        {
            try
            {
                var errors = new List<string>();
                List<object> result;

                GenerateList(errors, limit, out result);

                return result.Count();
            }
            catch
            {
            }
            return 0;
        }

        /// <summary>
        /// Runs a full capped generation on every edit, and any count above 200 is shown only as
        /// "&gt; 200".
        /// </summary>
        private void UpdatePermutationCount()
        {
            var count = GetCombinationsCount(210);
            if (count > 200)
            {
                this.numberLabel.Text = Translator.Tr("Combinations count: > 200");
            }
            else
            {
                this.numberLabel.Text = Translator.Tr("Combinations count: {0}", count);

            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The table has a fixed 60-pixel middle column for the enable boxes, and
        /// the cancel button doubles as the form's CancelButton so Escape closes the dialog. The
        /// label texts set here are overwritten by Retranslate.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GenerateGridForm));
            this.dataPanel = new Panel();
            this.table = new TableLayoutPanel();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.okButton = new Button();
            this.numericUpDown1 = new NumericUpDown();
            this.label1 = new Label();
            this.cancelButton = new Button();
            this.panel1 = new Panel();
            this.label5 = new Label();
            this.label6 = new Label();
            this.numberLabel = new Label();
            this.tooltip = new ToolTip(this.components);
            this.dataPanel.SuspendLayout();
            this.table.SuspendLayout();
            ((ISupportInitialize)this.numericUpDown1).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataPanel
            // 
            this.dataPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataPanel.AutoScroll = true;
            this.dataPanel.AutoScrollMinSize = new Size(550, 25);
            this.dataPanel.BorderStyle = BorderStyle.Fixed3D;
            this.dataPanel.Controls.Add(this.table);
            this.dataPanel.Location = new Point(4, 54);
            this.dataPanel.Name = "dataPanel";
            this.dataPanel.Size = new Size(831, 301);
            this.dataPanel.TabIndex = 0;
            // 
            // table
            // 
            this.table.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.table.AutoSize = true;
            this.table.BackColor = SystemColors.Control;
            this.table.ColumnCount = 3;
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.47368F));
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.52632F));
            this.table.Controls.Add(this.label4, 2, 0);
            this.table.Controls.Add(this.label3, 1, 0);
            this.table.Controls.Add(this.label2, 0, 0);
            this.table.Location = new Point(3, 3);
            this.table.Name = "table";
            this.table.RowCount = 1;
            this.table.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.table.Size = new Size(821, 280);
            this.table.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new Point(317, 0);
            this.label4.Name = "label4";
            this.label4.Size = new Size(313, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Values (separated by ; or space or ,) e.g. 1;2;3;5-10:2";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new Point(257, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(53, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Enabled";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new Point(3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(39, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Name";
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(670, 40);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.Button1_Click);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.numericUpDown1.Location = new Point(188, 12);
            this.numericUpDown1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new Size(120, 20);
            this.numericUpDown1.TabIndex = 2;
            this.numericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(8, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(174, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Repeat each configuration N times:";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(751, 40);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.Button2_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BackColor = SystemColors.ControlDark;
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.numericUpDown1);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Location = new Point(0, 380);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(837, 73);
            this.panel1.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(6, 9);
            this.label5.Name = "label5";
            this.label5.Size = new Size(465, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "The new grid will be created by generating all possible combinations of parameters defined below.";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(6, 30);
            this.label6.Name = "label6";
            this.label6.Size = new Size(685, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "For example, defining the parameters A = {1, 2} and B = {3, 4} will create the combination R = {{A: 1, B: 3}, {A: 2, B: 3}, {A: 1, B: 4}, {A: 2, B: 4}}.";
            // 
            // numberLabel
            // 
            this.numberLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.numberLabel.AutoSize = true;
            this.numberLabel.Location = new Point(6, 361);
            this.numberLabel.Name = "numberLabel";
            this.numberLabel.Size = new Size(118, 13);
            this.numberLabel.TabIndex = 9;
            this.numberLabel.Text = "Permutations count: {0}";
            // 
            // GenerateGridForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(836, 450);
            this.Controls.Add(this.numberLabel);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dataPanel);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new Size(600, 300);
            this.Name = "GenerateGridForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Generate Search Grid";
            this.dataPanel.ResumeLayout(false);
            this.dataPanel.PerformLayout();
            this.table.ResumeLayout(false);
            this.table.PerformLayout();
            ((ISupportInitialize)this.numericUpDown1).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }


}
