using System.Drawing.Text;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Business
{
    /// <summary>
    /// The fonts of the application, loaded from files once. The product font is not part of the
    /// sources; DejaVu Sans of the machine (Debian package fonts-dejavu-core) stands in for it.
    /// </summary>
    public static class UtahFont
    {
        private const string FontFolder = "/usr/share/fonts/truetype/dejavu";

        public static readonly PrivateFontCollection ApplicationPrivateFonts = LoadFonts();

        private static PrivateFontCollection LoadFonts()
        {
            var fonts = new PrivateFontCollection();
            // Regular and bold faces of one family, so Families[0] serves both styles.
            fonts.AddFontFile(System.IO.Path.Combine(FontFolder, "DejaVuSans.ttf"));
            fonts.AddFontFile(System.IO.Path.Combine(FontFolder, "DejaVuSans-Bold.ttf"));
            return fonts;
        }
    }
}
