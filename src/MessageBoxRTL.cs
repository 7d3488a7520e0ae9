using System.Windows.Forms;

namespace ElnoLix
{
    public static class MessageBoxRTL
    {
        /// <summary>
        /// Shows the text right to left. With ask it offers Yes and No and gives true only for
        /// Yes; without it informs and gives true once it is acknowledged.
        /// </summary>
        public static bool Show(string text, bool ask = false)
        {
            var result = MessageBox.Show(text, "", ask ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, ask ? MessageBoxIcon.Question : MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            return result == DialogResult.Yes || result == DialogResult.OK;
        }
    }
}
