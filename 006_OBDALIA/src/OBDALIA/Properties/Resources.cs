using System.Drawing;

namespace OBDALIA.Properties
{
	/// <summary>
	/// Image of the file replacement dialog. The image is lost; it is a blank 16 x 16 placeholder.
	/// </summary>
	internal static class Resources
	{
		internal static Bitmap NoAppToolbar { get { return new Bitmap(16, 16); } }
	}
}
