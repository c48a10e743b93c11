using System;
using System.Linq;
using System.Threading.Tasks;

namespace Jalnetro.Components.InterprocessCommunication
{
    /// <summary>
    /// Client contract: connect, send lines or JSON messages, and receive replies through an event.
    /// </summary>
    public interface IIPCClient
    {
        /// <summary>
        /// Connect to the server
        /// </summary>
        /// <param name="timeoutMilliseconds"></param>
        /// <returns></returns>
        Task ConnectAsync(int timeoutMilliseconds = -1);

        /// <summary>
        /// Disconnect from the server
        /// </summary>
        void Disconnect();
        
        /// <summary>
        /// Is the client connected to the server
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Is the client expecting a response from the server when sending a message
        /// </summary>
        bool IsExpectingServerResponse { get; set; }

        /// <summary>
        /// Event that fires when a message is received from the server
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Sends a message to the server
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task<string> SendMessageAsync(string message);

        /// <summary>
        /// Sends a message to the server
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        Task<IPCMessage> SendMessageAsync(IPCMessage message);
    }
}
