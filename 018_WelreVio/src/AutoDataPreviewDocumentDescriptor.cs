using System;
using System.Xml;
using WelreVio.Program;

namespace WelreVio
{
    /// <summary>
    /// Deskryptor dokumentu z opisem auto-odnośnika
    /// </summary>
    class AutoDataPreviewDocumentDescriptor : IDataPreviewDocumentDescriptor
    {
        /// <summary>
        /// Wartość domyślna wyświetlania informacji o rozdzielczości i nazwie widoku danych.
        /// </summary>
        private const bool viewShowInfoDefault = true;
        /// <summary>
        /// Wartość domyślna wyświetlania indeksów tablic.
        /// </summary>
        private const bool viewShowArrayIndicesDefault = false;

        /// <summary>
        /// Poziom odnośnika automatycznego.
        /// </summary>
        private int level;
        /// <summary>
        /// Czy są wyświetlane dane dla nieskompilowanego podfiltra.
        /// </summary>
        private bool macroMode;

        /// <summary>
        /// Informacja, czy opcja wyświetlania nazwy i rozdzielczości w podglądzie jest włączona.
        /// </summary>
        private bool viewShowInfo;
        /// <summary>
        /// Informacja, czy opcja wyświetlania indeksów tablic jest włączona.
        /// </summary>
        private bool viewShowArrayIndices;

        /// <summary>
        /// Inicjalizuje deskryptor dokumentu z podglądem danych dla auto-odnośnika.
        /// </summary>
        public AutoDataPreviewDocumentDescriptor()
        {            
            level = 0;
            macroMode = false;
            viewShowInfo = viewShowInfoDefault;
            viewShowArrayIndices = viewShowArrayIndicesDefault;
        }
        
        /// <summary>
        /// Inicjalizuje deskryptor dokumentu z podglądem danych dla auto-odnośnika.
        /// </summary>
        public AutoDataPreviewDocumentDescriptor(int level, bool macroMode, bool showInfo, bool showArrayIndices)
        {
            this.level = level;
            this.macroMode = macroMode;
            this.viewShowInfo = showInfo;
            this.viewShowArrayIndices = showArrayIndices;
        }

        /// <summary>
        /// Tworzy dokument na podstawie deskryptora.
        /// </summary>
        /// <param name="parentPanel">Panel, w którym ma być wyświetlany nowy dokument.</param>
        /// <returns>Nowy dokument.</returns>
        public BasePreviewDocument CreateDocument(DataPreviewsPanel parentPanel)
        {
            // The display options are applied after creation through the property setters, which
            // push the values into the view that already exists.
            var doc = parentPanel.CreateAutoDataPreviewDocument(level, macroMode);
            doc.ViewShowInfo = viewShowInfo;
            doc.ViewShowArrayIndices = viewShowArrayIndices;
            return doc;
        }

        /// <summary>
        /// Tworzy element XmlNode reprezentujący stan dokumentu.
        /// </summary>
        /// <param name="parentDocument">Dokument xml używany do stworzenia elementu.</param>
        /// <returns>Element xml.</returns>
        public XmlElement SaveToXml(XmlDocument parentDocument)
        {
            var node = parentDocument.CreateElement("AutoView");

            node.SetAttribute("Level", level.ToString());
            if (macroMode)
            {
                // Written only when true, since absence loads as false.
                node.SetAttribute("MacroView", true.ToString());
            }
            // Only non-default values are written. LoadFromXml restores the defaults when an
            // attribute is absent, so the saved state loads back the same.
            if (viewShowInfo != viewShowInfoDefault)
            {
                node.SetAttribute("ShowInfo", viewShowInfo.ToString());
            }
            if (viewShowArrayIndices != viewShowArrayIndicesDefault)
            {
                node.SetAttribute("ShowIndices", viewShowArrayIndices.ToString());
            }

            return node;
        }

        /// <summary>
        /// Ustawia stan genetyzatora podglądu na podstawie elementu XmlNode.
        /// </summary>
        /// <param name="node">Element xml.</param>
        /// <param name="program">Model programu.</param>
        public void LoadFromXml(XmlNode node, ProgramModel program)
        {
            // Resets every field to its default first, so attributes that are missing or cannot be
            // parsed fall back to the default rather than keeping earlier values.
            level = 0;
            macroMode = false;
            viewShowInfo = viewShowInfoDefault;
            viewShowArrayIndices = viewShowArrayIndicesDefault;

            int lvl;
            // The lowercase "level" name is also accepted. When saving, the capitalised name is
            // always written.
            var attr = node.Attributes["Level"] ?? node.Attributes["level"];
            if (attr != null && !string.IsNullOrWhiteSpace(attr.Value) && int.TryParse(attr.Value, out lvl))
            {
                // Level is clamped to the range 0–5, so a file with 9 loads as 5 and one with -2
                // loads as 0.
                level = Math.Max(0, Math.Min(5, lvl));
            }

            attr = node.Attributes["MacroView"];
            bool mmode;
            if (attr != null && !string.IsNullOrWhiteSpace(attr.Value) && bool.TryParse(attr.Value, out mmode))
            {
                this.macroMode = mmode;
            }

            attr = node.Attributes["ShowInfo"];
            bool showInfoFlag;
            if (attr != null && !string.IsNullOrWhiteSpace(attr.Value) && bool.TryParse(attr.Value, out showInfoFlag))
            {
                viewShowInfo = showInfoFlag;
            }

            attr = node.Attributes["ShowIndices"];
            bool showArrayIndices;
            if (attr != null && !string.IsNullOrWhiteSpace(attr.Value) && bool.TryParse(attr.Value, out showArrayIndices))
            {
                viewShowArrayIndices = showArrayIndices;
            }
        }

        /// <summary>
        /// Informuje, że dana wersja podfiltra jest już niedostępna.
        /// </summary>
        /// <param name="variant">Podfiltr.</param>
        public void MacrofilterVariantRemoved(MacrofilterVariant variant)
        {
        }

        /// <summary>
        /// Informuje, że dana wersja podfiltra jest już niedostępna.
        /// </summary>
        /// <param name="instance">Podfiltr.</param>
        public void MacrofilterInstanceRemoved(MacrofilterInstance instance)
        {
        }

        /// <summary>
        /// Informuje, że dany port jest już niedostępny.
        /// </summary>
        /// <param name="port">Port.</param>
        public void PortRemoved(Port port)
        {
        }

        /// <summary>
        /// Informuje czy podgląd tego typu zawiera dany port.
        /// </summary>
        /// <param name="port">Port.</param>
        public bool ContainsPort(Port port)
        {
            // Always false, so the panel never ties this descriptor to a particular port.
            return false;
        }
    }
}
