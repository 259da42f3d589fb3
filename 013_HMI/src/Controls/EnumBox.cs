/*
 * Drop-down list bound to an enumeration type from the Garmetra type environment. It lists the
 * type's item identifiers and keeps the selected index in a nested EnumValue. The index changes
 * either by user selection (OnSelectedIndexChanged) or by writes to EnumValue.Index
 * (NotifyValueChanged). The changingValue flag stops each path from echoing back into the other.
 * Between BeginInit and EndInit, index writes are stored unclamped and applied in EndInit.
 * ValueChanged, also reachable as SelectionChanged, announces changes. IValueSourceControl yields
 * the selected identifier.
 */
using System;
using System.ComponentModel;
using System.Drawing;

#pragma warning disable 618

namespace HMI.Controls
{
	[ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))]
	public class EnumBox : System.Windows.Forms.ComboBox, ISupportInitialize, IValueSourceControl
	{
		[TypeConverter(typeof(EnumTypeNameConverter))]
		public struct EnumTypeName
		{
			public string Name;

			public EnumTypeName(string name)
			{
				this.Name = name;
			}
		}

		/// <summary>
		/// Shared by all instances: the non-user enumeration type whose name sorts first under
		/// case-insensitive current-culture comparison. While no such type exists, the cache stays
		/// null and is searched again on each access.
		/// </summary>
		static string defaultEnumType;

		string enumTypeName;
		Garmetra.EnumType enumType;
		readonly EnumValue enumValue;
		bool changingValue;
		bool initializing;

		static string DefaultEnumType
		{
			get
			{
				if (defaultEnumType == null)
				{
					foreach (string typeName in Garmetra.Type.Env.GetTypes())
					{
						Garmetra.Type type = Garmetra.Type.Env.GetType(typeName);
						// Types whose root type is an enumeration count as well.
						if (!type.IsUserType && type.GetRootType().Kind == Garmetra.TypeKind.ENUM)
						{
							if (defaultEnumType == null || StringComparer.CurrentCultureIgnoreCase.Compare(typeName, defaultEnumType) < 0)
							{
								defaultEnumType = typeName;
							}
						}
					}
				}
				return defaultEnumType;
			}
		}

		void SetEnumType(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				throw new ArgumentException("Empty type name set in EnumBox.");
			}
			if (!Garmetra.Type.Env.HasType(typeName))
			{
				throw new ArgumentException(string.Format("Type \"{0}\" does not exist or name is not a type name.", typeName));
			}
			Garmetra.Type type = Garmetra.Type.Env.GetType(typeName);
			if (type.GetRootType().Kind != Garmetra.TypeKind.ENUM)
			{
				throw new ArgumentException(string.Format("Type \"{0}\" is not an enumeration type.", typeName));
			}
			// changingValue makes the Items.Clear and SelectedIndex writes, and the
			// NotifyValueChanged call from enumValue.Index, return early. This way ValueChanged is
			// raised exactly once, by the explicit call below.
			changingValue = true;
			BeginUpdate();
			try
			{
				enumTypeName = typeName;
				enumType = type.GetRootType().asEnumType();
				enumValue.SetType(typeName);
				Items.Clear();
				for (int i = 0; i < enumType.ItemCount; i++)
				{
					Items.Add(enumType.GetItemIdent(i));
				}
				// An enumeration with no items gets a "None" placeholder so that index 0 can still
				// be selected. GetValue still returns empty for it.
				if (Items.Count == 0)
				{
					Items.Add("None");
				}
				// During initialization the stored index is kept, so a Selection loaded in either
				// order relative to Type survives until EndInit.
				if (!initializing)
				{
					enumValue.Index = 0;
					SelectedIndex = 0;
					OnValueChanged();
				}
			}
			finally
			{
				changingValue = false;
				EndUpdate();
			}
		}

		public EnumBox()
		{
			base.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// enumValue must exist before SetEnumType, which calls enumValue.SetType.
			enumValue = new EnumValue(this);
			SetEnumType(DefaultEnumType);
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			// Reacts only to a user-driven change to a real, different index. Writing
			// enumValue.Index below calls NotifyValueChanged, which the flag turns into a no-op.
			if (!changingValue && !initializing && SelectedIndex != enumValue.Index && SelectedIndex >= 0 && SelectedIndex < Items.Count)
			{
				changingValue = true;
				try
				{
					enumValue.Index = SelectedIndex;
					OnValueChanged();
				}
				finally
				{
					changingValue = false;
				}
			}
		}

		internal void NotifyValueChanged()
		{
			if (!changingValue && !initializing)
			{
				changingValue = true;
				try
				{
					// An out-of-range index written directly to Value.Index resets to 0: Index = 7
					// with 3 items selects 0. Selection clamps instead.
					if (enumValue.Index < 0 || enumValue.Index >= Items.Count)
					{
						enumValue.Index = 0;
					}
					SelectedIndex = enumValue.Index;
					OnValueChanged();
				}
				finally
				{
					changingValue = false;
				}
			}
		}

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			if (initializing)
			{
				initializing = false;
				changingValue = true;
				try
				{
					// Clamps the index loaded during initialization: 7 with 3 items becomes 2, and
					// -1 becomes 0. No ValueChanged is raised here.
					if (enumValue.Index >= Items.Count)
					{
						enumValue.Index = Items.Count - 1;
					}
					else if (enumValue.Index < 0)
					{
						enumValue.Index = 0;
					}
					SelectedIndex = enumValue.Index;
				}
				finally
				{
					changingValue = false;
				}
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Data")]
		[DefaultValue(0)]
		[HMIStatePort()]
		public int Selection
		{
			get
			{
				return enumValue.Index;
			}
			set
			{
				if (initializing)
				{
					enumValue.Index = value;
				}
				else
				{
					// Outside initialization the value is clamped: -4 becomes 0, and 9 with 3
					// items becomes 2. A real change then goes through NotifyValueChanged, which
					// selects the item and raises ValueChanged.
					enumValue.Index = Math.Min(Items.Count - 1, Math.Max(0, value));
				}
			}
		}
		
		[Category("Property Changed")]
		[Browsable(true)]
		[HMIBrowsable(true)]
		public event EventHandler ValueChanged;

		[Category("Property Changed")]
		[Browsable(true)]
		public event EventHandler SelectionChanged
		{
			add
			{
				ValueChanged += value;
			}
			remove
			{
				ValueChanged -= value;
			}
		}

		[Browsable(true)]
		[HMIBrowsable(true)]
		[Category("Behavior")]
		[HMIPortProperty(HMIPortDirection.None)]
		public EnumTypeName Type
		{
			get
			{
				return new EnumTypeName(enumTypeName);
			}
			set
			{
				// Assigning the current type name does nothing. Any other name is validated and
				// reloads the items.
				if (value.Name != enumTypeName)
				{
					SetEnumType(value.Name);
				}
			}
		}

		[Browsable(false)]
		[HMIBrowsable(false)]
		[Category("Data")]
		[HMIPortProperty(HMIPortDirection.Get)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EnumValue Value
		{
			get
			{
				return enumValue;
			}
		}

		protected void OnValueChanged()
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}

		string IValueSourceControl.GetValue()
		{
			// Covers the "None" placeholder and a missing type: only real enumeration items yield
			// an identifier.
			if (enumType == null || enumValue.Index < 0 || enumValue.Index >= enumType.ItemCount)
			{
				return string.Empty;
			}
			return enumType.GetItemIdent(enumValue.Index);
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public System.Windows.Forms.ComboBoxStyle DropDownStyle
		{
			get
			{
				return base.DropDownStyle;
			}
			// Writes are ignored, so the style stays DropDownList as set in the constructor.
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public System.Windows.Forms.ComboBox.ObjectCollection Items
		{
			get
			{
				return base.Items;
			}
		}

		[Browsable(false)]
		[HMIBrowsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		[Browsable(false)]
		[HMIBrowsable(false)]
		new public int MaxLength
		{
			get
			{
				return base.MaxLength;
			}
			set
			{
				base.MaxLength = value;
			}
		}

		public sealed class EnumValue
		{
			readonly EnumBox parent;
			int enumIndex;
			string enumTypeName = string.Empty;

			public EnumValue(EnumBox parent)
			{
				this.parent = parent;
			}

			internal void SetType(string typeName)
			{
				enumTypeName = typeName;
			}
			
			public string EnumTypeName
			{
				get
				{
					return enumTypeName;
				}
			}

			public int Index
			{
				get
				{
					return enumIndex;
				}
				set
				{
					// Only a real change notifies the parent, and the parent ignores it while it
					// is itself changing the value.
					if (enumIndex != value)
					{
						enumIndex = value;
						parent.NotifyValueChanged();
					}
				}
			}
		}
	}
}
