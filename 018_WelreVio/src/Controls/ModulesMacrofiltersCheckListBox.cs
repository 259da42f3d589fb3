using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Program;
using ZENLEVIO.Common;
using WelreVio.Repository;
using System.Collections;
using static System.Windows.Forms.VisualStyles.CheckBoxState;

namespace WelreVio.Controls
{
    /// <summary>
    /// Checklist of macrofilters and user types, grouped by the name of their module.
    /// </summary>
    class ModulesMacrofiltersCheckListBox : CheckListBox
    {
        public ModulesMacrofiltersCheckListBox()
        {
            this.ContextMenu = this.CreateContextMenuForList();
        }

        /// <summary>
        /// Initialializes the ModulesMacrofiltersCheckListBox and adds all the macrofilters passed in the <paramref name="programModel"/>
        /// </summary>
        /// <param name="programModel"></param>
        /// <param name="initialCheckStateResolver">Resolves initial check state for a macrofilter object added to the ModulesMacrofiltersCheckListBox</param>
        /// <param name="macrofilterFilter">Predicate used to determine whether a macrofilter should be included</param>
        public void PopulateListWithMacrofilters(
            ProgramModel programModel, 
            Func<Macrofilter, System.Windows.Forms.VisualStyles.CheckBoxState> initialCheckStateResolver, 
            Func<UserType, System.Windows.Forms.VisualStyles.CheckBoxState> initialTypeCheckResolver,
            Func<Macrofilter, bool> macrofilterFilter)
        {
            // Rejects a null model before the list is cleared. A null macrofilterFilter fails
            // later in Where, and a null type resolver just leaves the types out.
            if (programModel == null)
            {
                throw new ArgumentNullException("programModel");
            }

            //Set custom sorter for categories (module names). Main module will be the first one
            this.CategoriesCustomSorter = new ModulesComparer((name) => programModel.ModulesWithMain.FirstOrDefault(m => m.Name == name));

            //Set custom sorter for items (i.e. macrofilters). Main macrofilter first, then natural order by name
            this.ItemsCustomSorter = new MacrofilterTagsComparer();

            //This is supposed to optimize the Clear() and Add() methods of the CheckedListBox control
            this.SuspendItemsUpdate();

            // The sorters are set before items are added, so items are placed by the new order.
            this.Clear();

            //Add all the macrofilters
            PopulateCommon(
                programModel.ModulesWithMain
                    .SelectMany(m => m.Macrofilters)
                    .Where(macrofilterFilter),
                (m) => (m as Macrofilter).ParentModule.Name,
                (m) => initialCheckStateResolver(m as Macrofilter),
                (m) => m is Macrofilter ? (m as Macrofilter).Name : m.ToString());

            // Add all the user types
            if (initialTypeCheckResolver != null)
            {
                // User types go under their module's name, in the same group as that module's
                // macrofilters.
                PopulateCommon(
                    programModel.ModulesWithMain
                        .SelectMany(module => UserTypeRepository.GetModuleUserTypes(module)),
                    (t) => (t as ModuleUserType).Module.Name,
                    (t) => initialTypeCheckResolver(t as ModuleUserType),
                    (t) => (t as ModuleUserType).Name);
            }

            //This is supposed to optimize the Clear() and Add() methods of the CheckedListBox control, we are inside a method we should pair types on both ends
            this.ResumeItemsUpdate();
        }

        /// <summary>
        /// Adds each object under its category with its initial state. The query is enumerated only
        /// here, and categoryResolver and nameFormatter are not null-checked.
        /// </summary>
        private void PopulateCommon(
            IEnumerable<object> objects,
            Func<object, string> categoryResolver,
            Func<object, System.Windows.Forms.VisualStyles.CheckBoxState> initialCheckStateResolver,
            Func<object, string> nameFormatter)
        {
            if (objects == null)
            {
                throw new ArgumentNullException();
            }

            if (initialCheckStateResolver == null)
            {
                throw new ArgumentNullException();
            }

            // This is supposed to optimize the Clear() and Add() methods of the CheckedListBox control
            this.SuspendItemsUpdate();

            foreach (object o in objects)
            {
                this.AddItem(o,
                    categoryResolver(o),
                    initialCheckStateResolver(o),
                    (m) => nameFormatter(m));
            }

            //This is supposed to optimize the Clear() and Add() methods of the CheckedListBox control, we are inside a method we should pair types on both ends
            this.ResumeItemsUpdate();
        }

        /// <summary>
        /// Returns an enumeration containing the macrofilters explicitly selected by the user
        /// </summary>
        public IEnumerable<Macrofilter> CheckedMacrofilters
        {
            get
            {
                // User types are left out here; they are returned by CheckedUserTypes.
                return this.CheckedObjects.OfType<Macrofilter>();
            }
        }

