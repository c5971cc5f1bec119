// Replacement of the add-in framework: ribbon tab, group and button, and the explorer command bar, shown as toolbar buttons.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXClick_EventHandler(object sender);

    public enum ADXRibbons
    {
        msrOutlookExplorer
    }

    public enum ADXRibbonXControlSize
    {
        RibbonXControlSizeLarge
    }

    public enum ADXMsoButtonState
    {
        adxMsoButtonUp,
        adxMsoButtonDown
    }

    public enum ADXMsoButtonStyle
    {
        msoButtonIconAndCaption
    }

    // The pressed control: its Id and the window (Explorer) it sits in.
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
    }

    internal class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id, object context)
        {
            Id = id;
            Context = context;
        }

        public string Id { get; private set; }

        public object Context { get; private set; }
    }

    public class ADXRibbonTab : Component
    {
        public ADXRibbonTab(IContainer container)
        {
            container.Add(this);
        }

        public List<Component> Controls { get; } = new List<Component>();

        public string Caption { get; set; }

        public string Id { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public bool Shared { get; set; }
    }

    public class ADXRibbonGroup : Component
    {
        public ADXRibbonGroup(IContainer container)
        {
            container.Add(this);
        }

        public List<Component> Controls { get; } = new List<Component>();

        public string Caption { get; set; }

        public string Id { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXRibbons Ribbons { get; set; }
    }

    public class ADXRibbonButton : Component
    {
        private readonly List<ToolStripButton> views = new List<ToolStripButton>();
        private bool pressed;
        private bool toggleButton;

        public ADXRibbonButton(IContainer container)
        {
            container.Add(this);
        }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public string Caption { get; set; }

        public string Id { get; set; }

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public bool Pressed
        {
            get { return pressed; }
            set
            {
                pressed = value;
                UpdateViews();
            }
        }

        public bool ToggleButton
        {
            get { return toggleButton; }
            set
            {
                toggleButton = value;
                UpdateViews();
            }
        }

        // The button in one explorer window (named by Id); a toggle button flips Pressed before OnClick.
        internal ToolStripItem CreateView(Explorer explorer)
        {
            // The toolbar view carries only the caption. Image, ImageList, ImageTransparentColor
            // and Size are never applied, whereas the framework draws the ribbon button with its
            // image taken from ImageList at the chosen size.
            ToolStripButton view = new ToolStripButton(Caption) { Name = Id };
            view.Click += (s, e) =>
            {
                if (toggleButton)
                {
                    Pressed = !pressed;
                }
                OnClick?.Invoke(this, new RibbonControl(Id, explorer), toggleButton && pressed);
            };
            view.Disposed += (s, e) => views.Remove(view);
            views.Add(view);
            UpdateViews();
            return view;
        }

        private void UpdateViews()
        {
            foreach (ToolStripButton view in views)
            {
                view.Checked = toggleButton && pressed;
            }
        }
    }

    public class ADXOlExplorerCommandBar : Component
    {
        private bool enabled = true;

        public ADXOlExplorerCommandBar(IContainer container)
        {
            container.Add(this);
        }

        public List<Component> Controls { get; } = new List<Component>();

        public string CommandBarName { get; set; }

        public string CommandBarTag { get; set; }

        public bool Temporary { get; set; }

        public int UpdateCounter { get; set; }

        public bool UseForRibbon { get; set; }

        // A disabled command bar hides its buttons.
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (Component control in Controls)
                {
                    (control as ADXCommandBarButton)?.UpdateViews();
                }
            }
        }
    }

    public class ADXCommandBarButton : Component
    {
        private readonly List<ToolStripButton> views = new List<ToolStripButton>();
        private ADXOlExplorerCommandBar bar;
        private ADXMsoButtonState state;

        public ADXCommandBarButton(IContainer container)
        {
            container.Add(this);
        }

        public event ADXClick_EventHandler Click;

        public string Caption { get; set; }

        public string ControlTag { get; set; }

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXMsoButtonStyle Style { get; set; }

        public bool Temporary { get; set; }

        public int UpdateCounter { get; set; }

        public ADXMsoButtonState State
        {
            get { return state; }
            set
            {
                state = value;
                UpdateViews();
            }
        }

        // The button in one explorer window (named by ControlTag).
        internal ToolStripItem CreateView(ADXOlExplorerCommandBar commandBar)
        {
            bar = commandBar;
            // Style, Image and ImageList are not applied, so the button shows its caption only.
            // The framework's msoButtonIconAndCaption style shows the icon from ImageList beside
            // the caption.
            ToolStripButton view = new ToolStripButton(Caption) { Name = ControlTag };
            view.Click += (s, e) => Click?.Invoke(this);
            view.Disposed += (s, e) => views.Remove(view);
            views.Add(view);
            UpdateViews();
            return view;
        }

        internal void UpdateViews()
        {
            foreach (ToolStripButton view in views)
            {
                view.Checked = state == ADXMsoButtonState.adxMsoButtonDown;
                view.Visible = bar.Enabled;
            }
        }
    }
}
