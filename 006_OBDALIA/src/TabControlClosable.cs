using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

public class TabControlClosable : TabControl
{
    public FormMain formMain;

    // Image passed from single interface
    private System.Drawing.Image m_SetImage;

    // Determine if image is set
    private bool m_ImageSet = false;

    // Container to specify the area to press, 
    // Assumed to be the same size as the image
    private Point m_ImageHitArea = new Point(13, 2);

    // Position of icon, initial value set(right top)
    private Point m_ImageLocation = new Point(15, 5);

    // Difference in coordinates with item
    // Used to judge whether the close button was pressed
    private int m_ItemPointX;

    // construct
    public TabControlClosable(FormMain _formMain)
    {
        formMain = _formMain;

        // Set the DrawMode to OwnerDrawFixed, it is mandatory in order to work with owner draw tab control.
        DrawMode = TabDrawMode.OwnerDrawFixed;

        // Padding for Tab
        Padding = new Point(18, 3);

        // Hook the tab selection events
        Deselecting += new TabControlCancelEventHandler(this.tabControlClosable_Deselecting);
        SelectedIndexChanged += new EventHandler(this.tabControlClosable_SelectedIndexChanged);

        ShowToolTips = true;
    }

    /// <summary>
    /// Set image, specify if not specified
    /// </summary>
    public System.Drawing.Image SetImage
    {
        get
        {
            return m_SetImage;
        }
        set
        {
            // Confirm that it is set
            m_SetImage = value;
            if (m_SetImage != null)
            {
                m_ImageSet = true;
            }
        }
    }

    /// <summary>
    /// Image position(from right top)
    /// </summary>
    public Point ImageLocation
    {
        get
        {
            return m_ImageLocation;
        }
        set
        {
            m_ImageLocation = value;
        }
    }

    /// <summary>
    /// Image recognized area
    /// </summary>
    /// <value>The image hit area.</value>
    /// <remarks>Image location-image recognized area = mouse click area</remarks>
    public Point ImageHitArea
    {
        get
        {
            return m_ImageHitArea;
        }
        set
        {
            m_ImageHitArea = value;
        }
    }

    /// <summary>
    /// Owner draw paints the header: only the selected tab gets a filled background, then every tab
    /// gets its text and the close image.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {

        if (e.Index == this.SelectedIndex)
        {
            //------------------Tab changes background color-----------------//
            RectangleF r = RectangleF.Empty;
            //Get the rectangle of the tab header
            r = this.GetTabRect(e.Index);
            //Create a GraphicsPath object
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(r);

            using (SolidBrush b = new SolidBrush(SystemColors.GradientActiveCaption))
            {
                e.Graphics.FillPath(b, path);
                using (Pen p = new Pen(SystemColors.ActiveBorder))
                {
                    e.Graphics.DrawPath(p, path);
                }
            }
            //Clean up
            path.Dispose();
            //-----------------------Tab changes background color-----------------------//
        }

        //Get Tab drawing area
        Rectangle rec = e.Bounds;
        rec = this.GetTabRect(e.Index);
        rec.Offset(2, 2); //Slightly adjust the position of Text so that it comes to the center

        Brush textBrush = new SolidBrush(Color.Black);

        //Write Tab display name
        string tabName = this.TabPages[e.Index].Text;
        e.Graphics.DrawString(tabName, this.Font, textBrush, new PointF(rec.X, rec.Y));

