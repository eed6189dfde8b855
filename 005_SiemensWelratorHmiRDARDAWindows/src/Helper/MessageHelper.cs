using DevExpress.XtraEditors.DXErrorProvider;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Helper
{
    public static class MessageHelper
    {
        /// <summary>
        /// Marks the control with the error text and puts the focus on it.
        /// </summary>
        public static void ShowErrorTips(DXErrorProvider errorProvider, Control control, string message)
        {
            errorProvider.SetError(control, message);
            control.Focus();
        }
    }
}
