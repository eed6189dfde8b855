/*
 * Hides a details panel when a left press lands inside the main form's client area but outside the
 * panel, and lets every message through unchanged. It reads the cursor in screen coordinates and
 * tests it against both client rectangles converted to screen space.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Helper
{
    public class ClickMessageFilter : IMessageFilter
    {
        private Form mainForm;
        private ScrollableControl detailsPanel;

        public ClickMessageFilter(Form mainForm, ScrollableControl detailsPanel)
        {
            this.mainForm = mainForm;
            this.detailsPanel = detailsPanel;
        }

        public bool PreFilterMessage(ref Message msg)
        {
            if (msg.Msg == 0x0201) // WM_LBUTTONDOWN
            {
                // A null or already hidden panel needs no change, so the cursor is not read.
                if (detailsPanel != null && detailsPanel.Visible)
                {
                    Point point;
                    // If the cursor position cannot be read, the panel stays as it is.
                    if (GetCursorPos(out point))
                    {
                        mainForm.PointToScreen(point);

                        // 检查点击位置是否在 detailsPanel 的范围内
                        if (!detailsPanel.RectangleToScreen(detailsPanel.ClientRectangle).Contains(point))
                        {
                            //检测点击位置是否不为掉落单
                            if (mainForm.RectangleToScreen(mainForm.ClientRectangle).Contains(point)) {
                                detailsPanel.Visible = false;
                            }
                        }
                    }
                }
            }

            // Returning false lets the click still reach its target control.
            return false;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out Point lpPoint);
    }
}
