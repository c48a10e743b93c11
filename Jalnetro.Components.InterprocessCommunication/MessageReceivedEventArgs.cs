using System;

namespace Jalnetro.Components.InterprocessCommunication
{

    /// <summary>
    /// Carries one incoming message to handlers, and on the server carries the handler's reply
    /// back.
    /// </summary>
    public class MessageReceivedEventArgs : EventArgs, IMessageReceivedEventArgs 
    {
        /// <summary>
        ///  The type of message received, for example "PING", "SPEAK", "PAUSE"
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        /// The message received
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The response to the message in plain text
        /// </summary>
        public string Response { get; set; }

        /// <summary>
        /// If the sent message was unable to be parsed as json or if there was an error 
        /// </summary>
        public bool IsError { get; set; }
    }
}
