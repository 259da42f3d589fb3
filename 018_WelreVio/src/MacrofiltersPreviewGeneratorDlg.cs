/*
 * Lets the user pick macrofilters of the loaded program and render them together into one PNG or
 * JPEG file. The constructor creates an undocked program editor panel whose canvas the preview
 * generator draws on, computes the dependency sets of the start macrofilter and of the displayed
 * macrofilter, fills the check list with only the displayed macrofilter checked, and starts in
 * manual selection mode. The selection combo box and the check list drive each other: an automatic
 * mode rechecks the list under a guard flag, and a check change made outside that guard switches
 * the mode back to manual. The editor panel lives as long as the dialog and is disposed with it.
 */
using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Program;
using ZENLEVIO.Common;
using ZENLEVIO.Forms;
using MessageBox = ZENLEVIO.Forms.MessageBox;

namespace WelreVio
{
    public partial class MacrofiltersPreviewGeneratorDlg : Form, ITranslatableControl
    {
        /// <summary>
        /// Pairs a macrofilter with a display text: list controls call ToString, which returns the
        /// macrofilter's Name.
        /// </summary>
        private class MacrofilterItemWrapper
        {
            public Macrofilter Macro { get; private set; }
            public MacrofilterItemWrapper(Macrofilter macro) { Macro = macro; }
            public override string ToString() { return Macro.Name; }
        }
        private ProgramModel programModel;
        private Macrofilter macrofilterCurrentlyDisplayed;
        private MacrofiltersPreviewGenerator generator;
        private string currentProjectFullPath = null;

        /// <summary>
        /// True only while comboBoxSelect_SelectedIndexChanged is checking items itself, so
        /// checkListBoxMacrofilters_CheckStateChanged does not force the combo back to manual mode
        /// halfway through an automatic selection.
        /// </summary>
        private bool automaticSelectionInProgress;

        /// <summary>
        /// Owned by this dialog and released in MacrofiltersPreviewGeneratorDlg_Disposed; its
        /// canvas is what the generator renders on.
        /// </summary>
        private UndockedProgramEditorPanel undockedProgramEditorPanel;
        /// <summary>
        /// Both sets are filled once in the constructor; the automatic selection modes test list
        /// items against them with Contains.
        /// </summary>
        private System.Collections.Generic.IEnumerable<Macrofilter> macrofiltersUsedInCurrentProgram;
        private System.Collections.Generic.IEnumerable<Macrofilter> macrofiltersUsedInCurrentMacrofilter;
        
        /// <summary>
        /// Builds only the controls; the model, generator and editor panel stay unset, so
        /// generation needs the other constructor.
        /// </summary>
        public MacrofiltersPreviewGeneratorDlg()
        {
            this.InitializeComponent();
        }

        public MacrofiltersPreviewGeneratorDlg(IUndockedProgramEditorPanelBuilder programEditorBuilder, ProgramModel programModel, Macrofilter macrofilterCurrentlyDisplayed, string currentProjectFullPath)
            : this()
        {
            // Chaining to this() first means the controls exist before any of the steps below
            // touch them.
            if (programModel == null) { throw new NullReferenceException(); }
            if (programEditorBuilder == null) { throw new NullReferenceException(); }
            this.programModel = programModel;
            this.macrofilterCurrentlyDisplayed = macrofilterCurrentlyDisplayed;
            this.currentProjectFullPath = currentProjectFullPath;
            this.undockedProgramEditorPanel = programEditorBuilder.CreateNewUndockedProgramEditorPanel();
            this.generator = new MacrofiltersPreviewGenerator(this.undockedProgramEditorPanel.ProgramEditorPanel.Canvas);
            Disposed += MacrofiltersPreviewGeneratorDlg_Disposed;

            Translator.RegisterTranslation(this);

            // The dependency sets must exist before the combo index is set, because the index
            // change fires the handler that reads them.
            FillUsedMacrofiltersEnumerations();
            PopulateMacrofiltersList();
            // Runs after InitializeComponent has created the three combo items, which it
            // overwrites by index.
            Retranslate();
            // Moving from no selection to index 0 fires the change handler, which does nothing for
            // manual mode, so the initial check from PopulateMacrofiltersList survives.
            comboBoxSelect.SelectedIndex = 0;
        }

        private void FillUsedMacrofiltersEnumerations()
        {
            // Dependencies of the start macrofilter stand for the whole program.
            this.macrofiltersUsedInCurrentProgram = MacrofiltersDependenciesHelper.FindUsedMacrofilters(this.programModel.StartMacrofilter);
            this.macrofiltersUsedInCurrentMacrofilter = MacrofiltersDependenciesHelper.FindUsedMacrofilters(this.macrofilterCurrentlyDisplayed);
        }

