using System;

namespace Jalnetro.Components.InterprocessCommunication
{
    /// <summary>
    /// Shape of a message on the pipe, written as one JSON line.
    /// </summary>
    public interface IIPCMessage
    {
        /// <summary>
        /// The date and time the message was sent
        /// </summary>
        DateTimeOffset Date { get; set; }

        /// <summary>
        /// The type of message, e.g., "PING", "SPEAK", "PAUSE". Used to determine how to process the message.
        /// </summary>
        string MessageType { get; set; }

        /// <summary>
        /// The message content associated with the message type, e.g., text to read aloud, or a status message
        /// </summary>
        string Message { get; set; }
    }
}
