/*
 * Builds the multi-line tooltip for a repository item. It starts with the item's own tip, then
 * adds sections for inputs, regular outputs and diagnostic outputs. For native filters it adds the
 * complexity level and module list, and it ends with tags. A section is skipped when it has
 * nothing to show and is preceded by a blank line only when text already exists.
 */
using WelreVio.Repository;
using ZENLEVIO.Common;
using System;
using System.Linq;
using System.Text;

namespace WelreVio
{
    public static class RepositoryExtensions
    {
        public static string GenerateDescriptionTip(this IRepoItem repoItem)
        {
            var sb = new StringBuilder();
            sb.Append(repoItem.Tip);

            if (repoItem.Inputs.Count > 0)
            {
                // Only the two AppendLine calls depend on sb.Length; the header after the
                // semicolon is always appended. For tip "Adds" and one input a with type name T
                // this gives "Adds", a blank line, "Inputs:" and "   a : T".
                if (sb.Length > 0) sb.AppendLine().AppendLine(); sb.Append(Translator.Tr("Inputs")).Append(":");
                foreach (var input in repoItem.Inputs)
                {
                    sb.AppendLine();
                    sb.AppendFormat("   {0} : {1}", input.Name, input.Type.GetTypeName());
                }
            }

            // A single pass decides which output sections are needed, so a filter with only
            // diagnostic outputs shows no empty Outputs header.
            bool hasDiag = false; bool hasRegular = false;
            foreach (var output in repoItem.Outputs)
                if (output.IsDiagnostic) hasDiag = true;
                else hasRegular = true;

            if (hasRegular)
            {
                if (sb.Length > 0) sb.AppendLine().AppendLine(); sb.Append(Translator.Tr("Outputs")).Append(":");
                foreach (var output in repoItem.Outputs)
                    if (!output.IsDiagnostic)
                    {
                        sb.AppendLine();
                        // Outputs print the type object's own string form, whereas inputs use
                        // GetTypeName.
                        sb.AppendFormat("   {0} : {1}", output.Name, output.Type);
                    }
            }

            if (hasDiag)
            {
                if (sb.Length > 0) sb.AppendLine().AppendLine(); sb.Append(Translator.Tr("Diagnostic outputs")).Append(":");
                foreach (var output in repoItem.Outputs)
                    if (output.IsDiagnostic)
                    {
                        sb.AppendLine();
                        sb.AppendFormat("   {0} : {1}", output.Name, output.Type);
                    }
            }

            if (repoItem.FilterKind == FilterKind.NativeFilter)
            {
                if (sb.Length > 0) sb.AppendLine().AppendLine(); sb.Append(Translator.Tr("Complexity Level")).Append(": ");
                sb.Append(repoItem.UserLevel.ToTranslatedString());
                var nativeRepoItem = repoItem as NativeFilterRepoItem;
                if (nativeRepoItem != null)
                {
                    sb.AppendLine(); sb.Append(Translator.Tr("Module")).Append(": ");
                    sb.Append(String.Join(", ", nativeRepoItem.LicenseModules));
                }
            }

            if (!string.IsNullOrEmpty(repoItem.Tags))
            {
                if (sb.Length > 0) sb.AppendLine().AppendLine(); sb.Append(Translator.Tr("Tags")).Append(": ");
                sb.Append(repoItem.Tags);
            }

            return sb.ToString();
        }
    }
}
