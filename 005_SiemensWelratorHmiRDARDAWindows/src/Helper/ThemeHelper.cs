/*
 * Holds shared visual theme values as static read-only fields: six fonts built from the first
 * family of UtahFont.ApplicationPrivateFonts, plus opaque RGB colours for buttons, editors,
 * panels, popups and table rows. All of them are created once, when the class is first touched,
 * and no method here applies them to controls.
 */
using DevExpress.Utils.Text.Internal;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Business;
using Siemens.Welrator.Hmi.RDA.RDAWindows.CustomView;
using System.Drawing;
namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Helper
{
    public static class ThemeHelper
    {
        /// <summary>
        /// Sizes use GraphicsUnit.Pixel, so 14f is a 14-pixel em height, not 14 points. If Families
        /// were empty, Families[0] would throw and the first use of ThemeHelper would fail with a
        /// TypeInitializationException. Each Font is one shared instance, so disposing it in one
        /// place would break every other user.
        /// </summary>
        public static readonly Font DefaultFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 14f, FontStyle.Regular, GraphicsUnit.Pixel);
        public static readonly Font DefaultBoldFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 14f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font DefaultSmallFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        public static readonly Font AlridorBoldFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 20f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font DetailBoldFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 16f, FontStyle.Bold, GraphicsUnit.Pixel);
        public static readonly Font DetailFont = new Font(UtahFont.ApplicationPrivateFonts.Families[0], 16f, FontStyle.Regular, GraphicsUnit.Pixel);
        /// <summary>
        /// The three-argument Color.FromArgb sets alpha to 255, so each colour is fully opaque. For
        /// example, (0,204,204) is red 0, green 204 and blue 204.
        /// </summary>
        public static readonly Color ButtonBackColor = Color.FromArgb(0,204,204);
        public static readonly Color ButtonForeColor = Color.FromArgb(0,0,40);
        public static readonly Color EditBackColor = Color.FromArgb(0,24,59);
        public static readonly Color EditBorderColor = Color.FromArgb(128,136,145);
        public static readonly Color EditForeColor = Color.White;
        public static readonly Color PanelBackColor = Color.FromArgb(35, 35, 60);
        public static readonly Color SelectedColor = Color.FromArgb(0,38,62);
        public static readonly Color BorderColor = Color.FromArgb(94,96,122);
        public static readonly Color OddColor = Color.FromArgb(13,13,51);
        public static readonly Color LabelForeColor = Color.FromArgb(153,153,169);
        public static readonly Color HoverBackColor = Color.FromArgb(0,31,57);
        public static readonly Color ButtonHoverColor = Color.FromArgb(0,255,185);
        /// <summary>
        /// This has the same RGB as ImageButtonBackColor, and ButtonHoverColor matches
        /// PanelSelectBorderColor. They are still separate fields, so editing one leaves the other
        /// unchanged.
        /// </summary>
        public static readonly Color ButtonDisconnectColor = Color.FromArgb(0,229,170);
        public static readonly Color ButtonDisableColor = Color.FromArgb(115,115,137);
        public static readonly Color ImageButtonBackColor = Color.FromArgb(0,229,170);
        public static readonly Color PanelSelectColor = Color.FromArgb(31,62,72);
        public static readonly Color PanelSelectBorderColor = Color.FromArgb(0, 255, 185);
        public static readonly Color PopupSuccessColor = Color.FromArgb(0,190,220);
        public static readonly Color PopupWarningColor = Color.FromArgb(255,215,50);
        public static readonly Color PopupErrorColor = Color.FromArgb(255,38,64);
        /// <summary>
        /// This has the same RGB as OddColor, and TableEvenRowColor matches ButtonForeColor.
        /// Changing OddColor does not change these fields.
        /// </summary>
        public static readonly Color TableOddRowColor = Color.FromArgb(13, 13, 51);
        public static readonly Color TableEvenRowColor = Color.FromArgb(0, 0, 40);
        public static readonly Color ScanTableOddRowColor = Color.FromArgb(46, 46, 70);
        /// <summary>
        /// Same value as LabelForeColor.
        /// </summary>
        public static readonly Color LinkActiveColor = Color.FromArgb(153, 153, 169);
    }
}
