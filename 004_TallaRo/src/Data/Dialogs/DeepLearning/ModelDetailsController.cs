using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning {
  /// <summary>
  /// Model details controller.
  /// </summary>
  internal class ModelDetailsController : IModelDetailsController {
    #region Private fields.

    readonly IModelDetailsView view;
    readonly ModelDetailsData model;
    IWin32Window ownerWindow;

    #endregion

    #region Constructors.

    /// <summary>
    /// Model details controller constructor.
    /// </summary>
    /// <param name="view">Model details view to be controlled.</param>
    /// <param name="model">Model data to be modified.</param>
    public ModelDetailsController(IModelDetailsView view, ModelDetailsData model) {
      this.view = view;
      this.model = model;
      // The view receives the model before any null check, so it may hold null when the dialog
      // later refuses to open.
      view.Model = model;
    }

    #endregion

    #region Implemented interfaces.

    /// <summary>
    /// Model details controller implementation.
    /// </summary>
    /// <param name="owner">Owner.</param>
    /// <returns>Dialog result.</returns>
    public DialogResult ShowDialog(IWin32Window owner) {
      ownerWindow = owner;
      // With no model the view is never filled or shown; the caller gets Cancel after the warning.
      if (model == null) {
        ShowMessageBox(Translator.Tr("Model does not exist"), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        return DialogResult.Cancel;
      }
      view.SetData();
      return view.ShowDialog(owner);
    }

    /// <summary>
    /// Method shows message box.
    /// </summary>
    /// <param name="header">Message header.</param>
    /// <param name="message">Message contents.</param>
    /// <param name="buttons">Buttons to be shown.</param>
    /// <param name="icon">Icon to be shown.</param>
    /// <returns>Dialog result.</returns>
    public DialogResult ShowMessageBox(string header, string message, MessageBoxButtons buttons, MessageBoxIcon icon) {
      // Parents the box to the dialog while it is visible, otherwise to the owner passed to
      // ShowDialog, which stays null until ShowDialog runs.
      return view.ShowMessageBox(view.Form?.Visible == true ? view.Form : ownerWindow, Translator.Tr("Deep Learning Editor"), header, message, buttons, icon);
    }

    #endregion

  }
}
