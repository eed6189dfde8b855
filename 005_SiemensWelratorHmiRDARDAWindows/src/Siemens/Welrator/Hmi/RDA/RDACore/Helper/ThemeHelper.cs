/*
 * Shared theme fonts and colours for the UI, created once when the class is first used. Every font
 * takes the first family from the application's private font collection and is sized in pixels, so
 * sizes are fixed pixel heights rather than points. The colours are opaque RGB values forming a
 * dark palette.
 */
using Siemens.Welrator.Hmi.RDA.RDAWindows.Business;
using System.Drawing;

namespace Siemens.Welrator.Hmi.RDA.RDACore.Helper
{
    public static class ThemeHelper
    {
        /// <summary>
        /// If the private collection has no families, Families[0] throws during type initialization
        /// and the whole class becomes unusable. These Font objects are shared, so disposing one
        /// breaks it for every other user.
        /// </summary>
        public static readonly Font DefaultFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        public static readonly Font DefaultBoldFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font DefaultSmallFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        public static readonly Font AlridorBoldFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 20f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font DetailBoldFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 16f, FontStyle.Bold, GraphicsUnit.Pixel);
        /// <summary>
        /// The three-argument FromArgb sets alpha to 255, so every colour here is fully opaque.
        /// </summary>
        public static readonly Color ButtonBackColor = Color.FromArgb(0, 204, 204);
        public static readonly Color ButtonForeColor = Color.FromArgb(0, 0, 40);
        public static readonly Color EditBackColor = Color.FromArgb(0, 24, 59);
        public static readonly Color EditBorderColor = Color.FromArgb(128, 136, 145);
        public static readonly Color EditForeColor = Color.White;
        public static readonly Color PanelBackColor = Color.FromArgb(35, 35, 60);
        public static readonly Color SelectedColor = Color.FromArgb(0, 38, 62);
        public static readonly Color BorderColor = Color.FromArgb(94, 96, 122);
        public static readonly Color OddColor = Color.FromArgb(13, 13, 51);
        public static readonly Color LabelForeColor = Color.FromArgb(153, 153, 169);
        public static readonly Color HoverBackColor = Color.FromArgb(0, 31, 57);
        public static readonly Color ButtonHoverColor = Color.FromArgb(0, 255, 185);
        public static readonly Color ButtonDisconnectColor = Color.FromArgb(0, 229, 170);
        public static readonly Color ButtonDisableColor = Color.FromArgb(115, 115, 137);
    }
}
