// Stands in for the DevExpress WinForms control suite (commercial, not served here): the
// appearance holders and enums of DevExpress.Utils that 005 uses, applied to plain Windows Forms.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        Default,
        False
    }

    public enum HorzAlignment
    {
        Default,
        Near,
        Far
    }

    public enum VertAlignment
    {
        Default,
        Center
    }

    public enum WordWrap
    {
        Default,
        NoWrap
    }

    public enum Trimming
    {
        Default,
        EllipsisCharacter
    }

    /// <summary>
    /// Colours and font of a control; each is applied to the control only while its Use flag in
    /// Options is set.
    /// </summary>
    public class AppearanceObject
    {
        private Color backColor;
        private Color foreColor;
        private Color borderColor;
        private Font font;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
            TextOptions = new TextOptions(this);
        }

        internal event EventHandler Changed;

        public Color BackColor
        {
            get => backColor;
            set { backColor = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get => foreColor;
            set { foreColor = value; OnChanged(); }
        }

        public Color BorderColor
        {
            get => borderColor;
            set { borderColor = value; OnChanged(); }
        }

        public Font Font
        {
            get => font;
            set { font = value; OnChanged(); }
        }

        public AppearanceOptions Options { get; }

        public TextOptions TextOptions { get; }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Sets the back colour, fore colour and font whose Use flag is on.</summary>
        internal void ApplyTo(Control control)
        {
            if (Options.UseBackColor && !backColor.IsEmpty)
                control.BackColor = backColor;
            if (Options.UseForeColor && !foreColor.IsEmpty)
                control.ForeColor = foreColor;
            if (Options.UseFont && font != null)
                control.Font = font;
        }
    }

    public class AppearanceOptions
    {
        private readonly AppearanceObject owner;
        private bool useBackColor;
        private bool useForeColor;
        private bool useBorderColor;
        private bool useFont;
        private bool useTextOptions;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public bool UseBackColor
        {
            get => useBackColor;
            set { useBackColor = value; owner.OnChanged(); }
        }

        public bool UseForeColor
        {
            get => useForeColor;
            set { useForeColor = value; owner.OnChanged(); }
        }

        public bool UseBorderColor
        {
            get => useBorderColor;
            set { useBorderColor = value; owner.OnChanged(); }
        }

        public bool UseFont
        {
            get => useFont;
            set { useFont = value; owner.OnChanged(); }
        }

        public bool UseTextOptions
        {
            get => useTextOptions;
            set { useTextOptions = value; owner.OnChanged(); }
        }
    }

    /// <summary>Alignment and trimming of a control's text.</summary>
    public class TextOptions
    {
        private readonly AppearanceObject owner;
        private HorzAlignment hAlignment;
        private VertAlignment vAlignment;
        private WordWrap wordWrap;
        private Trimming trimming;

        internal TextOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public HorzAlignment HAlignment
        {
            get => hAlignment;
            set { hAlignment = value; owner.OnChanged(); }
        }

        public VertAlignment VAlignment
        {
            get => vAlignment;
            set { vAlignment = value; owner.OnChanged(); }
        }

        public WordWrap WordWrap
        {
            get => wordWrap;
            set { wordWrap = value; owner.OnChanged(); }
        }

        public Trimming Trimming
        {
            get => trimming;
            set { trimming = value; owner.OnChanged(); }
        }

        /// <summary>The alignment as Windows Forms gives it; Default reads as near and top.</summary>
        internal ContentAlignment ContentAlignment
        {
            get
            {
                bool far = hAlignment == HorzAlignment.Far;
                if (vAlignment == VertAlignment.Center)
                    return far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
                return far ? ContentAlignment.TopRight : ContentAlignment.TopLeft;
            }
        }
    }
}
