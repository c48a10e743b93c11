/*
 * Command that speaks its parameter's text through the speech manager and is always enabled. It
 * subscribes weakly to the listener's SpeechComponentChanged event, which swaps in the listener's
 * current speech manager, so the listener does not keep the command alive.
 */
using RW8;
using Speech.Objects;
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Input;

namespace Jalnetro.ReadAndWrite.UI.Commands
{
    public class SpeakTextCommand : ICommand
    {
        ISpeechManager speechManager;
        ISpeechHookListener speechHookListener;

        public event EventHandler CanExecuteChanged;

        public SpeakTextCommand() : this(RW8.SpeechHookListener.Instance)
        {
        }

        public SpeakTextCommand(ISpeechHookListener speechHookListener)
        {
            this.speechHookListener = speechHookListener;
            // The event is named by a string, so renaming it on the listener breaks this
            // subscription at run time rather than at compile time.
            System.Windows.WeakEventManager<ISpeechHookListener, EventArgs>.AddHandler(this.speechHookListener, "SpeechComponentChanged", SpeechHookListener_SpeechComponentChanged);
            this.speechManager = speechHookListener.SpeechManager;
        }      

        private void SpeechHookListener_SpeechComponentChanged(object sender, EventArgs e)
        {
            speechManager = speechHookListener.SpeechManager;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            try
            {
                SpeechManager.CONTEXT speechContext = SpeechManager.CONTEXT.MANUAL;

                speechContext |= SpeechManager.CONTEXT.USE_DICTIONARY;
                speechContext |= SpeechManager.CONTEXT.USE_PRON;

                // Any exception, including one from calling ToString on a null parameter, is
                // caught and traced, so Execute never throws to its caller.
                speechManager.SpeechText(parameter.ToString(), speechContext, new ArrayList(), false);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in method: " + e.ToString());
            }
        } 
    }
}
