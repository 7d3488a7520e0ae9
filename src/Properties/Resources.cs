using System.Drawing;

namespace ElnoLix.Properties
{
    internal class Resources
    {
        /// <summary>
        /// The loading picture, kept as an embedded resource (a blank placeholder).
        /// </summary>
        internal static Bitmap loading_infinity
        {
            get
            {
                return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("ElnoLix.Properties.loading_infinity.png"));
            }
        }
    }
}
