// Plain form for the fact finder wizard stand-in: one labelled text box or list per field, with
// OK and Cancel.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Stubs
{
    public class FieldsForm : Form
    {
        private readonly Dictionary<string, Control> _fields = new Dictionary<string, Control>();
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false };

        public FieldsForm(string title)
        {
            Text = title;
            Size = new Size(360, 320);
            StartPosition = FormStartPosition.CenterScreen;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_panel);
            Controls.Add(buttons);
        }

        public void AddField(string label, string value = "", IEnumerable<object> choices = null)
        {
            _panel.Controls.Add(new Label { Text = label, AutoSize = true });
            Control field;
            if (choices == null)
            {
                field = new TextBox { Text = value, Width = 310 };
            }
            else
            {
                var list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 310 };
                foreach (object choice in choices)
                {
                    list.Items.Add(choice);
                }
                if (list.Items.Count > 0)
                {
                    list.SelectedIndex = 0;
                }
                field = list;
            }
            _fields[label] = field;
            _panel.Controls.Add(field);
        }

        public string this[string label]
        {
            get { return _fields[label].Text; }
        }

        public object SelectedItem(string label)
        {
            return (_fields[label] as ComboBox)?.SelectedItem;
        }
    }
}
