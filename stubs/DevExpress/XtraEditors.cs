// Stands in for the DevExpress WinForms control suite (commercial, not served here): the form,
// label, button, panel, text edit and error provider of DevExpress.XtraEditors that 005 uses,
// each built on the plain Windows Forms control that does the same work.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode
    {
        Default,
        None,
        Horizontal
    }

    public enum ShowNullValuePromptOptions
    {
        Default,
        NullValuePrompt
    }

    /// <summary>The image a label, button or editor button shows.</summary>
    public class EditorImageOptions
    {
        private Image image;

        internal event EventHandler Changed;

        public Image Image
        {
            get => image;
            set { image = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    /// <summary>The icon of an XtraForm, passed on to Form.Icon.</summary>
    public class FormIconOptions
    {
        private readonly Form owner;

        internal FormIconOptions(Form owner)
        {
            this.owner = owner;
        }

        public Icon Icon
        {
            get => owner.Icon;
            set => owner.Icon = value;
        }
    }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public FormIconOptions IconOptions { get; }

        public AppearanceObject Appearance { get; }
    }

    /// <summary>
    /// A label showing its text and ImageOptions.Image. Unless AutoSizeMode is None it sizes itself
    /// to the larger of the two whenever either changes.
    /// </summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode;
        private BorderStyles borderStyle;

        public LabelControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += Appearance_Changed;
            ImageOptions = new EditorImageOptions();
            ImageOptions.Changed += (s, e) => { Image = ImageOptions.Image; FitSize(); };
        }

        public AppearanceObject Appearance { get; }

        public EditorImageOptions ImageOptions { get; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => autoSizeMode;
            set { autoSizeMode = value; FitSize(); }
        }

        public new BorderStyles BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.Simple ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitSize();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitSize();
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            Appearance.ApplyTo(this);
            TextAlign = Appearance.TextOptions.ContentAlignment;
            AutoEllipsis = Appearance.TextOptions.Trimming == Trimming.EllipsisCharacter;
        }

        private void FitSize()
        {
            // The base constructor raises OnTextChanged/OnFontChanged before the fields are set.
            if (ImageOptions == null || autoSizeMode == LabelAutoSizeMode.None)
                return;
            Size size = string.IsNullOrEmpty(Text) ? Size.Empty : TextRenderer.MeasureText(Text, Font);
            if (Image != null)
                size = new Size(Math.Max(size.Width, Image.Width), Math.Max(size.Height, Image.Height));
            if (size.Width > 0 && size.Height > 0)
                Size = size + Padding.Size;
        }
    }

    /// <summary>
    /// A flat button whose colours follow Appearance, AppearanceHovered while the mouse is over it
    /// and AppearanceDisabled while it is disabled; Click and DialogResult are the Button's.
    /// </summary>
    public class SimpleButton : Button
    {
        private bool hovered;
        private BorderStyles buttonStyle;
        private BorderStyles borderStyle;

        public SimpleButton()
        {
            Appearance = new AppearanceObject();
            AppearanceHovered = new AppearanceObject();
            AppearanceDisabled = new AppearanceObject();
            Appearance.Changed += (s, e) => ApplyLook();
            AppearanceHovered.Changed += (s, e) => ApplyLook();
            AppearanceDisabled.Changed += (s, e) => ApplyLook();
            ImageOptions = new EditorImageOptions();
            ImageOptions.Changed += (s, e) => Image = ImageOptions.Image;
            LookAndFeel = new UserLookAndFeel();
            FlatStyle = FlatStyle.Flat;
            ApplyLook();
        }

        public AppearanceObject Appearance { get; }

        public AppearanceObject AppearanceHovered { get; }

        public AppearanceObject AppearanceDisabled { get; }

        public EditorImageOptions ImageOptions { get; }

        public UserLookAndFeel LookAndFeel { get; }

        public DefaultBoolean ShowFocusRectangle { get; set; }

        public BorderStyles ButtonStyle
        {
            get => buttonStyle;
            set { buttonStyle = value; ApplyLook(); }
        }

        public BorderStyles BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; ApplyLook(); }
        }

        protected override bool ShowFocusCues => ShowFocusRectangle != DefaultBoolean.False && base.ShowFocusCues;

        protected override void OnMouseEnter(EventArgs e)
        {
            hovered = true;
            ApplyLook();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hovered = false;
            ApplyLook();
            base.OnMouseLeave(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            ApplyLook();
            base.OnEnabledChanged(e);
        }

        private void ApplyLook()
        {
            // The constructor's first Changed events come before all three appearances exist.
            if (AppearanceDisabled == null)
                return;
            AppearanceObject state = !Enabled ? AppearanceDisabled : hovered ? AppearanceHovered : Appearance;
            BackColor = Pick(state, a => a.Options.UseBackColor, a => a.BackColor, SystemColors.Control);
            ForeColor = Pick(state, a => a.Options.UseForeColor, a => a.ForeColor, SystemColors.ControlText);
            FlatAppearance.BorderColor = Pick(state, a => a.Options.UseBorderColor, a => a.BorderColor, SystemColors.ControlDark);
            FlatAppearance.MouseOverBackColor = Pick(AppearanceHovered, a => a.Options.UseBackColor, a => a.BackColor, SystemColors.ControlLight);
            FlatAppearance.BorderSize = borderStyle == BorderStyles.NoBorder || buttonStyle == BorderStyles.NoBorder ? 0 : 1;
            if (Appearance.Options.UseFont && Appearance.Font != null)
                Font = Appearance.Font;
        }

        /// <summary>The value of the state's appearance, else of the normal one, else the fallback.</summary>
        private Color Pick(AppearanceObject state, Func<AppearanceObject, bool> use, Func<AppearanceObject, Color> value, Color fallback)
        {
            if (use(state))
                return value(state);
            return use(Appearance) ? value(Appearance) : fallback;
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles borderStyle;

        public PanelControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
            base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public AppearanceObject Appearance { get; }

        public new BorderStyles BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// A one-line text editor: a borderless TextBox inside a bordered box. With
    /// Properties.AutoHeight off the box keeps the height it is given and centres the text.
    /// </summary>
    public class TextEdit : Control
    {
        private readonly TextBox box;

        public TextEdit()
        {
            box = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None };
            box.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(box);
            Properties = new RepositoryItemTextEdit();
            Properties.Changed += (s, e) => ApplyProperties();
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
            Size = new Size(100, box.PreferredHeight + 6);
        }

        public RepositoryItemTextEdit Properties { get; }

        public override string Text
        {
            get => box == null ? base.Text : box.Text;
            set
            {
                if (box == null)
                    base.Text = value;
                else
                    box.Text = value;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            box.Focus();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            box.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            box.ForeColor = ForeColor;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            box.SetBounds(4, Math.Max(0, (ClientSize.Height - box.Height) / 2), Math.Max(0, ClientSize.Width - 8), box.Height);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (box != null && Properties != null && Properties.AutoHeight)
                height = box.PreferredHeight + 6;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private void ApplyProperties()
        {
            Properties.Appearance.ApplyTo(this);
            if (Properties.AutoHeight)
                Height = box.PreferredHeight + 6;
            PerformLayout();
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>Shows error marks beside controls through a Windows Forms ErrorProvider.</summary>
    public class DXErrorProvider : Component, ISupportInitialize
    {
        private readonly ErrorProvider provider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        private readonly List<Control> marked = new List<Control>();

        public DXErrorProvider(IContainer container)
        {
            container.Add(this);
        }

        public ContainerControl ContainerControl
        {
            get => provider.ContainerControl;
            set => provider.ContainerControl = value;
        }

        /// <summary>Marks the control with the error icon, drawn inside its right edge.</summary>
        public void SetError(Control control, string errorText)
        {
            provider.SetIconPadding(control, -(provider.Icon.Width + 4));
            provider.SetError(control, errorText);
            // Under Mono the mark is a sibling control placed behind the marked one.
            if (control.Parent != null)
            {
                foreach (Control sibling in control.Parent.Controls.Cast<Control>().ToArray())
                {
                    if (sibling.GetType().DeclaringType == typeof(ErrorProvider))
                        sibling.BringToFront();
                }
            }
            if (!marked.Contains(control))
                marked.Add(control);
        }

        public void ClearErrors()
        {
            foreach (Control control in marked)
                provider.SetError(control, string.Empty);
            marked.Clear();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                provider.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}
