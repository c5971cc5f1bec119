// Replacement for the UI library's plain editors and containers (DevExpress.XtraEditors) on Windows Forms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    internal static class Styles
    {
        public static void DrawBorder(Graphics graphics, Rectangle bounds, BorderStyles style)
        {
            if (style != BorderStyles.NoBorder)
            {
                ControlPaint.DrawBorder(graphics, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }

    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles borderStyle;

        public PanelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject(this);
            base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public AppearanceObject Appearance { get; private set; }

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class LabelControl : Control
    {
        private LabelAutoSizeMode autoSizeMode;

        public LabelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            Appearance = new AppearanceObject(this);
        }

        public AppearanceObject Appearance { get; private set; }
        public bool AutoEllipsis { get; set; }
        /// <summary>
        /// ShowLineShadow and BorderStyle are stored but never drawn in this stub, while DevExpress
        /// paints a frame around the label when BorderStyle asks for one.
        /// </summary>
        public bool ShowLineShadow { get; set; }
        public BorderStyles BorderStyle { get; set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; FitText(); }
        }

        private TextFormatFlags Flags()
        {
            var options = Appearance.TextOptions;
            var flags = autoSizeMode == LabelAutoSizeMode.Vertical || autoSizeMode == LabelAutoSizeMode.None ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            flags |= options.VAlignment == VertAlignment.Center ? TextFormatFlags.VerticalCenter
                : options.VAlignment == VertAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.Top;
            flags |= options.HAlignment == HorzAlignment.Center ? TextFormatFlags.HorizontalCenter
                : options.HAlignment == HorzAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
            return AutoEllipsis ? flags | TextFormatFlags.EndEllipsis : flags;
        }

        // Default sizes the label to its text, Horizontal only its width, Vertical its height at the current width.
        private void FitText()
        {
            if (autoSizeMode == LabelAutoSizeMode.Vertical)
            {
                Height = Math.Max(MinimumSize.Height, TextRenderer.MeasureText(Text, Font, new Size(Width, int.MaxValue), Flags()).Height);
            }
            else if (autoSizeMode != LabelAutoSizeMode.None)
            {
                var size = TextRenderer.MeasureText(Text, Font, Size.Empty, Flags());
                Size = autoSizeMode == LabelAutoSizeMode.Horizontal ? new Size(size.Width, Height) : size;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitText();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitText();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (autoSizeMode == LabelAutoSizeMode.Vertical)
            {
                FitText();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, Flags());
            base.OnPaint(e);
        }
    }

    public class SimpleButton : Button, IToolTipOwner
    {
        private ImageLocation imageLocation;
        private bool allowFocus = true;

        public SimpleButton()
        {
            Appearance = new AppearanceObject(this);
            LookAndFeel = new UserLookAndFeel();
            TextImageRelation = TextImageRelation.ImageBeforeText;
            ToolTipController.Default.AddClientControl(this);
        }

        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }

        public bool AllowFocus
        {
            get { return allowFocus; }
            set { allowFocus = value; SetStyle(ControlStyles.Selectable, value); }
        }

        public ImageLocation ImageLocation
        {
            get { return imageLocation; }
            set
            {
                imageLocation = value;
                ImageAlign = value == ImageLocation.Default ? ContentAlignment.MiddleLeft
                    : (ContentAlignment)Enum.Parse(typeof(ContentAlignment), value.ToString());
            }
        }
    }

    // A bar whose Text holds the position as digits; the title shows the percentage of Properties.Maximum.
    public class ProgressBarControl : Control
    {
        public ProgressBarControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            Properties = new RepositoryItemProgressBar { OwnerEdit = this };
            Text = "0";
        }

        public RepositoryItemProgressBar Properties { get; private set; }

        public object EditValue
        {
            get { return Text; }
            set { Text = Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int position;
            int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out position);
            float part = Math.Max(0f, Math.Min(1f, (float)position / Math.Max(1, Properties.Maximum)));
            e.Graphics.FillRectangle(SystemBrushes.Window, ClientRectangle);
            e.Graphics.FillRectangle(SystemBrushes.Highlight, 0, 0, (int)(Width * part), Height);
            if (Properties.ShowTitle)
            {
                var flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine;
                TextRenderer.DrawText(e.Graphics, (int)(part * 100) + "%", Font, ClientRectangle, ForeColor, flags);
            }
            Styles.DrawBorder(e.Graphics, ClientRectangle, Properties.BorderStyle);
        }
    }

    public class PictureEdit : Control, IToolTipOwner
    {
        private object editValue;
        private ToolTipController toolTipController;

        public PictureEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Properties = new RepositoryItemPictureEdit { OwnerEdit = this };
            ToolTipController.Default.AddClientControl(this);
        }

        public RepositoryItemPictureEdit Properties { get; private set; }
        /// <summary>
        /// MenuManager is stored but unused, and no context menu appears on this control.
        /// DevExpress PictureEdit offers its own menu for cut, copy, paste, load and save.
        /// </summary>
        public BarManager MenuManager { get; set; }
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }

        public object EditValue
        {
            get { return editValue; }
            set { editValue = value; Invalidate(); }
        }

        public Image Image
        {
            // Only an EditValue that is already an Image is shown here. A byte array or any other
            // value draws nothing, while DevExpress turns a byte array into an image.
            get { return editValue as Image; }
            set { EditValue = value; }
        }

        public ToolTipController ToolTipController
        {
            get { return toolTipController; }
            // AddClientControl is called on the new value, so setting null throws here, while
            // DevExpress accepts null. The control was already added to the default controller in
            // the constructor.
            set { toolTipController = value; value.AddClientControl(this); }
        }

        // Clip keeps the size, Zoom fits, Squeeze only shrinks to fit, all centred; Stretch fills.
        protected override void OnPaint(PaintEventArgs e)
        {
            var image = Image;
            if (image != null)
            {
                float fit = Math.Min((float)Width / image.Width, (float)Height / image.Height);
                var mode = Properties.SizeMode;
                float scale = mode == PictureSizeMode.Zoom ? fit : mode == PictureSizeMode.Squeeze ? Math.Min(1f, fit) : 1f;
                var size = mode == PictureSizeMode.Stretch ? Size : new Size((int)(image.Width * scale), (int)(image.Height * scale));
                e.Graphics.DrawImage(image, new Rectangle((Width - size.Width) / 2, (Height - size.Height) / 2, size.Width, size.Height));
            }
            Styles.DrawBorder(e.Graphics, ClientRectangle, Properties.BorderStyle);
            base.OnPaint(e);
        }
    }
}
