using System;

namespace Jalnetro.Components.Logger
{
    /// <summary>
    /// Log lines shared by the host process and the component it loads.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }
}
