/*
 * Runs a named pipe server that serves one client at a time, reads newline-separated lines, turns
 * each into an IPCMessage and raises MessageReceived. Start loops forever: it creates a pipe
 * instance, on Windows limited to authenticated users, waits for a client, reads until the client
 * closes, then disposes the instance and waits for the next client. After each message, if
 * IsServerResponse is set, it writes back a JSON reply built from the Response a handler placed in
 * the event args. Start and SendMessageAsync share _pipeServer and _writer, and _writerSemaphore
 * serializes their writes. Disconnect only clears _isConnected, so the loops stop once their
 * current await returns.
 */
using Newtonsoft.Json;
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Jalnetro.Components.InterprocessCommunication
{
    public class IPCServer : IIPCServer
    {
        private NamedPipeServerStream _pipeServer;
        private System.IO.StreamWriter _writer;
        private System.IO.StreamReader _reader;
        /// <summary>
        /// Lets only one write (a SendMessageAsync or a reply) at a time, so JSON lines do not
        /// interleave on the pipe.
        /// </summary>
        private readonly SemaphoreSlim _writerSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Flag to indicate if the server should send a response back to the client
        /// </summary>
        public bool IsServerResponse { get; set; } = true;
        /// <summary>
        /// Passed to the pipe constructor on every pass of Start's loop.
        /// </summary>
        protected string _pipeName;
        /// <summary>
        /// Set true by Start and false by Disconnect; it ends both loops in Start and gates
        /// SendMessageAsync, and says nothing about whether a client is attached.
        /// </summary>
        protected bool _isConnected;
        /// <summary>
        /// When true, message types are upper-cased, so "ping" becomes "PING" and matches the
        /// MessageTypes constants.
        /// </summary>
        protected bool _useToUpperCase;

        /// <summary>
        /// No pipe is created here; nothing listens until Start is called.
        /// </summary>
        public IPCServer(string pipeName, bool useToUpperCase = true)
        {
            _pipeName = pipeName;
            _useToUpperCase = useToUpperCase;
        }

        /// <summary>
        /// Start the server and listen for incoming client connections
        /// </summary>
        /// <returns></returns>
        public async Task Start()
        {
            // Set before the loop so it runs; calling Start again after Disconnect turns the loop
            // back on.
            _isConnected = true;
            while (_isConnected)
            {
                // Access is limited to signed-in users, so only they can open the pipe. That rule
                // exists on Windows only; elsewhere the pipe is opened without it.
                PipeSecurity pipeSecurity = null;
                if (OperatingSystem.IsWindows())
                {
                // Security identifier for the authenticated-users group, with no domain.
                var authenticatedUser = new SecurityIdentifier(
                    WellKnownSidType.AuthenticatedUserSid,
                    null);

                if (authenticatedUser == null)
                {
                    throw new InvalidOperationException(
                        "Unable to resolve current user identity.");
                }

                pipeSecurity = new PipeSecurity();

                // This allow rule for read and write is the only rule added to the new
                // PipeSecurity.
                pipeSecurity.AddAccessRule(
                    new PipeAccessRule(
                        authenticatedUser,
                        PipeAccessRights.ReadWrite,
                        AccessControlType.Allow));
                }

                // Allowing one server instance means only one client at a time; the using disposes
                // each instance when its client leaves, and reassigning the field points
                // SendMessageAsync at the current instance.
                using (_pipeServer = pipeSecurity == null
                ? new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 4096, 4096)
                : NamedPipeServerStreamAcl.Create(
                _pipeName,
                PipeDirection.InOut,
                1,
                PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous,
                4096, // inBufferSize
                4096, // outBufferSize
                pipeSecurity ))
                {
                    // Any failure while waiting, reading, handling or replying is swallowed, and
                    // the loop starts again with a new pipe instance.
                    try
                    {
                        // Disconnect does not cancel this wait; Start keeps waiting until some
                        // client connects.
                        await _pipeServer.WaitForConnectionAsync();
                        // AutoFlush makes each WriteLineAsync reach the client at once, without a
                        // separate flush.
                        using (_reader = new System.IO.StreamReader(_pipeServer))
                        using (_writer = new System.IO.StreamWriter(_pipeServer) { AutoFlush = true })
                        {
                            while (_pipeServer.IsConnected && _isConnected)
                            {
                                // A null line means the client closed its end (IsConnected may
                                // still read true): the loop ends, this pipe instance is disposed
                                // and the next client is awaited.
                                string line = await _reader.ReadLineAsync();
                                if (line == null)
                                {
                                    break;
                                }
                                if (line != null)
                                {
                                    MessageReceivedEventArgs args;
                                    string messageType;

                                    // The JSON path is used only when MessageType and Message are
                                    // both non-empty, e.g. {"MessageType":"speak","Message":"hi"}
                                    // gives type SPEAK and message "hi".
                                    if (IsValidIPCMessageJson(line))
                                    {
                                        // The line is parsed again here because the validity check
                                        // discards its result.
                                        var receivedMessage = JSONHelper.DeserializeObject<IPCMessage>(line);
                                        receivedMessage.MessageType = _useToUpperCase ? receivedMessage.MessageType.ToUpper() : receivedMessage.MessageType;
                                        messageType = receivedMessage.MessageType;
                                        args = FireMessageReceivedEvent(receivedMessage);
                                    }
                                    else
                                    {
                                        // For a plain line the whole line becomes the type, e.g.
                                        // "ping" gives type "PING", and the message keeps its
                                        // original casing.
                                        messageType = _useToUpperCase ? line.ToUpper() : line;
                                        var ipcMessage = new IPCMessage(messageType, line);
                                        args = FireMessageReceivedEvent(ipcMessage);
                                    }

                                    // The reply echoes the request's type and carries the
                                    // handler's Response, which stays null if no handler set it.
                                    if (IsServerResponse && args != null)
                                    {
                                        var ipcMessageStructured = new IPCMessage(messageType, args.Response);
                                        var jsonMessage = JSONHelper.SerializeObject(ipcMessageStructured);
                                        // This is the same semaphore SendMessageAsync takes, so a
                                        // reply and a pushed message never interleave within one
                                        // line.
                                        await _writerSemaphore.WaitAsync();
                                        try
                                        {
                                            await _writer.WriteLineAsync(jsonMessage);
                                        }
                                        finally
                                        {
                                            _writerSemaphore.Release();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Client disconnected or error occurred, restart the loop to wait for new connections
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Disconnect the server from the client
        /// </summary>
        public void Disconnect()
        {
            // No stream is closed here; a pending connection wait or read must finish before the
            // loop sees the flag.
            _isConnected = false;
        }

        /// <summary>
        /// Returns false for blank text, text that is not JSON, or JSON missing either field; e.g.
        /// {"MessageType":"PING"} fails the check, so the whole JSON text is treated as a
        /// plain-text type.
        /// </summary>
        private bool IsValidIPCMessageJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return false;

            try
            {
                var message = JSONHelper.DeserializeObject<IPCMessage>(json);
                return message != null && !string.IsNullOrEmpty(message.MessageType) && !string.IsNullOrEmpty(message.Message);
            }
            catch // JsonException, ArgumentException
            {
                return false;
            }
        }

        /// <summary>
        /// Builds fresh args with IsError false and returns them, so the caller can read any
        /// Response the handlers wrote.
        /// </summary>
        private MessageReceivedEventArgs FireMessageReceivedEvent(IPCMessage ipcMessage)
        {
            var args = new MessageReceivedEventArgs()
            {
                MessageType = ipcMessage.MessageType,
                Message = ipcMessage.Message,
                IsError = false
            };

            return OnMessageReceived(args);
        }

        /// <summary>
        /// Send a message to the client
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public async Task<IPCMessage> SendMessageAsync(IPCMessage message)
        {
            // Returns an empty message instead of throwing when Start has not run, Disconnect was
            // called, or no client is attached.
            if (!_isConnected || _pipeServer == null || !_pipeServer.IsConnected || _writer == null)
            {
                return new IPCMessage("", "");
            }

            var jsonMessage = JSONHelper.SerializeObject(message);

            await _writerSemaphore.WaitAsync();
            try
            {
                await _writer.WriteLineAsync(jsonMessage);
            }
            finally
            {
                _writerSemaphore.Release();
            }
            // Returns the same object it was given, not a reply from the client.
            return message;
        }

        /// <summary>
        /// Handlers run synchronously on Start's read loop, so a slow handler delays both the reply
        /// and the next read; both branches return e unchanged.
        /// </summary>
        protected virtual MessageReceivedEventArgs OnMessageReceived(MessageReceivedEventArgs e)
        {
            if (MessageReceived != null)
            {
                MessageReceived(this, e);
                return e;
            }
            return e;
        }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
