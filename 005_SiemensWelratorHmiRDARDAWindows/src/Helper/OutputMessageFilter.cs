/*
 * Slides a DevExpress dock panel out of view when a left press lands inside the main form's client
 * area but outside the output control, and passes every message on unchanged. It reads the cursor
 * in screen coordinates and tests it against both client rectangles converted to screen space.
 */
using DevExpress.XtraBars.Docking;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Helper
{
    public class OutputMessageFilter : IMessageFilter
    {
        private Form mainForm;
        private OutputControl outputPanel;
        private DockPanel dockpanel;

        public OutputMessageFilter(Form mainForm, OutputControl outputPanel, DockPanel dockPanel)
        {
            this.mainForm = mainForm;
            this.outputPanel = outputPanel;
            this.dockpanel = dockPanel;
        }

        public bool PreFilterMessage(ref Message msg)
        {
            if (msg.Msg == 0x0201) // WM_LBUTTONDOWN
            {
                // Only the Visible and AutoHide states are handled, and other states skip the
                // cursor read. The dock panel is used here without a null check, so it must be
                // non-null.
                if (dockpanel.Visibility == DockVisibility.Visible || dockpanel.Visibility == DockVisibility.AutoHide) {
                    Point point;
                    if (GetCursorPos(out point))
                    {

                        // 检查点击位置是否在 outputPanel 的范围内
                        if (!outputPanel.RectangleToScreen(outputPanel.ClientRectangle).Contains(point))
                        {
                            //检测点击位置是否不为掉落单
                            if (mainForm.RectangleToScreen(mainForm.ClientRectangle).Contains(point))
                            {
                                dockpanel.HideSliding();
                            }
                        }

                    }
                }
            }

            // Returning false lets the click still reach the control under the cursor.
            return false;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out Point lpPoint);
    }
}
