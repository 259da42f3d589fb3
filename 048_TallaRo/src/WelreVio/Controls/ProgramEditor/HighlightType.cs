/*
 * Declares highlight kinds as single-bit flags, so one element can carry several at once: combine
 * them with | and test them with & or HasFlag.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    [Flags]
    public enum HighlightType
    {
        None = 0,
        Valid = 1 << 0,
        Invalid = 1 << 1,
        Source = 1 << 2,
        AddPrimaryPort = 1 << 3,
        AddSecondaryPort = 1 << 4,
        PrimaryDiagnosticOutput = 1 << 5,
        SecondaryDiagnosticOutput = 1 << 6,
        ContextMenu = 1 << 7,
        AddInput = 1 << 8,
        AddOutput = 1 << 9,
        Sibling = 1 << 10,
        Expose = 1 << 11,
        Editing = 1 << 12,
        Undo = 1 << 13,
        Suggestion = 1 << 14,
        Connected = 1 << 15,
        AccessiblePort = 1 << 16,
        Found = 1 << 17,
        FoundNonReplaceable = 1 << 18,
        VirtualPort = 1 << 19,
        Dependency = 1 << 20,
        Temporary = 1 << 21,
        FrontElementHighlight = 1 << 22,
        Selected = 1 << 23,
        GrabSectionSuggestion = 1 << 24,
        HoveredElement = 1 << 25,
        IndicatorOnly = 1 << 26,
        OutputIndicator = 1 << 27,
        SelectColor = 1 << 28,
        SelectedBlockInput = 1 << 29,
        /// <summary>
        /// Bit 30 is the highest bit below the int sign bit, so a member at 1 &lt;&lt; 31 would
        /// make the enum value negative.
        /// </summary>
        ToolkitElement = 1 << 30,
    }
}
