using System.Collections.Generic;
using System.Drawing;
using WelreVio.Program;

namespace WelreVio.Repository
{
    /// <summary>
    /// Repo item/index handle.
    /// 
    /// This interface exposes various properties and methods to
    /// manipulate filter's type.
    /// </summary>
    public interface IRepoItem
    {
        /// <summary>
        /// Gets internal name of RepoItem (same as Function field 
        /// in garmetra meta file).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets hierarchical category name of RepoItem (separated by dots).
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets hierarchical repo item group path.
        /// </summary>
        RepoGroupDescription Group { get; }

        /// <summary>
        /// Gets macro access (normal, event handler, worker task).
        /// </summary>
        MacroAccess Access { get; }

        /// <summary>
        /// Gets RepoItem description in XML Format
        /// </summary>
        string Tip { get; }

        /// <summary>
        /// Gets repo item usage tip.
        /// </summary>
        string UsageTip { get; }

        /// <summary>
        /// Gets RepoItem usage hint.
        /// </summary>
        string Hints { get; }

        /// <summary>
        /// Gets repo item filter tags.
        /// </summary>
        string Tags { get; }

        /// <summary>
        /// Gets library category name of RepoItem.
        /// </summary>
        string LibraryCategoryName { get; }

        /// <summary>
        /// Gets if this filter can be reruned.
        /// </summary>
        bool CanRerun { get; }

        /// <summary>
        /// Gets if this filter is a template.
        /// </summary>
        bool IsTemplate { get; }

        /// <summary>
        /// Gets type of filter (pure function, loop accumulator etc.).
        /// </summary>
        FilterType FilterType { get; }

        /// <summary>
        /// Gets kind of filter (macro, expressions, parameter access block etc.).
        /// </summary>
        FilterKind FilterKind { get; }

        /// <summary>
        /// Gets user level of macrofilter.
        /// </summary>
        UserLevel UserLevel { get; }

        /// <summary>
        /// Gets ProgramSection describing section where filter should be placed by default.
        /// </summary>
        MacrofilterVariantSectionType? DefaultSection { get; }

        /// <summary>
        /// Gets flag indicating whether the filter can grab the image from camera device.
        /// </summary>
        bool IsGrabImage { get; }

        /// <summary>
        /// Gets flag indicating whether the filter can be run reversed.
        /// </summary>
        bool IsReversible { get; }

        /// <summary>
        /// Gets flag indicating whether execution of this macrofilter can be invoked on array data in array execution mode.
        /// </summary>
        bool IsArrayExecutionAllowed { get; }

        #region Get filter icons

        /// <summary>
        /// Gets repo item 16x16 icon.
        /// </summary>
        Image Icon16 { get; }

        /// <summary>
        /// Gets repo item 24x24 icon.
        /// </summary>
        Image Icon24 { get; }

        /// <summary>
        /// Gets repo item 32x32 icon.
        /// </summary>
        Image Icon32 { get; }

        /// <summary>
        /// Gets repo item 48x48 icon.
        /// </summary>
        Image Icon48 { get; }

        #endregion

        /// <summary>
        /// Gets list of input ports.
        /// </summary>
        IList<IRepoInput> Inputs { get; }

        /// <summary>
        /// Gets list of output ports.
        /// </summary>
        IList<IRepoOutput> Outputs { get; }

        /// <summary>
        /// Checks if repo item is valid.
        /// </summary>
        bool IsValid { get; }
    }
}
