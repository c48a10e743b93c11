/*
 * Builds a WPF context menu of a toolbar's buttons whenever the app bar listener raises its
 * side-menu event. Choosing an item sends that button's tag back through ClickButton, so a menu
 * click acts like pressing the button. The constructor subscribes, so the menu is built for as
 * long as the subscription holds.
 */
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;
using Jalnetro.AppBar.Wpf;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;

namespace RW8
{
    /// <summary>
    /// The WPF toolbar's menus: the side menu the controller asks for lists the toolbar's
    /// buttons, and choosing one clicks it.
    /// </summary>
    public class WpfMenuListener : IMenuListener
    {
        private readonly IAppBarListener appBarListener;

        public WpfMenuListener(IAppBarListener appBarListener)
        {
            this.appBarListener = appBarListener;
            appBarListener.BuildSideMenuEvent += AppBarListener_BuildSideMenuEvent;
        }

        public Storage StorageProperty { get; set; }

        private void AppBarListener_BuildSideMenuEvent(THControls.IToolBarControl toolbar, Form owner, Point location)
        {
            var menu = new ContextMenu();
            foreach (AppBarButton button in toolbar)
            {
                // The header falls back to the button tag when there is no tooltip. The tag is
                // stored on the item so the click handler can read it back from the sender.
                // Disabled buttons still appear, but they cannot be chosen.
                var item = new MenuItem { Header = button.ToolTip ?? button.ButtonTag, Tag = button.ButtonTag, IsEnabled = button.IsEnabled };
                item.Click += (sender, e) => appBarListener.ClickButton((string)((MenuItem)sender).Tag);
                menu.Items.Add(item);
            }
            // Setting IsOpen shows the menu at once. The owner and location passed to the handler
            // are not given to the menu.
            menu.IsOpen = true;
        }
    }
}
