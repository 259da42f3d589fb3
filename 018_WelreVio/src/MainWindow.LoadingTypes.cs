/*
 * Helpers that MainWindow uses while loading and navigating programs. They decide whether a row
 * entry's observed element can still be found in the loaded program or the open editor, and map
 * variant start ports to editor block types. They also hold two plain data holders: module flags
 * read from an AVPROJ library node, and the options for one load.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace WelreVio
{
    public partial class MainWindow : Form, IHMIServiceProvider, ZENLEVIO.Common.ITranslatableControl, WelreVio.Controls.ProgramEditor.IProgramProblemVisualizer, WelreVio.Execution.IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
    {
        /// <summary>
        /// Switches the navigator only when the macrofilter is browsable and has at least one
        /// variant. Otherwise the current selection is left unchanged.
        /// </summary>
        private void NavigateToContainer(WelreVio.Controls.ProgramEditor.FilterContainer container)
        {
            if (container.Macrofilter.IsBrowsable && container.Macrofilter.Variants.Any())
            {
                this.macrofiltersNavigator.SelectedContainer = container;
            }
        }

        /// <summary>
        /// Property ports recurse into their base port, so a chain of nested properties resolves to
        /// the block of the innermost port. Port types not listed here map to the enum's default
        /// value.
        /// </summary>
        internal static WelreVio.Controls.ProgramEditor.MacrofilterBlockType GetMacroBlockTypeHandlingVariants(WelreVio.Program.VariantStartPort port)
        {
            switch (port)
            {
                case WelreVio.Program.MacrofilterVariantInput _: return WelreVio.Controls.ProgramEditor.MacrofilterBlockType.Inputs;
                case WelreVio.Program.RegisterVariantStartPort _: return WelreVio.Controls.ProgramEditor.MacrofilterBlockType.PrevRegisters;
                case WelreVio.Program.MacrofilterVariantStartPortProperty p: return GetMacroBlockTypeHandlingVariants(p.BasePort);
                default: return default(WelreVio.Controls.ProgramEditor.MacrofilterBlockType);
            }
        }

        /// <summary>
        /// Checks the observer kinds in a fixed order (port, filter instance, macrofilter variant)
        /// before falling back to the entry's path. A true result means the element cannot be
        /// located.
        /// </summary>
        private bool IsElementLocationNotFound(TallaRo.Controls.RowEntry entry)
        {
            TallaRo.Controls.PortObserver portObserver;

            if (entry.Observer is TallaRo.Controls.PortObserver)
            {
                portObserver = entry.Observer as TallaRo.Controls.PortObserver;
                // The port counts as found only when FindSibling, given the port's own parent
                // program, returns a non-null result.
                return (portObserver.Port.FindSibling(portObserver.Port.ParentProgram) == null);
            }

            if (entry.Observer is TallaRo.Controls.FilterInstanceObserver)
            {
                var currentEditor = this.macrofiltersNavigator.CurrentEditor;
                // With no editor open there is nothing to search, so the entry is reported as not
                // found.
                if (currentEditor == null) return true;
                return !currentEditor.ViewSource.MacrofilterVariant.Instances.Any(filter => filter == (entry.Observer as TallaRo.Controls.FilterInstanceObserver).FilterInstance);
            }

            if (entry.Observer is TallaRo.Controls.MacrofilterVariantObserver instanceObserver)
            {
                // A variant counts as not found when it belongs to a program other than the loaded
                // program model.
                return instanceObserver.MacrofilterVariant.ParentProgram != this.programModel;
            }

            if (!entry.Path.IsEmpty)
            {
                // Only the first path element is used. Its PropertyName is compared by exact
                // string equality with each instance's ShortLocationDescription in the current
                // editor's variant.
                string filterName = entry.Path.Elements.First().PropertyName;
                var currentEditor = this.macrofiltersNavigator.CurrentEditor;
                if (currentEditor == null) return true;
                return !currentEditor.ViewSource.MacrofilterVariant.Instances.Any(fi => string.Equals(filterName, fi.ShortLocationDescription));
            }

            // Reached when the observer is none of the three kinds and the path is empty, so such
            // entries are always reported as not found.
            return true;
        }
        #region Exceptions

        public class LoadingProgramException : Exception
        {
            public LoadingProgramException(string message) : base(message) { }
            public LoadingProgramException(string message, Exception innerException) : base(message, innerException) { }
        }

        #endregion

        #region Modules serialization helpers

        private bool IsCurrentMacroInstanceOutput(WelreVio.Program.MacrofilterVariantOutput vi)
        {
            // CurrentEditor is not null-checked, so an editor must be open when this is called.
            return vi.ParentMacroVariant == this.macrofiltersNavigator.CurrentEditor.MacrofilterVariant;
        }

        /// <summary>
        /// Both exclusion flags start as false and only change when FromLibNode reads them from the
        /// library node.
        /// </summary>
        private class ModuleAVProjAttributes
        {
            public string Path;
            public bool ExcludeFromExecutable;
            public bool ExcludeFromGeneratedCode;

            public ModuleAVProjAttributes(string path)
            {
                this.Path = path;
                this.ExcludeFromExecutable = false;
                this.ExcludeFromGeneratedCode = false;
            }

            /// <summary>
            /// Extracts the module information from the library node in AVPROJ DOM.
            /// </summary>
            /// <param name="path">The full input path.</param>
            /// <param name="node">The XmlNode that represents the library node.</param>
            public static ModuleAVProjAttributes FromLibNode(string path, System.Xml.XmlNode node)
            {
                ModuleAVProjAttributes attribs = new ModuleAVProjAttributes(path);

                System.Xml.XmlNode attrNode = node.Attributes["ExcludeFromExecutable"];
                if (attrNode != null && !string.IsNullOrEmpty(attrNode.Value))
                {
                    // Missing, empty or unparsable attribute values leave the flag at false.
                    // bool.TryParse ignores case, so for example "True" sets the flag.
                    if (bool.TryParse(attrNode.Value, out bool res))
                        attribs.ExcludeFromExecutable = res;
                }

                attrNode = node.Attributes["ExcludeFromGeneratedCode"];
                if (attrNode != null && !string.IsNullOrEmpty(attrNode.Value))
                {
                    if (bool.TryParse(attrNode.Value, out bool res))
                        attribs.ExcludeFromGeneratedCode = res;
                }

                return attribs;
            }
        }
        #endregion

        /// <summary>
        /// Groups the file name, the update and backup switches, and a progress callback taking an
        /// int and an object, so they travel together as one load's state.
        /// </summary>
        private class LoadingStateObject
        {
            public string FileName { get; set; }

            public bool Update { get; set; }

            public bool Backup { get; set; }

            public Action<int, object> ProgressReporter { get; set; }
        }
    }
}
