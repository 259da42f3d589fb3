/*
 * Runs a TCP client for a service on the loopback address, on a BackgroundWorker. Communicate
 * keeps reconnecting until cancelled. TalkWithServer polls the socket, splits incoming UTF-8 text
 * at the blank-line separator into XML messages, and hands each one to ProcessCommand and
 * HandleStatusChange. It also drains a locked FIFO of outgoing requests and sends a ping when the
 * line is idle. Most events are raised through the SynchronizationContext passed to Start, which
 * Communicate stores on the worker thread before anything else runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using TallaRo.Data.Dialogs.Properties;
using Common;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class ServerCommunication : IServerCommunication, IDisposable
    {
        /// <summary>
        /// Every message in both directions ends with CR LF CR LF. TalkWithServer hardcodes this
        /// separator's length of 4 when it cuts messages out of the receive buffer.
        /// </summary>
        public const string Separator = "\r\n\r\n";
        #region Constants and private fields

        /// <summary>
        /// Time of maximum thread wait for connection established.
        /// </summary>
        private const int PING_TIMEOUT = 5 * 1000;
        /// <summary>
        /// Guards status and the commands queue. TryGetStatus takes it with a short timeout, while
        /// the other members block on it.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Runs Communicate. Its CancellationPending flag ends both the reconnect loop and the
        /// conversation loop.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Set to null by DisconnectClient and recreated by TryConnect, so each reconnect uses a
        /// new client. It is not guarded by locker.
        /// </summary>
        private TcpClient tcpClient = new TcpClient();
        /// <summary>
        /// Counts time since data was last received or a ping was sent. It runs only while
        /// monitorEnabled is true.
        /// </summary>
        private readonly Stopwatch pingStopwatch = new Stopwatch();
        /// <summary>
        /// Switched at runtime by a "Monitoring" message from the server. While false, no pings are
        /// sent and the stopwatch is not restarted.
        /// </summary>
        private bool monitorEnabled = true;
        /// <summary>
        /// Set by Communicate only after its loop ends through cancellation. Stop waits on it for
        /// up to 3 seconds before falling back to Abort.
        /// </summary>
        private readonly ManualResetEvent waitForWorker =
            new ManualResetEvent(false);
        /// <summary>
        /// Set by OnElementSolved, cleared by ResetSolutionEvent and waited on by WaitForSolution.
        /// </summary>
        private readonly ManualResetEvent solvingEventReset =
            new ManualResetEvent(false);
        /// <summary>
        /// Starts signalled because there is no connection yet. It is reset when a conversation
        /// begins and set again by DisconnectClient, which WaitForDisconnect observes.
        /// </summary>
        private readonly ManualResetEvent disconnectWait =
            new ManualResetEvent(true);

        /// <summary>
        /// Captured inside Communicate so that Abort can abort the worker's thread.
        /// </summary>
        private Thread workerThread;
        private ServerStatus status = ServerStatus.Unknown;
        private readonly List<IRequest> commands = new List<IRequest>();
        /// <summary>
        /// Assigned from the worker argument at the start of Communicate. The On* methods and the
        /// Status setter dispatch through it.
        /// </summary>
        private SynchronizationContext context;
        #endregion

        #region Events

        public event Action TrainingStarted;

        public event Action<StatusChangedEventArgs> ServerStatusChanged;

        public event Action<ProgressReceivedEventArgs> ProgressReceived;

        public event Action<string> ErrorOccurred;

        public event Action<ServerAnswerEventArgs> PreviousResultReceived;

        public event Action<RequestEventArgs> AskForReplaceModelRequested;

        public event Action<CloseEventArgs> RunSolutionAfterTrainingRequested;
        public event Action<ElementSolvedEventArgs> ElementSolved;

        public event Action<XmlNode> AdditionalPostTrainingDataReceived;

        public event Action<string> PostTrainingModelInformationReceived;

        public event Action<CloseEventArgs> TrainingFinished;

        public event Action<bool> PostTrainingResolutionFinished;
        public event Action<WelcomeMessage> WelcomeMessageReceived;
        public event Action Disconnected;
        public event Action<bool> BeforePostTrainingDataSend;

        #endregion

        #region Properties

        /// <summary>
        /// True while Communicate is still running on the worker.
        /// </summary>
        public bool IsWorking => worker != null && worker.IsBusy;

        /// <summary>
        /// Also used as the optional prefix in the version regex of HandleStatusChange.
        /// </summary>
        public static int EditorProtocolVersion => 59;

        /// <summary>
        /// Filled only when the service reports a protocol mismatch. It stays 0 if no expected
        /// version could be read.
        /// </summary>
        public int ServiceProtocolVersion { get; private set; }
        public string ServiceBranch { get; private set; }

        public ServerStatus Status
        {
            get
            {
                lock (locker)
                {
                    return status;
                }
            }
            // The equality check runs outside the lock. The change notification is posted
            // asynchronously, so the worker thread never waits for the UI handler.
            private set
            {
                if (value == status)
                {
                    return;
                }
                lock (locker)
                {
                    status = value;
                    if (ServerStatusChanged != null)
                    {
                        context.Post(ServerStatusChanged,
                            new StatusChangedEventArgs(value));
                    }
                }
            }

        }

        /// <summary>
        /// Non-blocking variant of Status. It waits at most 25 ms for the lock, and if the lock
        /// stays busy it returns false with readStatus left as Unknown.
        /// </summary>
        public bool TryGetStatus(out ServerStatus readStatus)
        {
            readStatus = ServerStatus.Unknown;
            if (!Monitor.TryEnter(locker, 25))
            {
                return false;
            }
            readStatus = status;
            Monitor.Exit(locker);
            return true;
        }

        /// <summary>
        /// When true, TryConnect sleeps 100 ms and fails, so Communicate keeps reporting Offline
        /// without opening a socket.
        /// </summary>
        public bool SuppressConnecting { get; set; } = false;
        #endregion
        #region Public API methods
        /// <summary>
        /// Called after incoming data and before StartTraining, so a ping is due only after
        /// PING_TIMEOUT of silence.
        /// </summary>
        public void RestartPingCounter()
        {
            if (monitorEnabled)
            {
                pingStopwatch.Restart();
            }
        }

        /// <summary>
        /// Each pass does three things in order: a disconnect check, reading and dispatching
        /// complete messages, and then sending at most one queued request or, when none is queued,
        /// possibly a ping. It returns after a disconnect or a failed ping, or when the worker is
        /// cancelled.
        /// </summary>
        private void TalkWithServer(Socket socket)
        {
            if (monitorEnabled)
            {
                pingStopwatch.Start();
            }

            // Receive characters.
            var receiveBuffer = new byte[2000];
            string receiveAccumulatedCommand = "";
            while (!worker.CancellationPending)
            {
                // Poll waits up to 500 microseconds. A socket that reports readable with zero
                // bytes available means the peer closed the connection. The wait also paces the
                // loop.
                bool clientDisconnected = socket.Poll(500,
                    SelectMode.SelectRead) && (socket.Available == 0);
                if (clientDisconnected)
                {
                    context.Post(Disconnected);
                    DisconnectClient();
                    return;
                }
                // Receive any incoming response
                if (socket.Available > 0)
                {
                    // Reads at most 2000 bytes per pass. Anything after the last separator stays
                    // in receiveAccumulatedCommand until the rest arrives.
                    int receivedCount = socket.Receive(receiveBuffer);
                    string receivedString = Encoding.UTF8.GetString(receiveBuffer,
                        0, receivedCount);

                    receiveAccumulatedCommand += receivedString;

                    while (true)
                    {
                        int messageIndex = receiveAccumulatedCommand.IndexOf(
                            Separator, StringComparison.Ordinal);
                        if (messageIndex == -1)
                        {
                            break;
                        }
                        // The cut includes the 4 separator characters and TrimEnd strips them
                        // again. For example, "<Ping/>\r\n\r\n<A" gives index 7, so the message is
                        // "<Ping/>\r\n\r\n" and "<A" stays buffered.
                        string message = receiveAccumulatedCommand.Substring(0, messageIndex + 4);
                        receiveAccumulatedCommand =
                            receiveAccumulatedCommand.Substring(messageIndex + 4);

                        ProcessCommand(message.TrimEnd());
                    }
                    // Any received data counts as a sign of life and postpones the next ping.
                    RestartPingCounter();
                }


                IRequest request = null;

                // If commands are waiting to be send
                lock (locker)
                {
                    // The request is removed under the lock but processed outside it, so other
                    // threads can keep queueing while the socket write runs. Requests go out in
                    // FIFO order.
                    if (commands.Count > 0)
                    {
                        request = commands[0];
                        commands.RemoveAt(0);
                    }
                }

                if (request != null)
                {
                    try
                    {
                        // A request that throws is dropped and is not retried.
                        request.Process(socket);
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
                else if (monitorEnabled && pingStopwatch.ElapsedMilliseconds > PING_TIMEOUT)
                {
                    // A send that writes no bytes ends the conversation. A SocketException thrown
                    // here propagates to Communicate, which marks the status Offline.
                    int sentBytes = SendPing(socket);
                    if (sentBytes > 0)
                    {
                        pingStopwatch.Restart();
                    }
                    else
                    {
                        DisconnectClient();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the root element's local name. Malformed XML and unknown names are
        /// ignored.
        /// </summary>
        private void ProcessCommand(string command)
        {

            XmlElement root = ObtainRootElement(command);
            if (root == null)
            {
                return;
            }

            string operation = root.LocalName;
            // This reply to HelloRequest marks the service Online before the welcome payload is
            // deserialized and delivered.
            if (operation == "Olleh")
            {
                Status = ServerStatus.Online;

                OnWelcomeDataReceived(root);
            }
            else if (operation == "Progress")
            {
                try
                {
                    if (ProgressReceived != null)
                    {
                        var progressInfo = new ProgressInfo(root);

                        // The presence of a Respond child alone sets the flag; its content is not
                        // read.
                        bool respond = root.SelectSingleNode("Respond") != null;

                        OnProgressReceived(new ProgressReceivedEventArgs(progressInfo, respond));
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // ignore
                }
                catch (FormatException)
                {
                    // ignore
                }
                catch (OverflowException)
                {
                    // ignore
                }
            }
            else if (operation == "Status")
            {
                try
                {
                    HandleStatusChange(root);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // ignore
                }
            }
            else if (operation == "Information")
            {
                // Uses Send, not Post, so the worker blocks until the UI handler has consumed the
                // XML element.
                context.Send(PreviousResultReceived,
                    new ServerAnswerEventArgs { Data = root });
            }
            else if (operation == "Monitoring")
            {
                bool enabled;
                // A missing or unparsable Enabled value leaves monitoring unchanged.
                if (root["Enabled"] != null &&
                    bool.TryParse(root["Enabled"].InnerText, out enabled))
                {
                    monitorEnabled = enabled;
                    if (enabled)
                    {
                        pingStopwatch.Start();
                    }
                    else
                    {
                        pingStopwatch.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// The Error/Ok check and the TrainingFinished/Finished check are independent, so one
        /// Status message can trigger one handler from each group.
        /// </summary>
        private void HandleStatusChange(XmlElement root)
        {
            if (root["Error"] != null)
            {
                var error = root["Error"];
                var protocolVersionMismatch = error["ProtocolVersionMismatch"];
                // A protocol mismatch is recognised either by a ProtocolVersionMismatch element or
                // by either known text in the error. Other errors go to ErrorOccurred.
                if (protocolVersionMismatch != null ||
                    error.InnerXml.Contains("Incompatible Studio version", StringComparison.Ordinal) ||
                    error.InnerXml.Contains("Incompatible Deep Learning Service version", StringComparison.Ordinal))
                {
                    // If there is no Expected element or its text is not a number, value stays 0
                    // and the version is taken from the error text instead.
                    int.TryParse(protocolVersionMismatch?["Expected"]?.InnerText, out var value);
                    if (value == 0)
                    {
                        // Group 1 optionally consumes this editor's version so that group 2
                        // captures the digits after it. For example, the text "5961" gives group 1
                        // "59" and group 2 "61", so value is 61, while "expected 61" gives 61
                        // directly.
                        var match = Regex.Match(error.InnerXml, $"({EditorProtocolVersion})?(\\d+)");
                        if (match.Success)
                        {
                            int.TryParse(match.Groups[2].Value, out value);
                        }
                    }

                    ServiceBranch = protocolVersionMismatch?["ExpectedBranch"]?.InnerText;
                    ServiceProtocolVersion = value;
                    Status = ServerStatus.InvalidProtocolVersion;
                }
                else
                {
                    OnErrorOccurred(error.InnerText);
                }
            }
            else if (root["Ok"] != null)
            {
                OnTrainingStarted();
            }

            if (root["TrainingFinished"] != null)
            {
                // if replace model is not contained in the TrainingFinished string
                // ask "Should replace model?"
                if (root["TrainingFinished"]["SaveModel"] == null)
                {
                    var args = new RequestEventArgs();

                    OnAskForReplaceModelRequested(args);

                    Send($"<SaveModel>{args.Answer}</SaveModel>");
                }
            }
            else if (root["Finished"] != null)
            {
                // The defaults apply when the optional child elements are missing or unparsable.
                bool runSolutionAfterTraining = false;

                var runSolutionAfterTrainingElement = root["Finished"]["RunSolutionAfterTraining"];
                if (runSolutionAfterTrainingElement != null)
                {
                    bool.TryParse(runSolutionAfterTrainingElement.InnerText, out runSolutionAfterTraining);
                }

                var closeEventArgs = new CloseEventArgs(true, false);
                var gracefulClosingElement = root["Finished"]["Gracefull"];
                if (gracefulClosingElement != null)
                {
                    bool.TryParse(gracefulClosingElement.InnerText, out closeEventArgs.GracefulClosing);
                }

                var additionalPostTrainingData = root["Finished"]["AdditionalPostTrainingData"];
                if (additionalPostTrainingData != null)
                {
                    OnAdditionalPostTrainingDataReceived(additionalPostTrainingData);
                }

                // Exactly one of the two events fires. OnTrainingFinished invokes its handlers
                // directly on the worker thread, unlike the context-dispatched
                // RunSolutionAfterTrainingRequested.
                if (runSolutionAfterTraining)
                {
                    OnRunSolutionAfterTrainingRequested(closeEventArgs);
                }
                else
                {
                    OnTrainingFinished(closeEventArgs);
                }
            }
        }

        /// <summary>
        /// Reads root element from xml string
        /// </summary>
        /// <param name="xmlString">xml formatted string</param>
        /// <returns>XmlElement or null, if string was not parse to element.</returns>
        private XmlElement ObtainRootElement(string xmlString)
        {
            // Returns null instead of throwing, so ProcessCommand can skip fragments that are not
            // XML.
            var xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(xmlString);
            }
            catch (XmlException)
            {
                // ignore
                return null;
            }

            return xmlDocument.DocumentElement;
        }

        /// <summary>
        /// Worker entry point. Each failed connection attempt sets the status to Offline and
        /// retries at once; the pacing comes from the 300 ms or 100 ms waits inside TryConnect.
        /// </summary>
        private void Communicate(object o, DoWorkEventArgs args)
        {
            context = (SynchronizationContext)args.Argument;
            try
            {
                workerThread = Thread.CurrentThread;

                var address = IPAddress.Loopback;

                // Keep trying to connect until the user cancels.
                while (!worker.CancellationPending)
                {
                    // Try to connect
                    if (!TryConnect(address))
                    {
                        Status = ServerStatus.Offline;
                        continue;
                    }

                    // Marks the start of a live conversation for WaitForDisconnect.
                    disconnectWait.Reset();
                    try
                    {
                        TalkWithServer(tcpClient.Client);
                    }
                    catch (SocketException)
                    {
                        Status = ServerStatus.Offline;
                        DisconnectClient();
                    }
                }
                // Reached only after cancellation. Signalling waitForWorker lets Stop return
                // without aborting.
                DisconnectClient();
                waitForWorker.Set();
            }
            catch (ThreadAbortException)
            {
                DisconnectClient();
                args.Cancel = true;
                // Cancels the pending abort, so the worker ends normally with its result marked as
                // cancelled.
                Thread.ResetAbort();
            }
        }

        /// <summary>
        /// Safe to call repeatedly because the client is set to null after closing. TryConnect
        /// creates a fresh client next time.
        /// </summary>
        private void DisconnectClient()
        {
            if (tcpClient != null)
            {
                disconnectWait.Set();
                tcpClient.Close();
                tcpClient = null;
            }
        }

        /// <summary>
        /// Falls back to the caller's current SynchronizationContext, which Communicate then uses
        /// to dispatch events.
        /// </summary>
        public void Start(SynchronizationContext newContext = null)
        {
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += Communicate;


            worker.RunWorkerAsync(newContext ?? SynchronizationContext.Current);
        }

        /// <summary>
        /// Requests cancellation, then waits up to 3 seconds for Communicate to finish its loop. If
        /// the worker is still busy after that, its thread is aborted.
        /// </summary>
        public void Stop()
        {
            if (worker.IsBusy)
            {
                // Notify the worker thread that a cancel has been requested.
                // The cancel will not actually happen until the thread in the
                // DoWork checks the worker.CancellationPending flag.
                worker.CancelAsync();

                // wait for thread to close
                if (!waitForWorker.WaitOne(3000) && worker.IsBusy)
                {
                    Abort();
                }
            }
        }

        /// <summary>
        ///     Connects client to server.
        /// </summary>
        /// <returns>
        ///     <see langword="true" />, if connection was established, otherwise <see langword="false" />.
        /// </returns>
        private bool TryConnect(IPAddress address)
        {
            try
            {
                if (SuppressConnecting)
                {
                    Thread.Sleep(100);
                    return false;
                }
                if (tcpClient != null && tcpClient.Connected)
                {
                    return true;
                }
                else if (tcpClient == null)
                {
                    tcpClient = new TcpClient();
                }

                var asyncWaitHandle = tcpClient.BeginConnect(
                    address, DLSettings.Instance.ServicePort, null, null).AsyncWaitHandle;
                if (!asyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(300)))
                {
                    DisconnectClient();
                    return false;
                }

                if (tcpClient.Connected)
                {
                    // Requests queued while disconnected are discarded, so the hello and
                    // keep-alive requests are the first to go out on a new connection.
                    ClearRequests();
                    AddRequest(new HelloRequest());
                    AddRequest(new SetKeepAliveRequest(true));
                    return true;
                }
            }
            catch
            {
                // disable socket on exception
                DisconnectClient();
            }

            return false;
        }

        /// <summary>
        /// Returns true once no conversation is active, or false if the timeout expires first.
        /// </summary>
        public bool WaitForDisconnect(int timeout)
        {
            return disconnectWait.WaitOne(timeout);
        }

        public bool RequestPending
        {
            get
            {
                lock (locker)
                {
                    return commands.Count > 0;
                }
            }
        }


        /// <summary>Sends the given command to server.</summary>
        /// <param name="command">The command.</param>
        public void Send(string command)
        {
            // Only queues the text. TalkWithServer writes it later on the worker thread, one
            // request per loop pass.
            lock (locker)
            {
                commands.Add(new SendStringRequest(command));
            }
        }

        /// <summary>
        /// Forced stop that Stop uses as a fallback. Communicate catches the ThreadAbortException
        /// and closes the socket.
        /// </summary>
        public void Abort()
        {
            if (workerThread != null)
            {
                workerThread.Abort();
            }
        }

        public void Dispose()
        {
            context = null;
            worker.Dispose();
        }

        #endregion

        #region Public IPC methods

        /// <summary>
        /// Appends to the FIFO that TalkWithServer drains.
        /// </summary>
        public void AddRequest(IRequest request)
        {
            lock (locker)
            {
                commands.Add(request);
            }
        }

        private void ClearRequests()
        {
            lock (locker)
            {
                commands.Clear();
            }
        }

        /// <summary>
        /// Builds a StartTraining element holding Path, Interactive and a deep copy of the config
        /// root. It restarts the ping timer and queues the result like any other message.
        /// </summary>
        public void StartTraining(string fullPath, XmlDocument config)
        {
            var start = new XmlDocument();
            var startTraining = start.CreateElement("StartTraining");

            startTraining.AddNode("Path", fullPath);
            startTraining.AddNode("Interactive", true);

            var importNode = start.ImportNode(config.DocumentElement, true);
            startTraining.AppendChild(importNode);
            start.AppendChild(startTraining);
            RestartPingCounter();
            Send(start.OuterXml);
        }


        public void SendQuitMessage()
        {
            Send("<Quit/>");
        }

        #endregion

        /// <summary>
        /// Returns the number of bytes written. TalkWithServer treats 0 as a lost connection.
        /// </summary>
        private int SendPing(Socket client)
        {
            string ping = "<Ping/>";

            return client.Send(Encoding.UTF8.GetBytes(ping + Separator));
        }

        /// <summary>
        /// Sets the event before the synchronous UI dispatch, so WaitForSolution callers are
        /// released even while handlers run.
        /// </summary>
        public void OnElementSolved(ElementSolvedEventArgs elementSolvedEventArgs)
        {
            solvingEventReset.Set();
            context.Send(ElementSolved, elementSolvedEventArgs);
        }

        public void OnProgressReceived(ProgressReceivedEventArgs progressReceivedEventArgs)
        {
            context.Send(ProgressReceived, progressReceivedEventArgs);
        }

        public void OnTrainingFinished(CloseEventArgs closeEventArgs)
        {
            TrainingFinished?.Invoke(closeEventArgs);
        }

        public void OnTrainingStarted()
        {
            context.Send(TrainingStarted);
        }

        public void OnPostTrainingResolutionFinished(bool terminatedByUser)
        {
            PostTrainingResolutionFinished?.Invoke(terminatedByUser);
        }

        public void OnBeforePostTrainingDataSend(bool terminated)
        {
            BeforePostTrainingDataSend?.Invoke(terminated);
        }

        public void OnRunSolutionAfterTrainingRequested(CloseEventArgs closeEventArgs)
        {
            context.Send(RunSolutionAfterTrainingRequested, closeEventArgs);
        }

        private void OnAskForReplaceModelRequested(RequestEventArgs args)
        {
            context.Send(AskForReplaceModelRequested, args);
        }

        public void OnAdditionalPostTrainingDataReceived(XmlNode node)
        {
            context.Send(AdditionalPostTrainingDataReceived, node);
        }

        public void OnErrorOccurred(string errorMessage)
        {
            context.Send(ErrorOccurred, errorMessage);
        }

        public void OnWelcomeDataReceived(XmlNode node)
        {
            var welcomeMessage = WelcomeMessage.Deserialize(node);

            context.Send(WelcomeMessageReceived, welcomeMessage);
        }

        public void OnPostTrainingModelInformationReceived(string data)
        {
            PostTrainingModelInformationReceived?.Invoke(data);
        }

        public bool WaitForSolution(int timeout)
        {
            return solvingEventReset.WaitOne(timeout);
        }

        public void ResetSolutionEvent()
        {
            solvingEventReset.Reset();
        }

        /// <summary>
        /// Each dictionary key becomes an element name and its value the element text; null data
        /// sends nothing. Unlike Send, this writes straight to the current socket on the caller's
        /// thread and then reads a reply using the same separator.
        /// </summary>
        public void SendPostTrainingDataStore(
            Dictionary<string, string> data)
        {
            if (data == null)
            {
                return;
            }

            var storeDataXml = new XmlDocument();
            var requestElement = storeDataXml.CreateElement("StorePostTrainingData");
            foreach (var keyValuePair in data)
            {
                var element = storeDataXml.CreateElement(keyValuePair.Key);
                element.InnerText = keyValuePair.Value;
                requestElement.AppendChild(element);
            }

            Socket socket = tcpClient.Client;
            SocketHelpers.SendText(socket, requestElement.OuterXml, Separator);
            SocketHelpers.ReadString(socket, 120, Separator);
        }
    }
}
