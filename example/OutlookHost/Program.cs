// The start: a short program that does the host's part and nothing more. It loads a mailbox into the host
// stand-in, registers and connects the add-in as the mail client would, opens the explorer window and, when
// that window closes, raises the host's Quit and shuts the add-in down.
using System;
using System.IO;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using SmartContacts;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;

namespace OutlookHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string mailbox = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mailbox.txt");
            OutlookApplication app = OutlookApplication.Load(mailbox);
            // As in the mail client, the main window is up before the add-ins' startup completes.
            Explorer explorer = app.OpenExplorer();
            IDTExtensibility2 connect = null;
            // Posted, so it runs after the message loop has activated the window.
            explorer.Window.Shown += (s, e) => explorer.Window.BeginInvoke((Action)(() => connect = Start(app)));
            System.Windows.Forms.Application.Run(explorer.Window);
            Stop(app, connect);
        }

        /// <summary>
        /// Registers the add-in as the host's installer would, creates the module and connects it.
        /// </summary>
        public static IDTExtensibility2 Start(OutlookApplication app)
        {
            AddinModule.AddinRegister(typeof(AddinModule));
            var connect = (IDTExtensibility2)new AddinModule();
            connect.OnConnection(app);
            connect.OnStartupComplete();
            return connect;
        }

        public static void Stop(OutlookApplication app, IDTExtensibility2 connect)
        {
            app.RaiseQuit();
            connect.OnBeginShutdown();
            connect.OnDisconnection();
        }
    }
}
