namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    public static class FormHelper
    {
        /// <summary>
        /// Moves the control to the middle of the form's client width; its top stays.
        /// </summary>
        public static void CenterControlHorizontally(Form form, Control control)
        {
            control.Left = (form.ClientSize.Width - control.Width) / 2;
        }
    }
}
