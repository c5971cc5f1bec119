// Replacement for the UI library's editor parts (DevExpress.XtraEditors.Controls): editor buttons, editor enums and event arguments.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, Simple, NoBorder }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze }

    public enum ButtonPredefines { Combo, Right }

    public class EditorButton
    {
        private bool visible;

        public EditorButton(ButtonPredefines kind)
            : this(kind, "", -1, true, true, false, ImageLocation.MiddleCenter, null, null, null, "", null, null, false)
        {
        }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft,
            ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance,
            string toolTip, object tag, object superTip, bool enableImageTransparency)
        {
            // Only kind, width, enabled and visible are kept. The caption, isLeft, image location,
            // image, shortcut, appearance, tooltip, tag, superTip and transparency arguments are
            // dropped, whereas DevExpress keeps them as button properties that change how the
            // button looks and behaves.
            Kind = kind;
            Width = width;
            Enabled = enabled;
            this.visible = visible;
        }

        internal EditorButtonCollection Collection { get; set; }
        public ButtonPredefines Kind { get; set; }
        public int Width { get; set; }
        public bool Enabled { get; set; }

        public int Index
        {
            get { return Collection == null ? -1 : Collection.IndexOf(this); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; if (Collection != null) Collection.OnChanged(); }
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal Action Changed;

        internal void OnChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }

        public void AddRange(EditorButton[] buttons)
        {
            foreach (var button in buttons)
            {
                Add(button);
            }
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            item.Collection = this;
            base.InsertItem(index, item);
            OnChanged();
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    // ContactControl imports this namespace without naming a type from it.
    public enum ErrorType { None }
}
