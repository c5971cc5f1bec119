// Replacement of the add-in framework: forms placed in the host's explorer and inspector windows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.OL
{
    public delegate void ADXOlForm_BeforeFormShow_EventHandler();

    public enum ADXOlCachingStrategy
    {
        NewInstanceForEachFolder
    }

    [Flags]
    public enum ADXOlExplorerItemTypes
    {
        olMailItem = 1
    }

    [Flags]
    public enum ADXOlInspectorItemTypes
    {
        olMail = 1
    }

    public enum ADXOlExplorerLayout
    {
        Unknown,
        DockRight
    }

    public enum ADXOlInspectorLayout
    {
        Unknown,
        BottomSubpane
    }

    public enum ADXOlInspectorMode
    {
        Read,
        Compose
    }

    public enum ADXOlSplitterBehavior
    {
        None
    }

    public enum ADXRegionBorderStyle
    {
        None
    }

    public class ADXOlForm : Form
    {
        // The window (Explorer or Inspector) the form sits in.
        internal object HostWindow;

        public event ADXOlForm_BeforeFormShow_EventHandler ADXBeforeFormShow;

        public object InspectorObj { get; internal set; }

        internal void RaiseBeforeFormShow()
        {
            ADXBeforeFormShow?.Invoke();
        }

        // Called by derived forms through reflection; flag 0x80000 is the top-level state.
        protected void SetState(int flag, bool value)
        {
            if ((flag & 0x80000) != 0)
            {
                TopLevel = value;
            }
        }
    }

    public class ADXOlFormsManager : Component
    {
        public ADXOlFormsManager(IContainer container)
        {
            container.Add(this);
        }

        public List<ADXOlFormsCollectionItem> Items { get; } = new List<ADXOlFormsCollectionItem>();

        // The module finds this manager in its container and connects it to the host.
        public void SetOwner(ADXAddinModule module)
        {
        }

        // Places the forms in the open windows and in every window the host opens later.
        internal void Connect(ADXAddinModule module, _Application app)
        {
            ExplorersEvents_NewExplorerEventHandler newExplorer = ApplyTo;
            InspectorsEvents_NewInspectorEventHandler newInspector = ApplyTo;
            app.Explorers.NewExplorer += newExplorer;
            app.Inspectors.NewInspector += newInspector;
            module.Unhooks.Add(() =>
            {
                app.Explorers.NewExplorer -= newExplorer;
                app.Inspectors.NewInspector -= newInspector;
                Items.ForEach(item => item.RemoveForms());
            });
            for (int i = 1; i <= app.Explorers.Count; i++)
            {
                ApplyTo(app.Explorers[i]);
            }
            for (int i = 1; i <= app.Inspectors.Count; i++)
            {
                ApplyTo(app.Inspectors[i]);
            }
        }

        private void ApplyTo(object window)
        {
            Items.ForEach(item => item.ApplyTo(window));
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        private readonly List<ADXOlForm> forms = new List<ADXOlForm>();
        private bool enabled = true;

        public ADXOlFormsCollectionItem(IContainer container)
        {
            container.Add(this);
        }

        public string FormClassName { get; set; }

        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }

        public ADXOlExplorerLayout ExplorerLayout { get; set; }

        public ADXOlInspectorItemTypes InspectorItemTypes { get; set; }

        public ADXOlInspectorLayout InspectorLayout { get; set; }

        public ADXOlInspectorMode InspectorMode { get; set; }

        public ADXOlCachingStrategy Cached { get; set; }

        public ADXOlSplitterBehavior Splitter { get; set; }

        public ADXRegionBorderStyle RegionBorder { get; set; }

        public bool UseOfficeThemeForBackground { get; set; }

        public bool AlwaysShowHeader { get; set; }

        public bool IsHiddenStateAllowed { get; set; }

        // A disabled item shows no new forms and removes the ones it placed.
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (!value)
                {
                    RemoveForms();
                }
            }
        }

        public int FormInstanceCount
        {
            get { return forms.Count; }
        }

        public ADXOlForm FormInstances(int index)
        {
            return forms[index];
        }

        // Places a new form in the window (an Explorer or an Inspector) when it matches this item and has none yet.
        public void ApplyTo(object window)
        {
            if (!enabled || forms.Any(f => f.HostWindow == window))
            {
                return;
            }
            Explorer explorer = window as Explorer;
            Inspector inspector = window as Inspector;
            Form host;
            DockStyle dock;
            // The folder type is checked only once, when a window is first seen. This stub does
            // not follow folder switches in an explorer, and it ignores Cached, Splitter,
            // RegionBorder, AlwaysShowHeader and the theme settings. The framework shows and hides
            // forms as the current folder changes and applies those settings.
            if (explorer != null && ExplorerLayout == ADXOlExplorerLayout.DockRight
                && (ExplorerItemTypes & ADXOlExplorerItemTypes.olMailItem) != 0
                && explorer.CurrentFolder != null && explorer.CurrentFolder.DefaultItemType == OlItemType.olMailItem)
            {
                host = explorer.Window;
                dock = DockStyle.Right;
            }
            else if (inspector != null && InspectorLayout == ADXOlInspectorLayout.BottomSubpane
                && (InspectorItemTypes & ADXOlInspectorItemTypes.olMail) != 0 && inspector.CurrentItem is MailItem
                && inspector.IsCompose == (InspectorMode == ADXOlInspectorMode.Compose))
            {
                host = inspector.Window;
                dock = DockStyle.Bottom;
            }
            else
            {
                return;
            }
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(FormClassName)).First(t => t != null);
            ADXOlForm form = (ADXOlForm)Activator.CreateInstance(type);
            form.HostWindow = window;
            form.InspectorObj = inspector;
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = dock;
            forms.Add(form);
            form.Disposed += (s, e) => forms.Remove(form);
            // Shown in its place in the window, unless the add-in hides it before it is shown.
            host.Controls.Add(form);
            form.Visible = true;
            // The form is already visible when this event is raised. In the framework the event
            // comes before the form appears, so a handler that sets Visible to false there keeps
            // the form from being shown at all.
            form.RaiseBeforeFormShow();
        }

        internal void RemoveForms()
        {
            foreach (ADXOlForm form in forms.ToArray())
            {
                form.Dispose();
            }
        }
    }
}
