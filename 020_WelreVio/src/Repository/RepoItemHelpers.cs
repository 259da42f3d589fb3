/*
 * Decides whether a filter is shown to end users. It is hidden when its category contains
 * Unapproved, Experimental or Deprecated, its name contains Deprecated or Experimental, or its
 * name ends with Internal; all checks are case-sensitive.
 */
using TallaRo;
using WelreVio.Program;
using ZENLEVIO.Common;
using System;
using System.Linq;

namespace WelreVio.Repository
{
    public static class RepoItemHelpers
    {
        public static bool IsItemAccessibleToEndUser(IRepoItem item)
        {
            if (item.Category.Contains("Unapproved") || item.Category.Contains("Experimental") || item.Category.Contains("Deprecated")
              || item.Name.Contains("Deprecated") || item.Name.Contains("Experimental") || item.Name.EndsWith("Internal"))
            {
                return false;
            }
            return true;
        }
    }
}
