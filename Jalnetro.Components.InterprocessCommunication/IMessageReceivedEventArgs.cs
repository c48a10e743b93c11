/*
 * Contract for the data passed with a received message, including a reply slot.
 */
namespace Jalnetro.Components.InterprocessCommunication
{
    public interface IMessageReceivedEventArgs
    {
        string MessageType { get; set; }
        bool IsError { get; set; }
        string Message { get; set; }
        string Response { get; set; }
    }
}
