using Garmetra;

namespace TallaRo.Data.Dialogs {
  /// <summary>
  /// Undo step that stores a region reference for later restoration.
  /// </summary>
  internal class RegionUndoStep : IUndoStep {

    /// <summary>
    /// Reference to region.
    /// </summary>
    public global::Garmetra.Data Region;

  }
}