        /// <summary>
        /// The panel comes from the builder rather than the designer's components container, so it
        /// is released here.
        /// </summary>
        private void MacrofiltersPreviewGeneratorDlg_Disposed(object sender, EventArgs e)
        {
            if (this.undockedProgramEditorPanel != null)
            {
                this.undockedProgramEditorPanel.Dispose();
            }
        }

        /// <summary>
        /// Lists browsable macrofilters with only the displayed one checked; when no listed item
        /// matches it, nothing starts checked and Generate stays disabled.
        /// </summary>
        private void PopulateMacrofiltersList()
        {
            this.checkListBoxMacrofilters.PopulateListWithMacrofilters(
                this.programModel,
                macrofilter => macrofilter == macrofilterCurrentlyDisplayed ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal,
                null,
                macrofilter => macrofilter.IsBrowsable);
            RefreshGenerateButtonEnabling();
        }

        /// <summary>
        /// Path.GetFullPath throws for malformed paths, so any exception counts as invalid; used
        /// only to guard the save dialog's starting folder.
        /// </summary>
        private static bool IsPathValid(string path)
        {
            try
            {
                Path.GetFullPath(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the designer's English texts; combo items are replaced in place so the current
        /// SelectedIndex is kept.
        /// </summary>
        public void Retranslate()
        {
            Text = Translator.Tr("Macrofilter Preview Generator");
            labelMacrofilters.Text = Translator.Tr("Select macrofilters for preview generation.");
            saveFileDialog.Filter = Translator.Tr("Image files (*.png)(*.jpg)|*.png;*.jpg");
            generateButton.Text = Translator.Tr("Generate Preview");
            closeButton.Text = Translator.Tr("Close");
            checkBoxUseTransparentBackground.Text = Translator.Tr("Use transparent background");
            checkBoxSortByUsage.Text = Translator.Tr("Sort macrofilters using dependencies");
            checkBoxUsePreferredMaxWidth.Text = Translator.Tr("Use preferred maximum width of output image:");
            checkBoxAllBlocksActive.Text = Translator.Tr("Draw all blocks as executed");
            labelSelectionMode.Text = Translator.Tr("Selection mode:");
            comboBoxSelect.Items[0] = Translator.Tr("Macrofilters selected manually");
            comboBoxSelect.Items[1] = Translator.Tr("Macrofilters used in current program");
            comboBoxSelect.Items[2] = Translator.Tr("Macrofilters used in current macrofilter");
        }

        private void saveFileImagePath_FileNameChanged(object sender, EventArgs e)
        {
            RefreshGenerateButtonEnabling();
        }

        private void generateButton_Click(object sender, EventArgs e)
        {
            // Start browsing in the project's folder only when the project path is non-blank and
            // parses; otherwise the dialog keeps its own default.
            if (!string.IsNullOrWhiteSpace(currentProjectFullPath) && IsPathValid(currentProjectFullPath))
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(currentProjectFullPath);
            
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                var useTransparentBackground = checkBoxUseTransparentBackground.Checked;
                var imagePath = saveFileDialog.FileName;
                // Example: "Preview.JPG" gives ".jpg" and JPEG; ".bmp" or no extension falls
                // through to PNG data while the file name keeps what the user typed.
                string imageExtension = Path.GetExtension(imagePath)?.ToLower();
                ImageFormat imageFormat = imageExtension == ".png" ? ImageFormat.Png :
                    imageExtension == ".jpg" || imageExtension == ".jpeg" ? ImageFormat.Jpeg : ImageFormat.Png;

                // JPEG cannot store transparency, so the user either accepts an opaque background
                // or cancels the whole generation.
                if (imageFormat == ImageFormat.Jpeg && useTransparentBackground)
                {
                    if (MessageBox.ShowCustom(new MessageBoxParameters()
                    {
                        Owner = this,
                        Header = Translator.Tr("Do you want to generate the preview without transparent background?"),
                        Message = Translator.Tr("JPG format does not support transparency."),
                        Buttons = MessageBoxButtons.OKCancel,
                        Icon = MessageBoxIcon.Warning,
                        CustomOKText = Translator.Tr("&Generate")
                    }) != DialogResult.OK)
                        return;

                    useTransparentBackground = false;
                }

                var macrofiltersToRender = checkListBoxMacrofilters.CheckedMacrofilters.ToList();
                // Null passes no width limit; otherwise the value lies in 100..32768 by the
                // NumericUpDown limits, 1500 by default.
                int? maximumImageWidthOrNot = null;
                if (checkBoxUsePreferredMaxWidth.Checked)
                    maximumImageWidthOrNot = (int)numericUpDownMaxWidth.Value;

                System.Drawing.Bitmap previewBitmap = null;
                string errorMessage = null;
                // QuickCommandAccess is a global editor setting; it is forced to Hide only for
                // rendering and restored in finally even when generation throws.
                var savedQuickCommandAccess = AVSSettings.Instance.Options.ProgramEditorSettings.QuickCommandAccess;
                try
                {
                    AVSSettings.Instance.Options.ProgramEditorSettings.QuickCommandAccess = QuickCommandAccess.Hide;
                    
                    Cursor.Current = Cursors.WaitCursor;
                    previewBitmap = generator.GeneratePreviewsBitmap(macrofiltersToRender, programModel.StartMacrofilter, useTransparentBackground, checkBoxSortByUsage.Checked, maximumImageWidthOrNot, checkBoxAllBlocksActive.Checked, ref errorMessage);
                }
                catch (Exception ex)
                {
                    // Only logged here; previewBitmap stays null, so the else branch below shows
                    // the generic failure message.
                    Log.Instance.WriteMessage(TallaRo.LogLevel.Error, "Exception during generating macrofilters preview." + ex.Message);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                    AVSSettings.Instance.Options.ProgramEditorSettings.QuickCommandAccess = savedQuickCommandAccess;
                }

                if (previewBitmap != null)
                {
                    try
                    {
                        previewBitmap.Save(imagePath, imageFormat);
                        if (MessageBox.Show(this, "", Translator.Tr("Do you want to open the generated preview?"), Translator.Tr("Macrofilters preview has been successfully generated."), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            System.Diagnostics.Process.Start(imagePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        string message = Translator.Tr("Failed to save the file with macrofilters preview.");
                        // After a failed save, bitmaps wider or taller than 5000 px get a size
                        // hint, e.g. 6200 by 900 adds "(6200, 900)".
                        if (previewBitmap.Width > 5000 ||
                            previewBitmap.Height > 5000)
                        {
                            message += ("\r\n" + string.Format(Translator.Tr("Preview bitmap is too large ({0})."),
                                                               previewBitmap.Width + ", " + previewBitmap.Height));
                        }
                        message += Environment.NewLine + ex.Message;
                        MessageBox.Show(this, "", Translator.Tr("Could not generate preview"), message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    // Reached after both a successful and a failed save, since the catch above
                    // handles errors from Save and Process.Start.
                    previewBitmap.Dispose();
                }
                else
                {
                    string message = Translator.Tr("Failed to create the macrofilters preview.");
                    // errorMessage comes from the generator's ref parameter; when it threw
                    // instead, the message stays null and only the generic text is shown.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        message += "\r\n" + errorMessage;
                    }
                    MessageBox.Show(this, "", Translator.Tr("Could not generate preview"), message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The width box is editable only while its option is checked, matching when
        /// generateButton_Click reads it.
        /// </summary>
        private void checkBoxUsePreferredMaxWidth_CheckedChanged(object sender, EventArgs e)
        {
            numericUpDownMaxWidth.Enabled = checkBoxUsePreferredMaxWidth.Checked;
        }

        /// <summary>
        /// Generate is enabled while at least one item is checked; called after populating and
        /// after every check change.
        /// </summary>
        private void RefreshGenerateButtonEnabling()
        {
            generateButton.Enabled = checkListBoxMacrofilters.CheckedObjects.Any();
        }

        /// <summary>
        /// Index 1 checks exactly the macrofilters in the program's dependency set and unchecks the
        /// rest, index 2 does the same for the displayed macrofilter, and index 0 leaves checks
        /// alone; the flag is cleared in finally so a throwing CheckAll cannot leave it set.
        /// </summary>
        private void comboBoxSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxSelect.SelectedIndex == 1)
            {
                try
                {
                    automaticSelectionInProgress = true;
                    this.checkListBoxMacrofilters.CheckAll(o => macrofiltersUsedInCurrentProgram.Contains(o) ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                }
                finally
                {
                    automaticSelectionInProgress = false;
                }
            }
            else if (comboBoxSelect.SelectedIndex == 2)
            {
                try
                {
                    automaticSelectionInProgress = true;
                    this.checkListBoxMacrofilters.CheckAll(o => macrofiltersUsedInCurrentMacrofilter.Contains(o) ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                }
                finally
                {
                    automaticSelectionInProgress = false;
                }
            }
        }

        /// <summary>
        /// A check change outside an automatic selection means the list no longer matches that
        /// mode's set, so the mode becomes manual; the button state is refreshed either way.
        /// </summary>
        private void checkListBoxMacrofilters_CheckStateChanged(object tag, System.Windows.Forms.VisualStyles.CheckBoxState state)
        {
            if (!automaticSelectionInProgress)
            {
                comboBoxSelect.SelectedIndex = 0;
            }
            RefreshGenerateButtonEnabling();
        }
    }
}
