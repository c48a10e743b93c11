using Newtonsoft.Json;
using System;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace Jalnetro.Components.InterprocessCommunication
{
    /// <summary>
    /// Client end of the pipe. One instance holds one connection; ConnectAsync replaces the stream,
    /// reader and writer each time it runs.
    /// </summary>
    public class IPCClient : IIPCClient
    {
        private string _pipeName;
        private NamedPipeClientStream _pipeClient;
        private System.IO.StreamWriter _writer;
        private System.IO.StreamReader _reader;
        private bool _isConnected;

        /// <summary>
        /// Check if connected to the server
        /// </summary>
        public bool IsConnected
        {
            // All three must hold: the local flag is cleared by Disconnect, while the pipe's own
            // flag drops when the server goes away.
            get { return _isConnected && _pipeClient != null && _pipeClient.IsConnected; }
        }

        /// <summary>
        /// Flag to indicate if the client is expecting a response from the server
        /// </summary>
        public bool IsExpectingServerResponse { get; set; } = true;

        /// <summary>
        /// No connection is made here; ConnectAsync must be called before any send.
        /// </summary>
        public IPCClient(string pipeName, bool isExpectingServerResponse = true)
        {
            _pipeName = pipeName;
            IsExpectingServerResponse = isExpectingServerResponse;
        }

        /// <summary>
        /// Connect to the server and listen for incoming messages
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        /// <returns></returns>
        public async Task ConnectAsync(int timeoutMilliseconds = -1)
        {
            // "." is the local machine. Asynchronous mode lets the listen loop and senders await
            // the same pipe.
            _pipeClient = new NamedPipeClientStream(
                ".",
                _pipeName,
                PipeDirection.InOut,
                PipeOptions.Asynchronous
            );

            // The default of -1 waits without limit for the server to appear.
            await _pipeClient.ConnectAsync(timeoutMilliseconds);
            _reader = new System.IO.StreamReader(_pipeClient);
            // AutoFlush pushes each line onto the pipe at once; without it a message could sit in
            // the buffer and the server would never read it.
            _writer = new System.IO.StreamWriter(_pipeClient) { AutoFlush = true };
            _isConnected = true;

            // Run the listen loop 
            if (IsExpectingServerResponse)
            {
                // The listen loop is not awaited, so ConnectAsync returns as soon as the pipe is
                // open and its exceptions stay inside the loop.
                _ = Task.Run(async () =>
                {
                    await ListenForMessagesAsync();
                });
            }
        }

        /// <summary>
        /// Send a message to the server
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task<string> SendMessageAsync(string message)
        {
            // A send while disconnected gives back an empty string instead of throwing, so callers
            // can tell a skipped send by that value.
            if (!IsConnected)
            {
                return "";
            }

            // The server reads by line, so one message must not contain a newline of its own.
            await _writer.WriteLineAsync(message);
            return message;
        }

        /// <summary>
        /// Send a message to the server
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task<IPCMessage> SendMessageAsync(IPCMessage message)
        {
            if (!IsConnected)
            {
                // An empty message type and body mark a send that was skipped because no
                // connection exists.
                return new IPCMessage("", "");
            }

            var jsonMessage = JSONHelper.SerializeObject(message);
            await _writer.WriteLineAsync(jsonMessage);
            return message;
        }

        /// <summary>
        /// Disconnect from the server
        /// </summary>
        public void Disconnect()
        {
            // Cleared first so the listen loop stops at its next check and does not reconnect.
            _isConnected = false;
            // Each close is wrapped on its own so a failure in one still lets the others run.
            try { _writer?.Close(); } catch (Exception) { }
            try { _reader?.Close(); } catch (Exception) { }
            try { _pipeClient?.Close(); } catch (Exception) { }
        }

        /// <summary>
        /// Continuously listen for incoming messages from the server
        /// </summary>
        /// <returns></returns>
        private async Task ListenForMessagesAsync()
        {
            string line = "";
            try
            {
                // Ends when Disconnect is called or the server closes its side.
                while (_isConnected && _pipeClient.IsConnected)
                {
                    line = await _reader.ReadLineAsync();
                    // A null line means the server closed the pipe.
                    if (line == null) break; // Stream closed

                    MessageReceivedEventArgs args = new MessageReceivedEventArgs();
                    try
                    {
                        // A line that is valid JSON but the literal null gives a null object;
                        // reading its fields then throws and the line is reported as an error.
                        var ipcMessage = JSONHelper.DeserializeObject<IPCMessage>(line);
                        args.Message = ipcMessage.Message ?? "";
                        args.MessageType = ipcMessage.MessageType;
                        args.IsError = false;
                    }
                    catch (Exception)
                    {
                        // If deserialization fails, treat the line as a plain text error
                        args.Message = line;
                        args.IsError = true;
                    }

                    // Raised on the background task, so handlers must marshal to a UI thread
                    // themselves.
                    MessageReceived?.Invoke(this, args);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Disconnect always clears _isConnected, so the reconnect check after it never
                // passes and the client stays closed until ConnectAsync is called again.
                Disconnect();

                //Listen for the next message if we are still connected
                if (_isConnected == true)
                {
                    await ConnectAsync();
                }
            }
        }

        // Event to notify subscribed class when a new message is received from the server
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
