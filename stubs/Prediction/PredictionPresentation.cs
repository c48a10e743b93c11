// Stand-in for the product's prediction window (PredictionPresentation): a list of the predicted
// words. Predictions come from the prediction process when it is used; the in-process engine
// predicts nothing. A double-clicked or numbered word is handed to the listener to insert.
using System.Collections;
using System.Windows.Forms;
using PredictionInterface;
using Stubs;

namespace PredictionPresentation
{
    /// <summary>
    /// What the prediction window asks of the toolbar.
    /// </summary>
    public interface IPredictionListener
    {
        void InsertPredictionWord(string word);
    }

    public static class PredictionFactory
    {
        public static PredictionViewModel CreatePredictionViewModelInstance(IPredictionListener listener, PredictionMain predictionManager, bool usePredictionProcess)
        {
            return new PredictionViewModel(listener, predictionManager, usePredictionProcess);
        }
    }

    public class PredictionViewModel
    {
        private readonly IPredictionListener _listener;
        private readonly PredictionMain _predictionManager;
        private readonly bool _usePredictionProcess;
        private readonly System.Windows.Controls.ListBox _words = new System.Windows.Controls.ListBox();

        public PredictionViewModel(IPredictionListener listener, PredictionMain predictionManager, bool usePredictionProcess)
        {
            _listener = listener;
            _predictionManager = predictionManager;
            _usePredictionProcess = usePredictionProcess;
            Window = new StandInWindow("Prediction") { Content = _words };
            _words.MouseDoubleClick += (sender, e) => WordClicked();
        }

        public StandInWindow Window { get; }

        public bool LoadingVisible { get; set; }

        /// <summary>
        /// Asks the prediction process for words that follow the text typed so far.
        /// </summary>
        public void ChangePrediction(bool clear, bool forceRefresh)
        {
            if (_usePredictionProcess && _predictionManager.Communicator != null)
                _predictionManager.Communicator.SendMessageToPredictionProcess("PREDICT", _predictionManager.winKnowledge);
        }

        /// <summary>
        /// Shows the words; called from the prediction process's output thread.
        /// </summary>
        public void UpdatePredictionsFromList(string[] predictions)
        {
            Window.Dispatcher.Invoke(() => _words.ItemsSource = predictions);
        }

        /// <summary>
        /// Inserts the word at the given place in the list, counting from 1.
        /// </summary>
        public void InsertPredictionWord(int number)
        {
            if (number >= 1 && number <= _words.Items.Count)
                _listener.InsertPredictionWord((string)_words.Items[number - 1]);
        }

        private void WordClicked()
        {
            if (_words.SelectedItem != null)
                _listener.InsertPredictionWord((string)_words.SelectedItem);
        }
    }

    /// <summary>
    /// The earlier prediction window; it speaks no words.
    /// </summary>
    public class PredictionWindow : Form
    {
        public void SpeakNextPredWord()
        {
        }
    }

    /// <summary>
    /// Downloading word banks online; there is nothing to download, so the window is empty.
    /// </summary>
    public class PredFileDownload : Form
    {
        public PredFileDownload()
        {
            Text = "Download word banks";
        }
    }

    /// <summary>
    /// Asks for the name and description of a new word bank.
    /// </summary>
    public class PredFileNameDialog : Form
    {
        private readonly System.Windows.Forms.TextBox _name = new System.Windows.Forms.TextBox { Dock = DockStyle.Top };
        private readonly System.Windows.Forms.TextBox _description = new System.Windows.Forms.TextBox { Dock = DockStyle.Top };

        public PredFileNameDialog(ArrayList existingFiles)
        {
            Text = "New word bank";
            System.Windows.Forms.Button ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(_description);
            Controls.Add(_name);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public string sPredictionFileText { get; set; }

        public string sFileName
        {
            get { return _name.Text; }
        }

        public string sFileDescription
        {
            get { return _description.Text; }
        }
    }
}
