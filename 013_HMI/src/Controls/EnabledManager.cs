/*
 * Extender provider that adds AutoEnabledSource and AutoEnabledNegate properties to every control.
 * For each configured control, an ItemDesc subscribes to the source's ValueChanged event and sets
 * the control's Enabled from the source's boolean value, negated when requested. An entry is
 * created on the first set and dropped once both properties return to their defaults. Disposing
 * the manager unsubscribes every entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using HMI;

namespace HMI.Controls
{
	[ProvideProperty("AutoEnabledSource", typeof(Control))]
	[ProvideProperty("AutoEnabledNegate", typeof(Control))]
	[ToolboxBitmap(typeof(Process))]
	[HMISingletonComponent]
	[HMITranslatedDescription("Allows to automatically manage controls enable state using other HMI controls as boolean value sources.")]
	internal class EnabledManager : Component, IExtenderProvider
	{
		/// <summary>
		/// Per-control settings and the subscription that keeps one control's Enabled in step with
		/// its source.
		/// </summary>
		class ItemDesc
		{
			readonly Control control;
			IBooleanSourceControl enableSource;
			bool enableNegate;
			bool isUpdating;

			public ItemDesc(Control control)
			{
				this.control = control;
			}

			public bool IsEmpty
			{
				get
				{
					// Both properties are at their defaults, so the owning manager can drop this
					// entry.
					return enableSource == null && !enableNegate;
				}
			}

			bool DesignMode
			{
				get
				{
					return control.Site != null && control.Site.DesignMode;
				}
			}

			public IBooleanSourceControl EnableSource
			{
				get
				{
					return enableSource;
				}
				set
				{
					if (enableSource != value)
					{
						// In design mode the source is only recorded, with no subscription and no
						// change to Enabled.
						if (DesignMode)
						{
							enableSource = value;
							return;
						}
						if (enableSource != null)
						{
							enableSource.ValueChanged -= EnableSource_ValueChanged;
						}
						enableSource = value;
						if (enableSource != null)
						{
							enableSource.ValueChanged += EnableSource_ValueChanged;
							// Applies the source's current value at once. Clearing the source
							// leaves Enabled as it was.
							Update();
						}
					}
				}
			}

			public bool EnableNegate
			{
				get
				{
					return enableNegate;
				}
				set
				{
					if (enableNegate != value)
					{
						enableNegate = value;
						Update();
					}
				}
			}

			public void Update()
			{
				// isUpdating stops re-entry if setting Enabled makes the source raise ValueChanged
				// again within the same call.
				if (enableSource != null && !isUpdating && !DesignMode)
				{
					isUpdating = true;
					try
					{
						bool val = enableSource.GetValue();
						if (enableNegate)
						{
							val = !val;
						}
						control.Enabled = val;
					}
					finally
					{
						isUpdating = false;
					}
				}
			}

			public void Dispose()
			{
				// Setting the source to null unsubscribes from the previous source's ValueChanged.
				EnableSource = null;
			}

			void EnableSource_ValueChanged(object sender, EventArgs e)
			{
				Update();
			}
		}

		/// <summary>
		/// Holds only controls with at least one non-default setting.
		/// </summary>
		readonly Dictionary<Control, ItemDesc> controls = new Dictionary<Control, ItemDesc>();

		public EnabledManager()
		{
		}

		public EnabledManager(IContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
			container.Add(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// x.Dispose changes only the entry itself, not the dictionary, so iterating over
				// it here is allowed before the Clear.
				foreach (ItemDesc x in controls.Values)
				{
					x.Dispose();
				}
				controls.Clear();
			}
			base.Dispose(disposing);
		}

		ItemDesc TryGetDesc(Control control)
		{
			if (!controls.TryGetValue(control, out var value))
			{
				return null;
			}
			return value;
		}

		ItemDesc GetDesc(Control control)
		{
			if (!controls.TryGetValue(control, out var value))
			{
				// The setters create an entry and remove it if it ends up empty. For example,
				// SetAutoEnabledNegate(c, false) on an unconfigured control adds an entry and then
				// removes it at once.
				controls.Add(control, value = new ItemDesc(control));
			}
			return value;
		}

		void RemoveDesc(Control control)
		{
			controls.Remove(control);
		}

		[Category("Automation")]
		[HMITranslatedDescription("Specifies a boolean data source to be used as an enable signal for this control.")]
		[Browsable(true)]
		[HMIPortProperty(HMIPortDirection.None)]
		[HMIBrowsable(true)]
		[HMIComponentAssociationProperty]
		[DefaultValue(null)]
		public IBooleanSourceControl GetAutoEnabledSource(Control control)
		{
			ItemDesc itemDesc = TryGetDesc(control);
			if (itemDesc == null)
			{
				return null;
			}
			return itemDesc.EnableSource;
		}

		public void SetAutoEnabledSource(Control control, IBooleanSourceControl value)
		{
			if (control == null)
			{
				return;
			}
			ItemDesc desc = GetDesc(control);
			desc.EnableSource = value;
			if (desc.IsEmpty)
			{
				RemoveDesc(control);
			}
		}

		[Category("Automation")]
		[HMITranslatedDescription("When set to True causes the value specified by AutoEnabledSource to be negated before use as an enable signal.")]
		[Browsable(true)]
		[HMIBrowsable(true)]
		[DefaultValue(false)]
		public bool GetAutoEnabledNegate(Control control)
		{
			ItemDesc itemDesc = TryGetDesc(control);
			if (itemDesc == null)
			{
				return false;
			}
			return itemDesc.EnableNegate;
		}

		public void SetAutoEnabledNegate(Control control, bool value)
		{
			if (control == null)
			{
				return;
			}
			ItemDesc desc = GetDesc(control);
			desc.EnableNegate = value;
			if (desc.IsEmpty)
			{
				RemoveDesc(control);
			}
		}

		public bool CanExtend(object extendee)
		{
			// Any Control gets the two properties.
			return extendee is Control;
		}
	}
}
