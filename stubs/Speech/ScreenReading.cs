// Stand-in for the product's screen reading engine (RW8.ScreenReading), which reads out the
// accessible text of the control under the cursor. This one watches no accessibility events, so it
// never raises AccessibleTextChanged.
using System;
using System.Collections;

namespace RW8
{
    public class AccessibleEventArgs : EventArgs
    {
        public string AccessibleText { get; set; }
    }

    public class ScreenReading
    {
        public enum RoleTypes { List, ButtonAndClient, Menu, PaneAndText, Other }

        public struct Roles
        {
            public string RoleText;
            public RoleTypes Type;
        }

        public delegate void AccessibleEventHandler(object sender, AccessibleEventArgs e);
        public delegate bool CheckForMindMapperDelegate();

        public event AccessibleEventHandler AccessibleTextChanged;
        public event CheckForMindMapperDelegate CheckForMindMapperEvent;

        private readonly ArrayList _roles;

        public ScreenReading(ArrayList roles)
        {
            _roles = roles;
        }

        public bool Enabled { get; set; }
        public bool Webhighlighting { get; set; }
        public ArrayList ExcludedWindowClasses { get; set; }
        public ArrayList ExcludedWindowTitles { get; set; }
        public bool ReadButtons { get; set; }
        public bool ReadLists { get; set; }
        public bool ReadMenus { get; set; }
        public bool ReadText { get; set; }
        public bool ReadOther { get; set; }
    }
}
