/*
 * Wraps one FilterInstance and works out where it sits inside its parent MacrofilterInstance. A
 * parent holds children either in its InitializeSectionInstances list or in one of the lists in
 * its Variants dictionary. FindParentVariantLabel and FindItemIndex search those lists on every
 * property read, and nothing is cached. GenerateDescription walks up the ParentInstance chain to
 * build a dotted path from those indexes. The execution result lives in a public field:
 * ResetExecutionState clears it, and SetExecutionStatus replaces it and reports whether it
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreVio.Repository;

namespace WelreVio.Program
{
    public class StaticRepoItem
    {
        #region OVERRIDABLE

        /// <summary>
        /// Subclasses may override this; the base version reports the wrapped instance's
        /// FilterType.
        /// </summary>
        public virtual IRepoItem RepoItemType
        {
            get { return FilterInstance.FilterType; }
        }

        #endregion OVERRIDABLE

        #region FIELDS

        public FilterInstance FilterInstance
        {
            get;
            private set;
        }

        /// <summary>
        /// Null for an item with no parent; FindItemIndex then returns -1 and
        /// FindParentVariantLabel returns null.
        /// </summary>
        public MacrofilterInstance ParentInstance
        {
            get;
            internal set;
        }

        public virtual Macrofilter StartingMacrofilter
        {
            get;
            internal set;
        }

        public InstanceExecutionResult ExecutionResults;

        #endregion FIELDS

        #region PROPERTIES
        /// <summary>
        /// Built anew on each read by walking up the parent chain, so it follows later moves of the
        /// item.
        /// </summary>
        public string FullDescription
        {
            get { return this.GenerateDescription(); }
        }

        /// <summary>
        /// Returns null if this item is an initial instance - otherwise there is a variant holding this item.
        /// </summary>
        public VariantLabel? ParentVariantLabel
        {
            get { return this.FindParentVariantLabel(); }
        }

        public int ItemIndex
        {
            get { return this.FindItemIndex(); }
        }

        #region EXECUTION STATUS
        public bool Executed
        {
            get { return this.ExecutionResults.Executed; }
        }

        #endregion EXECUTION STATUS

        #endregion PROPERTIES

        #region CONSTRUCTORS

        public StaticRepoItem(FilterInstance instance)
        {
            this.FilterInstance = instance;
        }

        public virtual void UpdateStartingInstance(Macrofilter macro)
        {
            this.StartingMacrofilter = macro;
        }

        public string GenerateDescription()
        {
            var description = string.Empty;
            // When this item is itself a MacrofilterInstance, its own name starts the path;
            // otherwise the walk starts at the parent. Each step puts the outer macro's segment in
            // front. With parent A at index 2 inside a root B that has no parent (index -1), the
            // result is "B.A(2).". With no macrofilter in the chain, the result is the empty
            // string.
            for (MacrofilterInstance instance = this as MacrofilterInstance ?? this.ParentInstance; instance != null; instance = instance.ParentInstance)
            {
                int numberInMacro = instance.FindItemIndex();

                if (numberInMacro >= 0)
                {
                    description = String.Format("{0}({1}).{2}", instance.MacrofilterClass.Name, numberInMacro, description);
                }
                else
                {
                    description = String.Format("{0}.{1}", instance.MacrofilterClass.Name, description);
                }
            }

            return description;
        }

        public override string ToString()
        {
            return "Static " + this.RepoItemType.Name;
        }

      #endregion CONSTRUCTORS

      #region METHODS

        /// <summary>
        /// Returns null when there is no parent or the item is in the initialization list.
        /// Otherwise it returns the key of the first variant list that holds the item, or
        /// VariantLabel.Nil when no list holds it.
        /// </summary>
        private VariantLabel? FindParentVariantLabel()
        {
            if (this.ParentInstance == null || this.ParentInstance.InitializeSectionInstances.Contains(this))
            {
                return null;
            }
            
            foreach (var pair in this.ParentInstance.Variants)
            {
                if (pair.Value.Contains(this))
                {
                    return pair.Key;
                }
            }

            return VariantLabel.Nil;
        }

        /// <summary>
        /// Numbers initialization items first and variant items after them. With 3 initialization
        /// items, an item at position 1 of its variant gets 3 + 1 = 4. The result is -1 when there
        /// is no parent, when the found label has no list in Variants, or when the item is not in
        /// that list.
        /// </summary>
        private int FindItemIndex()
        {
            if (this.ParentInstance == null)
            {
                return -1;
            }

            var parentVariantLabel = this.ParentVariantLabel;
            if (!parentVariantLabel.HasValue)
            {
                return this.ParentInstance.InitializeSectionInstances.IndexOf(this);
            }

            List<StaticRepoItem> items;
            if (!this.ParentInstance.Variants.TryGetValue(this.ParentVariantLabel.Value, out items))
            {
                return -1;
            }

            int indexInVariant = items.IndexOf(this);
            if (indexInVariant == -1)
            {
                return -1;
            }

            return this.ParentInstance.InitializeSectionInstances.Count + indexInVariant;
        }

        #region EXECUTION STATUS UPDATES
        public void ResetExecutionState()
        {
            this.ExecutionResults = InstanceExecutionResult.Empty;
        }

        /// <summary>
        /// Returns true only when the new result differs from the stored one by the type's !=
        /// operator, so the caller learns whether anything changed.
        /// </summary>
        public bool SetExecutionStatus(InstanceExecutionResult executionResult)
        {
            if (this.ExecutionResults != executionResult)
            {
                this.ExecutionResults = executionResult;
                return true;
            }
            return false;
        }
        #endregion EXECUTION STATUS UPDATES

        /// <summary>
        /// In this base version this function works in the same way as FilterInstance getter.
        /// Returns a corresponding FilterInstance if this static repo item is based on static instance.
        /// </summary>
        /// <returns></returns>
        public FilterInstance GetCorrespondingFilterInstance()
        {
            return FilterInstance;
        }

        #endregion METHODS

        /// <summary>
        /// Lets code inside the assembly rebind the wrapper to another instance; the public setter
        /// stays private.
        /// </summary>
        internal void SetFilterInstance(FilterInstance instance)
        {
            this.FilterInstance = instance;
        }
    }
}