        /// <summary>
        /// Returns an enumeration containing the types explicitly selected by the user
        /// </summary>
        public IEnumerable<UserType> CheckedUserTypes
        {
            get
            {
                return this.CheckedObjects.OfType<UserType>();
            }
        }

        /// <summary>
        /// Applies to every item, user types included: true means checked, false means unchecked.
        /// </summary>
        internal void CheckAll(Func<object, bool> predicate)
        {
            this.CheckAll(
              (object o) => predicate(o) ? CheckedNormal : UncheckedNormal,
              true,
              true);
        }

        internal void CheckAll(Func<Macrofilter, System.Windows.Forms.VisualStyles.CheckBoxState> predicate)
        {
            // Items that are not macrofilters, such as user types, are always checked by this
            // overload.
            this.CheckAll(
              (object o) => o is Macrofilter ? predicate((Macrofilter)o) : CheckedNormal,
              true,
              true);
        }

        /// <summary>
        /// Creates context menu for the CheckedListBox.
        /// </summary>
        /// <returns>Context menu for the CheckedListBox.</returns>
        private ContextMenu CreateContextMenuForList()
        {
            ContextMenu contextMenu = new ContextMenu();

            MenuItem selectAll = new MenuItem(Translator.Tr("Select All"), (s, e) => { CheckAll(CheckedNormal, false); });
            MenuItem deselectAll = new MenuItem(Translator.Tr("Deselect All"), (s, e) => { CheckAll(UncheckedNormal, false); });

            contextMenu.MenuItems.Add(selectAll);
            contextMenu.MenuItems.Add(deselectAll);

            contextMenu.Popup += (s, e) =>
            {
                // Only enabled items count toward all selected, e.g. 5 items with 1 disabled and 4
                // checked disables Select All.
                bool isAllSelected = this.CheckedObjectCount == this.ContentItems.Count(itm => itm.Enabled);
                bool isAllDeselected = this.CheckedObjectCount == 0;

                selectAll.Enabled = !isAllSelected;
                deselectAll.Enabled = !isAllDeselected;
            };

            return contextMenu;
        }

        /// <summary>
        /// Orders module names with the main module first and the rest in natural order. Every
        /// category must resolve to a module in ModulesWithMain, or Compare throws.
        /// </summary>
        private class ModulesComparer : IComparer<string>
        {
            private Func<string, ProgramModule> moduleResolver;
            private NaturalSortComparer naturalSortComparer;

            public ModulesComparer(Func<string, ProgramModule> moduleResolver)
            {
                this.moduleResolver = moduleResolver;
                this.naturalSortComparer = new NaturalSortComparer(true);
            }

            public int Compare(string x, string y)
            {
                ProgramModule xModule = this.moduleResolver(x);
                ProgramModule yModule = this.moduleResolver(y);

                if (xModule == null)
                {
                    throw new Exception(string.Format("Module {0} not found", x));
                }

                if (yModule == null)
                {
                    throw new Exception(string.Format("Module {0} not found", y));
                }

                // Names resolving to the same module compare equal; with duplicate names,
                // FirstOrDefault always returns the first match.
                if (xModule == yModule)
                {
                    return 0;
                }

                if (xModule.IsMain && !yModule.IsMain)
                {
                    return -1;
                }
                else if (yModule.IsMain && !xModule.IsMain)
                {
                    return 1;
                }

                // Reached when both modules are main or neither is.
                return this.naturalSortComparer.Compare(x, y);
            }
        }

        /// <summary>
        /// Objects that are not macrofilters become null through the cast and sort after all
        /// macrofilters; two such objects compare equal.
        /// </summary>
        private class MacrofilterTagsComparer : IComparer<object>
        {
            public MacrofilterTagsComparer()
            {
            }

            public int Compare(object x, object y)
            {
                return this.Compare(x as Macrofilter, y as Macrofilter);
            }

            public int Compare(Macrofilter x, Macrofilter y)
            {
                if (x == null && y != null)
                {
                    return 1;
                }

                if (x != null && y == null)
                {
                    return -1;
                }

                if (x == y)
                {
                    return 0;
                }

                // The main macrofilter sorts before all others.
                if (x.IsMain && !y.IsMain)
                {
                    return -1;
                }

                if (!x.IsMain && y.IsMain)
                {
                    return 1;
                }

                return this.naturalSortComparer.Compare(x.Name, y.Name);
            }

            NaturalSortComparer naturalSortComparer = new NaturalSortComparer(true);
        }
    }
}
