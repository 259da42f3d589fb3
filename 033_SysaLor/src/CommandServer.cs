/*
 * Provides a single-instance control channel over a named pipe whose name is built from the
 * product name. Start creates the server pipe and a background worker that loops: wait for a
 * client, read one command, write a reply, disconnect. "get-uri" is answered with the bytes last
 * stored by SetUriParameter, and "exit" raises Exit and replies with the current process id. Stop
 * wakes the blocked worker by setting terminate and then connecting a throwaway client.
 * ClientTransactCommand is the client side of the same exchange.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace SysaLor {

    internal class CommandServer {

        public const string CommandGetUri = "get-uri";
        public const string CommandExit = "exit";
        // Message mode is Windows-only; on Unix (Mono) the pipe runs in byte mode.
        private static readonly PipeTransmissionMode TransmissionMode = Environment.OSVersion.Platform == PlatformID.Unix ? PipeTransmissionMode.Byte : PipeTransmissionMode.Message;
        public event EventHandler Exit;

        private readonly string serverPipeName;
        private Thread thread;
        /// <summary>
        /// Nonzero makes the worker return after its next WaitForConnection; Start clears it and
        /// Stop sets it.
        /// </summary>
        private int terminate;
        /// <summary>
        /// Kept as object so Volatile.Read/Thread.VolatileWrite can publish the byte array between
        /// the caller and the worker thread without a lock.
        /// </summary>
        private object uriResponse; // byte[]

        public CommandServer(string productName) {
            serverPipeName = string.Format(@"SysaLor\{0}\Control", productName);
        }

        public void SetUriParameter(string uri) {
            byte[] uriBytes = Encoding.UTF8.GetBytes(uri);
            Thread.VolatileWrite(ref uriResponse, uriBytes);
        }

        /// <summary>
        /// Reads at most 64 bytes in one call and treats them as the whole command, so an
        /// unrecognised command, or one split across reads, gets no reply at all.
        /// </summary>
        private void DoCommandTransaction(PipeStream pipe) {
            byte[] buffer = new byte[64];
            int rc = pipe.Read(buffer, 0, buffer.Length);
            string command = Encoding.UTF8.GetString(buffer, 0, rc);
            switch (command) {
                case CommandGetUri: {
                        // Thread.VolatileRead(ref object) aborts the Mono 6.8 JIT; Volatile.Read is the same read.
                        object responseObj = Volatile.Read(ref uriResponse);
                        byte[] response = responseObj as byte[];
                        if (response != null) {
                            pipe.Write(response, 0, response.Length);
                        }
                    }
                    break;
                case CommandExit: {
                        // The handler is copied before the check so an unsubscribe between check
                        // and call cannot break it; with no subscriber, nothing is written back.
                        EventHandler handler = Exit;
                        if (handler != null) {
                            handler(this, EventArgs.Empty);
                            byte[] response = Encoding.UTF8.GetBytes(Process.GetCurrentProcess().Id.ToString());
                            pipe.Write(response, 0, response.Length);
                        }
                    }
                    break;
            }
        }

        private void CommandServerWorker(object arg) {
            NamedPipeServerStream pipe = (NamedPipeServerStream)arg;
            try {
                for (; ; ) {
                    // Stop's throwaway client also completes this wait, which is why the flag is
                    // checked right after it.
                    pipe.WaitForConnection();
                    if (Thread.VolatileRead(ref terminate) != 0) {
                        return;
                    }
                    // Any failure inside one transaction is swallowed so that a misbehaving client
                    // cannot end the loop.
                    try {
                        DoCommandTransaction(pipe);
                    }
                    catch {
                    }
                    // The same server stream can accept the next client only after Disconnect.
                    if (pipe.IsConnected) {
                        pipe.Disconnect();
                    }
                }
            }
            finally {
                pipe.Close();
                pipe.Dispose();
            }
        }

        /// <summary>
        /// Returns false when another server already owns the name, and true once the worker thread
        /// is running.
        /// </summary>
        public bool Start() {
            Stop();
            // On Unix a new pipe server takes the name over from a running one, so a running
            // instance is looked for first.
            if (TransmissionMode == PipeTransmissionMode.Byte) {
                try {
                    using (NamedPipeClientStream client = new NamedPipeClientStream(serverPipeName)) {
                        client.Connect(250);
                    }
                    return false;
                }
                catch {
                }
            }
            NamedPipeServerStream pipe;
            try {
                // The pipe allows at most one server instance, so on Windows a second creation
                // under the same name throws IOException.
                pipe = new NamedPipeServerStream(serverPipeName, PipeDirection.InOut, 1, TransmissionMode);
            }
            catch (IOException) {
                return false;
            }
            try {
                thread = new Thread(new ParameterizedThreadStart(CommandServerWorker));
                thread.IsBackground = true;
                // Cleared before the thread starts so that a 1 left by an earlier Stop does not
                // end the new worker at once.
                Thread.VolatileWrite(ref terminate, 0);
                thread.Start(pipe);
            }
            catch {
                pipe.Close();
                pipe.Dispose();
                throw;
            }
            return true;
        }

        public void Stop() {
            if (thread == null) {
                return;
            }
            if (!thread.IsAlive) {
                thread = null;
                return;
            }
            Thread.VolatileWrite(ref terminate, 1);
            try {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(serverPipeName)) {
                    pipe.Connect(250);
                    pipe.Close();
                }
            }
            catch {
            }
            // Gives the worker 1.5 s to notice the flag before aborting it.
            if (!thread.Join(1500)) {
                thread.Abort();
            }
            thread = null;
        }

        public string ClientTransactCommand(string command) {
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(serverPipeName)) {
                pipe.Connect(250);
                // Connect throws after 250 ms when no server is listening, and the reply is taken
                // from a single read of at most 260 bytes.
                pipe.ReadMode = TransmissionMode;
                byte[] buffer = Encoding.UTF8.GetBytes(command);
                pipe.Write(buffer, 0, buffer.Length);
                buffer = new byte[260];
                int rc = pipe.Read(buffer, 0, buffer.Length);
                pipe.Close();
                return Encoding.UTF8.GetString(buffer, 0, rc);
            }
        }
    }
}
