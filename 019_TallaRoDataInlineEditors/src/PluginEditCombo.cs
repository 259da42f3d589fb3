/*
 * A drop-down list editor for Bool and Enum values. SetData fills the items from a data object and
 * selects its current state. When the user commits a selection, GetData writes that choice back
 * into the same object and EditChange reports it. SetData must run before any commit, because
 * GetData writes through the stored reference. OnShow opens the list straight away.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Garmetra;

namespace TallaRo.Data.InlineEditors
{
	public class PluginEditCombo : ComboBox, IEditPlugin
	{
		static PluginEditCombo()
		{
			dataTypes = new string[] { "Bool", "Enum" };
		}

		public PluginEditCombo()
		{
			usedDataType = dataTypes[0];
			DropDownStyle = ComboBoxStyle.DropDownList;
			MaximumSize = new System.Drawing.Size(0x7FFE, 0x12);
		}

		/// <summary>
		/// Sizes the drop-down to the widest item text, plus a margin and a scrollbar when needed.
		/// </summary>
		protected override void OnDropDown(EventArgs e)
		{
			float num = 0f;
			using (System.Drawing.Graphics graphics = CreateGraphics())
			{
				foreach (string text in Items)
				{
					num = Math.Max(graphics.MeasureString(text, Font).Width, num);
				}
			}
			num += 5f;
			if (Items.Count > MaxDropDownItems)
			{
				num += SystemInformation.VerticalScrollBarWidth;
			}
			// For example, a 120-pixel-wide control whose widest item measures 200 gets 205; an
			// item measuring 400 is capped at 350.
			DropDownWidth = Math.Min(MaxDropDownListWidth, Math.Max(Width, (int)num));
			base.OnDropDown(e);
		}

		protected override void OnSelectionChangeCommitted(EventArgs e)
		{
			base.OnSelectionChangeCommitted(e);
			// SetData raises this flag while it repopulates, so setting the selection there fires
			// no EditChange.
			if (suppressChanges)
			{
				return;
			}
			GetData();
			if (EditChange != null)
			{
				EditChange(this, new EditPluginChangeEventArgs(GetData(), EditPluginChangeKind.Effective));
			}
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message m, Keys keyData)
		{
			// Ctrl+Z and Ctrl+Y are swallowed so they never reach the base handling.
			if (keyData == (Keys.Z | Keys.Control))
			{
				return true;
			}
			if (keyData == (Keys.Y | Keys.Control))
			{
				return true;
			}
			return base.ProcessCmdKey(ref m, keyData);
		}

		public event EditPluginChangeEvent EditChange;

		public void SetData(Garmetra.Data data)
		{
			this.data = data;
			usedDataType = data.TypeName;
			suppressChanges = true;
			Items.Clear();
			if (data is Garmetra.Bool)
			{
				Items.Add("True");
				Items.Add("False");
				SelectedItem = data.asBool().ToString();
			}
			else if (data.TypeKind == TypeKind.ENUM)
			{
				Garmetra.Enum @enum = data.asEnum();
				for (int i = 0; i < @enum.ItemCount; i++)
				{
					Items.Add(@enum.GetItemIdent(i));
				}
				SelectedIndex = @enum.Selected;
			}
			suppressChanges = false;
		}

		public Garmetra.Data GetData()
		{
			// Any type other than "Bool" is treated as an enum and stored by index.
			if (usedDataType == "Bool")
			{
				// The item text is "True" or "False", so bool.Parse reads it directly.
				bool value = bool.Parse(SelectedItem.ToString());
				data.asBool().Value = value;
			}
			else
			{
				data.asEnum().Selected = SelectedIndex;
			}
			return data;
		}

		public void OnShow()
		{
			DroppedDown = true;
		}

		public string[] DataTypes
		{
			get
			{
				return dataTypes;
			}
		}

		public static bool IsTypeSupported(string typeName)
		{
			return dataTypes.Contains(typeName);
		}

		private static readonly string[] dataTypes;
		private string usedDataType;
		private Garmetra.Data data;
		private bool suppressChanges;
		private const int DropDownListMargin = 5;
		private const int MaxDropDownListWidth = 350;
	}

}
