// Stands in for the DevExpress WinForms control suite (commercial, not served here): the
// repository items (editor settings shared by a TextEdit or by grid cells) and the editor
// buttons that 005 uses.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The editor settings of a TextEdit or of grid cells.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        internal event EventHandler Changed;

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private bool autoHeight = true;

        public RepositoryItemTextEdit()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += (s, e) => OnChanged();
        }

        public AppearanceObject Appearance { get; }

        /// <summary>When on, the editor takes the height of one text line.</summary>
        public bool AutoHeight
        {
            get => autoHeight;
            set { autoHeight = value; OnChanged(); }
        }

        public ShowNullValuePromptOptions ShowNullValuePrompt { get; set; }
    }

    /// <summary>
    /// An editor made of buttons: in a grid cell they fill the cell side by side, and a click on an
    /// enabled one raises ButtonClick (sender: this item) after its row got the focus. It starts
    /// with one button.
    /// </summary>
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit()
        {
            Buttons = new EditorButtonCollection { new EditorButton() };
        }

        public EditorButtonCollection Buttons { get; }

        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick()
        {
            ButtonClick?.Invoke(this, new ButtonPressedEventArgs());
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class EditorButton
    {
        public EditorButton()
        {
            ImageOptions = new EditorImageOptions();
        }

        public string Caption { get; set; } = string.Empty;

        public bool Enabled { get; set; } = true;

        public EditorImageOptions ImageOptions { get; }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
    }
}
