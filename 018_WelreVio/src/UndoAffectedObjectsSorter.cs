/*
 * Sorts the objects touched by an undo or redo into four optional lists by how widely they reach:
 * program-wide objects, parts of one macrofilter, parts of one macrofilter variant, and other
 * components such as HMI elements. Add picks the list from the runtime type, using the parent
 * macrofilter or variant where the item has one. The macrofilter and variant lists are kept only
 * while every item falls inside a single boundary. Once a second boundary appears, or a wider list
 * already exists, those narrower lists are dropped or left null. Each list stays null until its
 * first element arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;


namespace WelreVio
{
    internal class UndoAffectedObjectsSorter
    {
        #region Fields
        // Program elements
        public ArrayList ProgramElements = null;

        // If this isn't null, put these elements into macrofilter with default variant
        public ArrayList MacrofilterElements = null;

        // If this isn't null, put these elements into variant
        public ArrayList VariantElements = null;

        // Put elements within those boundaries to macrofilter and variant program editor for visual feedback
        public MacrofilterVariant VariantBoundary = null;
        /// <summary>
        /// Becomes true when elements from a second, different variant arrive; after that every
        /// variant element is ignored and VariantBoundary and VariantElements stay null.
        /// </summary>
        public bool MultipleVariants = false;

        // Put elements within those boundaries to macrofilter and variant program editor for visual feedback
        public Macrofilter MacrofilterBoundary = null;
        /// <summary>
        /// Becomes true when a second, different macrofilter is seen; after that every macrofilter
        /// element is ignored and MacrofilterBoundary and MacrofilterElements stay null.
        /// </summary>
        public bool MultipleMacrofilters = false;

        // HMI elements
        public ArrayList HMIElements = null;

        #endregion

        #region Adding objects methods
        private void AddVariantElement(MacrofilterVariant variant, Object element)
        {
            // The variant must still be attached: listed in its parent macrofilter's Variants, and
            // that macrofilter listed in the program's AllMacrofilters; otherwise the element is
            // dropped.
            if (variant == null || variant.ParentMacro == null || variant.ParentProgram == null ||
                !variant.ParentMacro.Variants.Contains(variant) || !variant.ParentProgram.AllMacrofilters.Contains(variant.ParentMacro))
            {
                // Invalid object
                return;
            }

            // This only looks at the wider lists as they are at this call, so variant elements
            // added before the first program or macrofilter element stay in VariantElements.
            if (MultipleVariants == true || this.ProgramElements != null || this.MacrofilterElements != null)
            {
                // Variant behaviors are unlikely, leave
                return;
            }

            // Example: a filter instance A in V1 sets VariantBoundary to V1 and VariantElements to
            // [A]; then B in V2 sets MultipleVariants and clears both fields, so a later item from
            // V1 is ignored too.
            if (VariantBoundary == null)
            {
                // First variant
                VariantBoundary = variant;
            }
            else if (VariantBoundary != variant)
            {
                // This is the second variant, operation involves more than one variant
                MultipleVariants = true;

                // Clear action data
                VariantBoundary = null;
                VariantElements = null;
                return;
            }

            // Add element to the variant changes (list may already exist)
            if(element != null)
            {
                // Created lazily, so a null list means no variant element has been kept yet.
                if (this.VariantElements == null)
                    this.VariantElements = new ArrayList();
                this.VariantElements.Add(element);
            }
        }

        private void AddMacrofilterElement(Macrofilter macro, Object element)
        {
            if (macro == null || macro.ParentProgram == null || !macro.ParentProgram.AllMacrofilters.Contains(macro))
            {
                // Invalid object
                return;
            }

            // Unlike the variant path, this does not check VariantElements, so macrofilter and
            // variant lists can both be filled at once.
            if (MultipleMacrofilters == true || this.ProgramElements != null)
            {
                // Macro behaviors are unlikely, leave
                return;
            }

            if (MacrofilterBoundary == null)
            {
                MacrofilterBoundary = macro;
            }
            else if (MacrofilterBoundary != macro)
            {
                // multiple macros
                MultipleMacrofilters = true;

                // Dropping the boundary and elements lets the caller see only that more than one
                // macrofilter was involved.
                MacrofilterBoundary = null;
                MacrofilterElements = null;
                return;
            }

            if (element != null)
            {
                if (this.MacrofilterElements == null)
                    this.MacrofilterElements = new ArrayList();
                this.MacrofilterElements.Add(element);
            }
        }

        private void AddProgramElement(Object element)
        {
            if (element == null)
            {
                return;
            }

            if (this.ProgramElements == null)
            {
                this.ProgramElements = new ArrayList();
            }
            this.ProgramElements.Add(element);
        }

        private void AddHmiElement(Object element)
        {
            if (element == null)
            {
                return;
            }

            if (this.HMIElements == null)
            {
                this.HMIElements = new ArrayList();
            }

            this.HMIElements.Add(element);
        }

        /// <summary>
        /// Adds undone/redone object to the sorter.
        /// </summary>
        public void Add(Object item)
        {
            if (item == null)
                return;

            // Modules, global parameters, macrofilters and variants go to ProgramElements;
            // macrofilter inputs, outputs and registers are grouped by their ParentMacro; filter
            // instances, their ports and variant start or end ports are grouped by their parent
            // variant.
            if (item is ProgramModule)
            {
                AddProgramElement(item);
            }
            else if (item is GlobalParameterPort)
            {
                AddProgramElement(item);
            }
            else if (item is Macrofilter)
            {
                AddProgramElement(item);
            }
            else if (item is MacrofilterVariant)
            {
                AddProgramElement(item);
            }
            else if (item is MacrofilterInput)
            {
                AddMacrofilterElement(((MacrofilterInput)item).ParentMacro, item);
            }
            else if (item is MacrofilterOutput)
            {
                AddMacrofilterElement(((MacrofilterOutput)item).ParentMacro, item);
            }
            else if (item is MacrofilterRegister)
            {
                AddMacrofilterElement(((MacrofilterRegister)item).ParentMacro, item);
            }
            else if (item is FilterInstance)
            {
                AddVariantElement(((FilterInstance)item).ParentVariant, item);
            }
            else if (item is FilterInstanceInput)
            {
                AddVariantElement(((FilterInstanceInput)item).ParentMacroVariant, item);
            }
            else if (item is FilterInstanceOutput)
            {
                AddVariantElement(((FilterInstanceOutput)item).ParentMacroVariant, item);
            }
            else if (item is VariantStartPort)
            {
                AddVariantElement(((VariantStartPort)item).ParentMacroVariant, item);
            }
            else if (item is VariantEndPort)
            {
                AddVariantElement(((VariantEndPort)item).ParentMacroVariant, item);
            }
            else if (item is Connection)
            {
                Connection c = (Connection)item;
                // A connection leaving a VariantStartPort is filed under its destination port's
                // variant; any other connection uses the source port's variant, and the
                // destination's only when the source has none.
                if (c.SourcePort is VariantStartPort)
                {
                	if (c.DestinationPort != null && c.DestinationPort.ParentMacroVariant != null)
                        AddVariantElement(c.DestinationPort.ParentMacroVariant, c);
                }
                else
                {
                	if (c.SourcePort != null && c.SourcePort.ParentMacroVariant != null)
                        AddVariantElement(c.SourcePort.ParentMacroVariant, c);
	                else if (c.DestinationPort != null && c.DestinationPort.ParentMacroVariant != null)
                        AddVariantElement(c.DestinationPort.ParentMacroVariant, c);
                }
            }
            else if (item is IComponent)
            {
                // Checked last, so an IComponent that also matches one of the program types above
                // is filed there instead.
                AddHmiElement(item);
            }
        }

        public void AddRange(IEnumerable items)
        {
            if (items == null)
            {
                return;
            }

            // Each item passes through Add one by one, so the order of items decides which
            // boundary is seen first.
            foreach (Object item in items)
            {
                this.Add(item);
            }
        }
        #endregion
    }
}
