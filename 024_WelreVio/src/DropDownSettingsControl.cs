/*
 * Builds the settings-dialog controls that show a caption beside a chooser and report user changes
 * through ValueChanged. OptionChooser docks a label and a drop-down list; each subclass fills the
 * list in PopulateOptions and must call InitOptionsList from its own constructor. EnumChooser
 * stores enum values as the items and shows a translated name for each through the combo box
 * Format event. ThemeChooser instead lays out one toggle-style radio button per theme, and
 * LanguageChooser and PrecisionChooser fill the list with loaded languages or the integers 1 to 6.
 * In every control, LabelColumnWidth lets the caller give many rows one common label width.
 */
using TallaRo.Controls;
using ZENLEVIO.Common;
using ZENLEVIO.Common.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio
{
	/// <summary>
	/// Communication layer between settings controls and setting properties.
	/// </summary>
	internal abstract class OptionChooser : Panel, ISettingsControl
	{
		/// <summary>
		/// The caption, docked left and sized in OnTextChanged or through LabelColumnWidth.
		/// </summary>
		protected Label label;
		/// <summary>
		/// The drop-down list that holds the options; subclasses fill it and read it directly.
		/// </summary>
		protected ComboBox combobox;

		/// <summary>
		/// Fills the combo box items; it is called only through InitOptionsList.
		/// </summary>
		protected abstract void PopulateOptions();

		/// <summary>
		/// Event informing that the value has been changed.
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// The combo box is added before the label, and WinForms docks the control added last
		/// first, so the label takes the far left and the list sits right after it.
		/// </summary>
		internal OptionChooser()
		{
			label = new Label();
			label.AutoSize = false;
			label.Dock = DockStyle.Left;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			combobox = new ComboBox();
			// The width follows the screen scaling, so at a RelativeDPI of 1.5 the list is 300
			// pixels wide.
			combobox.Size = new System.Drawing.Size((int)(200 * HighDPIHelper.RelativeDPI), 10);
			// DropDownList allows only a choice from Items, so Value is always one of the
			// populated items or null.
			combobox.DropDownStyle = ComboBoxStyle.DropDownList;
			combobox.Dock = DockStyle.Left;
			combobox.Margin = new Padding(15, 0, 0, 0);
			combobox.SelectedValueChanged += Combobox_SelectedValueChanged;

			Controls.Add(combobox);
			Controls.Add(label);
		}

		/// <summary>
		/// Gets or sets the value displayed in this control.
		/// </summary>
		public virtual Object Value
		{
			// Returns the item object itself: a boxed enum value, a language object or a boxed
			// int, depending on the subclass.
			get => combobox.SelectedItem;
			set
			{
				// The item is assigned only when it differs from the current selection, so setting
				// the same value again does not raise ValueChanged.
				if (combobox.SelectedItem == null || !combobox.SelectedItem.Equals(value))
				{
					combobox.SelectedItem = value;
				}
			}
		}

		/// <summary>
		/// Getter and setter for <ref>label</ref> width.
		/// </summary>
		public int LabelColumnWidth
		{
			get => label.Width;
			// Setting Text afterwards resets this width to the measured text width, so the caller
			// should set Text first and the common column width after it.
			set => label.Width = value;
		}

		/// <summary>
		/// Updates label text and its width.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			label.Text = this.Text;
			// NoPrefix measures an ampersand as a plain character instead of a mnemonic marker,
			// and the label is sized to fit the caption exactly.
			label.Width = System.Windows.Forms.TextRenderer.MeasureText(this.Text, label.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPrefix).Width;

			base.OnTextChanged(e);
		}

		/// <summary>
		/// Must run after the subclass has everything PopulateOptions needs, which is why
		/// subclasses call it from their own constructors.
		/// </summary>
		protected void InitOptionsList()
		{
			PopulateOptions();
			// A chooser with no options is disabled, for example when no languages are loaded.
			Enabled = combobox.Items.Count > 0;
			// At a RelativeDPI of 1, a 200-pixel list gives a minimum width of 300 pixels, which
			// leaves 100 pixels for the caption.
			MinimumSize = new System.Drawing.Size(combobox.Width + 100, combobox.Height + 6);
		}

		/// <summary>
		/// Sets the tooltip <paramref name="text"/> in <paramref name="toolTip"/> for this control.
		/// </summary>
		/// <param name="toolTip"></param>
		/// <param name="text"></param>
		public void SetToolTip(ToolTip toolTip, string text)
		{
			// The tip is attached only to the combo box, not to the label.
			toolTip.SetToolTip(this.combobox, text);
		}

		/// <summary>
		/// Forwards every change of selection, including ones made through the Value setter, with
		/// this chooser as the sender.
		/// </summary>
		private void Combobox_SelectedValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null) { ValueChanged(this, EventArgs.Empty); }
		}
	}

	/// <summary>
	/// Option chooser for selecting enum type from <paramref name="acceptedEnumValues"/> with friendly names in <paramref name="enumNames"/>.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	internal abstract class EnumChooser<T> : OptionChooser where T : struct
	{
		/// <summary>
		/// Maps each offered value to its display text; it is filled once in the constructor and
		/// read by the Format handler.
		/// </summary>
		private readonly Dictionary<T, string> enumNames = new Dictionary<T, string>();
		private readonly IEnumerable<T> acceptedEnumValues;
		/// <summary>
		/// Called from the base constructor for each offered value, before any field of the
		/// subclass is initialized, so overrides should depend only on the value passed in.
		/// </summary>
		protected abstract String GetEnumFriendlyName(T value);

		/// <summary>
		/// Without an explicit list, every value declared in T is offered, in the order
		/// Enum.GetValues returns them.
		/// </summary>
		public EnumChooser() : this(Enum.GetValues(typeof(T)).OfType<T>().ToArray()) { }

		public EnumChooser(params T[] items)
		{
			// The struct constraint cannot limit T to enums, so this is checked at run time.
			if (!typeof(T).IsEnum)
				throw new ArgumentException("Cannot initialize EnumChooser with typed parameter other than enum");

			acceptedEnumValues = items;

			combobox.Format += combobox_Format;
			combobox.FormattingEnabled = true;

			foreach (T value in acceptedEnumValues)
			{
				// Passing the same value twice makes Dictionary.Add throw, so the list of values
				// must not contain duplicates.
				enumNames.Add(value, GetEnumFriendlyName(value));
			}


			InitOptionsList();
		}

		private void combobox_Format(object sender, ListControlConvertEventArgs e)
		{
			// The text shown for an item is its friendly name, while SelectedItem stays the enum
			// value.
			if (e.Value != null)
				e.Value = enumNames[(T)e.Value];
		}

		/// <summary>
		/// Add default available values from <paramref name="acceptedEnumValues"/>.
		/// </summary>
		protected override void PopulateOptions()
		{
			// Values are added in the order given, so the constructor arguments set the display
			// order.
			combobox.Items.Clear();
			foreach (T value in acceptedEnumValues)
			{
				combobox.Items.Add(value);
			}
		}
	}

	internal class IconSizeSelector : EnumChooser<FilterIconSize>
	{
		/// <summary>
		/// Only these three sizes are offered, in this order.
		/// </summary>
		public IconSizeSelector() : base(FilterIconSize.Small, FilterIconSize.Medium, FilterIconSize.Large) { }

		protected override string GetEnumFriendlyName(FilterIconSize value)
		{
			switch (value)
			{
				case FilterIconSize.Medium: return Translator.Tr("Medium");
				case FilterIconSize.Small: return Translator.Tr("Small");
				// Any value other than Medium or Small is shown as Large.
				default: return Translator.Tr("Large");
			}
		}
	}

	/// <summary>
	/// Option chooser for selecting <see cref="ColorTheme"/>.
	/// </summary>
	internal class ThemeChooser : Panel, ISettingsControl
	{
		private Label label;
		private RadioButton[] buttons;
		private ToolTip tooltip;

		public event EventHandler ValueChanged;

		/// <summary>
		/// Unlike OptionChooser, this control needs no subclass, and the System button starts
		/// checked.
		/// </summary>
		public ThemeChooser()
		{
			this.tooltip = new ToolTip();

			this.label = new Label() { Dock = DockStyle.Left, AutoSize = false, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

			// Layout is suspended while the children are created, so positioning runs once at
			// ResumeLayout.
			SuspendLayout();
			Padding = new Padding(3);

			buttons = new RadioButton[]
			{
				CreateButton(ColorTheme.Islander, Settings.Properties.Resources.theme_islander_16, "Islander"),
				CreateButton(ColorTheme.Black, Settings.Properties.Resources.theme_black_16, "Black"),
				CreateButton(ColorTheme.Silver, Settings.Properties.Resources.theme_silver_16, "Silver"),
				CreateButton(ColorTheme.Blue, Settings.Properties.Resources.theme_blue_16, "Blue"),
				CreateButton(ColorTheme.None, null, "System", true)
			};

			Controls.AddRange(buttons);
			Controls.Add(label);

			MinimumSize = new System.Drawing.Size(300, 34);
			ResumeLayout();
		}

		/// <summary>
		/// Places the buttons in a row that starts at the right edge of the label, each one centred
		/// vertically with a 4-pixel gap. If Rescale(16) returns 16, each button is 27 by 28
		/// pixels, so in a 34-pixel-high client area the top is 3 and each next button starts 31
		/// pixels further right.
		/// </summary>
		override protected void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			int left = label.Right;

			foreach (var btn in buttons)
			{
				btn.Top = (ClientSize.Height - btn.Height) / 2;
				btn.Left = left;
				left += btn.Width + 4;
			}
		}

		public int LabelColumnWidth
		{
			get => label.Width;
			set => label.Width = value;
		}

		public object Value
		{
			get
			{
				// Returns the Tag of the first checked button, which is the ColorTheme passed to
				// CreateButton.
				foreach (var button in buttons)
					if (button.Checked) return button.Tag;
				// If no button is checked, the value falls back to None, the same theme as the
				// System button.
				return ColorTheme.None;
			}
			set
			{
				// A value that is not a ColorTheme leaves the buttons unchanged.
				if (value is ColorTheme)
				{
					// in current library version value given in Tag is enough to create controlable theme property 
					foreach (var button in buttons)
						button.Checked = value.Equals(button.Tag);
				}
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			label.Text = this.Text;
			label.Width = System.Windows.Forms.TextRenderer.MeasureText(this.Text, label.Font, System.Drawing.Size.Empty, TextFormatFlags.NoPrefix).Width;

			base.OnTextChanged(e);
		}

		/// <summary>
		/// AutoCheck on buttons that share this panel keeps at most one theme checked, and the
		/// tooltip shows the theme name because the buttons carry only an icon.
		/// </summary>
		private RadioButton CreateButton(ColorTheme theme, System.Drawing.Image icon, string name, bool value = false)
		{
			var button = new RadioButton();
			button.AutoCheck = true;
			button.Tag = theme;
			button.FlatStyle = FlatStyle.Standard;
			button.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			button.BackgroundImage = icon;
			button.Appearance = Appearance.Button;
			button.Size = new System.Drawing.Size(TallaRo.Controls.HighDPIHelper.Rescale(16) + 11, TallaRo.Controls.HighDPIHelper.Rescale(16) + 12);
			button.BackgroundImageLayout = ImageLayout.Zoom;
			button.Checked = value;
			button.CheckedChanged += button_CheckedChanged;
			tooltip.SetToolTip(button, name);
			return button;
		}

		private void button_CheckedChanged(object sender, EventArgs e)
		{
			var button = sender as RadioButton;
			// Switching themes raises CheckedChanged on both the old and the new button; only the
			// newly checked one passes, so ValueChanged fires once per switch.
			if (button == null || !button.Checked) { return; }
			if (ValueChanged != null) { ValueChanged(this, EventArgs.Empty); }
		}

		public void SetToolTip(System.Windows.Forms.ToolTip toolTip, string text)
		{
			// currently this setting control has child controls (radio buttons) which have their own, local tooltips
		}
	}

	/// <summary>
	/// Option chooser for selecting <see cref="ZENLEVIO.Common.Languages.Lang"/>.
	/// </summary>
	internal partial class LanguageChooser : OptionChooser
	{
		/// <summary>
		/// The Format handler must be attached before InitOptionsList adds the items, so they are
		/// displayed by name from the start.
		/// </summary>
		public LanguageChooser() : base()
		{
			combobox.Format += combobox_Format;
			combobox.FormattingEnabled = true;

			InitOptionsList();
		}

		/// <summary>Shows a language by its name.</summary>
		private void combobox_Format(object sender, ListControlConvertEventArgs e)
		{
			// Items that are not language objects keep their default text.
			if (e.ListItem is Lang language)
				e.Value = language.LanguageName;
		}

		/// <summary>
		/// Sets comboBox by value of <paramref name="value"/>.
		/// </summary>
		public override object Value
		{
			set
			{
				// The incoming value is compared with the symbol that Translator derives from each
				// loaded language name; if none matches, the current selection stays as it is.
				if (Translator.LoadedLanguages.Any(lang => Translator.GetSymbolByName(lang.LanguageName).Equals(value)))
				{
					combobox.SelectedItem = Translator.LoadedLanguages.First(lang => (Translator.GetSymbolByName(lang.LanguageName).Equals(value)));
				}
			}
		}

		/// <summary>
		/// Adds friendly languages names to <ref>combobox</ref>.
		/// </summary>
		protected override void PopulateOptions()
		{
			// Items are added in the order of Translator.LoadedLanguages; if that is empty,
			// InitOptionsList disables the chooser.
			combobox.Items.Clear();
			foreach (var value in Translator.LoadedLanguages)
			{
				combobox.Items.Add(value);
			}
		}
	}

	internal class ProgramVisualizationModeChooser : EnumChooser<ProgramVisualizationMode>
	{
		/// <summary>
		/// Only these three modes are offered; display names come from the ToTranslatedString
		/// extension.
		/// </summary>
		public ProgramVisualizationModeChooser() : base(ProgramVisualizationMode.UpdateAfterEachFilter, ProgramVisualizationMode.UpdateOnceAnIteration, ProgramVisualizationMode.DisableVisualization) { }

		protected override string GetEnumFriendlyName(ProgramVisualizationMode value) => value.ToTranslatedString();
	}

	/// <summary>
	/// Option chooser for <see cref="UserLevel"/> parameter.
	/// </summary>
	internal class UserLevelChooser : EnumChooser<UserLevel>
	{
		/// <summary>
		/// None is not offered, even though GetEnumFriendlyName has a name for it.
		/// </summary>
		public UserLevelChooser() : base(UserLevel.Basic, UserLevel.Advanced, UserLevel.Expert) { }

		protected override string GetEnumFriendlyName(UserLevel value)
		{
			switch (value)
			{
				case UserLevel.None: return Translator.Tr("Undefined");
				case UserLevel.Basic: return Translator.Tr("Basic");
				case UserLevel.Expert: return Translator.Tr("Expert");
				// Any value other than None, Basic or Expert is shown as Advanced.
				default: return Translator.Tr("Advanced");
			}
		}
	}

	/// <summary>
	/// Without a constructor, the parameterless base constructor offers every declared
	/// QuickCommandAccess value.
	/// </summary>
	internal class QuickCommandSelector : EnumChooser<QuickCommandAccess>
	{
		protected override string GetEnumFriendlyName(QuickCommandAccess value)
		{
			switch (value)
			{
				case QuickCommandAccess.ShowAlways: return Translator.Tr("Show Always");
				case QuickCommandAccess.ShowOnHover: return Translator.Tr("Show On Hover");
				case QuickCommandAccess.ShowOnSelection: return Translator.Tr("Show On Selection");

				// Any value outside the three named cases is shown as Hide.
				default: return Translator.Tr("Hide");
			}

		}
	}

	internal class EditorViewTypeSelector : EnumChooser<EditorViewType>
	{
		public EditorViewTypeSelector() : base(EditorViewType.Full, EditorViewType.Compact, EditorViewType.Minimal) { }

		protected override string GetEnumFriendlyName(EditorViewType value)
		{
			switch (value)
			{
				case EditorViewType.Full:
					return Translator.Tr("Full");

				case EditorViewType.Compact:
					return Translator.Tr("Compact");

				case EditorViewType.Minimal:
					return Translator.Tr("Minimal");

				// PreviewedCompact has a name here but is not among the offered values.
				case EditorViewType.PreviewedCompact:
					return Translator.Tr("Compact with inputs preview");

				default:
					// Values with no case are shown by their identifier, without translation.
					return Enum.GetName(typeof(EditorViewType), value);
			}
		}
	}

	internal class ResultsContentModeSelector : EnumChooser<ResultsContentMode>
	{
		/// <summary>
		/// The implicit call to the parameterless base constructor offers every declared
		/// ResultsContentMode value.
		/// </summary>
		public ResultsContentModeSelector()
		{
		}

		protected override string GetEnumFriendlyName(ResultsContentMode value)
		{
			switch(value)
			{
				case ResultsContentMode.Selection:
					return Translator.Tr("Selection");

				case ResultsContentMode.CurrentMacrofilter:
					return Translator.Tr("Current Macrofilter");

				default:
					return Enum.GetName(typeof(ResultsContentMode), value);
			}
		}
	}

	internal class Default3DSystemSelector : EnumChooser<Default3DSystem>
	{
		/// <summary>
		/// All declared Default3DSystem values are offered; any value not named in a case is shown
		/// as Right Handed Z Up.
		/// </summary>
		protected override string GetEnumFriendlyName(Default3DSystem value)
		{
			switch (value)
			{
				case Default3DSystem.RightHandYUp: return Translator.Tr("Right Handed Y Up");
				case Default3DSystem.LeftHandZUp: return Translator.Tr("Left Handed Z Up");
				case Default3DSystem.LeftHandYUp: return Translator.Tr("Left Handed Y Up");
				default:
					return Translator.Tr("Right Handed Z Up");
			}
		}
	}

	internal class PreviewQualityLevelSelector : EnumChooser<PreviewQualityLevel>
	{
		public PreviewQualityLevelSelector() : base(PreviewQualityLevel.Fast, PreviewQualityLevel.Balanced, PreviewQualityLevel.High) { }

		protected override string GetEnumFriendlyName(PreviewQualityLevel value)
		{
			switch (value)
			{
				case PreviewQualityLevel.Balanced: return Translator.Tr("Balanced");
				case PreviewQualityLevel.High: return Translator.Tr("High Quality");
				// Any value other than Balanced or High is shown as Fast.
				default: return Translator.Tr("Fast");
			}
		}
	}

	/// <summary>
	/// Option chooser for choosing an integer value (comboBox).
	/// </summary>
	internal class PrecisionChooser : OptionChooser
	{
		public PrecisionChooser() : base()
		{
			InitOptionsList();
		}

		/// <summary>
		/// Adds available options 1 to 6.
		/// </summary>
		protected override void PopulateOptions()
		{
			combobox.Items.Clear();
			// Adds boxed ints 1 through 6, so Value returns an int and must be set with an int to
			// match.
			for (int i = 1; i < 7; i++)
			{
				combobox.Items.Add(i);
			}
		}
	}

}
