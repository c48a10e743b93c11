// Stand-in for the product's in-process word prediction engine (PredictionInterface.PredictionMain)
// and the interfaces and event arguments it shares with the listener. It holds no word banks, so it
// predicts nothing in process; the Nordic prediction process does the predicting for its languages.
using System;
using System.Collections;

namespace PredictionInterface
{
    /// <summary>
    /// Sends a command, with its data, to the prediction process.
    /// </summary>
    public interface IPredictionProcessCommunicator
    {
        void SendMessageToPredictionProcess(string command, string data = "");
    }

    /// <summary>
    /// The text typed so far, as the prediction window sees it.
    /// </summary>
    public interface IPredictWin
    {
        string winKnowledge { get; set; }
        string winGetFragment(string word);
    }

    public interface IToolKitPrediction
    {
        bool toolkitLearnFromFile(string fileName, string description, ArrayList texts, bool spellCheck);
    }

    public interface IPredictOptions
    {
        void optApplyPredFilesInUse(PredictionMain.PRED_FILES predFiles);
    }

    public class PredictionWordEventArgs : EventArgs
    {
        public string PredictionWord;
    }

    public class ProgressEventArgs : EventArgs
    {
        public int iProgressCount;
    }

    public delegate bool PredSpellCheckWordChangeHandler(object sender, PredictionWordEventArgs e);
    public delegate ArrayList GetSpellSoundexChangeHandler(object sender, PredictionWordEventArgs e);

    public class PredictionMain : IPredictWin, IToolKitPrediction, IPredictOptions, IDisposable
    {
        /// <summary>
        /// The word bank files and, at the same index, whether each is in use.
        /// </summary>
        public struct PRED_FILES
        {
            public ArrayList _FileInfo;
            public ArrayList _InUse;
        }

        public delegate void ProgressChanged(object source, ProgressEventArgs e);

        public event PredSpellCheckWordChangeHandler PredSpellCheckWord;
        public event GetSpellSoundexChangeHandler GetSoundexSuggestions;
        public event ProgressChanged OnProgressChangeHandler;

        private static PredictionMain _instance;

        private PredictionMain()
        {
        }

        public static PredictionMain GetInstance(object settings)
        {
            return _instance ?? (_instance = new PredictionMain());
        }

        public IPredictionProcessCommunicator Communicator { get; private set; }

        public string winKnowledge { get; set; } = string.Empty;

        public void SetPredictionProcessCommunicator(IPredictionProcessCommunicator communicator)
        {
            Communicator = communicator;
        }

        /// <summary>
        /// The start of the word being typed: the letters at the end of the knowledge, when the
        /// predicted word begins with them; otherwise empty.
        /// </summary>
        public string winGetFragment(string word)
        {
            string knowledge = winKnowledge ?? string.Empty;
            int start = knowledge.Length;
            while (start > 0 && char.IsLetter(knowledge[start - 1]))
                start--;
            string fragment = knowledge.Substring(start);
            return word != null && word.StartsWith(fragment, StringComparison.CurrentCultureIgnoreCase) ? fragment : string.Empty;
        }

        public PRED_FILES optGetAllPRDfiles()
        {
            return new PRED_FILES { _FileInfo = new ArrayList(), _InUse = new ArrayList() };
        }

        public string optGetPredFileInfo(string fileName)
        {
            return fileName;
        }

        /// <summary>
        /// No word bank can be made: false.
        /// </summary>
        public bool toolkitLearnFromFile(string fileName, string description, ArrayList texts, bool spellCheck)
        {
            return false;
        }

        public void optApplyPredFilesInUse(PRED_FILES predFiles)
        {
        }

        public void Dispose()
        {
            _instance = null;
        }
    }
}
