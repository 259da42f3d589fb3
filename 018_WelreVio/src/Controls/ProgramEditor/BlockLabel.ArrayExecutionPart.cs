/*
 * Shows an array instance's execution count as a bracketed execution-marker part, such as "[5]",
 * and rewrites its text in place when new results arrive.
 */
using WelreVio.Program;

namespace WelreVio.Controls.ProgramEditor
{
    partial class BlockLabel
    {
        private class ArrayExecutionPart : TextLabelPart
        {
            public ArrayExecutionPart(InstanceExecutionResult results) : base(GetArrayExecutionText(results), LabelProperties.ExecutionMarker)
            {
            }

            static string GetArrayExecutionText(InstanceExecutionResult results)
            {
                // A block that has not executed yet, or a negative count, shows empty brackets
                // "[]".
                if (!results.Executed || results.ArrayExecutionCount < 0)
                    return "[]";
                else
                    return string.Format("[{0}]", results.ArrayExecutionCount);
            }

            public void Update(InstanceExecutionResult results)
            {
                Text = GetArrayExecutionText(results);
            }
        }
    }
}
