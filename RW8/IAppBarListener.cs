using System;
using System.Drawing;
using System.Windows.Forms;

namespace RW8
{
    public delegate void SimpleDelegate();

    /// <summary>
    /// Asks the menu owner to show the named menu at a point of the owner window.
    /// </summary>
    public delegate void DisplayMenuDelegate(string menuName, Form owner, Point location);

    /// <summary>
    /// Asks the menu owner to build the side menu of the toolbar's buttons at a point of the owner
    /// window.
    /// </summary>
    public delegate void BuildSideMenuDelegate(THControls.IToolBarControl toolbar, Form owner, Point location);

    /// <summary>
    /// The toolbar's controller as the application and its menus see it.
    /// </summary>
    public interface IAppBarListener
    {
        event DisplayMenuDelegate DisplayMenuEvent;

        event BuildSideMenuDelegate BuildSideMenuEvent;

        event EventHandler DictionaryOpened;

        event EventHandler PictureDictionaryOpened;

        Storage StorageProperty { get; }

        void ClickButton(string ButtonTag, string dictionaryText = "");
    }

    /// <summary>
    /// The application's menus; they read and save the settings through the storage.
    /// </summary>
    public interface IMenuListener
    {
        Storage StorageProperty { get; set; }
    }
}

namespace ScanningPresentation
{
    /// <summary>
    /// Told when a scan starts and ends, so the toolbar stops watching the selected word meanwhile.
    /// </summary>
    public interface IScanningListener
    {
        void ScanStarted();

        void ScanCompleted();
    }
}
