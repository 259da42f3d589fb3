/*
 * Classifies the training elements left in a queue after training, one element per Process call.
 * The request re-adds itself to the server proxy until the queue is empty. The first call reports
 * phase 2; if the model file exists, it also sends an ObtainResultRequest and forwards the model
 * information read back. Each element step asks a RequestElementData handler for a SolutionData,
 * runs it on the socket, raises OnElementSolved and reports phase 3 progress. The call that finds
 * the queue empty reports phase 4 and raises the finishing callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.DeepLearning.Config;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class RunSolutionAfterTrainingRequest : IRequest
    {
        private readonly IServerCommunication serverProxy;
        /// <summary>
        /// Makes the model-information exchange happen once, before any element is solved.
        /// </summary>
        private Boolean isFirstRun = true;
        private readonly Int32 initialQueueLength;
        private readonly Boolean terminatedByUser;
        readonly int totalPhases;

        private TrainingConfig config;
        private List<TrainingElement> queue;

        public RunSolutionAfterTrainingRequest(IServerCommunication serverProxy, List<TrainingElement> queue, Boolean terminatedByUser, Int32 totalPhases, TrainingConfig config)
        {
            this.serverProxy = serverProxy;
            this.queue = queue;
            // Captured once because the queue shrinks; it is the total for the step counter.
            initialQueueLength = queue.Count;
            this.terminatedByUser = terminatedByUser;
            this.totalPhases = totalPhases;
            this.config = config;
        }

        public event RequestElementDataDelegate RequestElementData;

        public string ErrorMessage => null;

        public void Process(Socket client)
        {
            if(isFirstRun)
            {
                ProgressInfo inProgressInfo = new ProgressInfo("training_classify", 2, totalPhases);
                serverProxy.OnProgressReceived(new ProgressReceivedEventArgs(inProgressInfo, false));
                if (File.Exists(config.ModelFile))
                {
                    ObtainResultRequest obtainResultRequest = new ObtainResultRequest(config.ModelFile);
                    obtainResultRequest.Process(client);

                    String modelInformation = SocketHelpers.ReadString(client, 3600, "\r\n\r\n");
                    serverProxy.OnPostTrainingModelInformationReceived(modelInformation);
                }

                isFirstRun = false;
            }

            if (queue.Count > 0)
            {
                TrainingElement te = queue[0];
                // The element is removed before it is solved, so queue.Count already leaves it out
                // when progress is computed below.
                queue.RemoveAt(0);
                if (RequestElementData == null)
                    return;

                SolutionData sd;
                RequestElementData(te, out sd);

                try
                {
                    using (SolutionData.ElementHeatmaps heatmaps = sd.Run(client))
                        serverProxy.OnElementSolved(new ElementSolvedEventArgs(heatmaps.Element, heatmaps.Heatmaps, true));

                    ProgressInfo progressInfo = new ProgressInfo("training_classify", 3, totalPhases)
                    {
                        Step = new Communication.Advancement(initialQueueLength - queue.Count, initialQueueLength),
                    };

                    ProgressReceivedEventArgs e = new ProgressReceivedEventArgs (progressInfo, false);
                    serverProxy.OnProgressReceived (e);
                    // A progress handler stops the remaining inference by setting CancelReason to
                    // CancelPostTrainingInference or Abort and CancelAfterTraining to true;
                    // clearing the queue sends the next call into the finishing branch.
                    Boolean cancelPostTraining = (e.CancelReason == StopReason.CancelPostTrainingInference || e.CancelReason == StopReason.Abort) && e.CancelAfterTraining == true;
                    if (cancelPostTraining)
                        queue.Clear();

                    // Re-adding this request drives the next element, or the finish once the queue
                    // is empty.
                    serverProxy.AddRequest(this);
                }
                catch (Exception e)
                {
                    // On failure the error is reported, the socket is shut down and the request is
                    // not re-added, so the finishing callbacks are not raised.
                    serverProxy.OnErrorOccurred(e.Message);
                    client.Shutdown(SocketShutdown.Both);
                }
                finally
                {
                    sd.Dispose();
                }
            }
            else
            {
                ProgressInfo progressInfo = new ProgressInfo("training_classify", 4, totalPhases);
                serverProxy.OnProgressReceived(new ProgressReceivedEventArgs(progressInfo, false));
                // Finishing order: resolution finished, the pre-send notice, the post-training
                // data store, then training finished with terminatedByUser as the graceful-closing
                // flag and NewModelSaved set.
                serverProxy.OnPostTrainingResolutionFinished(terminatedByUser);
                serverProxy.OnBeforePostTrainingDataSend(terminatedByUser);
                serverProxy.SendPostTrainingDataStore(config.GetPostTrainingData());
                serverProxy.OnTrainingFinished(new CloseEventArgs (terminatedByUser, true));
            }
        }
    }
}
