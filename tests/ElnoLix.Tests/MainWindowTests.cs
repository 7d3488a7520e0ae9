/*
 * Checks the main window's visible buttons and label, its splitting of byte output into lines, and
 * moving the window by dragging its label.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace ElnoLix.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void OpensWithItsSixButtonsAndItsLabel()
        {
            using (var form = Ui.Open())
            {
                // Names are sorted, so the order of the controls does not matter, and only
                // visible, enabled buttons count.
                Assert.Equal(new[] { "activeXInstallButton", "auCleanUpButton", "closeButton", "insertTinyToDbButton", "removeTinyFromDbButton", "serviceInstallButton" },
                    form.Controls.OfType<Button>().Where(b => b.Visible && b.Enabled).Select(b => b.Name).OrderBy(n => n));
                Assert.StartsWith("سرویس قفل سیستم تاینی", form.Controls["mainLabel"].Text);
            }
        }

        [Fact]
        public void SetFinalInfoGivesTheTrimmedLinesAfterTheFirst()
        {
            using (var form = new MainForm())
            {
                // "head\r\n A \r\nB" gives the lines "head", " A ", "B". The first is dropped and
                // the others are trimmed, which gives "A" and "B". Empty input gives no lines.
                Assert.Equal(new[] { "A", "B" }, form.SetFinalInfo(Encoding.Default.GetBytes("head\r\n A \r\nB")));
                Assert.Empty(form.SetFinalInfo(new byte[0]));
            }
        }

        [Fact]
        public void DraggingTheLabelWithTheLeftButtonMovesTheWindow()
        {
            using (var form = Ui.Open())
            {
                var label = form.Controls["mainLabel"];
                var start = form.Location;
                Mouse(label, "OnMouseDown", MouseButtons.Left, 10, 10);
                Mouse(label, "OnMouseMove", MouseButtons.Left, 40, 30);
                // Pressed at (10,10) and moved to (40,30), the window shifts by the 30 and 20
                // difference.
                Assert.Equal(new Point(start.X + 30, start.Y + 20), form.Location);
                // A move with no button held must leave the window where it is.
                Mouse(label, "OnMouseMove", MouseButtons.None, 90, 90);
                Assert.Equal(new Point(start.X + 30, start.Y + 20), form.Location);
            }
        }

        static void Mouse(Control control, string handler, MouseButtons button, int x, int y)
        {
            // The handlers are protected, so reflection calls them directly, with one click and no
            // wheel delta, without a real mouse.
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }
    }
}
