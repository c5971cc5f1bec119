// Replacement for the UI library's button edit (DevExpress.XtraEditors.ButtonEdit): a text box with small buttons at its right.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ButtonEdit : Control
    {
        private readonly TextBox textBox = new TextBox();
        private string displayText = "";

        public ButtonEdit()
        {
            Properties = new RepositoryItemButtonEdit { OwnerEdit = this };
            Properties.Buttons.Changed = () => PerformLayout();
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
            textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBox.TextChanged += (s, e) => { OnTextChanged(e); UpdateDisplayText(); };
            textBox.KeyDown += (s, e) => OnKeyDown(e);
            textBox.LostFocus += (s, e) => UpdateDisplayText();
            Controls.Add(textBox);
        }

        public event ButtonPressedEventHandler ButtonClick;

        // Asked for the text shown while the box is empty and unfocused.
        public event CustomDisplayTextEventHandler CustomDisplayText;

        public RepositoryItemButtonEdit Properties { get; private set; }

        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public object EditValue
        {
            get { return Text; }
            // Setting null stores empty text here, so EditValue then reads back as "" rather than
            // the null that DevExpress keeps.
            set { Text = Convert.ToString(value); }
        }

        public void PerformClick(EditorButton button)
        {
            if (ButtonClick != null)
            {
                ButtonClick(this, new ButtonPressedEventArgs(button));
            }
        }

        // The visible buttons sit side by side in their order, the last at the right edge; square unless given a width.
        private Rectangle ButtonBounds(EditorButton target)
        {
            var area = Inner();
            int x = area.Right;
            for (int i = Properties.Buttons.Count - 1; i >= 0; i--)
            {
                var button = Properties.Buttons[i];
                int width = button.Visible ? (button.Width > 0 ? button.Width : area.Height) : 0;
                x -= width;
                if (button == target)
                {
                    return new Rectangle(x, area.Y, width, width == 0 ? 0 : area.Height);
                }
            }
            return new Rectangle(x, area.Y, 0, area.Height);
        }

        private Rectangle Inner()
        {
            var area = ClientRectangle;
            area.Inflate(Properties.BorderStyle == BorderStyles.NoBorder ? 0 : -1, Properties.BorderStyle == BorderStyles.NoBorder ? 0 : -1);
            return area;
        }

        private Rectangle TextArea()
        {
            var area = Inner();
            return new Rectangle(area.X + 3, area.Y, Math.Max(0, ButtonBounds(null).X - area.X - 4), area.Height);
        }

        private void UpdateDisplayText()
        {
            displayText = "";
            // CustomDisplayText is raised only when the text is empty and the box is unfocused.
            // DevExpress raises it for whatever the editor displays while not being edited, so
            // here a handler never gets to change the shown text of a non-empty value.
            if (textBox.Text.Length == 0 && !textBox.Focused && CustomDisplayText != null)
            {
                var args = new CustomDisplayTextEventArgs(EditValue, "");
                CustomDisplayText(this, args);
                displayText = args.DisplayText ?? "";
            }
            textBox.Visible = displayText.Length == 0;
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            textBox.Font = Font;
            textBox.ForeColor = ForeColor;
            textBox.BackColor = BackColor.A == 255 ? BackColor : SystemColors.Window;
            var area = TextArea();
            textBox.SetBounds(area.X, area.Y + (area.Height - textBox.Height) / 2, area.Width, textBox.Height);
            Invalidate();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateDisplayText();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBox.Visible = true;
            textBox.Focus();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (var button in Properties.Buttons)
            {
                if (button.Enabled && ButtonBounds(button).Contains(e.Location))
                {
                    PerformClick(button);
                    return;
                }
            }
            Focus();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (displayText.Length > 0)
            {
                var flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding;
                TextRenderer.DrawText(e.Graphics, displayText, Font, TextArea(), SystemColors.GrayText, flags);
            }
            foreach (var button in Properties.Buttons)
            {
                var bounds = ButtonBounds(button);
                var state = (button.Enabled ? ButtonState.Normal : ButtonState.Inactive) | ButtonState.Flat;
                if (bounds.Width == 0)
                {
                    continue;
                }
                if (button.Kind == ButtonPredefines.Combo)
                {
                    ControlPaint.DrawComboButton(e.Graphics, bounds, state);
                }
                else
                {
                    ControlPaint.DrawScrollButton(e.Graphics, bounds, ScrollButton.Right, state);
                }
            }
            Styles.DrawBorder(e.Graphics, ClientRectangle, Properties.BorderStyle);
            base.OnPaint(e);
        }
    }
}
