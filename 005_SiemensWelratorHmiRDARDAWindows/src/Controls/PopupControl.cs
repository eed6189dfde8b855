/*
 * Shows a themed notification banner. ShowPopup sets the message, icon, close glyph and border
 * colour for a popup type, and can start a timer that closes the popup after a number of seconds.
 * CalculateHeight and OnPaint size the banner from the measured message text, wrapping it across
 * the width less 80 pixels and adding 40 pixels when the help link is shown. Closing by the close
 * glyph or by the timer runs CloseAction, which the host supplies; the link opens a Help.pdf in a
 * folder named after the current culture.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Helper;
using Siemens.Welrator.Hmi.RDA.RDAWindows.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Controls
{
  public class PopupControl : UserControl
  {
    /// <summary>
    /// Called on close; if it is null, closing only stops the timer and the popup stays visible.
    /// </summary>
    public Action CloseAction;
    private Timer delayCloseTimer;
    private LabelControl imageLabel;
    private LabelControl titleLabel;
    private LinkLabel linkLabel;
    private LabelControl closeLabel;
    private Color borderColor;
    private bool useParentWidth = true;
    private bool isLinkLabel;
    private IContainer components;

    public bool UseParentWidth
    {
      set => useParentWidth = value;
    }

    public PopupControl()
    {
      InitializeComponent();
      linkLabel.Click += OpenHelpDocument;
      closeLabel.Click += Close;
      // Adding the timer to components means Dispose also releases it.
      delayCloseTimer = new Timer(components);
    }

    public void ShowPopup(
      PopupType type,
      string message,
      bool linkMessage = false,
      int delayClose = 0)
    {
      // Stopping any earlier countdown keeps an old timer from closing the new message; an empty
      // message returns here and leaves the current content unchanged.
      delayCloseTimer.Stop();
      if (string.IsNullOrEmpty(message))
        return;
      Visible = true;
      titleLabel.Text = message;
      isLinkLabel = linkMessage;
      linkLabel.Text = TextResource.VIEW_HELP;
      // Any other type keeps the previous border colour and images.
      switch (type)
      {
        case PopupType.Success:
          borderColor = ThemeHelper.PopupSuccessColor;
          imageLabel.ImageOptions.Image = ImageResources.PopupSuccess;
          closeLabel.ImageOptions.Image = ImageResources.CloseSuccess;
          break;
        case PopupType.Failure:
          borderColor = ThemeHelper.PopupErrorColor;
          imageLabel.ImageOptions.Image = ImageResources.PopupError;
          closeLabel.ImageOptions.Image = ImageResources.CloseError;
          break;
        case PopupType.Warning:
          borderColor = ThemeHelper.PopupWarningColor;
          imageLabel.ImageOptions.Image = ImageResources.PopupWarning;
          closeLabel.ImageOptions.Image = ImageResources.CloseWarning;
          break;
      }
      // Zero or a negative delay keeps the popup open until it is closed by hand.
      if (delayClose <= 0)
        return;
      // delayClose is in seconds, so 5 gives 5000 ms.
      delayCloseTimer.Interval = delayClose * 1000;
      // Removing the handler before adding it means repeated calls attach Close only once.
      delayCloseTimer.Tick -= Close;
      delayCloseTimer.Tick += Close;
      delayCloseTimer.Start();
    }

    public int CalculateHeight()
    {
      Graphics graphics = titleLabel.CreateGraphics();
      SizeF textSize = graphics.MeasureString(titleLabel.Text, titleLabel.Font);
      // When useParentWidth is true, this needs a parent.
      int textWidth = (useParentWidth ? Parent.Width : Width) - 80;
      // Example: text 500 px wide and a width of 380 give textWidth 300 and lineCount ceil(1.67) =
      // 2, so the height is 32 + 2 × the measured text height; a single line uses a fixed 32,
      // giving 64.
      int lineCount = (int) Math.Ceiling(textSize.Width / textWidth);
      int lineHeight = lineCount == 1 ? 32 : (int) Math.Ceiling(textSize.Height);
      int height = 32 + lineCount * lineHeight;
      if (isLinkLabel)
      {
        graphics.MeasureString(linkLabel.Text, linkLabel.Font);
        // Covers the link row, which OnPaint places 2 px below the text block at 32 px high.
        height += 40;
      }
      graphics.Dispose();
      return height;
    }

    private void Close(object sender, EventArgs e)
    {
      Action closeAction = CloseAction;
      if (closeAction != null)
        closeAction();
      delayCloseTimer.Stop();
    }

    private void OpenHelpDocument(object sender, EventArgs e)
    {
      // For example, StartupPath\en-US\Help.pdf.
      IOHelper.OpenURIWithShell(Path.Combine(Application.StartupPath, Application.CurrentCulture.Name, "Help.pdf"));
    }

    private void InitializeComponent()
    {
      this.components = new Container();
      this.imageLabel = new LabelControl();
      this.titleLabel = new LabelControl();
      this.linkLabel = new LinkLabel();
      this.closeLabel = new LabelControl();
      this.SuspendLayout();
      this.imageLabel.Location = new Point(12, 12);
      this.imageLabel.Appearance.BackColor = ThemeHelper.ButtonForeColor;
      this.imageLabel.Appearance.Options.UseBackColor = true;
      this.imageLabel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.imageLabel.Name = "imagePanel";
      this.imageLabel.Size = new Size(28, 32);
      this.imageLabel.TabIndex = 0;
      this.titleLabel.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.titleLabel.Location = new Point(56, 12);
      this.titleLabel.Appearance.BackColor = ThemeHelper.ButtonForeColor;
      this.titleLabel.Appearance.Options.UseBackColor = true;
      this.titleLabel.Appearance.ForeColor = ThemeHelper.EditForeColor;
      this.titleLabel.Appearance.Options.UseForeColor = true;
      this.titleLabel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.titleLabel.TabIndex = 1;
      this.titleLabel.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
      this.titleLabel.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
      this.titleLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
      this.titleLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
      this.linkLabel.AutoSize = false;
      this.linkLabel.BackColor = ThemeHelper.ButtonForeColor;
      this.linkLabel.LinkColor = ThemeHelper.EditForeColor;
      this.linkLabel.ActiveLinkColor = Color.Green;
      this.linkLabel.BorderStyle = BorderStyle.None;
      this.linkLabel.TabIndex = 2;
      this.linkLabel.TextAlign = ContentAlignment.MiddleLeft;
      this.linkLabel.Text = TextResource.VIEW_HELP;
      this.linkLabel.Visible = false;
      this.closeLabel.Appearance.BackColor = ThemeHelper.ButtonForeColor;
      this.closeLabel.Appearance.Options.UseBackColor = true;
      this.closeLabel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.closeLabel.Name = "closeLabel";
      this.closeLabel.Size = new Size(20, 20);
      this.closeLabel.TabIndex = 3;
      this.Controls.Add(this.imageLabel);
      this.Controls.Add(this.titleLabel);
      this.Controls.Add(this.linkLabel);
      this.Controls.Add(this.closeLabel);
      this.BackColor = ThemeHelper.ButtonForeColor;
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (Parent == null)
        return;
      // Same layout arithmetic as CalculateHeight. Keep the two in step or the reported height will
      // differ from the drawn one.
      SizeF textSize = e.Graphics.MeasureString(titleLabel.Text, titleLabel.Font);
      int width = useParentWidth ? Parent.Width : Width;
      int textWidth = width - 80;
      int lineCount = (int) Math.Ceiling(textSize.Width / textWidth);
      int lineHeight = lineCount == 1 ? 32 : (int) Math.Ceiling(textSize.Height);
      int height = 32 + lineCount * lineHeight;
      // The label gets 8 px more than the line block.
      titleLabel.Size = new Size(width - 80, lineCount * lineHeight + 8);
      if (isLinkLabel)
      {
        SizeF linkSize = e.Graphics.MeasureString(linkLabel.Text, linkLabel.Font);
        linkLabel.Size = new Size((int) linkSize.Width + 5, 32);
        linkLabel.Location = new Point(56, height + 2);
        height += 40;
        linkLabel.Visible = true;
      }
      else
        linkLabel.Visible = false;
      // This keeps the 20 px close glyph 2 px inside the top-right corner.
      closeLabel.Location = new Point(width - 22, 2);
      Size = new Size(width, height);
      Rectangle bounds = new Rectangle(0, 0, width, height);
      ControlPaint.DrawBorder(e.Graphics, bounds, borderColor, ButtonBorderStyle.Solid);
      // Each paint raises the popup above its sibling controls.
      BringToFront();
    }
  }
}
