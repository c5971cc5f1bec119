// Replacement of the add-in framework: the add-in module, its life cycle, its registry key and its buttons in the host's windows.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);

    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme theme);

    public enum ADXOfficeHostApp
    {
        ohaOutlook
    }

    // The values of the host's OfficeTheme.
    public enum OfficeColorScheme
    {
        Colorful = 0,
        DarkGray = 3,
        Black = 4,
        White = 5
    }

    // The connect interface the host enters the module through.
    public interface IDTExtensibility2
    {
        /// <summary>
        /// In this stub the interface has four methods, and OnConnection takes only the host
        /// application. The Extensibility IDTExtensibility2 also has OnAddInsUpdate. There,
        /// OnConnection also receives the connect mode, the add-in instance and a ref custom array,
        /// OnDisconnection receives a disconnect mode and that array, and the other methods receive
        /// the array.
        /// </summary>
        void OnConnection(object application);
        void OnStartupComplete();
        void OnBeginShutdown();
        void OnDisconnection();
    }

    public abstract class ADXAddinModule : Component, IDTExtensibility2
    {
        // Undo actions for every event subscription made while connected.
        internal readonly List<System.Action> Unhooks = new List<System.Action>();
        private readonly List<ToolStrip> toolStrips = new List<ToolStrip>();
        private _Application host;

        protected ADXAddinModule()
        {
            CurrentInstance = this;
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        public object HostApplication
        {
            get { return host; }
        }

        public int HostMajorVersion { get; private set; }

        public string AddinName { get; set; }

        public string Namespace { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public bool HandleShortcuts { get; set; }

        // The module's key under HKEY_CURRENT_USER.
        public string RegistryKey
        {
            get { return @"Software\" + Namespace + @"\" + AddinName; }
        }

        public OfficeColorScheme OfficeColorScheme
        {
            get { return host == null ? OfficeColorScheme.Colorful : (OfficeColorScheme)host.OfficeTheme; }
        }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;

        public abstract IContainer GetContainer();

        // Removes the module's toolbars from the host's windows.
        public virtual void UninstallControls()
        {
            foreach (ToolStrip strip in toolStrips.ToArray())
            {
                strip.Dispose();
            }
            toolStrips.Clear();
        }

        // Namespace and AddinName are set by the module's InitializeComponent, so the module is created to read them.
        public static void ADXRegister(Type t)
        {
            using (ADXAddinModule module = Create(t))
            {
                Registry.CurrentUser.CreateSubKey(module.RegistryKey).Dispose();
            }
        }

        public static void ADXUnregister(Type t)
        {
            using (ADXAddinModule module = Create(t))
            {
                Registry.CurrentUser.DeleteSubKeyTree(module.RegistryKey, false);
            }
        }

        private static ADXAddinModule Create(Type t)
        {
            ADXAddinModule current = CurrentInstance;
            ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t);
            CurrentInstance = current;
            return module;
        }

        void IDTExtensibility2.OnConnection(object application)
        {
            host = (_Application)application;
            HostMajorVersion = int.Parse(host.Version.Split('.')[0]);
            List<object> components = GetContainer().Components.Cast<object>().ToList();
            foreach (ADXOutlookAppEvents appEvents in components.OfType<ADXOutlookAppEvents>())
            {
                appEvents.Connect(this, host);
            }
            ExplorersEvents_NewExplorerEventHandler newExplorer = AddToolStrip;
            host.Explorers.NewExplorer += newExplorer;
            EventHandler themeChanged = (s, e) =>
                CallHandler("OfficeColorSchemeChanged", () => OfficeColorSchemeChanged?.Invoke(this, OfficeColorScheme));
            host.OfficeThemeChanged += themeChanged;
            _Application app = host;
            Unhooks.Add(() =>
            {
                app.Explorers.NewExplorer -= newExplorer;
                app.OfficeThemeChanged -= themeChanged;
            });
            for (int i = 1; i <= host.Explorers.Count; i++)
            {
                AddToolStrip(host.Explorers[i]);
            }
            AddinInitialize?.Invoke(this, EventArgs.Empty);
        }

        // The forms are placed once the add-in's startup is complete, as the host shows panes only then.
        void IDTExtensibility2.OnStartupComplete()
        {
            AddinStartupComplete?.Invoke(this, EventArgs.Empty);
            foreach (ADXOlFormsManager manager in GetContainer().Components.OfType<ADXOlFormsManager>())
            {
                manager.Connect(this, host);
            }
        }

        // An exception from an add-in's handler of a host event is written to the log, and the host goes on.
        internal static void CallHandler(string name, System.Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                Log.AddMessage(name + " handler exception: " + ex);
            }
        }

        void IDTExtensibility2.OnBeginShutdown()
        {
            AddinBeginShutdown?.Invoke(this, EventArgs.Empty);
        }

        void IDTExtensibility2.OnDisconnection()
        {
            UninstallControls();
            foreach (System.Action unhook in Unhooks)
            {
                unhook();
            }
            Unhooks.Clear();
        }

        // The explorer window shows the ribbon buttons and command bar buttons as plain toolbar buttons.
        private void AddToolStrip(Explorer explorer)
        {
            ToolStrip strip = new ToolStrip { Dock = DockStyle.Top };
            List<object> components = GetContainer().Components.Cast<object>().ToList();
            foreach (ADXRibbonTab tab in components.OfType<ADXRibbonTab>())
            {
                foreach (ADXRibbonGroup group in tab.Controls.OfType<ADXRibbonGroup>())
                {
                    foreach (ADXRibbonButton button in group.Controls.OfType<ADXRibbonButton>())
                    {
                        strip.Items.Add(button.CreateView(explorer));
                    }
                }
            }
            foreach (ADXOlExplorerCommandBar bar in components.OfType<ADXOlExplorerCommandBar>())
            {
                foreach (ADXCommandBarButton button in bar.Controls.OfType<ADXCommandBarButton>())
                {
                    strip.Items.Add(button.CreateView(bar));
                }
            }
            toolStrips.Add(strip);
            explorer.Window.Controls.Add(strip);
        }
    }
}
