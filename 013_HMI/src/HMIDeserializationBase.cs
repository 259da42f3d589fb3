/*
 * Rebuilds a tree of HMI components from XML in two passes over the same nodes. PreloadControls
 * creates each named component through the abstract CreateComponent and stores it in components,
 * descending into nested child controls. InternalDeserializeControls then sets properties,
 * attaches each control to its parent and reads bindings, which subclasses receive through the
 * abstract Add*Binding methods. Because every named component exists before any property is set,
 * association properties and Provider attributes can refer to components declared later in the
 * XML. Most failures are logged through HMILogger and the item is skipped, and
 * ResumeControlsLayout must be called after loading to undo the layout suspensions made on the
 * way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Xml;

using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;
using HMI.Controls;
using System.Drawing;

namespace HMI
{
	/// <summary>
	/// Base class for deserializers of the HMI designer. This class provides the abstact methods used by common
	/// deserialization algorithm based on XML serialization format.
	/// </summary>
	public abstract class HMIDeserializationBase
	{
		/// <summary>
		/// Only types in this list may appear in a list item's type attribute. Items are matched by
		/// Type.FullName, and an unknown name throws, which ends that property's deserialization.
		/// </summary>
		protected static Type[] ListTypesWhitelist = new Type[]
		{
			typeof(string),
			typeof(bool),
			typeof(byte),typeof(short),typeof(ushort),typeof(int),typeof(uint),typeof(long),typeof(ulong),
			typeof(DateTime),
			typeof(Decimal),typeof(float),typeof(double),
			typeof(Point),typeof(PointF),typeof(Size),typeof(SizeF),typeof(Color),
			typeof(Image),
			typeof(BoolIndicatorBoard.ValueState),

			typeof(DetailedListViewColumn),

			typeof(ProfileBox.ProfileBoxLimit),
		};

		/// <summary>
		/// Maps component names to the components created in the first pass. PreloadControls
		/// rejects duplicate names, so each name is unique. Association, provider and second-pass
		/// lookups all read from this map.
		/// </summary>
		protected readonly Dictionary<string, IComponent> components = new Dictionary<string, IComponent>();

		protected abstract void AddComponentInputBinding(IComponent component, string propertyName, IComponent provider, string macroName, int variantIndex, string variable);

		protected abstract void AddComponentOutputBinding(
			IComponent component, string propertyName, IComponent provider, string variable);

		protected abstract void AddComponentEventBinding(IComponent component, string eventName, string handlerName);

		/// <summary>
		/// Called with a null name for unnamed non-control components, which are not stored in
		/// components.
		/// </summary>
		protected abstract Component CreateComponent(Type controlType, string name);

		protected abstract void LoadComponentDesignerAttributes(IComponent component, XmlNode node);

		/// <summary>
		/// Gets property name after resolving its old name aliases.
		/// </summary>
		protected static string GetUpdatedPropertyName(IComponent component, string oldPropertyName)
		{
			// Only the exact ImageBox type is remapped, not subclasses. For example, the binding
			// property "ClickedPoint" on an ImageBox becomes "LeftClick", and any other name
			// passes through unchanged.
			if (component.GetType() == typeof(ImageBox) && oldPropertyName == "ClickedPoint")
				return "LeftClick";
			return oldPropertyName;
		}

		/// <summary>
		/// Fills the property's existing value in place and never assigns a new one, so a null
		/// current value means nothing is read. List items are appended to whatever the list
		/// already holds.
		/// </summary>
		private void deserializeContentProperty(PropertyDescriptor property, object parentObj, XmlElement propertyNode)
		{
			// Get current value.
			object obj = property.GetValue(parentObj);
			if (obj == null)
				return;

			if (typeof(System.Collections.IList).IsAssignableFrom(property.PropertyType))
			{
				IList list = obj as IList;
				if (list == null)
					return;

				// List items must sit under a ListContent child element. If it is missing, the
				// list is left as it was.
				XmlElement listNode = propertyNode["ListContent"];
				if (listNode == null)
					return;

				foreach (XmlNode itemNode in listNode.ChildNodes)
				{
					if (itemNode.NodeType == XmlNodeType.Element && itemNode.Name == "Item")
					{
						XmlAttribute typeAttrib = itemNode.Attributes["type"];
						// An item with no type attribute is added only when its text is exactly
						// "null" after trimming. Any other untyped item is ignored.
						if (typeAttrib == null || typeAttrib.Value.Trim() == String.Empty)
						{
							if (itemNode.InnerText.Trim() == "null")
								list.Add(null);
						}
						else
						{
							string typeFullName = typeAttrib.Value.Trim();

							Type itemType = Array.Find(
								ListTypesWhitelist, delegate(Type t) { return t.FullName == typeFullName; });

							if (itemType == null)
								throw new ApplicationException("Invalid list element type.");

							TypeConverter converter = TypeDescriptor.GetConverter(itemType);

							// The converter must work in both directions with strings. Parsing
							// uses the invariant culture, so values such as "1.5" do not depend on
							// the machine's locale.
							if (converter != null && converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
							{
								try
								{
									object v = converter.ConvertFromInvariantString(itemNode.InnerText);
									list.Add(v);
								}
								catch (Exception exc)
								{
									throw new ApplicationException("Parse error in list element deserialization. " + exc.Message, exc);
								}
							}
							else if (itemType.IsClass)
							{
								ConstructorInfo ci = itemType.GetConstructor(Type.EmptyTypes);
								if (ci != null)
								{
									object o = ci.Invoke(null);
									this.deserializeObject(o, itemNode);
									list.Add(o);
								}
							}
						}
					}
				}
			}
			else
			{
				// A non-list content value, such as a nested settings object, gets its properties
				// from this node's own children.
				deserializeObject(obj, propertyNode);
			}

		}

		/// <summary>
		/// The referenced component must pass the name rules, already exist in components, and be
		/// assignable to the property type. Any of these failures throws, and DeserializeProperty
		/// catches and logs the exception.
		/// </summary>
		private void deserializeAssociationProperty(PropertyDescriptor property, object parentObj, XmlElement propertyNode)
		{
			// Read component name.
			XmlElement compNode = propertyNode["AssociatedComponent"];
			if (compNode == null)
				return;

			string compName = compNode.InnerText.Trim();

			if (!IsValidComponentName(compName))
				throw new ApplicationException("Invalid name of associated component.");

			IComponent comp;
			if (!this.components.TryGetValue(compName, out comp))
				throw new InvalidOperationException(string.Format("Unable to find associated component \"{0}\".", compName));

			if (!property.PropertyType.IsAssignableFrom(comp.GetType()))
				throw new InvalidOperationException(string.Format("Associated component \"{0}\" is not compatible.", compName));

			// Set the property value.
			property.SetValue(parentObj, comp);
		}

		/// <summary>
		/// Deserializes a property described by <see cref="PropertyDescriptor"/> object.
		/// </summary>
		public void DeserializeProperty(PropertyDescriptor property, object obj, System.Xml.XmlElement propertyNode)
		{
			// A null node returns before the argument checks, so a missing property element is not
			// an error.
			if (propertyNode == null)
				return;

			if (property == null)
				throw new ArgumentNullException("property");

			if (obj == null)
				throw new ArgumentNullException("obj");

			try
			{
				// Properties with Hidden visibility fall through both branches and are ignored.
				if (property.SerializationVisibility == DesignerSerializationVisibility.Content)
				{
					deserializeContentProperty(property, obj, propertyNode);
				}
				else if (property.SerializationVisibility == DesignerSerializationVisibility.Visible)
				{
					// The association path applies only to writable reference-type properties that
					// carry the association attribute. All other visible properties go to
					// SerializationCommon.
					if (!property.IsReadOnly && (property.PropertyType.IsClass || property.PropertyType.IsInterface))
					{
						if (property.Attributes[typeof(HMIComponentAssociationPropertyAttribute)] != null)
						{
							deserializeAssociationProperty(property, obj, propertyNode);
							return;
						}
					}

					SerializationCommon.DeserializeProperty(property, obj, propertyNode);
				}
			}
			catch (Exception exc)
			{
				// Errors are logged and not rethrown, so one bad property does not stop the
				// remaining properties of the same object.
				HMILogger.FormatError("Error while deserializing property \"{0}\" of HMI component \"{1}\". {2}", property.Name, GetComponentDisplayName(obj), exc.Message);
			}
		}

		/// <summary>
		/// Depending on the 'Provider' attribute gets the control component that implements <b>IExtenderProvider</b> interface.
		/// </summary>
		/// <param name="node">XML node representing a binding to be processed.</param>
		/// <returns>If 'Provider' attribute is not present, this method will return <b>null</b>.</returns>
		protected IComponent ReadProviderAttribute(XmlNode node)
		{
			// Returns null when no provider is named. Throws when the name is unknown or the named
			// component does not implement IExtenderProvider.
			XmlAttribute providerAttribute = node.Attributes["Provider"];
			if (providerAttribute == null || String.IsNullOrEmpty(providerAttribute.Value))
				return null;

			IComponent c;
			if (!this.components.TryGetValue(providerAttribute.Value, out c) || !(c is IExtenderProvider))
				throw new InvalidOperationException(string.Format("Extender provider component \"{0}\" not found.", providerAttribute.Value));

			return c;
		}

		private void ReadPortBindingNode(XmlNode node, IComponent component)
		{
			// An Output binding needs Property and Variable. An Input binding also needs Macro. A
			// missing VariantIndex, or one that is not an integer, becomes 0: "2" gives 2 and "x"
			// gives 0.
			bool isOut = node.Name == "Output";

			XmlAttribute variableAttr = node.Attributes["Variable"];
			XmlAttribute macroAttr = node.Attributes["Macro"];
			XmlAttribute propertyAttr = node.Attributes["Property"];

			if (propertyAttr == null || String.IsNullOrEmpty(propertyAttr.Value) ||
				variableAttr == null || String.IsNullOrEmpty(variableAttr.Value) || (!isOut && (macroAttr == null || String.IsNullOrEmpty(macroAttr.Value))))
			{
				HMILogger.FormatWarning("HMI binding node \"{0}\" of component \"{1}\" skipped. Not all obligatory parameters present.", node.Name, GetComponentDisplayName(component));
				return;
			}

			string propertyName = GetUpdatedPropertyName(component, propertyAttr.Value);
			IComponent provider = ReadProviderAttribute(node);
			if (isOut)
			{
				AddComponentOutputBinding(component, propertyName, provider, variableAttr.Value);
			}
			else
			{
				XmlAttribute variantIndexAttr = node.Attributes["VariantIndex"];
				int variantIndex;
				if (variantIndexAttr == null || !int.TryParse(variantIndexAttr.Value, out variantIndex))
					variantIndex = 0;
				AddComponentInputBinding(component, propertyName, provider, macroAttr.Value, variantIndex, variableAttr.Value);
			}
		}

		private void ReadEventBindingNode(XmlNode node, IComponent component)
		{
			// The null-conditional access turns a missing attribute into null, which the
			// whitespace check then rejects.
			string eventName = node.Attributes["Name"]?.Value;
			string handlerName = node.Attributes["Handler"]?.Value;

			if (string.IsNullOrWhiteSpace(eventName) || string.IsNullOrWhiteSpace(handlerName))
			{
				HMILogger.FormatWarning("HMI event binding node of component \"{0}\" skipped. Not all obligatory parameters present.", GetComponentDisplayName(component));
				return;
			}

			AddComponentEventBinding(component, eventName, handlerName);
		}

		/// <summary>
		/// Sets the properties of a single object from its node. The steps run in a fixed order:
		/// BeginInit, collect child nodes, set properties in name order, EndInit, then bindings and
		/// designer attributes. Because of this order, bindings and designer attributes are applied
		/// only after initialisation has ended. If Binding or DesignerAttributes appears more than
		/// once, only the last occurrence is used.
		/// </summary>
		private void deserializeObject(object obj, XmlNode controlNode)
		{
			System.ComponentModel.ISupportInitialize supportInitialize = obj as System.ComponentModel.ISupportInitialize;
			if (supportInitialize != null)
				supportInitialize.BeginInit();

			#region Read and analyze input node.

			XmlNode bindingNode = null, designerAttributesNode = null;
			List<XmlElement> propertyNodes = new List<XmlElement>(controlNode.ChildNodes.Count);

			foreach (XmlNode node in controlNode.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					if (node.Name == "Binding")
						bindingNode = node;
					else if (node.Name == "DesignerAttributes")
						designerAttributesNode = node;
					else
						propertyNodes.Add((XmlElement)node);
				}
			}

			// First deserialize properties required to add the component to different containers.
			propertyNodes.Sort(delegate(XmlElement a, XmlElement b)
			{
				// Sorting by element name under the invariant culture makes the order of property
				// setting independent of the order in the XML. For example, Controls is handled
				// before Location.
				return String.Compare(a.Name, b.Name, StringComparison.InvariantCulture);
			});

			#endregion

			#region Deserialize properties in a loop. This will set the control properties.

			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(obj);

			foreach (XmlElement property in propertyNodes)
			{
				IComponent propertyComponent;
				try
				{
					// A bad Provider attribute skips only this property, after logging the error.
					propertyComponent = ReadProviderAttribute(property);
				}
				catch (Exception exc)
				{
					HMILogger.FormatError("Error while deserializing property \"{0}\" of HMI component \"{1}\". {2}", property.Name, GetComponentDisplayName(obj), exc.Message);
					continue;
				}
				PropertyDescriptor p = PropertyHelper.GetProperty(pdc, property.Name, propertyComponent);

				if (p == null)
				{
					// A missing TrayLocation property is skipped silently; every other unknown
					// name is logged as a warning.
					if (property.Name != "TrayLocation")
						HMILogger.FormatWarning("Property \"{0}\" does not exist in HMI component of type \"{1}\".", property.Name, obj.GetType().Name);
					continue;
				}

				if (p.Name == "Controls")
				{
					Control c = obj as Control;
					// The child collection is filled only for a Control whose Controls property is
					// not Hidden and not read-only; otherwise the node is ignored. Layout stays
					// suspended on this control until ResumeControlsLayout.
					if (c != null && p.SerializationVisibility != DesignerSerializationVisibility.Hidden && !c.Controls.IsReadOnly)
					{
						c.SuspendLayout();
						this.suspendedLayoutControls.Add(c);
						this.InternalDeserializeControls(c, property);
					}
				}
				else
				{
					DeserializeProperty(p, obj, property);
				}
			}

			if (supportInitialize != null)
				supportInitialize.EndInit();

			#endregion

			#region Read and set bindings.

			IComponent component = obj as IComponent;
			if (component != null)
			{
				if (bindingNode != null)
					try
					{
						// The try block surrounds the whole loop, so an exception in one binding
						// node drops the remaining bindings of this component.
						foreach (XmlNode node in bindingNode.ChildNodes)
						{
							if (node.NodeType == XmlNodeType.Element)
							{
								if(node.Name == "Input" || node.Name == "Output")
								{
									this.ReadPortBindingNode(node, component);
								}
								else if(node.Name == "Event")
								{
									this.ReadEventBindingNode(node, component);
								}
							}
						}

					}
					catch (Exception exc)
					{
						HMILogger.FormatError("Unable to load HMI data and events binding definition for component \"{0}\". {1}", GetComponentDisplayName(component), exc.Message);
					}

				if (designerAttributesNode != null)
				{
					try
					{
						this.LoadComponentDesignerAttributes(component, designerAttributesNode);
					}
					catch (Exception exc)
					{
						HMILogger.FormatError("Failed to load HMI designer attributes for component \"{0}\". {1}",
							GetComponentDisplayName(component), exc.Message);
					}
				}
			}

			#endregion

		}

		/// <summary>
		/// Accepts a letter or underscore first, then letters, digits or underscores. Unicode
		/// letters count as letters. For example, "_btn1" is accepted, while "1btn" and "my-btn"
		/// are rejected.
		/// </summary>
		private bool IsValidComponentName(string name)
		{
			if (String.IsNullOrEmpty(name))
				return false;

			// Non alphabetical ascii or any non alphanumeric characters are not valid
			if (!(Char.IsLetter(name, 0) || name[0] == '_'))
				return false;

			for (int i = 1; i < name.Length; ++i)
			{
				// Non alphabetical ascii or any non alphanumeric characters are not valid
				if (!(Char.IsLetterOrDigit(name, i) || name[i] == '_'))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Builds a name for log messages. It tries Control.Name, then the site name, then the
		/// type's short name.
		/// </summary>
		private string GetComponentDisplayName(object obj)
		{
			if (obj == null)
				return "<null>";

			Control c = obj as Control;
			if (c != null && !string.IsNullOrEmpty(c.Name))
				return c.Name;

			IComponent cmp = obj as IComponent;
			if (cmp != null && cmp.Site != null && !string.IsNullOrEmpty(cmp.Site.Name))
				return cmp.Site.Name;

			return obj.GetType().Name;
		}

		private string GetComponentNameFromNode(XmlNode node)
		{
			// A Name child element takes precedence over a Name attribute. Either value is
			// trimmed, and null is returned when both are absent or blank.
			XmlElement nameNode = node["Name"];
			if (nameNode != null && !String.IsNullOrWhiteSpace(nameNode.InnerText))
				return nameNode.InnerText.Trim();

			XmlAttribute nameAttribute = node.Attributes["Name"];
			if (nameAttribute != null && !String.IsNullOrWhiteSpace(nameAttribute.Value))
				return nameAttribute.Value.Trim();

			return null;
		}

		/// <summary>
		/// Deserializes from XML node the properties of a control in a loop, setting the constructor-independent values.
		/// </summary>
		protected void InternalDeserializeControls(Control parentControl, XmlNode data)
		{
			// This second pass skips a node silently when its name is invalid, when no component
			// with that name was preloaded, or when the element name differs from the component's
			// type name. It also skips a control that already has a parent, so a control is never
			// attached or filled twice.
			foreach (XmlNode nextNode in data.ChildNodes)
			{
				if (nextNode.NodeType != XmlNodeType.Element)
					continue;

				string name = this.GetComponentNameFromNode(nextNode);

				if (!IsValidComponentName(name))
					continue;

				IComponent component;
				if (!this.components.TryGetValue(name, out component))
					continue;

				try
				{
					if (component.GetType().Name != nextNode.Name)
						continue;
					Control ctrl = component as Control;
					if (ctrl != null && ctrl.Parent != null)
						continue;

					this.deserializeObject(component, nextNode);

					// Non-control components are filled but not added to any Controls collection.
					if (ctrl != null)
						parentControl.Controls.Add(ctrl);
				}
				catch (Exception exc)
				{
					HMILogger.FormatError("Error while loading HMI component \"{0}\". {1}", name, exc.Message);
				}

			}
		}

		/// <summary>
		/// Walks the XML only to create nested named components; no properties are set here. It
		/// follows the Controls element and any Content-visibility property whose value is an
		/// existing child control.
		/// </summary>
		private void PreloadControl(Control control, XmlNode controlNode)
		{
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(control);

			foreach (XmlNode child in controlNode)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;

				// Property names are matched case-sensitively, because ignoreCase is false.
				PropertyDescriptor property = pdc.Find(child.Name, false);
				if (property == null || property.SerializationVisibility == DesignerSerializationVisibility.Hidden)
					continue;

				if (property.Name == "Controls")
				{
					if (!control.Controls.IsReadOnly)
						this.PreloadControls(control, child);
				}
				else if (property.SerializationVisibility == DesignerSerializationVisibility.Content
					&& typeof(Control).IsAssignableFrom(property.PropertyType))
				{
					Control c = property.GetValue(control) as Control;
					if (c != null)
						this.PreloadControl(c, child);
				}
			}
		}

		/// <summary>
		/// Takes responsibility for creation of every control object and insertion of it to the <see cref="components"/> collection.
		/// </summary>
		protected void PreloadControls(Control parentControl, XmlNode data)
		{
			// Resolves each element name to a type through ControlsManager.GetControl, which
			// throws for unregistered names. An unnamed Control is an error. An unnamed
			// non-control component is created and fully deserialized at once, and is never stored
			// in components. A named component is validated, checked for uniqueness, created and
			// stored, and controls then have their children preloaded.
			foreach (XmlNode nextNode in data.ChildNodes)
			{
				if (nextNode.NodeType != XmlNodeType.Element)
					continue;

				try
				{
					Type controlType = ControlsManager.GetControl(nextNode.Name);
					string name = GetComponentNameFromNode(nextNode);

					if (String.IsNullOrEmpty(name))
					{
						if (typeof(Control).IsAssignableFrom(controlType))
							throw new InvalidOperationException(
								string.Format("No name defined for one of child component of control \"{0}\".", GetComponentDisplayName(parentControl)));
						else
						{
							Component c = this.CreateComponent(controlType, null);
							this.deserializeObject(c, nextNode);
							continue;
						}
					}

					if (!IsValidComponentName(name))
						throw new InvalidOperationException(string.Format("\"{0}\" is not a valid name for a control.", name));

					// On a duplicate name, the component registered first keeps the name and the
					// second node is dropped.
					if (this.components.ContainsKey(name))
						throw new InvalidOperationException(string.Format("Name \"{0}\" is used for more than one control.", name));

					Component c2 = this.CreateComponent(controlType, name);
					this.components.Add(name, c2);

					Control c3 = c2 as Control;
					if (c3 != null)
						this.PreloadControl(c3, nextNode);
				}
				catch (Exception exc)
				{
					// A failure on one node is logged, and loading continues with the next
					// sibling.
					HMILogger.LogError("Error while loading HMI control. " + exc.Message);
				}
			}
		}

		/// <summary>
		/// Deserializes multiple controls in one hierarchical <b>DataContainer</b> form.
		/// </summary>
		public virtual void DeserializeControls(Control rootControl, XmlNode data)
		{
			// Preloading must come first, so that the second pass and any association lookups find
			// every named component already created.
			this.PreloadControls(rootControl, data);
			this.InternalDeserializeControls(rootControl, data);
		}

		/// <summary>
		/// Filled in deserializeObject each time a control's children are loaded, and emptied by
		/// ResumeControlsLayout.
		/// </summary>
		private readonly List<Control> suspendedLayoutControls = new List<Control>();

		/// <summary>
		/// Resumes layout back to normal in all the controls where it was suspended.
		/// </summary>
		public void ResumeControlsLayout()
		{
			// A parent is recorded before its children, so walking the list backwards resumes
			// children before their parents. ResumeLayout(false) does not force an immediate
			// layout pass.
			for (int i = this.suspendedLayoutControls.Count - 1; i >= 0; --i)
			{
				this.suspendedLayoutControls[i].ResumeLayout(false);
			}
			this.suspendedLayoutControls.Clear();
		}
	}
}
