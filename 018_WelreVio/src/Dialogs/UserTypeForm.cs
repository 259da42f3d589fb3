using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Program;
using ZENLEVIO.Common;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio.Dialogs
{
	/// <summary>
	/// Defines a user type of a program module: a structure (one row per field: name and type
	/// name) or an enumeration (one row per item name). OK is accepted only for a type that is
	/// valid and whose name no other type uses.
	/// </summary>
	public class UserTypeForm : Form
	{
		private readonly ProgramModule module;
		private readonly ModuleUserType originalType;
		private readonly TextBox nameTextBox = new TextBox { Width = 240 };
		private readonly RadioButton structRadio = new RadioButton { AutoSize = true, Checked = true };
		private readonly RadioButton enumRadio = new RadioButton { AutoSize = true };
		private readonly DataGridView grid = new DataGridView { Width = 420, Height = 220, AllowUserToAddRows = true, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
		private readonly DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
		private readonly DataGridViewTextBoxColumn typeColumn = new DataGridViewTextBoxColumn();
		private ModuleUserType result;

		/// <summary>Edits an existing module user type.</summary>
		public UserTypeForm(ProgramModel programModel, ModuleUserType userType) : this(programModel, userType.Module, userType)
		{
		}

		/// <summary>Defines a new user type of the module.</summary>
		public UserTypeForm(ProgramModel programModel, ProgramModule programModule) : this(programModel, programModule, null)
		{
		}

		private UserTypeForm(ProgramModel programModel, ProgramModule programModule, ModuleUserType userType)
		{
			module = programModule ?? throw new ArgumentNullException(nameof(programModule));
			originalType = userType;
			Text = userType == null ? Translator.Tr("New User Type") : Translator.Tr("Edit User Type");
			StartPosition = FormStartPosition.CenterParent;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			structRadio.Text = Translator.Tr("Structure");
			enumRadio.Text = Translator.Tr("Enumeration");
			nameColumn.HeaderText = Translator.Tr("Name");
			typeColumn.HeaderText = Translator.Tr("Type");
			grid.Columns.AddRange(nameColumn, typeColumn);
			enumRadio.CheckedChanged += (s, e) => typeColumn.Visible = !enumRadio.Checked;

			if (userType != null)
				Fill(userType);

			var okButton = new Button { Text = Translator.Tr("OK"), DialogResult = DialogResult.OK };
			var cancelButton = new Button { Text = Translator.Tr("Cancel"), DialogResult = DialogResult.Cancel };
			AcceptButton = okButton;
			CancelButton = cancelButton;
			var kinds = new FlowLayoutPanel { AutoSize = true };
			kinds.Controls.AddRange(new Control[] { structRadio, enumRadio });
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			buttons.Controls.AddRange(new Control[] { cancelButton, okButton });
			var layout = new TableLayoutPanel { ColumnCount = 1, AutoSize = true, Padding = new Padding(8) };
			layout.Controls.Add(new Label { Text = Translator.Tr("Type name") + ":", AutoSize = true });
			layout.Controls.Add(nameTextBox);
			layout.Controls.Add(kinds);
			layout.Controls.Add(grid);
			layout.Controls.Add(buttons);
			Controls.Add(layout);
		}

		/// <summary>
		/// True when the confirmed type differs from the edited one (always true for a new type).
		/// </summary>
		public bool IsTypeChanged => result != null && (originalType == null || !originalType.IsSame(result));

		/// <summary>The type confirmed with OK; null before that.</summary>
		public ModuleUserType GetUserType()
		{
			return result;
		}

		/// <summary>
		/// Changing user types clears the undo history, so the user is asked first.
		/// </summary>
		public static DialogResult ShowUndoLossMessageBox()
		{
			return MessageBox.Show(Translator.Tr("Undo history will be lost"),
				Translator.Tr("Changing user types clears the undo and redo history. Do you want to continue?"),
				MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
		}

		private void Fill(ModuleUserType userType)
		{
			nameTextBox.Text = userType.Name;
			var root = userType.Type.GetRootType();
			if (userType.Kind == Garmetra.TypeKind.ENUM)
			{
				enumRadio.Checked = true;
				var enumType = root.asEnumType();
				for (int i = 0; i < enumType.ItemCount; i++)
					grid.Rows.Add(enumType.GetItemIdent(i), null);
			}
			else
			{
				var structType = root.asStructType();
				for (int i = 0; i < structType.FieldCount; i++)
					grid.Rows.Add(structType.GetFieldName(i), structType.GetFieldType(i).Name);
			}
		}

		private IEnumerable<Tuple<string, string>> Rows =>
			grid.Rows.Cast<DataGridViewRow>()
				.Where(row => !row.IsNewRow && !string.IsNullOrWhiteSpace(row.Cells[0].Value as string))
				.Select(row => Tuple.Create(((string)row.Cells[0].Value).Trim(), (row.Cells[1].Value as string)?.Trim()));

		/// <summary>
		/// Builds the type from the rows. Throws with the reason when a field type is unknown or
		/// the type is not valid.
		/// </summary>
		private ModuleUserType BuildUserType()
		{
			Garmetra.Type type;
			if (enumRadio.Checked)
			{
				var enumType = new Garmetra.EnumType();
				foreach (var row in Rows)
					enumType.AddItem(row.Item1);
				type = enumType;
			}
			else
			{
				var structType = new Garmetra.StructType();
				foreach (var row in Rows)
				{
					if (string.IsNullOrEmpty(row.Item2) || !Garmetra.Type.Env.HasType(row.Item2))
						throw new ArgumentException(Translator.Tr("Unknown type '{0}' of field '{1}'.", row.Item2, row.Item1));
					structType.AddField(row.Item1, Garmetra.Type.Env.GetType(row.Item2));
				}
				type = structType;
			}
			var userType = new ModuleUserType(nameTextBox.Text.Trim(), (Garmetra.Union)Garmetra.Type.WriteTypeToData(type), module);
			if (!userType.IsValid)
				throw new ArgumentException(userType.GetTypeInvalidReason());
			return userType;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				try
				{
					var userType = BuildUserType();
					bool renamed = originalType == null || !string.Equals(originalType.Name, userType.Name, StringComparison.OrdinalIgnoreCase);
					if (renamed && Repository.UserTypeRepository.HasUserType(userType.Name))
						throw new ArgumentException(Translator.Tr("Type '{0}' already exists.", userType.Name));
					result = userType;
				}
				catch (Exception ex)
				{
					MessageBox.Show(Translator.Tr("Invalid user type"), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}
			}
			base.OnFormClosing(e);
		}
	}
}
