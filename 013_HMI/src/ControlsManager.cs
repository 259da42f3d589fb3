/*
 * Keeps a static registry of component types that the HMI can create and bind. The registry has
 * two parts: a built-in set that the static constructor fills once, where each type gets a toolbox
 * category and optional explicit input/output names, and a list of user types that can be cleared
 * and refilled. Name lookups search the built-in types first and then the user types.
 * AddUserControl rejects any type whose short name is already taken, so a user type cannot hide a
 * built-in one. PopulateToolbox turns both sets into toolbox items, and the input/output queries
 * answer only from the built-in descriptors.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing.Design;
using ComponentTypeDescriptor = System.ComponentModel.TypeDescriptor;
using PropertyDescriptorCollection = System.ComponentModel.PropertyDescriptorCollection;

#endregion

namespace HMI
{
	/// <summary>
	/// Provides a mechanism for registration and reflection of HMI controls.
	/// </summary>
	public static class ControlsManager
	{
		#region Types

		/// <summary>
		/// Registration data for one built-in type. A null category keeps the type out of the
		/// toolbox but still resolvable by name. Null arrays mean there are no explicit inputs or
		/// outputs, so the matching query always returns false.
		/// </summary>
		private struct ControlDescriptor
		{
			public string category;
			public string[] explicitInputs;
			public string[] explicitOutputs;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Built-in types, written only through Add. A type appears at most once because later
		/// duplicate registrations are ignored.
		/// </summary>
		private static Dictionary<Type, ControlDescriptor> registeredControlTypes;
		/// <summary>
		/// User types in insertion order. AddUserControl keeps their short names distinct from
		/// every built-in type and from each other.
		/// </summary>
		private static List<Type> userControlTypes;

		#endregion

		#region Construction

		/// <summary>
		/// The static constructor runs before any member of the class is first used, so the
		/// built-in registry is always populated before a lookup.
		/// </summary>
		static ControlsManager()
		{
			registeredControlTypes = new Dictionary<Type, ControlDescriptor>();
			userControlTypes = new List<Type>();

			Add(typeof(Controls.ImpulseButton), "Controls");
			Add(typeof(Controls.Label), "Controls");
			Add(typeof(Controls.TextBox), "Controls");
			Add(typeof(Controls.CheckBox), "Controls");
			Add(typeof(Controls.OnOffButton), "Controls");
			Add(typeof(Controls.TrackBar), "Controls");
			Add(typeof(Controls.NumericUpDown), "Controls");
			Add(typeof(Controls.Knob), "Controls");
			Add(typeof(Controls.RadioButton), "Controls");
			Add(typeof(Controls.ComboBox), "Controls");
			Add(typeof(Controls.ListView), "Controls");
			Add(typeof(Controls.DetailedListView), "Controls");
			Add(typeof(Controls.ProgramControlBox), "Controls");
			Add(typeof(Controls.ProgramControlButton), "Controls");
			Add(typeof(Controls.ToggleButton), "Controls");
			Add(typeof(Controls.EnumBox), "Controls");
			Add(typeof(Controls.ImageBox), "Controls");
			Add(typeof(Controls.GigEVisionAddressPicker), "Controls");
			Add(typeof(Controls.GenICamAddressPicker), "Controls");
			Add(typeof(Controls.RangeTrackbar), "Controls");

			// The explicit input list "Visible;Enabled" becomes the two names Visible and Enabled.
			// With a null output list, GetControlHasOutput is false for GroupBox.
			Add(typeof(System.Windows.Forms.GroupBox), "Containers", "Visible;Enabled", null);
			Add(typeof(Controls.TabControl), "Containers");
			// A null category registers TabPage so deserialization can resolve it by element name,
			// while PopulateToolbox leaves it out of the toolbox.
			Add(typeof(System.Windows.Forms.TabPage), null, "Enabled", null);
			Add(typeof(System.Windows.Forms.Panel), "Containers", "Enabled", null);
			Add(typeof(System.Windows.Forms.SplitContainer), "Containers");

			Add(typeof(Controls.MultiPanelControl), "Multiple Pages");
			Add(typeof(Controls.MultiPanelPage), null);
			Add(typeof(Controls.MultiPanelSwitchButton), "Multiple Pages");

			Add(typeof(Controls.FilePicker), "File System");
			Add(typeof(Controls.DirectoryPicker), "File System");

			Add(typeof(Controls.StateControlBox), "State Management");
			Add(typeof(Controls.StateControlButton), "State Management");
			Add(typeof(Controls.StateAutoLoader), "State Management");

			Add(typeof(Controls.AnalogIndicator), "Indicators");
			Add(typeof(Controls.AnalogIndicatorWithScales), "Indicators");
			Add(typeof(Controls.ActivityIndicator), "Indicators");
			Add(typeof(Controls.PassFailIndicator), "Indicators");
			Add(typeof(Controls.BoolIndicatorBoard), "Indicators");
			Add(typeof(Controls.ProfileBox), "Indicators");
			Add(typeof(Controls.View3DBox), "Indicators");
			Add(typeof(Controls.View2DBox), "Indicators");
			Add(typeof(Controls.View2DBox_PassFail), "Indicators");

			Add(typeof(Controls.VideoBox), "Video Box");
			Add(typeof(Controls.SelectingVideoBox), "Video Box");
			Add(typeof(Controls.ZoomingVideoBox), "Video Box");
			Add(typeof(Controls.FloatingVideoWindow), "Video Box");

			Add(typeof(Controls.KeyboardListener), "Components");
			Add(typeof(Controls.VirtualKeyboard), "Components");
			Add(typeof(Controls.ToolTip), "Components");

			Add(typeof(Controls.PasswordPanel), "Password Protection");
			Add(typeof(Controls.LogoutButton), "Password Protection");

			Add(typeof(Controls.EnabledManager), "Logic and Automation");
			Add(typeof(Controls.BoolAggregator), "Logic and Automation");
		}

		/// <summary>
		/// Rejects types that do not derive from Component. The semicolon lists are split as given,
		/// with no trimming, so "Visible; Enabled" would yield the entry " Enabled", which never
		/// matches. A second registration of the same type is silently dropped and the first
		/// descriptor is kept.
		/// </summary>
		private static void Add(Type controlType, string category, string inputs, string outputs)
		{
			if (!controlType.IsSubclassOf(typeof(System.ComponentModel.Component)))
				throw new ArgumentException("Control given for registration must inherit from System.ComponentModel.Component class");

			ControlDescriptor cd = new ControlDescriptor();
			cd.category = category;
			if (inputs != null)
				cd.explicitInputs = inputs.Split(';');
			if (outputs != null)
				cd.explicitOutputs = outputs.Split(';');

			// Add if hasn't been added previously.
			if (!registeredControlTypes.ContainsKey(controlType))
				registeredControlTypes.Add(controlType, cd);
		}

		private static void Add(Type controlType, string category)
		{
			Add(controlType, category, null, null);
		}

		/// <summary>
		/// Scans the built-in keys and then the user list, returning the first type that satisfies
		/// the predicate, or null if none does.
		/// </summary>
		private static Type tryGetControl(Predicate<Type> p)
		{
			foreach (Type t in registeredControlTypes.Keys)
			{
				if (p(t))
					return t;
			}

			return userControlTypes.Find(p);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the control's type from its name.
		/// </summary>
		public static Type GetControl(string name)
		{
			// Matching uses Type.Name, which is case-sensitive and excludes the namespace, so
			// "Label" finds Controls.Label whatever namespace it sits in.
			Type t = tryGetControl(delegate(Type t2) { return t2.Name == name; });
			if (t == null)
				throw new InvalidOperationException(string.Format("Specified control type \"{0}\" is not registered.", name));

			return t;
		}

		/// <summary>
		/// Gets an enumeration of all registered controls.
		/// </summary>
		public static IEnumerable<Type> GetControls()
		{
			// This is a lazy iterator over the live collections, so adding or clearing user types
			// while a caller is still enumerating makes the enumeration throw.
			foreach (Type t in registeredControlTypes.Keys)
				yield return t;

			foreach (Type t in userControlTypes)
				yield return t;
		}

		private static ToolboxItem CreateToolboxItem(Type controlType)
		{
			// If the type carries HMISingletonComponentAttribute, the toolbox gets a
			// SingletonToolboxItem. Dragging that item out creates at most one instance of the
			// type per designer container.
			if (ComponentTypeDescriptor.GetAttributes(controlType)[typeof(HMISingletonComponentAttribute)] != null)
				return new SingletonToolboxItem(controlType);
			else
				return new ToolboxItem(controlType);
		}

		/// <summary>
		/// Populates the specified <see cref="IToolboxService"/> with HMI controls' toolbox items.
		/// </summary>
		/// <param name="toolbox"><see cref="IToolboxService"/> object to populate. Must not be <b>null</b>.</param>
		public static void PopulateToolbox(IToolboxService toolbox)
		{
			// Built-in types with a null category, such as TabPage and MultiPanelPage, are
			// skipped.
			foreach (KeyValuePair<Type, ControlDescriptor> kvp in registeredControlTypes)
			{
				if (kvp.Value.category != null)
					toolbox.AddToolboxItem(CreateToolboxItem(kvp.Key), kvp.Value.category);
			}

			foreach (Type t in userControlTypes)
			{
				// A user type with no HMIToolboxAttribute is added uncategorised. An attribute
				// with IsVisible false hides the type. A null or empty CategoryName also places
				// the type uncategorised.
				HMIToolboxAttribute attrib = ComponentTypeDescriptor.GetAttributes(t)[typeof(HMIToolboxAttribute)] as HMIToolboxAttribute;
				if (attrib == null)
				{
					toolbox.AddToolboxItem(CreateToolboxItem(t));
					continue;
				}
				if (attrib.IsVisible)
				{
					string cat = attrib.CategoryName;
					if (String.IsNullOrEmpty(cat))
						toolbox.AddToolboxItem(CreateToolboxItem(t));
					else
						toolbox.AddToolboxItem(CreateToolboxItem(t), cat);
				}
			}
		}

		/// <summary>
		/// Gets whether there is a possibility to set value to property <i>inputName</i> using HMI bindings for specified component type.
		/// </summary>
		/// <param name="controlType">Control's type to be checked.</param>
		/// <param name="inputName">Input's name or control's property in context of HMI bindings.</param>
		public static bool GetControlHasInput(Type controlType, string inputName)
		{
			ControlDescriptor cd;

			// Only built-in registrations are consulted, so every user type returns false. Names
			// are compared ordinally and case-sensitively.
			if (registeredControlTypes.TryGetValue(controlType, out cd) && cd.explicitInputs != null)
			{
				foreach (string input in cd.explicitInputs)
				{
					if (input == inputName)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets whether there is a possibility to read property <i>outputName</i> using HMI bindings for specified component type.
		/// </summary>
		/// <param name="controlType">Control's type to be checked.</param>
		/// <param name="outputName">Output's name or control's property in context of HMI bindings.</param>
		public static bool GetControlHasOutput(Type controlType, string outputName)
		{
			ControlDescriptor cd;

			if (registeredControlTypes.TryGetValue(controlType, out cd) && cd.explicitOutputs != null)
			{
				foreach (string output in cd.explicitOutputs)
				{
					if (output == outputName)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Only the user list is cleared. Built-in registrations stay for the life of the process.
		/// </summary>
		internal static void ResetUserControls()
		{
			userControlTypes.Clear();
		}

		/// <summary>
		/// Returns true if the type is newly added or was already in the user list. Returns false,
		/// without adding, when a different type with the same short name is already registered in
		/// either part. Throws for types that do not derive from Component.
		/// </summary>
		internal static bool AddUserControl(Type controlType)
		{
			if (!controlType.IsSubclassOf(typeof(System.ComponentModel.Component)))
				throw new ArgumentException("Component given for registration must inherit from System.ComponentModel.Component class");

			// Add if hasn't been added previously and doesn't exist in hmi.dll
			if (userControlTypes.Contains(controlType))
				return true;
			// The lookup includes other user types, so two user assemblies that each define a
			// "Gauge" type cannot both register it; the later one is refused.
			if (tryGetControl(type => type.Name == controlType.Name) != null)
				return false;

			userControlTypes.Add(controlType);
			return true;
		}

		#endregion
	}
}
