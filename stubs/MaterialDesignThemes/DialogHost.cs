// Stands in for MaterialDesignThemes.Wpf (MaterialDesignInXAML), which no registry serves here:
// the DialogHost with its open and close commands, the opened and closing attached events and
// their arguments, and the XAML namespace URI that the pages use.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogOpenedEventArgs : RoutedEventArgs
    {
        public DialogOpenedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public class DialogClosingEventArgs : RoutedEventArgs
    {
        public DialogClosingEventArgs(RoutedEvent routedEvent, object source, object parameter) : base(routedEvent, source)
        {
            Parameter = parameter;
        }

        /// <summary>
        /// The CommandParameter of the close command.
        /// </summary>
        public object Parameter { get; }

        public bool IsCancelled { get; private set; }

        /// <summary>
        /// Keeps the dialog open.
        /// </summary>
        public void Cancel()
        {
            IsCancelled = true;
        }
    }

    /// <summary>
    /// Shows the open command's parameter as a dialog over its content, until a close command from
    /// inside the dialog is not cancelled by the opener's closing handler.
    /// </summary>
    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand OpenDialogCommand = new RoutedCommand("OpenDialog", typeof(DialogHost));
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(DialogHost));

        public static readonly RoutedEvent DialogOpenedAttachedEvent = EventManager.RegisterRoutedEvent(
            "DialogOpenedAttached", RoutingStrategy.Direct, typeof(DialogOpenedEventHandler), typeof(DialogHost));

        public static readonly RoutedEvent DialogClosingAttachedEvent = EventManager.RegisterRoutedEvent(
            "DialogClosingAttached", RoutingStrategy.Direct, typeof(DialogClosingEventHandler), typeof(DialogHost));

        public static void AddDialogOpenedAttachedHandler(DependencyObject element, DialogOpenedEventHandler handler) =>
            ((UIElement)element).AddHandler(DialogOpenedAttachedEvent, handler);

        public static void AddDialogClosingAttachedHandler(DependencyObject element, DialogClosingEventHandler handler) =>
            ((UIElement)element).AddHandler(DialogClosingAttachedEvent, handler);

        private readonly Popup popup;
        private UIElement opener;

        public DialogHost()
        {
            popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Center, StaysOpen = true };
            // Routed commands from the dialog reach this host through the popup's logical parent.
            AddLogicalChild(popup);
            CommandBindings.Add(new CommandBinding(OpenDialogCommand, OpenDialog));
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, CloseDialog, (s, e) => e.CanExecute = popup.IsOpen));
        }

        public bool IsOpen => popup.IsOpen;

        private void OpenDialog(object sender, ExecutedRoutedEventArgs e)
        {
            opener = e.OriginalSource as UIElement;
            var content = e.Parameter as UIElement;
            popup.Child = new Border { Background = SystemColors.WindowBrush, BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1), Child = content };
            popup.IsOpen = true;
            opener?.RaiseEvent(new DialogOpenedEventArgs(DialogOpenedAttachedEvent, opener));
            e.Handled = true;
        }

        private void CloseDialog(object sender, ExecutedRoutedEventArgs e)
        {
            var args = new DialogClosingEventArgs(DialogClosingAttachedEvent, opener, e.Parameter);
            opener?.RaiseEvent(args);
            if (!args.IsCancelled)
            {
                popup.IsOpen = false;
                // The dialog content is handed back, so it can be shown again.
                ((Border)popup.Child).Child = null;
                popup.Child = null;
                opener = null;
            }
            e.Handled = true;
        }
    }
}
