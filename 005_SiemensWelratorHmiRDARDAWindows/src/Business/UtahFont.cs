namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Business
{
    /// <summary>
    /// The fonts of the application. The product font is not part of the sources: DejaVu Sans of
    /// the machine (Debian package fonts-dejavu-core) stands in for it. It is taken from the
    /// installed fonts, not loaded into a PrivateFontCollection, because Mono's libgdiplus cannot
    /// measure the fonts of a private collection (FontFamilyNotFound on Font.Height).
    /// </summary>
    public static class UtahFont
    {
        public static readonly ApplicationFonts ApplicationPrivateFonts = new ApplicationFonts(new FontFamily("DejaVu Sans"));
    }

    /// <summary>
    /// Font families of the application; every screen uses the first.
    /// </summary>
    public class ApplicationFonts
    {
        public ApplicationFonts(params FontFamily[] families)
        {
            Families = families;
        }

        public FontFamily[] Families { get; }
    }
}
