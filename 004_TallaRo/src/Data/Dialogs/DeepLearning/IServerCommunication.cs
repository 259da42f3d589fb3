/*
 * Contract for the link to the training server. Start begins communication with a
 * SynchronizationContext, StartTraining sends a model path with an XML config, and progress,
 * solutions, status and errors come back as events. The public On methods raise those same events,
 * so other code can fire them through this interface. WaitForSolution and WaitForDisconnect take a
 * timeout and return a bool, and ResetSolutionEvent pairs with WaitForSolution before the next
 * solve.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using TallaRo.Data.Dialogs.DeepLearning.Communication;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public interface IServerCommunication : IDisposable
    {
        bool IsWorking { get; }
        bool SuppressConnecting { get; set; }
        ServerStatus Status { get; }
        int ServiceProtocolVersion { get; }
        string ServiceBranch { get; }

        event Action TrainingStarted;
        event Action<StatusChangedEventArgs> ServerStatusChanged;
        event Action<ProgressReceivedEventArgs> ProgressReceived;
        event Action<string> ErrorOccurred;
        event Action<ServerAnswerEventArgs> PreviousResultReceived;
        event Action<RequestEventArgs> AskForReplaceModelRequested;
        event Action<CloseEventArgs> RunSolutionAfterTrainingRequested;
        event Action<ElementSolvedEventArgs> ElementSolved;
        event Action<bool> PostTrainingResolutionFinished;
        event Action<string> PostTrainingModelInformationReceived;
        event Action<CloseEventArgs> TrainingFinished;
        event Action Disconnected;
        event Action<XmlNode> AdditionalPostTrainingDataReceived;
        event Action<WelcomeMessage> WelcomeMessageReceived;
        event Action<bool> BeforePostTrainingDataSend;

        void Start(SynchronizationContext context);
        void Stop();
        void Send(string command);
        void Abort();
        void AddRequest(IRequest request);
        void StartTraining(string fullModelPath, XmlDocument config);
        void SendQuitMessage();
        bool WaitForDisconnect(int timeout);
        void OnElementSolved(ElementSolvedEventArgs elementSolvedEventArgs);
        void OnProgressReceived(ProgressReceivedEventArgs progressReceivedEventArgs);
        void OnTrainingFinished(CloseEventArgs closeEventArgs);
        void OnErrorOccurred(string message);
        void OnPostTrainingResolutionFinished(bool graceful);
        void OnBeforePostTrainingDataSend(bool terminated);
        void OnPostTrainingModelInformationReceived(string answer);
        bool WaitForSolution(int timeout);
        void ResetSolutionEvent();
        /// <summary>
        /// Returns a bool alongside the status written to the out parameter, so check the result
        /// before using readStatus.
        /// </summary>
        bool TryGetStatus(out ServerStatus readStatus);
        void SendPostTrainingDataStore(Dictionary<string, string> data);
        void RestartPingCounter();
    }
}
