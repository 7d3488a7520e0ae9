using System.Drawing;
using System.Windows.Forms;

namespace ElnoLix.Common
{
    public class FenrezaHelper
    {
        /// <summary>
        /// Dragging the control with the left button moves the (borderless) form by as much as
        /// the mouse moved.
        /// </summary>
        public void LinkMouseMove(Form form, Control control)
        {
            Point dragStart = Point.Empty;
            control.MouseDown += (sender, e) =>
            {
                if (e.Button == MouseButtons.Left)
                    dragStart = e.Location;
            };
            control.MouseMove += (sender, e) =>
            {
                if (e.Button == MouseButtons.Left)
                    form.Location = new Point(form.Left + e.X - dragStart.X, form.Top + e.Y - dragStart.Y);
            };
        }
    }
}
