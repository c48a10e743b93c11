// Stand-in for the product's prediction process (Jalnetro.Components.Prediction.Console.exe). It reads
// one JSON message a line from standard input and writes its replies the same way, as the listener
// expects: each message's data is Base64 of UTF-8 text. SET_LANGFILES_PATH names the folder of the
// language's files, SET_LANGUAGE loads the words of the word list files (*.txt) found there, PREDICT
// answers with the words that complete the last word of the text sent, and DISPOSE ends the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Jalnetro.Components.Prediction.Console
{
    internal static class Program
    {
        private const int MaximumPredictions = 10;

        private static string _languageFilesPath = string.Empty;
        private static List<string> _words = new List<string>();

        private static void Main()
        {
            System.Console.OutputEncoding = new UTF8Encoding(false);
            string line;
            while ((line = System.Console.ReadLine()) != null)
            {
                PredictionMessage message;
                string data;
                try
                {
                    message = JsonConvert.DeserializeObject<PredictionMessage>(line);
                    data = Encoding.UTF8.GetString(Convert.FromBase64String(message.Message ?? string.Empty));
                }
                catch (Exception e)
                {
                    System.Console.Error.WriteLine("Unreadable message: " + e.Message);
                    continue;
                }
                switch (message.Type)
                {
                    case "SET_LANGFILES_PATH":
                        _languageFilesPath = data;
                        break;
                    case "SET_LANGUAGE":
                        LoadWords();
                        break;
                    case "PREDICT":
                        string[] predictions = Predict(data);
                        Send("PREDICT", Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(predictions))));
                        break;
                    case "DISPOSE":
                        return;
                    default:
                        System.Console.Error.WriteLine("Unknown message: " + message.Type);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the words of every word list file in the language folder, keeping the first
        /// occurrence of each, and reports Loading then Ready.
        /// </summary>
        private static void LoadWords()
        {
            Send("STATE_CHANGED", PredictionManager.PredictionEngineStates.Loading.ToString());
            List<string> words = new List<string>();
            if (Directory.Exists(_languageFilesPath))
            {
                foreach (string file in Directory.GetFiles(_languageFilesPath, "*.txt"))
                {
                    words.AddRange(File.ReadAllText(file, Encoding.UTF8).Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                }
            }
            _words = words.Distinct(StringComparer.CurrentCultureIgnoreCase).ToList();
            Send("STATE_CHANGED", PredictionManager.PredictionEngineStates.Ready.ToString());
        }

        /// <summary>
        /// The loaded words that begin with the last, unfinished word of the text.
        /// </summary>
        private static string[] Predict(string text)
        {
            int start = text.Length;
            while (start > 0 && char.IsLetter(text[start - 1]))
                start--;
            string fragment = text.Substring(start);
            return _words
                .Where(w => w.Length > fragment.Length && w.StartsWith(fragment, StringComparison.CurrentCultureIgnoreCase))
                .Take(MaximumPredictions)
                .ToArray();
        }

        private static void Send(string type, string message)
        {
            System.Console.WriteLine(JsonConvert.SerializeObject(new PredictionMessage { Type = type, Message = message }));
            System.Console.Out.Flush();
        }
    }
}
