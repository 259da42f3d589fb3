/*
 * Defines the base class for preview documents that can be docked or moved into a floating window,
 * and a tree of descriptors that saves and restores the preview layout as XML. The root node holds
 * one split layout and any number of "Window" nodes for floating documents. Split nodes nest
 * further layout nodes, and "Views" nodes hold the document descriptors with their width and
 * height values. Notifications about removed variants, instances and ports pass down the tree
 * through each node's NodeItems, and ContainsPort searches the same children. The static factory
 * maps element names to node types and calls LoadFromXml on each new node, so loading recurses
 * down from the root.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using WelreVio.Program;

namespace WelreVio
{
	class BasePreviewDocumentEventArgs : EventArgs
	{
		public BasePreviewDocument Document { get; private set; }

		public BasePreviewDocumentEventArgs(BasePreviewDocument document)
		{
			Document = document;
		}
	}

	/// <summary>
	/// Tabbed document that can also live in a DocumentFloatingWindow; its docked and undocked
	/// state is read from its DockSituation and from the form that contains it.
	/// </summary>
	abstract class BasePreviewDocument : TD.SandDock.TabbedDocument
	{
		/// <summary>
		/// True only while UndockDocument is inside its Close call, so code that reacts to the
		/// close can tell an undock from a real close through IsUndocking.
		/// </summary>
		bool isUndocking;

		public abstract IDataPreviewDocumentDescriptor CreateDescriptor();

		public virtual IList<DocumentMenuItem> CreateUndockedWindowMenu()
		{
			return null;
		}

		public virtual void UpdateDocumentToolStrip(ToolStrip toolStrip)
		{
            Data.PreviewToolStripManager.HideToolStrip(toolStrip);
		}

		/// <summary>
		/// Does nothing unless the document has a parent and some dock situation. The close action
		/// is switched to HideOnly for the duration of the close, and the finally block restores
		/// both the old action and the flag even if Close throws.
		/// </summary>
		public void UndockDocument()
		{
			if (Parent != null && DockSituation != TD.SandDock.DockSituation.None)
			{
				TD.SandDock.DockControlCloseAction cAction = CloseAction;
				CloseAction = TD.SandDock.DockControlCloseAction.HideOnly;
				isUndocking = true;
				try
				{
					Close();
				}
				finally
				{
					isUndocking = false;
					CloseAction = cAction;
				}
			}
		}

        /// <summary>
        /// An empty rectangle is returned as Empty unchanged, so callers can read it as "no size
        /// known"; any other rectangle is adjusted by DocumentFloatingWindow.
        /// </summary>
        protected Rectangle AdjustUndockedRect(Rectangle rect)
        {
            if (rect.IsEmpty)
                return Rectangle.Empty;
            else
                return DocumentFloatingWindow.AdjustWindowRect(rect);
        }

		public virtual Rectangle PrefferedUndockedRect
		{
			get
			{
				// Without a handle, after disposal, or when not docked there is no on-screen area
				// to measure, so Empty is returned.
				if (!IsHandleCreated || IsDisposed || DockSituation == TD.SandDock.DockSituation.None)
					return Rectangle.Empty;
                // The current client area in screen coordinates becomes the suggested floating
                // window rectangle.
                return AdjustUndockedRect(RectangleToScreen(ClientRectangle));
			}
		}

		public virtual void NotifyUndockedState(Rectangle bounds, bool undocked)
		{
		}

		public virtual void CloseDocument()
 		{
			Close();
		}

		/// <summary>
		/// True whenever the containing form is a DocumentFloatingWindow, whatever the
		/// DockSituation.
		/// </summary>
		public bool IsUndocked
		{
			get
			{
				return ParentForm != null;
			}
		}

		public bool IsUndocking
		{
			get
			{
				return isUndocking;
			}
		}

		public bool IsDocked
		{
			get
			{
				// Needs both the Document dock situation and no floating form, so a document can
				// report neither IsDocked nor IsUndocked.
				return DockSituation == TD.SandDock.DockSituation.Document && ParentForm == null;
			}
		}

		public DocumentFloatingWindow ParentForm
		{
			get
			{
				// FindForm returns the top-level form; the cast yields null for any form that is
				// not a DocumentFloatingWindow.
				return FindForm() as DocumentFloatingWindow;
			}
		}

		public virtual bool DocumentCloseIsAProgramModification
		{
			get
			{
				return true;
			}
		}

        /// <summary>
        /// The base getter always returns false and the setter discards the value.
        /// </summary>
        public virtual bool IsHighlighted
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
	}

	/// <summary>
	/// Nodes of a tree describing positions of docked views.
	/// </summary>
	abstract class DataPreviewsNodeDescriptor : IDataPreviewDescriptor
	{
		public abstract XmlElement SaveToXml(XmlDocument parentDocument);
		public abstract void LoadFromXml(XmlNode node, ProgramModel program);
		/// <summary>
		/// Children that the removal notifications and ContainsPort visit; leaf nodes return
		/// document descriptors, inner nodes return nested nodes.
		/// </summary>
		protected abstract IEnumerable<IDataPreviewDescriptor> NodeItems { get; }

		public void MacrofilterVariantRemoved(MacrofilterVariant variant)
		{
			foreach (IDataPreviewDescriptor item in NodeItems)
				item.MacrofilterVariantRemoved(variant);
		}

		public void MacrofilterInstanceRemoved(MacrofilterInstance instance)
		{
			foreach (IDataPreviewDescriptor item in NodeItems)
				item.MacrofilterInstanceRemoved(instance);
		}

		public void PortRemoved(Port port)
		{
			foreach (IDataPreviewDescriptor item in NodeItems)
				item.PortRemoved(port);
		}

		/// <summary>
		/// Stops at the first child that reports the port.
		/// </summary>
		public bool ContainsPort(Port port)
		{
			foreach (IDataPreviewDescriptor item in NodeItems)
				if (item.ContainsPort(port))
					return true;
			return false;
		}
	}

	/// <summary>
	/// Top of the layout tree, saved as the "Documents" element.
	/// </summary>
	class DataPreviewsRootNodeDescriptor : DataPreviewsNodeDescriptor
	{
		public List<DataPreviewsNodeDescriptor> Items { get { return items; } }
		private readonly List<DataPreviewsNodeDescriptor> items = new List<DataPreviewsNodeDescriptor>();
		protected override IEnumerable<IDataPreviewDescriptor> NodeItems { get { return items; } }

		/// <summary>
		/// Appends each child's XML to an element that already exists, building the children in
		/// that element's own document.
		/// </summary>
		public void SaveToXmlElement(XmlElement element)
		{
			foreach (DataPreviewsNodeDescriptor item in items)
				element.AppendChild(item.SaveToXml(element.OwnerDocument));
		}

		public override XmlElement SaveToXml(XmlDocument parentDocument)
		{
			XmlElement element = parentDocument.CreateElement("Documents");
			SaveToXmlElement(element);
			return element;
		}

		/// <summary>
		/// Takes only the first HSplit, VSplit or Views element as the layout; later ones are
		/// logged and dropped. Other elements go to LoadExtendedNodeFromXml, which accepts only
		/// "Window", and are appended; anything else is logged. Example: children Window then Views
		/// give items [horizontal split containing the Views node, Window].
		/// </summary>
		public override void LoadFromXml(XmlNode xmlNode, ProgramModel program)
		{
			DataPreviewsNodeDescriptor viewsDescriptor = null;
			// Clearing first keeps repeated loads from piling up items.
			items.Clear();

			foreach (XmlNode node in xmlNode.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					DataPreviewsNodeDescriptor nodeDescriptor = DataPreviewsDescriptionFactory.LoadViewNodeFromXml(node, program);
					if (nodeDescriptor != null)
					{
						if (viewsDescriptor != null)
							ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Debug, "Warning: Multiple view layout elements in preview description.");
						else
						{
							// A bare Views element is wrapped in a horizontal split, so the layout
							// entry is always a split node.
							if (nodeDescriptor is DataPreviewsViewsNodeDescripotor)
                            {
                                nodeDescriptor = new DataPreviewsSplitNodeDescriptor()
                                {
                                    Orientation = Orientation.Horizontal,
                                    Items = { nodeDescriptor }
                                };
                            }
							if (nodeDescriptor is DataPreviewsSplitNodeDescriptor)
							{
								viewsDescriptor = nodeDescriptor;
								// Inserted at index 0 so the layout comes before any Window nodes
								// already added.
								items.Insert(0, viewsDescriptor);
							}
						}
					}
					else
					{
						nodeDescriptor = DataPreviewsDescriptionFactory.LoadExtendedNodeFromXml(node, program);
						if (nodeDescriptor != null)
							items.Add(nodeDescriptor);
						else
							ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Debug, string.Format("Warning: Unknown node element in view descriptrion: \"{0}\".", node.Name));
					}
				}
			}
		}
	}

	class DataPreviewsSplitNodeDescriptor : DataPreviewsNodeDescriptor
	{
		public Orientation Orientation;

		private readonly List<DataPreviewsNodeDescriptor> items = new List<DataPreviewsNodeDescriptor>();
		public List<DataPreviewsNodeDescriptor> Items { get { return items; } }
		protected override IEnumerable<IDataPreviewDescriptor> NodeItems { get { return items; } }

		public override XmlElement SaveToXml(XmlDocument parentDocument)
		{
			// Horizontal is written as "HSplit", any other orientation as "VSplit".
			XmlElement element = parentDocument.CreateElement(Orientation == Orientation.Horizontal ? "HSplit" : "VSplit");
			foreach (DataPreviewsNodeDescriptor item in items)
				element.AppendChild(item.SaveToXml(parentDocument));
			return element;
		}

		public override void LoadFromXml(XmlNode node, ProgramModel program)
		{
			// The name is compared case-insensitively; any name other than VSplit gives
			// Horizontal, matching the two names the factory accepts.
			Orientation = string.Compare(node.Name, "VSplit", StringComparison.InvariantCultureIgnoreCase) == 0 ? Orientation.Vertical : Orientation.Horizontal;
			items.Clear();
			foreach (XmlNode childNode in node.ChildNodes)
				if (childNode.NodeType == XmlNodeType.Element)
				{
					// Only layout elements may nest in a split; Window or view elements at this
					// level are logged and dropped, and non-element nodes such as whitespace are
					// skipped.
					DataPreviewsNodeDescriptor item = DataPreviewsDescriptionFactory.LoadViewNodeFromXml(childNode, program);
					if (item != null)
						items.Add(item);
					else
						ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Debug, string.Format("Warning: Unknown node element in view descriptrion: \"{0}\".", childNode.Name));
				}
		}
	}

	/// <summary>
	/// Leaf of the layout holding document descriptors. Width and Height default to 1.0, and
	/// ActiveTab is neither saved nor loaded but reset to 0 on load.
	/// </summary>
	class DataPreviewsViewsNodeDescripotor : DataPreviewsNodeDescriptor
	{
		private const float DefaultDim = 1.0f;

		public float Width = 1.0f;
		public float Height = 1.0f;
		public int ActiveTab;

		private readonly List<IDataPreviewDocumentDescriptor> items = new List<IDataPreviewDocumentDescriptor>();
		public List<IDataPreviewDocumentDescriptor> Items { get { return items; } }
		protected override IEnumerable<IDataPreviewDescriptor> NodeItems { get { return items; } }

		/// <summary>
		/// Rounds value to precision 0.002 and creates string.
		/// </summary>
		/// <param name="dim">Value to convert into string.</param>
		/// <returns>String with format "0.000".</returns>
		string ValueToString(float dim)
		{
			decimal result = (decimal)dim;
			// Multiplying by 5, rounding to two places and dividing by 5 snaps to steps of 0.002.
			// Example: 0.3337 * 5 = 1.6685, rounded to 1.67, divided by 5 gives 0.334, written as
			// "0.334". decimal.Round uses banker's rounding at exact midpoints.
			result = decimal.Round(result * 5.0m, 2) / 5.0m;
			result = decimal.Round(result, 3);
			return result.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Parses string and creates value. Default value in case of parsing failure is 1.
		/// </summary>
		/// <param name="str">String to parse.</param>
		/// <returns>Value parsed from <paramref name="str"/>.</returns>
		float StringToValue(string str)
		{
			if (string.IsNullOrEmpty(str))
				return DefaultDim;
			// With the comma turned into a dot, "0,25" parses as 0.25 under the invariant culture.
			str = str.Replace(',', '.');	// For getting past the problem with controls like RadTextBoxControl!
			float value;
			if (!float.TryParse(str, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value))
				return DefaultDim;
			// Checking value range coherence. Prevent DataPreviewDescriptionTemplate from the crashes.
			if (float.IsNaN(value) || float.IsInfinity(value) || value < 0.0f || value > 100.0f)
				return DefaultDim;
			return value;
		}

		public override XmlElement SaveToXml(XmlDocument parentDocument)
		{
			XmlElement element = parentDocument.CreateElement("Views");
			element.SetAttribute("Width", ValueToString(Width));
			element.SetAttribute("Height", ValueToString(Height));
			foreach (IDataPreviewDocumentDescriptor item in items)
			{
				element.AppendChild(item.SaveToXml(parentDocument));
			}
			return element;
		}

		public override void LoadFromXml(XmlNode node, ProgramModel program)
		{
			// Each attribute is looked up under its capitalised name, then its lowercase name; a
			// missing one leaves the dimension at 1.0.
			XmlAttribute wAttr = node.Attributes["Width"] ?? node.Attributes["width"];
			XmlAttribute hAttr = node.Attributes["Height"] ?? node.Attributes["height"];
			Width = wAttr == null ? 1.0f : StringToValue(wAttr.Value);
			Height = hAttr == null ? 1.0f : StringToValue(hAttr.Value);
			ActiveTab = 0;
			Items.Clear();
			foreach (XmlNode childNode in node.ChildNodes)
			{
				if (childNode.NodeType == XmlNodeType.Element)
				{
					// Unknown child elements give null, which the factory has already logged, so
					// they are skipped here.
					IDataPreviewDocumentDescriptor descriptor = DataPreviewsDescriptionFactory.LoadPreviewDescriptor(childNode, program);
					if (descriptor != null)
						Items.Add(descriptor);
				}
			}
		}
	}

	/// <summary>
	/// Layout entry for one floating document window, with its screen bounds and visibility.
	/// </summary>
	class DataPreviewsUndockedNodeDescripotor : DataPreviewsNodeDescriptor
	{
		/// <summary>
		/// A default node has no document, empty bounds and is visible, the same state LoadFromXml
		/// starts from.
		/// </summary>
		public DataPreviewsUndockedNodeDescripotor()
		{
			item = null;
			bounds = Rectangle.Empty;
			visible = true;
		}

		public DataPreviewsUndockedNodeDescripotor(IDataPreviewDocumentDescriptor item, Rectangle bounds, bool visible)
		{
			this.item = item;
			this.bounds = bounds;
			this.visible = visible;
		}

		private IDataPreviewDocumentDescriptor item;
		public IDataPreviewDocumentDescriptor Item { get { return item; } }

		private Rectangle bounds;
		public Rectangle Bounds { get { return bounds; } }

		private bool visible;
		public bool Visible { get { return visible; } }

		/// <summary>
		/// Yields nothing when no document is set, so removal notifications and ContainsPort do
		/// nothing for that window.
		/// </summary>
		protected override IEnumerable<IDataPreviewDescriptor> NodeItems
		{
			get
			{
				if (item != null)
				{
					yield return item;
				}
			}
		}

		public override XmlElement SaveToXml(XmlDocument parentDocument)
		{
			XmlElement element = parentDocument.CreateElement("Window");
			// Bounds are written with the current culture; RelativeDPI is written invariantly so
			// LoadFromXml can rescale the window.
			element.SetAttribute("Top", bounds.Top.ToString());
			element.SetAttribute("Left", bounds.Left.ToString());
			element.SetAttribute("Width", bounds.Width.ToString());
			element.SetAttribute("Height", bounds.Height.ToString());
			// Visible is written only when false, since a missing attribute loads as visible.
			if (!visible)
				element.SetAttribute("Visible", bool.FalseString);
			element.SetAttribute("RelativeDPI", TallaRo.Controls.HighDPIHelper.RelativeDPI.ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (item != null)
				element.AppendChild(item.SaveToXml(parentDocument));
			return element;
		}

		public override void LoadFromXml(XmlNode node, ProgramModel program)
		{
			item = null;
			bounds = Rectangle.Empty;
			visible = true;
			foreach (XmlNode childNode in node.ChildNodes)
			{
				if (childNode.NodeType == XmlNodeType.Element)
				{
					// The first child element that the factory recognises becomes the document;
					// later children are ignored.
					item = DataPreviewsDescriptionFactory.LoadPreviewDescriptor(childNode, program);
					if (item != null)
						break;
				}
			}
			// A missing attribute (null before .Value) or a non-integer value lands in the catch
			// and leaves the bounds empty.
			try
			{
				bounds = new Rectangle(
					int.Parse((node.Attributes["Left"] ?? node.Attributes["left"]).Value),
					int.Parse((node.Attributes["Top"] ?? node.Attributes["top"]).Value),
					int.Parse((node.Attributes["Width"] ?? node.Attributes["width"]).Value),
					int.Parse((node.Attributes["Height"] ?? node.Attributes["height"]).Value)
				);
            } catch (Exception)
            {
                bounds = Rectangle.Empty;
            }
			// The scale stays 1 when RelativeDPI is missing or unparsable. Example: saved 1.0,
			// current 1.5 gives a scale of 1.5, so a 400-pixel-wide window is rescaled by that
			// ratio.
			float scale = 1.0f;
			// This attribute query is case-sensitive, unlike the capitalised-or-lowercase lookups
			// used for the other attributes.
			XmlNode relativeDPI = node.SelectSingleNode("@RelativeDPI");
			if (relativeDPI != null)
			{
				try
				{
					// If the layout was saved with relative DPI,
					// the window will be rescaled with ratio:
					// HighDPIHelper.RelativeDPI / saved relative DPI
					float savedRelativeDPI = float.Parse(relativeDPI.InnerXml,System.Globalization.CultureInfo.InvariantCulture);
					scale = TallaRo.Controls.HighDPIHelper.RelativeDPI / savedRelativeDPI;
                }
				catch (Exception) { }

            }
			// Scale Rectangle
			bounds = TallaRo.Controls.HighDPIHelper.Rescale(bounds, scale);

			// A missing or unparsable Visible value means visible; bool.TryParse accepts "True"
			// and "false" in any letter case.
			XmlAttribute visibleAttr = node.Attributes["Visible"] ?? node.Attributes["visible"];
			if (visibleAttr == null || !bool.TryParse(visibleAttr.Value, out visible))
				visible = true;
		}
	}

	static class DataPreviewsDescriptionFactory
	{
		/// <summary>
		/// Returns null without logging for names other than HSplit, VSplit or Views, so each
		/// caller decides whether to try another factory or log.
		/// </summary>
		public static DataPreviewsNodeDescriptor LoadViewNodeFromXml(XmlNode node, ProgramModel program)
		{
			if (node == null)
				return null;
			DataPreviewsNodeDescriptor nodeDescriptor;
			if (string.Equals(node.Name, "HSplit", StringComparison.InvariantCultureIgnoreCase))
				nodeDescriptor = new DataPreviewsSplitNodeDescriptor();
			else if (string.Equals(node.Name, "VSplit", StringComparison.InvariantCultureIgnoreCase))
				nodeDescriptor = new DataPreviewsSplitNodeDescriptor();
			else if (string.Equals(node.Name, "Views", StringComparison.InvariantCultureIgnoreCase))
				nodeDescriptor = new DataPreviewsViewsNodeDescripotor();
			else
				return null;
			nodeDescriptor.LoadFromXml(node, program);
			return nodeDescriptor;
		}

		public static DataPreviewsNodeDescriptor LoadExtendedNodeFromXml(XmlNode node, ProgramModel program)
		{
			if (node == null)
				return null;
			DataPreviewsNodeDescriptor nodeDescriptor;
			if (string.Equals(node.Name, "Window", StringComparison.InvariantCultureIgnoreCase))
				nodeDescriptor = new DataPreviewsUndockedNodeDescripotor();
			else
				return null;
			nodeDescriptor.LoadFromXml(node, program);
			return nodeDescriptor;
		}

		/// <summary>
		/// Names are compared case-insensitively, plus snake-case alternates that must match
		/// exactly. An HmiView descriptor is returned without calling LoadFromXml, so its element's
		/// attributes and children are not read.
		/// </summary>
		public static IDataPreviewDocumentDescriptor LoadPreviewDescriptor(XmlNode node, ProgramModel program)
		{
            IDataPreviewDocumentDescriptor descriptor;
			string name = node.Name;
			if (string.Equals(name, "View", StringComparison.InvariantCultureIgnoreCase))
				descriptor = new ManualDataPreviewDocumentDescriptor();
			else if (string.Equals(name, "AutoView", StringComparison.InvariantCultureIgnoreCase) || name == "context_view")
				descriptor = new AutoDataPreviewDocumentDescriptor();
			else if (string.Equals(name, "HmiView", StringComparison.InvariantCultureIgnoreCase) || name == "hmi_view")
                return new HMIPreviewDocumentDescriptor();
            else if (string.Equals(name, "ProgramEditor", StringComparison.InvariantCultureIgnoreCase) || name == "undocked_program_editor")
				descriptor = new UndockedProgramEditorDocumentDescriptor();
			else
			{
				ZENLEVIO.Common.Log.Instance.WriteMessage(TallaRo.LogLevel.Debug, string.Format("Warning: Unknown preview element in view descriptrion: \"{0}\".", name));
				return null;
			}
            descriptor.LoadFromXml(node, program);
			return descriptor;
		}
	}
}
