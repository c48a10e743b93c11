using System;

namespace Jalnetro.Components.InterprocessCommunication
{
    /// <summary>
    /// Represents a message sent between IPC clients and servers.
    /// </summary>
    public class IPCMessage : IIPCMessage
    {
        //serializer initialization
        public IPCMessage(string messageType, string message)
        {
            // Set to the local time of creation; a deserialized message has this value replaced by
            // the sender's date.
            Date = DateTimeOffset.Now;
            MessageType = messageType;
            Message = message;
        }

        /// <summary>
        /// The date and time the message was sent
        /// </summary>
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// The type of message, e.g., "PING", "SPEAK", "PAUSE". Used to determine how to process the message.
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        /// The message content associated with the message type, e.g., text to read aloud, or a status message
        /// </summary>
        public string Message { get; set; }
    }
}
