/*
 * Describes an undocked program editor in a form that can be saved: the macrofilter variant shown,
 * an optional macrofilter instance and the undocked bounds. It writes this to an XML element and
 * reads it back, looking names up in a ProgramModel. It can also rebuild the panel and document.
 * When the program removes a variant or instance, the matching fields are cleared so the
 * descriptor stops pointing at it.
 */
using System.Drawing;
using System.Xml;

using WelreVio.Program;
using WelreVio.Controls.ProgramEditor;

namespace WelreVio
{
    internal class UndockedProgramEditorDocumentDescriptor : IDataPreviewDocumentDescriptor
    {
        private MacrofilterVariant variant;
        private MacrofilterInstance instance;
        private Rectangle undockedBounds = Rectangle.Empty;

        public UndockedProgramEditorDocumentDescriptor()
        {
            this.variant = null;
            this.instance = null;
            this.undockedBounds = Rectangle.Empty;
        }

        public UndockedProgramEditorDocumentDescriptor(MacrofilterVariant variant, MacrofilterInstance instance, Rectangle undockedBounds)
        {
            this.variant = variant;
            this.instance = instance;
            this.undockedBounds = undockedBounds;
        }

        public BasePreviewDocument CreateDocument(DataPreviewsPanel parentPanel)
        {
            // No document is made for a variant whose parent module is locked; the caller gets
            // null.
            if (this.variant != null && this.variant.ParentModule.IsLocked)
                return null;

            UndockedProgramEditorPanel panel  = parentPanel.ProgramEditorPanelBuilder.CreateNewUndockedProgramEditorPanel();
            if (this.variant != null)
            {    
                // Without a stored instance, MacrofilterHelper supplies one for the variant's
                // macrofilter.
                MacrofilterInstance instance = this.instance ?? MacrofilterHelper.GetMacrofilterInstance(this.variant.ParentMacro);
                panel.SetMacrofilterVariant(new FilterContainer(this.variant, instance));
            }

            UndockedProgramEditorDocument document = new UndockedProgramEditorDocument(panel, this.undockedBounds);
            parentPanel.AddDocument(document);
            return document;
        }

        public void MacrofilterVariantRemoved(MacrofilterVariant variant)
        {
            // Removing the variant also drops the instance, as the instance only has meaning with
            // the variant.
            if (this.variant == variant)
            {
                this.variant = null;
                this.instance = null;
            }
        }

        public void MacrofilterInstanceRemoved(MacrofilterInstance instance)
        {
            if (this.instance == instance)
            {
                this.instance = null;
            }
        }

        public void PortRemoved(Port port)
        {
            // not applicable
        }

        public bool ContainsPort(Port port)
        {
            // not applicable
            return false;
        }

        public XmlElement SaveToXml(XmlDocument parentDocument)
        {
            // With no variant the element carries no attributes, and loading it later leaves the
            // descriptor as it was.
            XmlElement node = parentDocument.CreateElement("ProgramEditor");
            if (this.variant != null)
            {
                Macrofilter macro = this.variant.ParentMacro;
                node.SetAttribute("Macrofilter", macro.Name);
                // The default variant is stored by leaving out the Variant attribute; loading
                // treats a missing attribute the same way.
                if (macro.DefaultVariant != this.variant)
                {
                    node.SetAttribute("Variant", this.variant.FindVariantIndex().ToString());
                }
                // An instance is written only if it is not a ghost, has an id of zero or more, and
                // has a starting macrofilter, since loading needs both the id and the start name.
                if (this.instance != null && !this.instance.IsGhostInstance &&
                    this.instance.InstanceId >= 0 && this.instance.StartingMacrofilter != null)
                {
                    node.SetAttribute("Instance", this.instance.InstanceId.ToString());
                    node.SetAttribute("Start", this.instance.StartingMacrofilter.Name);
                }
            }
            return node;
        }

        public void LoadFromXml(XmlNode node, ProgramModel program)
        {
            if (node == null)
            {
                return;
            }

            Macrofilter macro = null;
            MacrofilterVariant variant = null;
            MacrofilterInstance instance = null;

            // find macrofilter
            XmlAttribute macroAttr = node.Attributes["Macrofilter"] ?? node.Attributes["macrofilter"];
            // A missing attribute or an unknown macrofilter name returns early and leaves the
            // current fields unchanged.
            if (macroAttr == null)
            {
                return;
            }
            macro = program.FindMacrofilter(macroAttr.Value);
            if (macro == null)
            {
                return;
            }

            // find variant
            XmlAttribute variantAttr = node.Attributes["Variant"] ?? node.Attributes["variant"];
            if (variantAttr != null)
            {
                int variantIndex = 0;
                // An index that does not parse or is out of range is ignored; with 2 variants, "1"
                // picks the second and "5" falls back to the default.
                if (int.TryParse(variantAttr.Value, out variantIndex) && (variantIndex >= 0) && variantIndex < macro.Variants.Count)
                {
                    variant = macro.Variants[variantIndex];
                }
            }
            if (variant == null)
            {
                variant = macro.DefaultVariant;
            }

            // find instance
            XmlAttribute startAttr = node.Attributes["Start"] ?? node.Attributes["start"],
                instanceAttr = node.Attributes["Instance"] ?? node.Attributes["instance"];
            // Both attributes are needed; if either is missing or invalid, instance stays null.
            if (startAttr != null && instanceAttr != null)
            {
                Macrofilter startingMacrofilter = program.FindMacrofilter(startAttr.Value);
                int instanceId;
                if (startingMacrofilter != null && int.TryParse(instanceAttr.Value, out instanceId) && (instanceId >= 0))
                {
                    instance = MacrofilterHelper.GetInstanceByInstanceId(instanceId, macro, startingMacrofilter);
                }
            }

            this.variant = variant;
            this.instance = instance;
            // Bounds are not part of the XML, so a loaded descriptor always starts with empty
            // bounds.
            this.undockedBounds = Rectangle.Empty;
        }
    }
}
