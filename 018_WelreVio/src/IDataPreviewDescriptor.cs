/*
 * Describes a data preview that saves itself to XML and loads from XML against a ProgramModel, is
 * notified when variants, instances or ports are removed, and answers whether it contains a port.
 */
using System.Xml;
using WelreVio.Program;

namespace WelreVio
{
	internal interface IDataPreviewDescriptor
	{
		XmlElement SaveToXml(XmlDocument parentDocument);
		void LoadFromXml(XmlNode node, ProgramModel program);
		void MacrofilterVariantRemoved(MacrofilterVariant variant);
		void MacrofilterInstanceRemoved(MacrofilterInstance instance);
		void PortRemoved(Port port);
		bool ContainsPort(Port port);
	}
}
