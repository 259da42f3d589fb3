/*
 * Declares the contract between a step-based import dialog and its host. The host subscribes to
 * per-step validation events, to init events for steps 3 and 4 and the summary, and to CanFinish.
 * It pushes data in through write-only properties such as DataSets, AvailableQuestions and
 * Summary, and reads the user's choices back through get-only properties such as ImagesPath,
 * SelectedQuestion, UseExistingSettings and Directories.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
    public interface IZillinImportDialog : IDisposable
    {
        DialogResult ShowDialog(IWin32Window owner);

        event ValidateResult ValidateStep1_Paths;
        event ValidateResult ValidateStep2_Datasets;
        event ValidateResult ValidateStep4_QuestionSelector;
        event ValidateResult ValidateStep3_Directories;

        event Action InitStep3_Directories;
        event Action InitStep4_QuestionSelector;

        event Action InitSummary;

        event ValidateResult CanFinish;
        event Func<string, string, string> ValidateStep3_DirectorySelected;

        // Step 1 Paths

        string JsonPath { get; set; }

        // Step 2 Data Sets

        IEnumerable<string> DataSets     { set; }
        IEnumerable<string> SelectedDataSets { get; }

        // Step 3 Dirs

        List<string> AvailableQuestions { set; }

        // Summary
        string Summary { set; }

        // Results

        // first step
        string ImagesPath { get; }

        // fourth step
        string SelectedQuestion { get; }

        bool HasQuestionSelector { get; set; }

        
        // second step
        bool UseExistingSettings { get; }

        // third step        
        List<DirectoryClassPair> Directories { get; set; }

        bool DataSetsReadonly { set; }

        void Close();                
    }

    /// <summary>
    /// The ref flag lets a handler write back to the raiser whether the request for the listed
    /// names succeeded.
    /// </summary>
    public delegate void ModelRemoveRequestDelegate(List<string> names, ref bool success);

    /// <summary>
    /// This is the signature shared by every step-validation event and by CanFinish.
    /// </summary>
    public delegate void ValidateResult(ValidationResult result);
}
