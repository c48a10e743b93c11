using System;
using Jalnetro.Components.Logger;

/// <summary>
/// Writes the host's log lines to the standard error stream, so the standard output carries only
/// what the parent reads (PROCESS_READY).
/// </summary>
public class ProcessLogger : ILogger
{
    public void Debug(string message)
    {
        Write("DEBUG", message);
    }

    public void Error(string message)
    {
        Write("ERROR", message);
    }

    public void Error(string message, Exception exception)
    {
        Write("ERROR", message + ": " + exception);
    }

    private static void Write(string level, string message)
    {
        Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
    }
}
