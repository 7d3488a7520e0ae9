using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share one window system, one install folder and one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElnoLix.Tests
{
    /// <summary>
    /// Works the window as a user would under Mono's Windows Forms: clicks its buttons, holds
    /// Ctrl, and answers the message boxes and the file dialog that open meanwhile.
    /// </summary>
    static class Ui
    {
        public static MainForm Open()
        {
            var form = new MainForm();
            form.Show();
            return form;
        }

        public static List<string> Click(MainForm form, string button, DialogResult answer = DialogResult.Yes, string pickedFile = null)
        {
            return Answer(() => ((Button)form.Controls[button]).PerformClick(), answer, pickedFile);
        }

        /// <summary>
        /// Runs the action, answering each message box with answer and the file dialog with
        /// pickedFile; gives the texts of the message boxes in the order they came.
        /// </summary>
        public static List<string> Answer(Action action, DialogResult answer = DialogResult.Yes, string pickedFile = null)
        {
            var texts = new List<string>();
            var answered = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && answered.Add(f)).ToList())
                {
                    var text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        texts.Add((string)text.GetValue(dialog));
                        dialog.DialogResult = answer;
                        continue;
                    }
                    Controls(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = pickedFile;
                    Controls(dialog).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return texts;
        }

        /// <summary>Ctrl as Control.ModifierKeys sees it (Mono's X11 keyboard state).</summary>
        public static void HoldControl(bool down)
        {
            var keyboard = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard))[(int)Keys.ControlKey] = (byte)(down ? 0x80 : 0);
        }

        static IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }
    }
}
