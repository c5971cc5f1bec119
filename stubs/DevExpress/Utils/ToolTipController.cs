// Replacement for the UI library's tooltips (DevExpress.Utils): a controller that asks its owner what to show at the hovered point and shows it in a small window.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum ToolTipType { Default, Standard, SuperTip }

    public enum ToolTipLocation { Default, BottomLeft, LeftCenter }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
        }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public Image ToolTipImage { get; set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point position)
        {
            SelectedControl = control;
            ControlMousePosition = position;
        }

        public Control SelectedControl { get; private set; }
        public Point ControlMousePosition { get; private set; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    // Editors with their own tooltip text, shown by the default controller.
    internal interface IToolTipOwner
    {
        string ToolTip { get; }
        string ToolTipTitle { get; }
    }

    public class ToolTipController : Component
    {
        private readonly Timer timer = new Timer();
        private Control client;
        private Point position;
        private readonly ToolTip tip = new ToolTip { OwnerDraw = true };
        private Control shownOn;
        private Bitmap bitmap;
        private string shown;

        public ToolTipController()
        {
            timer.Tick += (s, e) => Show(Query());
            tip.Popup += (s, e) => e.ToolTipSize = bitmap.Size;
            tip.Draw += (s, e) => e.Graphics.DrawImage(bitmap, 0, 0);
        }

        public ToolTipController(IContainer container)
            : this()
        {
            container.Add(this);
        }

        // Shows the ToolTip and ToolTipTitle of editors that have no controller of their own.
        internal static ToolTipController Default { get; } = new ToolTipController();

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceTitle { get; } = new AppearanceObject();
        public bool AllowHtmlText { get; set; }
        public bool Rounded { get; set; }
        public int InitialDelay { get; set; } = 500;
        public int ReshowDelay { get; set; }
        public ToolTipLocation ToolTipLocation { get; set; }
        public ToolTipType ToolTipType { get; set; }

        public void AddClientControl(Control control)
        {
            control.MouseMove += (s, e) => Track(control, e.Location);
            control.MouseLeave += (s, e) => Hide();
            control.MouseDown += (s, e) => Hide();
            // A pending or shown tooltip of a control that goes away is dropped with it.
            control.Disposed += (s, e) =>
            {
                if (client == control || shownOn == control)
                {
                    Hide();
                }
            };
        }

        // A shown tooltip stays while the pointer asks for the same one; else the next shows after InitialDelay.
        private void Track(Control control, Point point)
        {
            if (control == client && point == position)
            {
                return;
            }
            client = control;
            position = point;
            if (shownOn == control && Key(Query()) == shown)
            {
                return;
            }
            Hide();
            client = control;
            timer.Interval = Math.Max(1, InitialDelay);
            timer.Start();
        }

        private ToolTipControlInfo Query()
        {
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(client, position);
            if (GetActiveObjectInfo != null)
            {
                GetActiveObjectInfo(this, args);
            }
            var owner = client as IToolTipOwner;
            if (args.Info == null && owner != null && !string.IsNullOrEmpty(owner.ToolTip))
            {
                args.Info = new ToolTipControlInfo(client, owner.ToolTip) { Title = owner.ToolTipTitle };
            }
            return args.Info;
        }

        private static string Key(ToolTipControlInfo info)
        {
            return info == null ? null : info.Title + "\n" + info.Text;
        }

        private void Hide()
        {
            timer.Stop();
            client = null;
            if (shownOn != null)
            {
                tip.Hide(shownOn);
                shownOn = null;
            }
        }

        // The title in bold, then the image (at most 128 pixels) beside the text; HTML <br> breaks lines, other tags are dropped.
        private void Show(ToolTipControlInfo info)
        {
            timer.Stop();
            // Dropped when the control is gone from its window, hidden or disposed.
            if (info == null || client == null || !client.Visible || client.TopLevelControl == null)
            {
                return;
            }
            const int pad = 6;
            var text = Regex.Replace(info.Text ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).TrimEnd('\n');
            var image = info.ToolTipImage;
            float scale = image == null ? 0 : Math.Min(1f, 128f / Math.Max(image.Width, image.Height));
            var imageSize = image == null ? Size.Empty : new Size((int)(image.Width * scale), (int)(image.Height * scale));
            using (var titleFont = new Font(AppearanceTitle.Font, FontStyle.Bold))
            {
                var titleSize = string.IsNullOrEmpty(info.Title) ? Size.Empty : TextRenderer.MeasureText(info.Title, titleFont);
                var textSize = text.Length == 0 ? Size.Empty : TextRenderer.MeasureText(text, Appearance.Font);
                int top = pad + (titleSize.Height > 0 ? titleSize.Height + pad : 0);
                int left = pad + (imageSize.Width > 0 ? imageSize.Width + pad : 0);
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
                bitmap = new Bitmap(Math.Max(titleSize.Width + pad, left + textSize.Width) + pad, top + Math.Max(imageSize.Height, textSize.Height) + pad);
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    // Only the fonts come from Appearance and AppearanceTitle; the colours are
                    // always the system tooltip colours. Rounded, ToolTipLocation, ToolTipType,
                    // ReshowDelay and AllowHtmlText have no effect, while the library draws with
                    // the appearance colours and honours those settings.
                    graphics.Clear(SystemColors.Info);
                    TextRenderer.DrawText(graphics, info.Title ?? "", titleFont, new Point(pad, pad), SystemColors.InfoText);
                    if (image != null)
                    {
                        graphics.DrawImage(image, new Rectangle(new Point(pad, top), imageSize));
                    }
                    TextRenderer.DrawText(graphics, text, Appearance.Font, new Point(left, top), SystemColors.InfoText);
                    graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, bitmap.Width - 1, bitmap.Height - 1);
                }
                var point = client.PointToClient(Cursor.Position);
                shownOn = client;
                // No duration is given, so the tip stays up until Hide runs. The library's
                // controller closes it after its AutoPopDelay.
                tip.Show(" ", client, point.X + 12, point.Y + 20);
                shown = Key(info);
            }
        }
    }
}
