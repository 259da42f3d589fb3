/*
 * Groups several repository items under one catalog node whose text comes from the constructor's
 * item, although that item is not stored. Callers fill the list through AddDefaultOption and
 * AddOption, and the first element then supplies the category, library category, tip and
 * GroupName.
 */
using System.Collections.Generic;
using System.Linq;
using WelreVio.Repository;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using global::Settings;

namespace WelreVio.FiltersCatalogItems
{
    internal class FilterCatalogGroupItem : FilterCatalogBaseItem, IRepoItemsSet
    {
        /// <summary>
        /// Element 0 is the default. ParentCategoryName, LibraryCategoryName and Tip index it
        /// directly, so at least one element must be added before they are read.
        /// </summary>
        private readonly List<IRepoItem> groupElements = new List<IRepoItem>();

        public FilterCatalogGroupItem(IRepoItem item)
            : base(DataHelper.VisualizeGroupName(item), false)
        {
        }

        public override string ParentCategoryName
        {
            get { return groupElements[0].Category; }
        }

        public override string LibraryCategoryName
        {
            get { return groupElements[0].LibraryCategoryName; }
        }

        public override string Tip
        {
            get { return Translator.Tr(groupElements[0].Group.GroupTip); }
            set {  }
        }


        internal void AddDefaultOption(IRepoItem item)
        {
            // Inserting at the front makes this the default even if options were added earlier;
            // its icon, when present, becomes the node image.
            groupElements.Insert(0, item);
            if (item.Icon16 != null)
                this.Image = item.Icon16;
        }

        internal void AddOption(IRepoItem item)
        {
            groupElements.Add(item);
        }

        public IRepoItem DefaultItem
        {
            get { return groupElements.FirstOrDefault(); }
        }

        public IList<IRepoItem> Elements
        {
            get { return groupElements.AsReadOnly(); }
        }

        public string GroupName
        {
            get { return DefaultItem == null ? null : DefaultItem.Group.Name; }
        }
    }
}