        //Draw image
        try
        {
            // The image x position is counted back from the tab's right edge. For example, a tab
            // 100 wide at X=0 with the default location (15, 5) draws the image at x=85. The y
            // value is absolute, not relative to the tab.
            e.Graphics.DrawImage(m_SetImage, new Point(rec.X + (this.GetTabRect(e.Index).Width - m_ImageLocation.X), m_ImageLocation.Y));
        }
        catch (Exception)
        {
            //DO NOTHING
        }
    }

    /// <summary>
    /// Click event
    /// </summary>
    /// <param name="e">Event sources</param>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        //Process to search deleted Tab only when image is set
        if (m_ImageSet)
        {
            Point p = e.Location;
            for (int i = 0; i < this.TabCount; i++)
            {
                // The hit box starts ImageHitArea.X pixels back from the tab's right edge, and
                // ImageHitArea.Y down from the tab's top. It is sized to the image, so the hit
                // area and ImageLocation must be kept in agreement by hand.
                m_ItemPointX = this.GetTabRect(i).Width - m_ImageHitArea.X;

                Rectangle imageRect = this.GetTabRect(i);
                imageRect.Offset(m_ItemPointX, m_ImageHitArea.Y);
                imageRect.Width = m_SetImage.Width;
                imageRect.Height = m_SetImage.Height;

                if (imageRect.Contains(p))
                {
                    // Every tab is checked on each click, even after one has been closed, so
                    // indexes after a removed tab shift during the loop.
                    CloseTab(i);
                }
            }
        }
    }

    /// <summary>
    /// Tab removal
    /// </summary>
    /// <param name="i">Index of the tab to close.</param>
    public bool CloseTab(int i)
    {
        // Closing is blocked while the offline filter window runs; tab switching is blocked the
        // same way in Deselecting.
        if (formMain.IsOfflineFilterWindowRunning()) {
            return false;
        }

        // An index of -1 (no tab) is treated as a successful close that does nothing.
        if (i == -1)
        {
            return true;
        }

        //Process when closing Find results
        if (TabPages[i].Name == FormMain.TAB_NAME_FIND_RESULTS)
        {
            formMain.tabPageFindInFiles.Close();
            formMain.tabPageFindInFiles = null;
            formMain.splitContainerMain.Panel2Collapsed = true;
        }

        if (TabPages[i].Name == FormMain.TAB_NAME_TRACE_FILE)
        {
            TabPageTraceFile currentTabPageTraceFile = (TabPageTraceFile)TabPages[i];

            //hungup tab should be not closed
            if (!currentTabPageTraceFile.Close())
            {
                return false;
            }

            //close dbgPrint if dbgPrint exists in current tab 
            if (currentTabPageTraceFile.modulePath != null &&
                currentTabPageTraceFile.modulePath.Contains(TraceConceptDefines.MODULENAME_DEBUG_PRINTF) &&
                formMain.dbgPrint != null)
            {
                formMain.dbgPrint.Close();
                formMain.dbgPrint = null;
            }

        }

        if (TabPages[i].Text.Contains("Default(Global)"))
        {
            ((GeneralControl)TabPages[i].Controls[0]).Close();
        }

        if (TabPages[i].Name.Contains("WATCH_WINDOW"))
        {
            ((WatchWindowControl)TabPages[i].Controls[0]).Close();
        }

        // Names containing TRACE_SETTINGS_SELECTED also contain TRACE_SETTINGS, so they are
        // excluded here on purpose.
        if (TabPages[i].Name.Contains("TRACE_SETTINGS") &&
            !TabPages[i].Name.Contains("TRACE_SETTINGS_SELECTED"))
        {
            ((TraceSettingsControl)TabPages[i].Controls[0]).Close();
        }

        // The menu and toolbar are adjusted before removal, while TabPages[i] still refers to this
        // tab.
        formMain.AdjustMenuAndToolbar(TabPages[i], false);
        TabPages.Remove(TabPages[i]);

        //If all Tabs are removed...
        if (TabPages.Count == 0)
        {
            // Once the last tab is closed, the main form shows its version info again.
            formMain.PrintVersionInfoInMainForm(true);
        }

        return true;
    }

    public void SetSelectedTab(TabPage tabPage)
    {
        SelectedTab = tabPage;

        formMain.AdjustMenuAndToolbar(tabPage, true);
        formMain.PrintVersionInfoInMainForm(false);
    }

    private void tabControlClosable_Deselecting(object sender, TabControlCancelEventArgs e)
    {
        if (formMain.IsOfflineFilterWindowRunning())
        {
            e.Cancel = true;
            return;
        }

        // SelectedIndex is -1 when there is no tab, so the index check avoids reading past the end
        // of TabPages.
        if (SelectedIndex >= 0)
        {
            formMain.AdjustMenuAndToolbar(TabPages[SelectedIndex], false);
        }
    }

    private void tabControlClosable_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (SelectedIndex >= 0)
        {
            formMain.AdjustMenuAndToolbar(TabPages[SelectedIndex], true);
        }
    }

}//end of class
