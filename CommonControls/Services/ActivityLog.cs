using System.Collections.Generic;
using System.Linq;

namespace Jalnetro_Application_Services.Activity_Logging
{
    /// <summary>
    /// The activity of this session, written to the activity log when the toolbar closes.
    /// </summary>
    public class ActivityLogMain
    {
        private static readonly ActivityLogMain instance = new ActivityLogMain();

        public static ActivityLogMain GetInstance()
        {
            return instance;
        }

        public GeneralActivity GeneralActivity { get; } = new GeneralActivity();

        /// <summary>
        /// One quoted field per button clicked, "tag:clicks", in the order first clicked, comma
        /// separated; empty if no button was clicked.
        /// </summary>
        public string GetActivityLog()
        {
            return string.Join(",", GeneralActivity.ButtonsClicked
                .GroupBy(item => item.ButtonTag)
                .Select(group => "\"" + group.Key + ":" + group.Count() + "\""));
        }
    }

    /// <summary>
    /// The toolbar buttons clicked.
    /// </summary>
    public class GeneralActivity
    {
        private readonly List<ButtonClickedItems> buttonsClicked = new List<ButtonClickedItems>();

        public IEnumerable<ButtonClickedItems> ButtonsClicked
        {
            get { return buttonsClicked; }
        }

        public void ButtonClickedAddItem(ButtonClickedItems item)
        {
            buttonsClicked.Add(item);
        }
    }

    /// <summary>
    /// One click of a toolbar button, by its tag.
    /// </summary>
    public class ButtonClickedItems
    {
        public ButtonClickedItems(string buttonTag)
        {
            ButtonTag = buttonTag;
        }

        public string ButtonTag { get; }
    }
}
