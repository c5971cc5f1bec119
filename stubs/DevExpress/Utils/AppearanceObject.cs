// Replacement for the UI library's appearance objects (DevExpress.Utils): the colours, font and text layout a control or cell is drawn with.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum HorzAlignment { Default, Near, Center, Far }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseImage { get; set; }
    }

    public class TextOptions
    {
        public VertAlignment VAlignment { get; set; }
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceObject
    {
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;
        private readonly System.Windows.Forms.Control owner;

        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions();
        }

        // The appearance of an editor: its colours and font are also set on that control.
        internal AppearanceObject(System.Windows.Forms.Control owner)
            : this()
        {
            this.owner = owner;
        }

        public AppearanceOptions Options { get; private set; }
        public TextOptions TextOptions { get; private set; }
        /// <summary>
        /// Setting BorderColor leaves Options.UseBorderColor unchanged in this stub. The library
        /// switches the matching Use flag on when the value is set, as this stub does for
        /// BackColor, ForeColor and Font.
        /// </summary>
        public Color BorderColor { get; set; }
        public Color BackColor2 { get; set; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Options.UseBackColor = true; if (owner != null) owner.BackColor = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = true; if (owner != null) owner.ForeColor = value; }
        }

        public Font Font
        {
            get { return font ?? System.Windows.Forms.Control.DefaultFont; }
            set { font = value; Options.UseFont = true; if (owner != null) owner.Font = value; }
        }

        public void Assign(AppearanceObject source)
        {
            // Assign copies the Options flags and BackColor2 neither, and pushes nothing to an
            // owner control. The library's Assign copies every setting, including the Use flags.
            backColor = source.backColor;
            foreColor = source.foreColor;
            font = source.font;
            BorderColor = source.BorderColor;
            TextOptions.VAlignment = source.TextOptions.VAlignment;
            TextOptions.HAlignment = source.TextOptions.HAlignment;
        }

        public StringFormat GetStringFormat()
        {
            var format = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter };
            format.LineAlignment = ToAlignment(TextOptions.VAlignment == VertAlignment.Default ? VertAlignment.Center : TextOptions.VAlignment);
            format.Alignment = TextOptions.HAlignment == HorzAlignment.Center ? StringAlignment.Center
                : TextOptions.HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            return format;
        }

        private static StringAlignment ToAlignment(VertAlignment alignment)
        {
            return alignment == VertAlignment.Top ? StringAlignment.Near
                : alignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Font font, StringFormat format)
        {
            using (var brush = new SolidBrush(ForeColor.IsEmpty ? Color.Black : ForeColor))
            {
                DrawString(cache, text, bounds, font, brush, format);
            }
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Font font, Brush foreBrush, StringFormat format)
        {
            cache.Graphics.DrawString(text ?? string.Empty, font ?? Font, foreBrush, bounds, format);
        }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }
}

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache
    {
        public GraphicsCache(System.Drawing.Graphics graphics)
        {
            Graphics = graphics;
        }

        public System.Drawing.Graphics Graphics { get; private set; }
    }
}
