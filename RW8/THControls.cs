using System;
using System.Collections;
using System.Windows.Forms;

namespace THControls
{
    /// <summary>
    /// How the buttons are laid out: along a docked edge, or on a bar anchored at the bottom of the
    /// screen (OSSession). The dt_ and Dock names are the same edges.
    /// </summary>
    public enum DockType
    {
        Left,
        Top,
        Right,
        Bottom,
        OSSession,
        DockModalBottom,
        dsMouseSensitive,
        dt_Left = Left,
        dt_Top = Top,
        dt_Right = Right,
        dt_Bottom = Bottom,
        DockLeft = Left,
        DockRight = Right,
        DockBottom = Bottom
    }

    public enum AlignType
    {
        Begin,
        Middle,
        End
    }

    public enum ButtonSizeType
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// The toolbar's sizes, with and without button text.
    /// </summary>
    public static class ToolBarControl
    {
        public enum AppBarSize
        {
            smalll,
            medium,
            large,
            largeText
        }
    }

    /// <summary>
    /// Returns true when the click was handled.
    /// </summary>
    public delegate bool ToolBarButtonClickEventHandler(object sender, RW8.ToolBarButtonClickEventArgs e);

    /// <summary>
    /// The state of a clicked toolbar button: its tag, whether it toggles and is toggled, and its
    /// place on the toolbar.
    /// </summary>
    public class ToolBarButtonDataContext
    {
        public string ButtonTag { get; set; }

        public bool ToggleButton { get; set; }

        public bool Toggled { get; set; }

        public int Left { get; set; }

        public int Top { get; set; }
    }

    /// <summary>
    /// A button of a Windows Forms toolbar; a toggle button stays pressed while Toggled.
    /// </summary>
    public class ToolBarButton : Control
    {
        private bool _highlight;

        public bool ToggleButton { get; set; }

        public bool Toggled { get; set; }

        /// <summary>
        /// Shows or clears the hover highlight.
        /// </summary>
        public void setHighlight(bool highlight)
        {
            _highlight = highlight;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_highlight || (ToggleButton && Toggled))
            {
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Toggled ? Border3DStyle.Sunken : Border3DStyle.Raised);
            }
        }
    }

    /// <summary>
    /// The toolbar's buttons, addressed by tag or by position, and the toolbar's layout.
    /// Enumerating it gives the buttons.
    /// </summary>
    public interface IToolBarControl : ICollection
    {
        event ToolBarButtonClickEventHandler ButtonClick;

        event EventHandler DropClick;

        DockType DockStyle { get; set; }

        AlignType Alignment { get; set; }

        ButtonSizeType ButtonSize { get; }

        int ButtonHeight { get; }

        int ButtonWidth { get; }

        int ButtonMenuWidth { get; }

        bool AllowFocus { get; set; }

        string IconSetPath { get; set; }

        bool UseWorkplaceTheme { get; set; }

        string getText(int index);

        bool getFeatureSetEnabled(int index);

        bool getEnabled(string buttonTag);

        void setEnabled(string buttonTag, bool enabled);

        bool getPressed(string buttonTag);

        void setPressed(string buttonTag, bool pressed);

        void setVisible(int index, bool visible, bool realign = true);

        void setVisible(string buttonTag, bool visible);

        void setAllViewable();

        void SetAllInVisible(bool hide);

        void CheckUnviewable();

        void ReAlign();

        void RelignAllButtons();

        void ChangeButtonToggleState(bool toggled, string buttonTag, bool refresh);

        bool GetButtonToggleState(string buttonTag);

        void Toggle(string buttonTag, bool toggled);

        void SetAllImages(bool small);

        void SetAllTooltips(bool show);

        void SetButtonTooltip(string buttonTag, string tooltip);

        void SetToolBarSize(ToolBarControl.AppBarSize size);

        void SetButtonDefaultSizes();

        void SpellCheckButtonState(bool showCheckIt);

        void SetButtonStatesForExamMode();

        void SetButtonStateForLockDownMode();

        void HideSpecificFeaturesForLanguages();

        void CloseAllOpenWindows();

        void ToolbarSetFocus();
    }
}

namespace RW8
{
    /// <summary>
    /// A click on a toolbar button; the button's state is its data context.
    /// </summary>
    public class ToolBarButtonClickEventArgs : EventArgs
    {
        public ToolBarButtonClickEventArgs(THControls.ToolBarButtonDataContext buttonDataContext)
        {
            ButtonDataContext = buttonDataContext;
        }

        public THControls.ToolBarButtonDataContext ButtonDataContext { get; }
    }
}
