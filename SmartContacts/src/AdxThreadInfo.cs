/*
 * Creates a COM object once in the constructor and exposes its state through read-only properties
 * and a string lookup. If creation fails, the error is logged, a message box is shown and the
 * object stays null. The boolean and trial-day properties then fall back to false or 0, while
 * DataPtr, InfRec and LoadStr need a created object. Dispose calls Method3 and then releases the
 * object.
 */
using System;
using System.Threading;
using AdxSCOThread;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SmartContacts
{
    // this class use Add-in Express Thread COM Object
    class AdxThreadInfo : IDisposable
    {
        AdxSCOThread.SCOThread appObject = null;

        internal AdxThreadInfo() 
        {
            try
            {
                appObject = new SCOThreadClass();
            }
            catch (System.Exception ex)
            {
                Utils.Log("AdxThreadInfo exception: " + ex.Message);
                MessageBox.Show("Product registration failed.", "Smart Contacts for Microsoft Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
                appObject = null;
                // Returning here leaves appObject null, so Method1 is never called.
                return;
            }
            if (appObject != null)
            {
                appObject.Method1("Add-in Express\\Smart Contacts for Outlook", "TSMCT");
                Utils.Log("method1 ok");
            }
        }

        internal bool ActivatedVersion
        {
            get
            {
                return appObject != null && appObject.Property4;
            }
        }

        internal AdxSCOThread.SCOThread AppObject
        {
            get { return appObject; }
        }

        internal string DataPtr
        {
            // Reads the value with a late-bound reflection property get rather than through the
            // typed interface.
            get { return (string)appObject.GetType().InvokeMember("Property6", System.Reflection.BindingFlags.GetProperty, null, appObject, null); }
        }

        internal string InfRec
        {
            get { return (string)appObject.GetType().InvokeMember("Property5", System.Reflection.BindingFlags.GetProperty, null, appObject, null); }
        }

        internal bool RegisteredVersion
        {
            get
            {
                return appObject != null && appObject.Property3;
            }
        }

        internal int TrialDays
        {
            get { return (appObject != null) ? appObject.Property7 : 0; }
        }

        #region IDisposable methods
        /// <summary>
        /// Method3 runs before the release, while the COM object is still usable; a null object is
        /// skipped.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (appObject != null)
            {
                appObject.Method3();
                Utils.ReleaseComObject(appObject);
            }
        }
        #endregion

        internal string LoadStr(string i)
        {
            object s;
            // The out value arrives as an object, and Convert.ToString turns it into a string.
            appObject.Method5(i, out s);
            return Convert.ToString(s);
        }

        internal void ShowAboutForm()
        {
            // Shows the form held by the current add-in module instance rather than creating one
            // here.
            var dlg = AddinModule.CurrentInstance.AboutForm;
            dlg.Show();
        }
    }
}
