using System;
using System.Linq;
using System.Xml.Serialization;
using ZENLEVIO.Common;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreVio
{
    /// <summary>
    /// Filter icon size.
    /// </summary>
    public enum FilterIconSize
    {
        /// <summary>
        /// Values are pixel sizes, so the enum can be cast directly to an icon dimension.
        /// </summary>
        Tiny = 16,
        Small = 24,
        Medium = 32,
        Large = 48
    }

    /// <summary>
    /// Access condition for auxiliary filter command button.
    /// </summary>
    public enum QuickCommandAccess
    {
        /// <summary>Auxiliary commands are always hidden.</summary>
        Hide,

        /// <summary>Auxiliary commands are visible when cursor is over a filter.</summary>
        ShowOnHover,

        /// <summary>Auxiliary commands are visible for all filters.</summary>
        ShowAlways,

        /// <summary>Auxiliary commands are visible for selected filters.</summary>
        ShowOnSelection
    }

    /// <summary>
    /// Editor's filter view type.
    /// </summary>
    public enum EditorViewType
    {
        /// <summary>
        /// Editor filter layout shows most of filter details (icons, preview),
        /// as well as results and inputs of filters.
        /// </summary>
        Full,

        /// <summary>
        /// Editor filter layout is minimal, but results and inputs are available.
        /// </summary>
        Compact,

        /// <summary>
        /// Editor filter layout is minimal, but results and inputs are available, and the filter preview is displayed.
        /// </summary>
        PreviewedCompact,

        /// <summary>
        /// Editor filter layout is minimal and does not display results nor inputs.
        /// </summary>
        Minimal
    }

    /// <summary>
    /// View type in the results panel.
    /// </summary>
    public enum ResultsContentMode
    {
        /// <summary>
        /// Results panel refreshes itself to display the results from the selected filter.
        /// </summary>
        Selection,

        /// <summary>
        /// Results panel displays results according to the current macrofilter's setup.
        /// </summary>
        CurrentMacrofilter
    }

    /// <summary>
    /// A visibility filter for results.
    /// </summary>
    [Flags]
    public enum ResultsContentFilter
    {
        /// <summary>No filtering.</summary>
        None = 0,
        /// <summary>Only visible results.</summary>
        Visible = 1,
        /// <summary>Only results that have a textual or metatextual representation.</summary>
        Textual = 2,
        /// <summary>Only results that are views of IRCheckedLocationSetSets.</summary>
        Checked = 4,
        /// <summary>Only values of LocationSets with non-empty labels.</summary>
        Labeled = 8,
    }

    /// <summary>
    /// 3D system.
    /// </summary>
    public enum Default3DSystem
    {
        RightHandZUp,
        RightHandYUp,
        LeftHandZUp,
        LeftHandYUp
    }

    /// <summary>
    /// Color theme type.
    /// </summary>
    public enum ColorTheme
    {
        Blue,
        Black,
        Silver,
        Islander,
        None
    }

    /// <summary>
    /// Recent directory type.
    /// </summary>
    public enum RecentDirType : int
    {
        /// <summary>
        /// Values are distinct bits so types can be combined; All is the union of all four, which
        /// is 15.
        /// </summary>
        Program = 1,
        Console = 2,
        Filter = 4,
        Plugin = 8,
        All = Program | Console | Filter | Plugin
    }

    /// <summary>
    /// DRAMEVAN editions a setting is disabled in.
    /// </summary>
    [Flags]
    public enum SettingExclusion
    {
        None = 0,
        Lite = 1,
        Smart = 2,
        Professional = 4,
        OpenCV = 8,
        /// <summary>
        /// All equals the four edition bits combined, 1 + 2 + 4 + 8 = 15, and must be updated if an
        /// edition is added.
        /// </summary>
        All = 15
    }
}
