using DevExpress.XtraEditors;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Properties;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
    public partial class BaseForm : XtraForm
    {
        public BaseForm() : base()
        {
            InitializeComponent();
            // Set after InitializeComponent, which assigns the placeholder title "BaseForm".
            IconOptions.Icon = ImageResources.Siemens;
            this.Text = TextResource.RDA_TITLE;
        }

        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            // Another instance sends this to raise the running window. The message still goes on
            // to the base handler.
            if (msg.Msg == NativeHelper.WM_SHOWME)
            {
                ShowOnTop();
            }
            base.WndProc(ref msg);
        }

        protected virtual void ShowOnTop()
        {
            Show();

            if (WindowState == System.Windows.Forms.FormWindowState.Minimized)
                WindowState = System.Windows.Forms.FormWindowState.Normal;

            // get our current "TopMost" value
            bool top = TopMost;

            // make our form jump to the top of everything
            TopMost = true;

            // set it back to whatever it was
            TopMost = top;

            Activate();
        }
    }
}
