/*
 * Defines the EventArgs payloads exchanged around the training server link: progress updates, raw
 * answers, solved elements, status snapshots, closed tasks, request ids and automatic training
 * results. Classes built through a constructor keep private setters, so only the constructor
 * assigns their values. The others have no constructor and are filled through public setters after
 * creation.
 */
using TallaRo.Data.Dialogs.DeepLearning.Config;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using BravaRex;
using System;
using System.Collections.Generic;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    /// <summary>
    /// Wraps a single progress update; this is the payload type of
    /// IServerCommunication.ProgressReceived.
    /// </summary>
    public class ProgressReceivedEventArgs:EventArgs
    {
        public ProgressInfo ProgressInfo { get; private set; }

        public ProgressReceivedEventArgs(ProgressInfo progressInfo)
        {
            ProgressInfo = progressInfo;
        }
    }

    /// <summary>
    /// Holds the answer text exactly as received, with no parsing;
    /// IServerCommunication.PreviousResultReceived carries this type.
    /// </summary>
    public class ServerAnswerEventArgs : EventArgs
    {
        public string Answer { get; private set; }

        public ServerAnswerEventArgs(string answer)
        {
            Answer = answer;
        }
    }

    /// <summary>
    /// Has no constructor and both setters are public, so either property stays null unless the
    /// sender assigns it.
    /// </summary>
    public class ElementSolvedEventArgs : EventArgs
    {
        public TrainingElement Element { get; set; }
        /// <summary>
        /// Written with its full namespace so that it names the Communication SolutionData type.
        /// </summary>
        public TallaRo.Data.Dialogs.DeepLearning.Communication.SolutionData SolutionData { get; set; }
    }

    /// <summary>
    /// Status snapshot in which every value-type member is nullable, so each field can be left
    /// unset on its own. Readers must check HasValue before use, and the reference-type members may
    /// likewise be null.
    /// </summary>
    public class StatusChangedEventArgs : EventArgs
    {
        public TrainingMode? TrainingMode { get; set; }
        public bool? Locked { get; set; }
        public bool? Training { get; set; }
        public float? BestRocAuc { get; set; }
        public float? BestTestRocAuc { get; set; }
        public float? BestMbvmAnomalyScore { get; set; }
        public float? BestMbvmAnomalyScoreP75 { get; set; }
        public string CurrentTrainingImageDisplayName { get; set; }
        public string CurrentTrainingImageFilePath { get; set; }
        public TrainingClass CurrentElementClass { get; set; }
        public bool? VitalTasksAllowed { get; set; }
        public string ClassesDetailsPretty { get; set; }
        public string UserName { get; set; }
        public string DeviceName { get; set; }
        public List<string> ClassesNames { get; set; }
        public TrainingPerformance TrainingPerformance { get; set; }
        public MdvmSplitDetails TrainingDetails { get; set; }
        public MdvmSplitDetails ValidationDetails { get; set; }
        public MdvmSplitDetails TestDetails { get; set; }
        public SemiunsupervisedMethod? SemiunsupervisedMethod { get; set; }
        public string NetworkDescription { get; set; }
        public string SolvingProtocol { get; set; }
        public ProcessingMethod? ProcessingMethod { get; set; }
        public int? CumulativeValidationSamplesCount { get; set; }
        public int? CumulativeTestSamplesCount { get; set; }
        public LabelsInfo LabelsInfo { get; set; }
        public GuiSettings GuiSettings { get; set; }
        public OtsThresholds OtsThresholds { get; set; }
        public int? HeatmapsCount { get; set; }
    }

    public class CloseEventArgs : EventArgs
    {
        public Guid TaskId { get; set; }
    }

    /// <summary>
    /// The id is assigned only by the constructor and is read-only to other code.
    /// </summary>
    public class RequestEventArgs : EventArgs
    {
        public Guid trainingTaskId { get; private set; }

        public RequestEventArgs(Guid trainingTaskId)
        {
            this.trainingTaskId = trainingTaskId;
        }
    }

    /// <summary>
    /// Either score may be null, while StopReason, being a non-nullable enum, always holds a value.
    /// </summary>
    public class AutomaticTrainingEventArgs:EventArgs
    {
        public StopReason StopReason { get; set; }
        public float? OverallScore { get; set; }
        public float? TestsetScore { get; set; }

        public AutomaticTrainingEventArgs(StopReason stopReason, float? overallScore, float? testsetScore)
        {
            StopReason = stopReason;
            OverallScore = overallScore;
            TestsetScore = testsetScore;
        }
    }
}
