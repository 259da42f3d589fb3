/*
 * Keeps a TCP session with a remote Executor on a fixed port, where each message is a 4-byte
 * length prefix followed by its payload. The constructor connects and starts a BackgroundWorker
 * running MainLoop, which owns the stream from then on. MainLoop alternates between reading one
 * whole message when bytes are waiting and writing one queued buffer. Callers queue outgoing
 * payloads through AddDataToSend under a lock. Received messages and any loop-ending exception are
 * raised as events on the worker thread, not the caller's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace WelreVio.Source.MainWindow.Deploy
{
    /// <summary>
    /// Carries one complete received payload, without its length prefix.
    /// </summary>
    class TcpDataReceivedEventArgs : EventArgs
    {
        private readonly byte[] _data;

        public TcpDataReceivedEventArgs(byte[] data)
        {
            _data = data;
        }

        public byte[] Data
        {
            get { return _data; }
        }
    }

    class ExecutorManager : IDisposable
    { 
        private const int TcpPort = 6342;
        private const int ReadChunkSize = 8192;
        private readonly TcpClient _client;
        private readonly BackgroundWorker _receiver;
        private readonly NetworkStream _stream;
        /// <summary>
        /// Outgoing queue shared between callers and the worker, guarded by _lockObject; each
        /// message adds two entries, its prefix and then its payload.
        /// </summary>
        private readonly List<byte[]> _dataToSend = new List<byte[]>();
        private readonly object _lockObject = new object();

        public event DataReceivedDelegate DataReceived;

        public event ErrorEventHandler Error;

        public ExecutorManager(string address)
        {
            _client = new TcpClient();
            var asyncConnect = _client.BeginConnect(address, TcpPort, null, null);
            // The wait's result is ignored; success is judged by Connected, so a connect still
            // pending after three seconds counts as a failure.
            asyncConnect.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(3));
            if (!_client.Connected)
            {                
                throw new Exception("Failed to connect.");
            }

            _client.EndConnect(asyncConnect);

            _stream = _client.GetStream();
            // Catches a peer that accepted and then closed at once, before the worker starts.
            if (!IsConnected(_client.Client))
            {                
                throw new Exception("Connection refused.");
            }

            _receiver = new BackgroundWorker {WorkerSupportsCancellation = true};
            _receiver.DoWork += MainLoop;            
            _receiver.RunWorkerAsync();                  
        }

        public void AddDataToSend(byte[] data)
        {
            // The prefix uses BitConverter, so its byte order is the host's; ToInt32 in MainLoop
            // reads it back the same way.
            var array = new byte[4];
            Buffer.BlockCopy(BitConverter.GetBytes(data.Length), 0, array, 0, 4);

            // Adding both entries under one lock keeps a prefix next to its payload, since the
            // single consumer removes entries in order.
            lock (_lockObject)
            {
                _dataToSend.Add(array);
                _dataToSend.Add(data);
            }
        }

        private void Write(BackgroundWorker worker, byte[] toSend)
        {
            var asyncWrite = _stream.BeginWrite(toSend, 0, toSend.Length, null, null);

            // Waits in 500 ms slices so a cancellation is noticed; if cancelled before completion,
            // the write is left without EndWrite.
            do
            {
                asyncWrite.AsyncWaitHandle.WaitOne(500);
            }
            while (!asyncWrite.IsCompleted && !worker.CancellationPending);

            if (asyncWrite.IsCompleted)
                _stream.EndWrite(asyncWrite);
        }

        /// <summary>
        /// Reads exactly len bytes in chunks of at most 8192: for len 20000 the reads ask for 8192,
        /// 8192 and 3616. A len of 0 gives an empty array and true. It returns false only on
        /// cancellation.
        /// </summary>
        private bool ReadData(BackgroundWorker worker, int len, out byte[] outData)
        {
            if (len < 0)
                throw new InvalidDataException("Invalid message length received from remote Executor.");

            outData = new byte[0];
            var buffer = new byte[Math.Min(len, ReadChunkSize)];
            var read = 0;
            using (var received = new MemoryStream())
            {
                while (read < len)
                {
                    var asyncRead = _stream.BeginRead(buffer, 0, Math.Min(buffer.Length, len - read), null, null);

                    do
                    {
                        asyncRead.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(500));
                        if (worker.CancellationPending)
                        {
                            // EndRead waits for the pending read to finish before the method gives
                            // up.
                            _stream.EndRead(asyncRead);
                            return false;
                        }
                    } while (!asyncRead.IsCompleted);

                    var bytes = _stream.EndRead(asyncRead);
                    // A zero-byte read means the peer closed the stream partway through a message.
                    if(bytes == 0)
                        throw new Exception("Connection with remote Executor has been closed.");
                    received.Write(buffer, 0, bytes);
                    read += bytes;
                }
                outData = received.ToArray();
            }
            return true;
        }

        private void MainLoop(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (worker == null)
                return;

            try
            {
                while (!worker.CancellationPending)
                {
                    if (!IsConnected(_client.Client))
                        throw new Exception("Connection with remote Executor has been closed.");

                    // A message is read in full, blocking the loop, before any queued data is
                    // sent.
                    if (_stream.DataAvailable)
                    {
                        byte[] data;
                        if (ReadData(worker, 4, out data))
                        {
                            var length = BitConverter.ToInt32(data, 0);
                            // A cancelled read of the prefix or payload drops that message
                            // silently.
                            if (ReadData(worker, length, out data))
                                OnDataReceived(this, new TcpDataReceivedEventArgs(data));
                        }                        
                    }

                    // Only one queue entry is written per pass, so a message takes at least two
                    // passes: one for its prefix and one for its payload.
                    byte[] toSend = null;
                    lock (_lockObject)
                    {
                        if (_dataToSend.Any())
                        {
                            toSend = _dataToSend[0];
                            _dataToSend.RemoveAt(0);
                        }
                    }

                    if (toSend != null)
                    {
                        Write(worker, toSend);
                    }
                }
            }
            catch (Exception ex)
            {
                OnError(this, new ErrorEventArgs(ex));
            }
        }

        private void OnError(object sender, ErrorEventArgs e)
        {
            if (Error != null)
                Error(sender, e);
        }

        private void OnDataReceived(object sender, TcpDataReceivedEventArgs e)
        {
            var dataReceived = DataReceived;
            if (dataReceived != null)
                dataReceived(sender, e);
        }

        /// <summary>
        /// A socket that polls readable but has no bytes available has been closed by the peer. The
        /// 1-microsecond poll keeps the check from blocking.
        /// </summary>
        private static bool IsConnected(Socket socket)
        {
            try
            {
                return !(socket.Poll(1, SelectMode.SelectRead) && socket.Available == 0);
            }
            catch (SocketException) { return false; }
            catch (Exception) { return false; }
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cancellation only sets a flag, so the worker may still be waiting when the socket is
        /// shut down and closed. Exceptions during this teardown are swallowed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            try
            {
                if (_receiver != null && _receiver.IsBusy)
                    _receiver.CancelAsync();

                if (_client != null)
                {
                    if (IsConnected(_client.Client))
                        _client.Client.Shutdown(SocketShutdown.Both);
                    _client.Close();
                }
            }                
            catch (Exception)
            { }
        }

        #endregion
    }
}
