using System;
using System.Linq;
using System.Threading.Tasks;

namespace Jalnetro.Components.InterprocessCommunication
{
    /// <summary>
    /// Server contract: accept clients, raise an event per message and optionally reply.
    /// </summary>
    public interface IIPCServer
    {
        /// <summary>
        /// Flag to indicate if the server should send a response back to the client
        /// </summary>
        bool IsServerResponse { get; set; }

        /// <summary>
        /// Event that fires when a message is received from the client
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Start the server and listen for incoming client connections
        /// </summary>
        /// <returns></returns>
        Task Start();

        /// <summary>
        /// Send a message to the client
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task<IPCMessage> SendMessageAsync(IPCMessage message);

        /// <summary>
        /// Disconnect the server from the client
        /// </summary>
        void Disconnect();
    }
}
