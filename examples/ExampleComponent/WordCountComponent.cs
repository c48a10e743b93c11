/*
 * Replies to a ping with a fixed PONG, and to a count request with the number of words in the
 * message as text, logging through the logger that SetLogger stored, if it was called.
 */
using System;
using Jalnetro.Components.Common.ComponentInterfaces;
using Jalnetro.Components.Logger;

namespace ExampleComponent
{
    /// <summary>
    /// Answers PING and COUNT_WORDS messages.
    /// </summary>
    public class WordCountComponent : IComponentReflection<ILogger>
    {
        private ILogger _logger;

        public void SetLogger(ILogger logger)
        {
            _logger = logger;
        }

        public string Ping(string message)
        {
            return "PONG";
        }

        public string CountWords(string message)
        {
            _logger?.Debug("Counting words");
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // empty pieces, so " a  b " gives "2" and a null message throws.
            return message.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length.ToString();
        }
    }
}
