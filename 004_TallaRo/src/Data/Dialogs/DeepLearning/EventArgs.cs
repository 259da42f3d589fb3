/*
 * Event argument types passed from the server communication layer to its listeners. They carry raw
 * XML answers, yes/no replies, closing state, server status, solved elements with their heatmaps,
 * and progress reports. ProgressReceivedEventArgs also carries values that handlers write back.
 * The post-training request reads those values to decide whether to stop.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class ServerAnswerEventArgs : System.EventArgs
    {
        public System.Xml.XmlElement Data;
    }

    public class RequestEventArgs : System.EventArgs
    {
        public bool Answer;
    }

    public class CloseEventArgs : EventArgs
    {
        public Boolean GracefulClosing;
        public Boolean NewModelSaved;

        /// <summary>
        /// The second argument is stored as NewModelSaved; the post-training request passes true
        /// there and its terminatedByUser flag as gracefulClosing.
        /// </summary>
        public CloseEventArgs (Boolean gracefulClosing, Boolean postTrainingClassificationFinished)
        {
            GracefulClosing = gracefulClosing;
            NewModelSaved = postTrainingClassificationFinished;
        }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        public readonly ServerStatus NewStatus;

        public StatusChangedEventArgs (ServerStatus newStatus)
        {
            NewStatus = newStatus;
        }
    }

    public class ElementSolvedEventArgs : EventArgs
    {
        public TrainingElement Element { get; }
        public List<BravaRex.Image> Heatmaps { get; }
        public Boolean PostTrainingSolution { get; }

        public ElementSolvedEventArgs(TrainingElement te, List<BravaRex.Image> hs, Boolean postTrainingSolution)
        {
            Element = te;
            // The list is held by reference, and both solution requests dispose these images right
            // after raising the event, so handlers must copy anything they keep.
            Heatmaps = hs;
            PostTrainingSolution = postTrainingSolution;
        }
    }

    public class ProgressReceivedEventArgs : EventArgs
    {
        public ProgressInfo Progress;
        public Boolean ResponseNeeded { get; set; } = true;
        public StopReason CancelReason { get; set; }
        /// <summary>
        /// Nullable and false by default; only an explicit true, together with a matching
        /// CancelReason, clears the post-training queue.
        /// </summary>
        public Boolean? CancelAfterTraining { get; set; } = false;

        public ProgressReceivedEventArgs () { }
        public ProgressReceivedEventArgs (ProgressInfo progress, Boolean responseNeeded)
        {
            Progress = progress;
            ResponseNeeded = responseNeeded;
        }
    }
}
