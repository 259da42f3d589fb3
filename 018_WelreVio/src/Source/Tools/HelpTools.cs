/*
 * Maps a repository item to a help page path and opens it. Queue items get a page named after the
 * item, and filter kinds with a fixed page use that page. Native filters with a custom URL get an
 * "external::" address, and every other item gets a path built from its category and name. Show
 * starts external addresses with Process.Start and passes all others to TallaRoHelp.
 */
using System.Diagnostics;
using WelreVio.Repository;

namespace WelreVio.Source.Tools
{
    public static class HelpTools
    {
        public static string GetHelpURLForRepoItem(IRepoItem item)
        {
            // A null item yields an empty string, which OpenHelpForRepoItem treats as having no
            // help page.
            if (item == null) return string.Empty;

            // managed queue
            if (item.FilterKind == FilterKind.QueueAccessBlock)
            {
                return "filters/Queues/" + item.Name + ".html";
            }
            else
            {
                string url = GetUrlForFilterKind(item.FilterKind);
                if (url != null) 
                    return url;

                if (item is NativeFilterRepoItem)
                {
                    var nativeFilter = (NativeFilterRepoItem) item;
                    if (!string.IsNullOrEmpty(nativeFilter.CustomHelpUrl))
                    {
                        return "external::" + nativeFilter.CustomHelpUrl;
                    }
                }

                string category;
                // Drops everything up to the first "::", removes spaces and turns any remaining
                // "::" into "_". For example, "A::B C::D" becomes "BC_D", giving
                // filters/BC_D/<name>.html.
                if (item.Category.Contains("::")) category = item.Category.Substring(item.Category.IndexOf("::") + 2);
                else category = item.Category;
                category = category.Replace(" ", "").Replace("::", "_");

                return "filters/" + category + "/" + item.Name + ".html";
            }
        }

        public static string GetUrlForFilterKind(FilterKind kind)
        {
            switch (kind)
            {
                case FilterKind.MacroFilter: return "user_interface/CreatingMacrofilters.html";
                case FilterKind.ExpressionsFilter: return "programming_model/Formulas.html";
                case FilterKind.ParameterAccessBlock: return "user_interface/ProjectExplorer.html#GlobalParameters";
                case FilterKind.CommentBlock: return "user_interface/ConnectingAndConfiguringFilters.html#CommentBlock";
                case FilterKind.UnknownFilter: return null;
                case FilterKind.QueueAccessBlock: return "user_interface/ProjectExplorer.html#Queues";
                default: return null;
            }
        }

        public static void OpenHelpForRepoItem(IRepoItem item)
        {
            string url = GetHelpURLForRepoItem(item);
            if (string.IsNullOrEmpty(url)) return;
            else Show(url);
        }

        public static void Show(string url)
        {
            if (url.StartsWith("external::"))
            {
                // Skips the 10-character "external::" prefix, leaving the custom URL exactly as
                // GetHelpURLForRepoItem added it.
                Process.Start(url.Substring(10));
            }
            else
            {
                TallaRoHelp.Show(url);
            }
        }
    }
}
