using System.Collections.Generic;
using System.Xml.Serialization;

namespace WelreVio.Toolbox
{
	/// <summary>
	/// The toolbox layout file read by FiltersToolbox: categories of groups; a group holds
	/// sub-groups of items, each item naming a filter, a repository group or a command.
	/// Categories and groups limited to some editions list them in Editions.
	/// </summary>
	[XmlRoot("Toolbox")]
	public class ToolboxDescription
	{
		[XmlElement("Category")]
		public List<Category> Categories = new List<Category>();

		public class Category
		{
			[XmlAttribute] public string Name;
			[XmlAttribute] public string Tip;
			[XmlAttribute] public string Editions;
			[XmlAttribute] public bool AutoOpen;
			[XmlElement("Group")]
			public List<Group> Groups = new List<Group>();
		}

		public class Group
		{
			[XmlAttribute] public string Name;
			[XmlAttribute] public string Tip;
			[XmlAttribute] public string Editions;
			[XmlAttribute] public string Image;
			[XmlAttribute] public string Tags;
			[XmlAttribute] public string Columns;
			[XmlElement("SubGroup")]
			public List<SubGroup> SubGroups = new List<SubGroup>();
		}

		public class SubGroup
		{
			[XmlAttribute] public string Name;
			[XmlElement("Item")]
			public List<Item> Items = new List<Item>();
		}

		public class Item
		{
			[XmlAttribute] public string Filter;
			[XmlAttribute] public string Group;
			[XmlAttribute] public string Command;
		}
	}
}
