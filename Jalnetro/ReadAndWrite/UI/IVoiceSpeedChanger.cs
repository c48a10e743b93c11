using System;

namespace RW8
{
    /// <summary>
    /// Raises VoiceSpeedChanged when the voice speed is changed by hotkey, so the pop-up can show
    /// the new speed.
    /// </summary>
    public interface IVoiceSpeedChanger
    {
        event EventHandler VoiceSpeedChanged;
    }
}
