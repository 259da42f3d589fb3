/*
 * Writes design-time components and controls to XML. serializeObject visits each object's
 * properties in name order and sends each one to a list or nested-object writer, a
 * component-association writer, or the plain value writer. It then recurses into child controls
 * and asks the controls service for bindings and designer attributes. SerializeChildControls is
 * the entry point for a control tree. Each property becomes an element named after it, and that
 * element is attached only when something was written into it.
 */
using HMI.Design.Data;
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;


namespace HMI.Design
{
	internal class HMISerialization
	{
		/// <summary>
		/// Membership in this container decides which child controls, components and association
		/// targets are written.
		/// </summary>
		private IContainer componentsContainer;
		/// <summary>
		/// May be null, in which case no bindings or designer attributes are written.
		/// </summary>
		private HMIControlsService controlsService;

		public HMISerialization(IContainer componentsContainer, HMIControlsService controlsService)
		{
			this.componentsContainer = componentsContainer;
			this.controlsService = controlsService;
		}

		private bool hasComponent(IComponent component)
		{
			if (component == null)
				return false;
			foreach (IComponent childComponent in componentsContainer.Components)
			{
				if (childComponent == component)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns whether anything was written into propertyNode. IList values become a
		/// ListContent element of Item children; any other value is serialized as a nested object.
		/// </summary>
		private bool serializeContentProperty(PropertyDescriptor property, object parentObj, XmlNode propertyNode)
		{
			object propertyValue = property.GetValue(parentObj);
			if (propertyValue == null)
				return false;
			if (typeof(IList).IsAssignableFrom(property.PropertyType))
			{
				XmlElement listContentElement = propertyNode.OwnerDocument.CreateElement("ListContent");
				foreach (object item in (IList)propertyValue)
				{
					XmlElement itemElement = listContentElement.OwnerDocument.CreateElement("Item");
					if (item == null)
					{
						// A null item keeps its place in the list as the literal text null.
						itemElement.InnerText = "null";
						listContentElement.AppendChild(itemElement);
					}
					else
					{
						Type itemType = item.GetType();
						itemElement.SetAttribute("type", itemType.FullName);
						TypeConverter tc = TypeDescriptor.GetConverter(itemType);
						// Items whose converter goes both to and from string are written as
						// invariant-culture text. For example, the int 5 becomes Item
						// type="System.Int32" with text 5.
						if (tc != null && tc.CanConvertTo(typeof(string)) && tc.CanConvertFrom(typeof(string)))
						{
							itemElement.AppendChild(itemElement.OwnerDocument.CreateTextNode(tc.ConvertToInvariantString(item)));
							listContentElement.AppendChild(itemElement);
						}
						else if (itemType.IsClass && itemType.GetConstructor(Type.EmptyTypes) != null)
						{

							// Classes with a public parameterless constructor are written property
							// by property. Items that fit neither rule, such as a struct without a
							// string converter, are left out.
							serializeObject(item, itemElement);
							listContentElement.AppendChild(itemElement);
						}
					}
				}
				// An empty list, or one where every item was left out, adds no ListContent, so the
				// method returns false and the property is omitted.
				if (listContentElement.HasChildNodes)
					propertyNode.AppendChild(listContentElement);
			}
			else
			{
				serializeObject(propertyValue, propertyNode);
			}
			return propertyNode.HasChildNodes;
		}

		/// <summary>
		/// Writes only the site name of the referenced component. The component must be sited in
		/// this serializer's container, be found in it, and have a non-empty name; otherwise
		/// nothing is written and false is returned.
		/// </summary>
		private bool SerializeComponentAssociation(PropertyDescriptor property, object parentObj, XmlNode propertyNode)
		{
			IComponent component = property.GetValue(parentObj) as IComponent;
			if ((component == null) || (component.Site == null) || (component.Site.Container != componentsContainer) || (string.IsNullOrEmpty(component.Site.Name)) || (!hasComponent(component)))
				return false;
			XmlElement associationEl = propertyNode.OwnerDocument.CreateElement("AssociatedComponent");
			associationEl.InnerText = component.Site.Name;
			propertyNode.AppendChild(associationEl);
			return true;
		}



		//seriazuj z określoną nazwą w contenerze
		public void SavePropertyAs(string elementName, XmlElement parentElement, PropertyDescriptor property, object obj, bool force = false)
		{
			// force writes the value even when ShouldSerializeValue reports it as unchanged.
			if (force || property.ShouldSerializeValue(obj))
			{
				XmlElement propElement = parentElement.OwnerDocument.CreateElement(elementName);
				SerializationCommon.SerializeProperty(property, obj, propElement);
				parentElement.AppendChild(propElement);
			}
		}


		private void serializeObject(object obj, XmlNode objectNode)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(obj);
			// Sorting by name with the invariant comparer keeps the XML property order the same
			// from run to run, whatever order the descriptors come in.
			foreach (PropertyDescriptor property in properties.Cast<PropertyDescriptor>().OrderBy(p => p.Name, StringComparer.InvariantCulture))
			{
				// Controls is written separately below as child elements. The other named
				// properties, hidden ones, object-typed ones and those at their default value are
				// skipped.
				if ((property.Name != "Controls") &&
					(property.Name != "Binding") &&
					(property.Name != "DataBindings") &&
					(property.Name != "DesignerAttributes") &&
					(property.SerializationVisibility != DesignerSerializationVisibility.Hidden) &&
					(property.PropertyType != typeof(object)) && 
					(property.ShouldSerializeValue(obj)))
				{
					XmlElement propertyEl;
					propertyEl = objectNode.OwnerDocument.CreateElement(property.Name);
					
					IComponent provider = PropertyHelper.GetProvider(property);
					if (provider != null)
						propertyEl.SetAttribute("Provider", provider.Site.Name);
					// Order of precedence: Content-visibility properties first, then writable
					// class or interface properties marked with
					// HMIComponentAssociationPropertyAttribute, then everything else through
					// SerializationCommon.
					if (property.SerializationVisibility == DesignerSerializationVisibility.Content)
					{
						if (serializeContentProperty(property, obj, propertyEl))
							objectNode.AppendChild(propertyEl);
					}
					else if ((property.PropertyType.IsClass || property.PropertyType.IsInterface) && (!property.IsReadOnly) && (property.Attributes[typeof(HMIComponentAssociationPropertyAttribute)] != null))
					{ //komponent powiązany
						if (SerializeComponentAssociation(property, obj, propertyEl))
							objectNode.AppendChild(propertyEl);
					}
					else if (SerializationCommon.SerializeProperty(property, obj, propertyEl))
					{
						objectNode.AppendChild(propertyEl);
					}
				}
			}
			//child controls
			Control parentControl = obj as Control;
			// Children are written only for a control that has at least one child and a writable
			// Controls collection, and whose Controls property is not hidden.
			if ((parentControl != null) && (parentControl.Controls.Count > 0) && (!parentControl.Controls.IsReadOnly))
			{
				PropertyDescriptor controlsProperty = properties["Controls"];
				if (controlsProperty != null && controlsProperty.SerializationVisibility != DesignerSerializationVisibility.Hidden)
				{
					XmlElement childrenNode = objectNode.OwnerDocument.CreateElement("Controls");
					SerializeChildControls(parentControl, childrenNode);
					// If no child is sited in the container, the Controls element stays empty and
					// is not attached.
					if (childrenNode.HasChildNodes)
					{
						objectNode.AppendChild(childrenNode);
					}
				}
			}
			IComponent component = obj as IComponent;
			// Bindings and designer attributes are requested for every component, control or not.
			if (component != null && controlsService != null)
			{
				XmlElement bindingsNode = controlsService.SerializeComponentBindings(component, objectNode.OwnerDocument);
				if (bindingsNode != null)
				{
					objectNode.AppendChild(bindingsNode);
				}

				XmlElement designerAttributesNode = controlsService.SerializeComponentDesignerAttributes(component, objectNode.OwnerDocument);
				if (designerAttributesNode != null)
				{
					objectNode.AppendChild(designerAttributesNode);
				}
			}
		}


		/// <summary>
		/// A null parent writes nothing, but a missing container throws, because container
		/// membership is what selects the children.
		/// </summary>
		public void SerializeChildControls(Control parentControl, XmlElement parentNode)
		{
			if (parentControl == null)
				return;
			if (componentsContainer == null)
				throw new InvalidOperationException("Components container is required for control serialization.");
			foreach (Control childControl in parentControl.Controls)
			{
				if (childControl.Site != null && childControl.Site.Container == componentsContainer)
				{
					// Each sited child becomes an element named by its type's short name. It is
					// attached before serializeObject fills it with properties and grandchildren.
					XmlElement controlNode = parentNode.OwnerDocument.CreateElement(childControl.GetType().Name);
					parentNode.AppendChild(controlNode);
					serializeObject(childControl, controlNode);
				}
			}
			// A control that is itself an IContainer also writes its sited components, each one
			// tagged with its site name in a Name attribute.
			if (parentControl is IContainer)
			{
				foreach (IComponent component in ((IContainer)parentControl).Components)
				{
					if ((component.Site != null) && (component.Site.Container == componentsContainer))
					{
						XmlElement componentNode = parentNode.OwnerDocument.CreateElement(component.GetType().Name);
						componentNode.SetAttribute("Name", component.Site.Name);
						parentNode.AppendChild(componentNode);
						serializeObject(component, componentNode);
					}
				}
			}
		}
	}

}
