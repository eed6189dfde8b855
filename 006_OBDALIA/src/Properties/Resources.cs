using System.Drawing;

namespace Properties
{
    /// <summary>
    /// Images of the file tab's context menu. The images are lost; each is a blank 16 x 16
    /// placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Cut { get { return new Bitmap(16, 16); } }
        internal static Bitmap Copy { get { return new Bitmap(16, 16); } }
        internal static Bitmap Paste { get { return new Bitmap(16, 16); } }
    }
}
