using System.ComponentModel;

namespace RW8
{
    /// <summary>
    /// Tells whether the dictation program that speech can work alongside is installed.
    /// </summary>
    public interface IDragonChecker
    {
        bool IsDragonInstalled();
    }

    /// <summary>
    /// The setting to use speech with the dictation program, and whether that program runs now.
    /// </summary>
    public interface IDragonSettings : INotifyPropertyChanged
    {
        bool UseSpeechWithDragon { get; }

        bool DragonIsRunning { get; set; }
    }
}
