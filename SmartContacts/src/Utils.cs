/*
 * Collects static helpers for an Outlook add-in: opening help, DPI scaling, finding the assembly
 * folder, logging, releasing COM objects, building a support mail URI from host version and
 * language data, and finding a recipient's SMTP address. GetAddress drives the address path.
 * Exchange entries go through the object model's Exchange user on host version 14 or later, and
 * otherwise through Extended MAPI. There GetAddrBook initializes MAPI and logs on, and
 * GetSMTPAddress resolves the name, opens the entry, scans its proxy addresses and uninitializes.
 * Several helpers read AddinModule.CurrentInstance.OutlookApp and return empty text when it is
 * null.
 */
using System;
using System.Reflection;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using System.Globalization;

using OUTLOOK = Microsoft.Office.Interop.Outlook;
using System.Data.SQLite;

namespace SmartContacts
{
    /// <summary>
    /// Must stay a non-nested static class so that As&lt;T&gt; can be declared as an extension
    /// method on object.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Starts help viewers without waiting for them; each overload disposes its Process handle
        /// at once, which leaves the launched viewer running.
        /// </summary>
        public static class adxHtmlHelp
        {
            public static void ShowHelp(String helpFile)
            {
                System.Diagnostics.Process process = null;
                try
                {
                    // Process.Start with a bare file name goes through the shell, so the file
                    // opens in its associated viewer; it can return null when no new process is
                    // started, hence the null check.
                    process = System.Diagnostics.Process.Start(helpFile);
                }
                finally
                {
                    if (process != null)
                        process.Dispose();
                    process = null;
                }
            }

            /// <summary>
            /// Runs the hh program with "file::topic" so the viewer opens at that topic, e.g.
            /// help.chm and intro.htm give the argument help.chm::intro.htm, while a null or empty
            /// topic passes just the file.
            /// </summary>
            public static void ShowHelp(String helpFile, String helpTopic)
            {
                System.Diagnostics.ProcessStartInfo helpProcessInfo = new System.Diagnostics.ProcessStartInfo()
                {
                    Verb = "open",
                    FileName = "hh",
                    Arguments = (String.IsNullOrEmpty(helpTopic))
                                    ? helpFile
                                    : helpFile + "::" + helpTopic,
                    UseShellExecute = false,
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
                };
                System.Diagnostics.Process process = null;
                try
                {
                    process = System.Diagnostics.Process.Start(helpProcessInfo);
                }
                finally
                {
                    if (process != null)
                        process.Dispose();
                    process = null;
                }
            }
        }

        /// <summary>
        /// Win32 call returning the user's default locale identifier; GenerateSupportMail turns it
        /// into a culture name for the user locale field.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetUserDefaultLCID();

        /// <summary>
        /// Scales a size meant for 96 DPI to the given horizontal DPI; Convert.ToInt32 rounds
        /// halves to even, so base 16 at 120 DPI gives 20, and base 10 at 120 DPI gives 12.5, which
        /// becomes 12.
        /// </summary>
        internal static int GetSizeFromDpiInt(int DpiX, int BaseSize)
        {
            float Scale = BaseSize * (DpiX / 96.0f);
            return Convert.ToInt32(Scale);
        }

        /// <summary>
        /// CodeBase is a file URI, UriBuilder.Path keeps its escapes, UnescapeDataString turns
        /// sequences such as %20 back into spaces, and GetDirectoryName drops the file name to
        /// leave the assembly's folder.
        /// </summary>
        public static string GetAppDirectory()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            UriBuilder uri = new UriBuilder(assembly.CodeBase);
            string path = Uri.UnescapeDataString(uri.Path);
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Passes the object's ToString text to AddinExpress.OL.Log, so messages and other objects
        /// can be logged directly; a null argument throws before anything is logged.
        /// </summary>
        internal static void Log(object text)
        {
            string message = text.ToString();
            AddinExpress.OL.Log.AddMessage(message);
        }

        /// <summary>
        /// Plain cast written as an extension, so obj.As&lt;T&gt;() throws InvalidCastException on
        /// a mismatch, and unboxing a value type needs the exact boxed type.
        /// </summary>
        internal static T As<T>(this object obj)
        {
            return (T)obj;
        }

        /// <summary>
        /// Releases a host object only when it is a COM object; anything else is left to the GC.
        /// </summary>
        internal static void ReleaseComObject(object obj)
        {
            if (obj != null && Marshal.IsComObject(obj))
            {
                Marshal.ReleaseComObject(obj);
            }
        }

        /// <summary>
        /// Returns an empty string when the recipient or its AddressEntry is null or any step
        /// throws; exceptions are logged, not rethrown, including a failed MAPI initialization
        /// raised by GetAddrBook.
        /// </summary>
        internal static string GetAddress(Microsoft.Office.Interop.Outlook.Recipient currentUser)
        {
            string address = String.Empty;
            if (currentUser != null)
            {
                try
                {
                    // Get the AddressEntry object for the current user.. 
                    Microsoft.Office.Interop.Outlook.AddressEntry userAddressEntry = currentUser.AddressEntry;
                    if (userAddressEntry != null)
                    {
                        try
                        {
                            // Only entries of Type "EX" are converted to SMTP; every other type
                            // returns its Address as is.
                            if (userAddressEntry.Type == "EX") // sender is Exchange user
                            {
                                // Host major version 14 or above takes the object-model path;
                                // lower versions hand the entry's Address string to the raw MAPI
                                // path, which resolves it as a display name.
                                if(AddinModule.CurrentInstance.HostMajorVersion >=14) // Outlook 2010 or higher
                                {
                                    address = GetSMTPAddressViaOutlookObjectModel(userAddressEntry);
                                }
                                else //Outlook 2007 or earlier
                                {
                                    // If the AddressEntry represents an Exchange user,
                                    // get the proper SMTP email address.
                                    address = GetSMTPAddress(userAddressEntry.Address);
                                }
                            }
                            else
                            {
                                // Use the Address property for all other address types..
                                address = userAddressEntry.Address;
                            }
                        }
                        finally
                        {
                            // Released in finally so the AddressEntry reference goes whichever
                            // branch ran or threw.
                            Utils.ReleaseComObject(userAddressEntry);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Log(ex.Message);
                }
            }
            return address;
        }

        /// <summary>
        /// Member values equal host major version numbers, so VersionName can parse the leading
        /// number of the version string straight into a member; 13 has no member.
        /// </summary>
        public enum OutlookVersion 
        { 
            OUTLOOK_2000 = 9, 
            OUTLOOK_2002 = 10, 
            OUTLOOK_2003 = 11, 
            OUTLOOK_2007 = 12,
            OUTLOOK_2010 = 14,
            UNKNOWN = 0 
        }

        /// <summary>
        /// Turns the host version into a year. The text before the first dot, e.g. "14" from
        /// "14.0", parses to OUTLOOK_2010, and the part after its underscore, "2010", is returned.
        /// Version must contain a dot for the Substring call to succeed.
        /// </summary>
        internal static string VersionName()
        { 
            string ver = Version;
            ver = ver.Substring(0,ver.IndexOf(".")); 
            OutlookVersion value = OutlookVersion.UNKNOWN; 
            Type type = value.GetType(); 
            
            // Enum.Parse accepts a numeric string and returns that value even when no member has
            // it, e.g. "15"; IsDefined then fails, UNKNOWN has no underscore, and the year comes
            // back empty.
            value = (OutlookVersion)Enum.Parse(type, ver); 
            if (!Enum.IsDefined(type, value)) 
            { 
                value = OutlookVersion.UNKNOWN; 
            } 
            string Name = value.ToString(); 
            string Year = string.Empty; 
            int pos = Name.IndexOf("_"); 
            if (pos >= 0) 
            {
                Year = Name.Substring(pos + 1);
            }

            return Year; 
        }

        /// <summary>
        /// Builds text such as "Microsoft Outlook 2010" from the host's Name and VersionName; empty
        /// when no host application is set.
        /// </summary>
        internal static string ProductName
        {
            get
            {
                if (AddinModule.CurrentInstance.OutlookApp != null)
                    return "Microsoft " + AddinModule.CurrentInstance.OutlookApp.Name + " " + VersionName();
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns Consts.SupportEmailRequestURI filled with recipient, escaped subject and escaped
        /// body. The subject joins product name, assembly version with its suffixes and host
        /// version. The body adds the host product name, a 64-bit marker, host version, a "MUI Pack
        /// " marker, UI culture, OS version and user locale.
        /// </summary>
        internal static string GenerateSupportMail()
        {
            string mailURL = string.Empty;
            Assembly assembly = Assembly.GetExecutingAssembly();
            string vers = assembly.GetName().Version.ToString();

            bool istrial = true;

            string mailTo = "support@vendor.example";
            string mailSubject = Uri.EscapeUriString(string.Format("{0} version {1}/{2}", Consts.ProductName, vers + Consts.RegSuffixes[istrial] + Consts.ProductCollection_StateSuffixName, Version));
            string mailBody = "{0} ({1})\n{2}{3} ({4}) {5}, {6}Locale - {7}\n{8}, User locale - {9}";
            // IntPtr.Size is 8 only in a 64-bit process, so the " 64-bit" marker reports this
            // process's bitness.
            mailBody = string.Format(mailBody, Consts.ProductName, vers + Consts.RegSuffixes[istrial] + Consts.ProductCollection_StateSuffixName, ProductName, (IntPtr.Size == 8) ? " 64-bit" : string.Empty, Version, string.Empty, getLanguageID(), GetCulture(), Environment.OSVersion.VersionString, new CultureInfo(GetUserDefaultLCID()).EnglishName);
            // EscapeUriString turns spaces and the body's newlines into percent escapes so the
            // text fits inside the URI.
            mailURL = string.Format(Consts.SupportEmailRequestURI, mailTo, mailSubject, Uri.EscapeUriString(mailBody));
            return mailURL;
        }

        /// <summary>
        /// Yields "MUI Pack " when the installed language id differs from the UI language id; empty
        /// when they match or no host is set.
        /// </summary>
        internal static string getLanguageID()
        {
            string langID = string.Empty;
            if (AddinModule.CurrentInstance.OutlookApp != null)
            {
                langID = AddinModule.CurrentInstance.OutlookApp.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDInstall) != AddinModule.CurrentInstance.OutlookApp.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI) ? @"MUI Pack " : string.Empty;
            }
            return langID;
        }

        /// <summary>
        /// Maps the host UI language id to its English culture name, e.g. 1033 gives "English
        /// (United States)".
        /// </summary>
        internal static string GetCulture()
        {
            CultureInfo ci = null;
            if (AddinModule.CurrentInstance.OutlookApp != null)
            {
                ci = new CultureInfo(AddinModule.CurrentInstance.OutlookApp.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI));
            }
            return ci.EnglishName;
        }

        internal static string GetAppVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            System.Version ver = assembly.GetName().Version;
            return string.Format("{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);
        }

        /// <summary>
        /// Reads the host's Version property by late-bound reflection on the COM object and
        /// converts it to text; VersionName and the support mail depend on it, and it is empty
        /// without a host.
        /// </summary>
        internal static string Version
        {
            get
            {
                if (AddinModule.CurrentInstance.OutlookApp != null)
                    return Convert.ToString(AddinModule.CurrentInstance.OutlookApp.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, AddinModule.CurrentInstance.OutlookApp, null));
                return string.Empty;

            }
        }

        /// <summary>
        /// Calls GetExchangeUser by name at run time and reads PrimarySmtpAddress from the result
        /// the same way; when the call returns null, the method returns an empty string.
        /// </summary>
        private static string GetSMTPAddressViaOutlookObjectModel(Microsoft.Office.Interop.Outlook.AddressEntry entry)
        {
            if (entry != null)
            {
                object exchObj = entry.GetType().InvokeMember("GetExchangeUser", BindingFlags.InvokeMethod, null, entry, null);
                if (exchObj !=null )
                {
                    try
                    {
                        return exchObj.GetType().InvokeMember("PrimarySmtpAddress", BindingFlags.GetProperty, null, exchObj, null).ToString();
                    }
                    finally
                    {
                        // The Exchange user object is released even when reading the property
                        // throws.
                        Utils.ReleaseComObject(exchObj);
                    }
                }
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Builds a one-entry ADRLIST holding the name as PR_DISPLAY_NAME, lets ResolveName fill in
        /// the recipient's properties, opens the PR_ENTRYID it returns and takes the first proxy
        /// address starting with "SMTP:". Returns an empty string when any step fails. Every offset
        /// below assumes 4-byte pointers.
        /// </summary>
        private static string GetSMTPAddress(String exchangeAddress)
        {
            string address = string.Empty;
            // GetAddrBook throws when MAPI cannot start; that exception leaves this method before
            // the MAPIUninitialize call below, which is then not owed.
            IAddrBook addressBook = GetAddrBook();
            if (addressBook != null)
            {
                try
                {
                    IntPtr pExchangeAddress = IntPtr.Zero;
                    // MAPI's allocator, because ResolveName frees this array when it replaces it.
                    IntPtr pPropVal;
                    // One 16-byte SPropValue: tag at offset 0, padding at 4, the value at 8.
                    MAPI.MAPIAllocateBuffer(16, out pPropVal);
                    // Room for an ADRLIST with one ADRENTRY: cEntries at 0, the entry's reserved
                    // field at 4, cValues at 8 and the property array pointer at 12.
                    IntPtr pPropArray = Marshal.AllocHGlobal(16);

                    // Compose property value (prop = PR_DISPLAY_NAME, value = display name)...
                    Marshal.WriteInt32(pPropVal, (int)MAPI.PR_DISPLAY_NAME);
                    Marshal.WriteInt32(new IntPtr(pPropVal.ToInt32() + 4), 0);
                    // ANSI copy because PR_DISPLAY_NAME here carries the 8-bit string type; it is
                    // freed with FreeHGlobal in the outer finally.
                    pExchangeAddress = Marshal.StringToHGlobalAnsi(exchangeAddress);
                    // The string pointer goes into the value field, which MAPI reads as the 8-bit
                    // string member.
                    Marshal.WriteInt64(new IntPtr(pPropVal.ToInt32() + 8), pExchangeAddress.ToInt32());

                    // Compose property array (prop = PR_DISPLAY_NAME, value = pPropVal)...
                    Marshal.WriteInt32(pPropArray, 1);
                    Marshal.WriteInt32(new IntPtr(pPropArray.ToInt32() + 4), 0);
                    Marshal.WriteInt32(new IntPtr(pPropArray.ToInt32() + 8), 1);
                    Marshal.WriteInt32(new IntPtr(pPropArray.ToInt32() + 12), pPropVal.ToInt32());

                    try
                    {
                        // Resolve display name to get recipient data.
                        if (addressBook.ResolveName(0, MAPI.MAPI_DIALOG, null, pPropArray) == MAPI.S_OK)
                        {
                            SPropValue spropData = new SPropValue();

                            // The count and array pointer are re-read from the ADRLIST because
                            // ResolveName replaces the single input property with the resolved
                            // recipient's property set.
                            int cValues = Marshal.ReadInt32(new IntPtr(pPropArray.ToInt32() + 8));
                            IntPtr pTmp = new IntPtr(Marshal.ReadInt32(new IntPtr(pPropArray.ToInt32() + 12)));
                            for (int i = 0; i < cValues; i++) 
                            {
                                // Each SPropValue takes 16 bytes, so value i sits at 16 * i, e.g.
                                // the third one at offset 32.
                                spropData = (SPropValue)Marshal.PtrToStructure(new IntPtr(pTmp.ToInt32() + (16 * i)), typeof(SPropValue));

                                // Get Entry ID for current recipient...
                                if (spropData.ulPropTag == MAPI.PR_ENTRYID)
                                {
                                    IntPtr pMailUser;
                                    IntPtr ppPropAddrs = IntPtr.Zero;
                                    uint nulObjType = 0;
                                    // A binary value packs a count and a pointer into the 8-byte
                                    // field: the low 32 bits hold the entry ID's byte count and
                                    // the high 32 bits its address.
                                    uint cbEid = (uint)(spropData.Value & 0xffffffff);
                                    IntPtr pEid = new IntPtr((int)(spropData.Value >> 32));

                                    // Open entry ID to get IMAPIProp interface...
                                    if (addressBook.OpenEntry(cbEid, pEid, IntPtr.Zero, 0, out nulObjType, out pMailUser) == MAPI.S_OK)
                                    {
                                        try
                                        {
                                            // Get SMTP address from list of display names...
                                            if (MAPI.HrGetOneProp(pMailUser, MAPI.PR_EMS_AB_PROXY_ADDRESSES, out ppPropAddrs) == MAPI.S_OK)
                                            {
                                                   IntPtr pdwTmp = IntPtr.Zero;
                                                    SPropValue spropDisplayName = (SPropValue)Marshal.PtrToStructure(ppPropAddrs, typeof(SPropValue));
                                                    // The proxy list is a multi-valued 8-bit string: the
                                                    // low half of the value is the number of strings,
                                                    // the high half points to an array of string
                                                    // pointers, 4 bytes each.
                                                    int cdwSize = (int)(spropDisplayName.Value & 0xffffffff);
                                                    IntPtr pdwOffset = new IntPtr((int)(spropDisplayName.Value >> 32));
                                                    for (int j = 0; j < cdwSize; j++)
                                                    {
                                                        pdwTmp = new IntPtr(Marshal.ReadInt32(new IntPtr(pdwOffset.ToInt32() + (4 * j))));
                                                        string proxyAddress = Marshal.PtrToStringAnsi(pdwTmp);
                                                        // Only an entry beginning with uppercase "SMTP:"
                                                        // matches, since IndexOf compares case-sensitively;
                                                        // the five prefix characters are cut off and the
                                                        // loop stops at the first match.
                                                        if (proxyAddress.IndexOf("SMTP:") == 0)
                                                        {
                                                            address = proxyAddress.Substring(5, proxyAddress.Length - 5);
                                                            break;
                                                        }
                                                    }
                                            }
                                        }
                                        finally
                                        {
                                            // Frees the HrGetOneProp buffer with MAPI's allocator
                                            // and drops the interface reference OpenEntry
                                            // returned, even if reading the strings throws.
                                            if (ppPropAddrs != IntPtr.Zero)
                                                MAPI.MAPIFreeBuffer(ppPropAddrs);
                                            if (pMailUser != IntPtr.Zero)
                                                Marshal.Release(pMailUser);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Frees the buffers built above, and the entry's property array, which is
                        // pPropVal or the array ResolveName put in its place. The resolved values
                        // must be read before this point.
                        Marshal.FreeHGlobal(pExchangeAddress);
                        MAPI.MAPIFreeBuffer(new IntPtr(Marshal.ReadInt32(new IntPtr(pPropArray.ToInt32() + 12))));
                        Marshal.FreeHGlobal(pPropArray);
                    }
                }
                finally
                {
                    // Releases the runtime wrapper that GetAddrBook returned.
                    Utils.ReleaseComObject(addressBook);
                }
            }
            // Balances the MAPIInitialize of GetAddrBook.
            MAPI.MAPIUninitialize();
            return address;
        }

        /// <summary>
        /// Initializes MAPI, logs on, opens the address book and returns it as a runtime-wrapped
        /// IAddrBook, or null when logon or opening fails. A failed MAPIInitialize throws instead;
        /// on every other return the caller must call MAPIUninitialize.
        /// </summary>
        private static IAddrBook GetAddrBook()
        {
            if (MAPI.MAPIInitialize(IntPtr.Zero) == MAPI.S_OK)
            {
                IntPtr pSession = IntPtr.Zero;
                // First tries to share an existing session; when that leaves no session, a new
                // session on the default profile is started.
                MAPI.MAPILogonEx(0, null, null, MAPI.MAPI_EXTENDED | MAPI.MAPI_ALLOW_OTHERS, out pSession);
                if (pSession == IntPtr.Zero)
                    MAPI.MAPILogonEx(0, null, null, MAPI.MAPI_USE_DEFAULT | MAPI.MAPI_EXTENDED | MAPI.MAPI_NEW_SESSION, out pSession);
                if (pSession != IntPtr.Zero)
                {
                    try
                    {
                        // GetObjectForIUnknown takes its own reference for the wrapper, which lets
                        // the raw pointers be released in the finally blocks while the wrappers
                        // stay usable.
                        object sessionObj = Marshal.GetObjectForIUnknown(pSession);
                        if (sessionObj != null)
                        {
                            try
                            {
                                // The as cast queries for IMAPISession; null means the object
                                // lacks that interface, and the method falls through to return
                                // null.
                                IMAPISession session = sessionObj as IMAPISession;
                                if (session != null)
                                {
                                    IntPtr pAddrBook = IntPtr.Zero;
                                    // AB_NO_DIALOG keeps the address book from showing any UI
                                    // while it opens.
                                    session.OpenAddressBook(0, IntPtr.Zero, MAPI.AB_NO_DIALOG, out pAddrBook);
                                    if (pAddrBook != IntPtr.Zero)
                                    {
                                        try
                                        {
                                            object addrBookObj = Marshal.GetObjectForIUnknown(pAddrBook);
                                            if (addrBookObj != null)
                                                return addrBookObj as IAddrBook;
                                        }
                                        finally
                                        {
                                            Marshal.Release(pAddrBook);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                Utils.ReleaseComObject(sessionObj);
                            }
                        }
                    }
                    finally
                    {
                        Marshal.Release(pSession);
                    }
                }
            }
            else
            {
                // The exception reaches the catch in GetAddress and is logged there.
                throw new ApplicationException("MAPI can not be initialized.");
            }
            return null;
        }

        private static string GetMAPIProp(object oMAPIObject, uint uiPropertyTag)
        {
            if (oMAPIObject == null)
                return string.Empty;

            string propValue = string.Empty;
            IntPtr pPropValue = IntPtr.Zero;
            IntPtr pUnknown = IntPtr.Zero;
            IntPtr pMAPIProp = IntPtr.Zero;
            try
            {
                MAPI.MAPIInitialize(IntPtr.Zero);
                pUnknown = Marshal.GetIUnknownForObject(oMAPIObject);
                Guid guidMAPIProp = new Guid(MAPI.IID_IMAPIProp);
                if (Marshal.QueryInterface(pUnknown, ref guidMAPIProp, out pMAPIProp) != MAPI.S_OK)
                    return string.Empty;

                MAPI.HrGetOneProp(pMAPIProp, uiPropertyTag, out pPropValue);
                if (pPropValue == IntPtr.Zero)
                    return string.Empty;

                SPropValue propData = (SPropValue)Marshal.PtrToStructure(pPropValue, typeof(SPropValue));
                propValue = Marshal.PtrToStringAnsi(new IntPtr(propData.Value));
            }
            finally
            {
                if (pPropValue != IntPtr.Zero)
                    MAPI.MAPIFreeBuffer(pPropValue);
                if (pMAPIProp != IntPtr.Zero)
                    Marshal.Release(pMAPIProp);
                if (pUnknown != IntPtr.Zero)
                    Marshal.Release(pUnknown);
            }
            return propValue;
        }

        /// <summary>
        /// Extended MAPI constants and 32-bit exports of MAPI32.DLL; entry points use stdcall
        /// decorated names, where the number after @ is the argument byte count, e.g.
        /// HrGetOneProp@12 for three 4-byte arguments.
        /// </summary>
        internal class MAPI 
        {
            public const int S_OK = 0;

            /// <summary>
            /// ORed into a type to mark a multi-valued property, so PT_MV_TSTRING is 0x101E.
            /// </summary>
            public const uint MV_FLAG = 0x1000;
            public const uint PT_UNSPECIFIED = 0x0000;  /* Unspecified */
            public const uint PT_NULL = 0x0001;  /* NULL property value */
            public const uint PT_I2 = 0x0002;  /* Signed 16-bit value */
            public const uint PT_LONG = 0x0003;  /* Signed 32-bit value */
            public const uint PT_R4 = 0x0004;  /* 4-byte floating point */
            public const uint PT_DOUBLE = 0x0005;  /* Floating point double */
            public const uint PT_CURRENCY = 0x0006;  /* Signed 64-bit int (decimal w/	4 digits right of decimal pt) */
            public const uint PT_APPTIME = 0x0007;  /* Application time */
            public const uint PT_ERROR = 0x000A;  /* 32-bit error value */
            public const uint PT_BOOLEAN = 0x000B;  /* 16-bit boolean (non-zero true) */
            public const uint PT_OBJECT = 0x000D;  /* Embedded object in a property */
            public const uint PT_I8 = 0x0014;  /* 8-byte signed integer */
            public const uint PT_STRING8 = 0x001E;  /* Null terminated 8-bit character string */
            public const uint PT_UNICODE = 0x001F;  /* Null terminated Unicode string */
            public const uint PT_SYSTIME = 0x0040;  /* FILETIME 64-bit int w/	number of 100ns periods since 1/1/1601 */
            public const uint PT_CLSID = 0x0048;  /* OLE GUID */
            public const uint PT_BINARY = 0x0102;  /* Uninterpreted (counted byte array) */
            public const uint PT_MV_TSTRING = (PT_STRING8 | MV_FLAG);
            
            /// <summary>
            /// A property tag holds the property id in the high 16 bits and the type in the low 16
            /// bits, e.g. PR_DISPLAY_NAME is 0x3001001E and PR_EMS_AB_PROXY_ADDRESSES is
            /// 0x800F101E.
            /// </summary>
            public const uint PR_SENDER_ADDRTYPE = (PT_STRING8 | 0x0C1E0000);
            public const uint PR_SENDER_EMAIL_ADDRESS = (PT_STRING8 | 0x0C1F0000);
            public const uint PR_SENDER_NAME = (PT_STRING8 | 0x0C1A0000);
            public const uint PR_ADDRTYPE = (PT_STRING8 | 0x30020000);
            public const uint PR_ADDRTYPE_W = (PT_UNICODE | 0x30020000);
            public const uint PR_EMAIL_ADDRESS = (PT_STRING8 | 0x30030000);
            public const uint PR_EMAIL_ADDRESS_W = (PT_UNICODE | 0x30030000);
            public const uint PR_DISPLAY_NAME = (PT_STRING8 | 0x30010000);
            public const uint PR_DISPLAY_NAME_W = (PT_UNICODE | 0x30010000);
            public const uint PR_ENTRYID = (PT_BINARY | 0x0FFF0000);
            public const uint PR_EMS_AB_PROXY_ADDRESSES = (PT_MV_TSTRING | 0x800F0000);
            public const uint PR_SMTP_ADDRESS = (PT_STRING8 | 0x39FE0000);
            public const uint PR_SMTP_ADDRESS_W = (PT_UNICODE | 0x39FE0000);

            /// <summary>
            /// Flags for MAPILogonEx, ResolveName and OpenAddressBook; GetAddrBook combines several
            /// of them by bitwise OR.
            /// </summary>
            public const uint MAPI_NEW_SESSION = 0x2;
            public const uint MAPI_FORCE_DOWNLOAD = 0x00001000;
            public const uint MAPI_LOGON_UI = 0x00000001;
            public const uint MAPI_ALLOW_OTHERS = 0x00000008;
            public const uint MAPI_EXPLICIT_PROFILE = 0x00000010;
            public const uint MAPI_EXTENDED = 0x00000020;
            public const uint MAPI_SERVICE_UI_ALWAYS = 0x00002000;
            public const uint MAPI_NO_MAIL = 0x00008000;
            public const uint MAPI_USE_DEFAULT = 0x00000040;
            public const uint AB_NO_DIALOG = 0x00000001;
            public const uint MAPI_DIALOG = 0x00000008;

            public const string IID_IMAPIProp = "00020303-0000-0000-C000-000000000046";

            [DllImport("MAPI32.DLL", EntryPoint = "HrGetOneProp@12", CharSet = CharSet.Ansi)]
            public static extern int HrGetOneProp(IntPtr pmp, uint ulPropTag, out IntPtr ppProp);
            [DllImport("MAPI32.DLL", EntryPoint = "MAPIAllocateBuffer@8", CharSet = CharSet.Ansi)]
            public static extern int MAPIAllocateBuffer(uint cbSize, out IntPtr lppBuffer);
            [DllImport("MAPI32.DLL", EntryPoint = "MAPIFreeBuffer@4", CharSet = CharSet.Ansi)]
            public static extern void MAPIFreeBuffer(IntPtr lpBuffer);
            [DllImport("MAPI32.DLL", EntryPoint = "MAPIInitialize@4", CharSet = CharSet.Ansi)]
            public static extern int MAPIInitialize(IntPtr lpMapiInit);
            [DllImport("MAPI32.DLL", EntryPoint = "MAPIUninitialize@0", CharSet = CharSet.Ansi)]
            public static extern void MAPIUninitialize();
            [DllImport("MAPI32.DLL", EntryPoint = "MAPILogonEx@20", CharSet = CharSet.Ansi)]
            public static extern int MAPILogonEx(uint ulUIParam, [MarshalAs(UnmanagedType.LPWStr)]string lpszProfileName, [MarshalAs(UnmanagedType.LPWStr)] string lpszPassword, uint flFlags, out IntPtr lppSession);
        }

        /// <summary>
        /// Mirrors SPropValue: a 4-byte tag, 4 bytes of padding, then an 8-byte union read as a
        /// long; for a pointer the low half holds the pointer, and for counted types the low half
        /// holds the count and the high half the pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SPropValue
        {
            public uint ulPropTag;
            public uint dwAlignPad;
            public long Value;
        }

        /// <summary>
        /// COM dispatches by vtable slot, so the declaration order must match IAddrBook exactly,
        /// starting with the inherited IMAPIProp methods GetLastError through GetIDsFromNames;
        /// moving or dropping a method shifts every later slot.
        /// </summary>
        [ComImport(), ComVisible(false), Guid("00020309-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IAddrBook
        {
            int GetLastError(int hResult, uint ulFlags, out IntPtr lppMAPIError);
            int SaveChanges(uint ulFlags);
            int GetProps(IntPtr lpPropTagArray, uint ulFlags, out uint lpcValues, out IntPtr lppPropArray);
            int GetPropList(uint ulFlags, out IntPtr lppPropTagArray);
            int OpenProperty(uint ulPropTag, ref Guid lpiid, uint ulInterfaceOptions, uint ulFlags, out IntPtr lppUnk);
            int SetProps(uint cValues, IntPtr lpPropArray, out IntPtr lppProblems);
            int DeleteProps(IntPtr lpPropTagArray, out IntPtr lppProblems);
            int CopyTo(uint ciidExclude, ref Guid rgiidExclude, IntPtr lpExcludeProps, uint ulUIParam, IntPtr lpProgress, ref Guid lpInterface, IntPtr lpDestObj, uint ulFlags, out IntPtr lppProblems);
            int CopyProps(IntPtr lpIncludeProps, uint ulUIParam, IntPtr lpProgress, ref Guid lpInterface, IntPtr lpDestObj, uint ulFlags, out IntPtr lppProblems);
            int GetNamesFromIDs(out IntPtr lppPropTags, ref Guid lpPropSetGuid, uint ulFlags, out uint lpcPropNames, out IntPtr lpppPropNames);
            int GetIDsFromNames(uint cPropNames, ref IntPtr lppPropNames, uint ulFlags, out IntPtr lppPropTags);
            int OpenEntry(uint cbEntryID, IntPtr lpEntryID, IntPtr lpInterface, uint ulFlags, out uint lpulObjType, out IntPtr lppUnk);
            int CompareEntryIDs(uint cbEntryID1, IntPtr lpEntryID1, uint cbEntryID2, IntPtr lpEntryID2, uint ulFlags, out uint lpulResult);
            int Advise(uint cbEntryID, IntPtr lpEntryID, uint ulEventMask, IntPtr lpAdviseSink, out uint lpulConnection);
            int Unadvise(uint ulConnection);
            int CreateOneOff([MarshalAs(UnmanagedType.LPWStr)] string lpszName, [MarshalAs(UnmanagedType.LPWStr)] string lpszAdrType, [MarshalAs(UnmanagedType.LPWStr)] string lpszAddress, uint ulFlags, out uint lpcbEntryID, out IntPtr lppEntryID);
            int NewEntry(uint ulUIParam, uint ulFlags, uint cbEIDContainer, IntPtr lpEIDContainer, uint cbEIDNewEntryTpl, IntPtr lpEIDNewEntryTpl, out uint lpcbEIDNewEntry, out IntPtr lppEIDNewEntry);
            int ResolveName(uint ulUIParam, uint ulFlags, [MarshalAs(UnmanagedType.LPWStr)] string lpszNewEntryTitle, IntPtr lpAdrList);
            int Address(out uint lpulUIParam, IntPtr lpAdrParms, out IntPtr lppAdrList);
            int Details(out uint lpulUIParam, IntPtr lpfnDismiss, IntPtr lpvDismissContext, uint cbEntryID, IntPtr lpEntryID, IntPtr lpfButtonCallback, IntPtr lpvButtonContext, [MarshalAs(UnmanagedType.LPWStr)] string lpszButtonText, uint ulFlags);
            int RecipOptions(uint ulUIParam, uint ulFlags, IntPtr lpRecip);
            int QueryDefaultRecipOpt([MarshalAs(UnmanagedType.LPWStr)] string lpszAdrType, uint ulFlags, out uint lpcValues, out IntPtr lppOptions);
            int GetPAB(out uint lpcbEntryID, out IntPtr lppEntryID);
            int SetPAB(uint cbEntryID, IntPtr lpEntryID);
            int GetDefaultDir(out uint lpcbEntryID, out IntPtr lppEntryID);
            int SetDefaultDir(uint cbEntryID, IntPtr lpEntryID);
            int GetSearchPath(uint ulFlags, out IntPtr lppSearchPath);
            int SetSearchPath(uint ulFlags, IntPtr lpSearchPath);
            int PrepareRecips(uint ulFlags, IntPtr lpSPropTagArray, IntPtr lpRecipList);
        }

        /// <summary>
        /// Same slot-order rule: only OpenAddressBook is called here, yet every earlier method must
        /// stay declared so that it lands in the right slot.
        /// </summary>
        [ComImport, ComVisible(false), Guid("00020300-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IMAPISession
        {
            int GetLastError(int hResult, uint ulFlags, out IntPtr lppMAPIError);
            int GetMsgStoresTable(uint ulFlags, out IntPtr lppTable);
            int OpenMsgStore(uint ulUIParam, uint cbEntryID, IntPtr lpEntryID, ref Guid lpInterface, uint ulFlags, out IntPtr lppMDB);
            int OpenAddressBook(uint ulUIParam, IntPtr lpInterface, uint ulFlags, out IntPtr lppAdrBook);
            int OpenProfileSection(ref Guid lpUID, ref Guid lpInterface, uint ulFlags, out IntPtr lppProfSect);
            int GetStatusTable(uint ulFlags, out IntPtr lppTable);
            int OpenEntry(uint cbEntryID, IntPtr lpEntryID, ref Guid lpInterface, uint ulFlags, out uint lpulObjType, out IntPtr lppUnk);
            int CompareEntryIDs(uint cbEntryID1, IntPtr lpEntryID1, uint cbEntryID2, IntPtr lpEntryID2, uint ulFlags, out uint lpulResult);
            int Advise(uint cbEntryID, IntPtr lpEntryID, uint ulEventMask, IntPtr lpAdviseSink, out uint lpulConnection);
            int Unadvise(uint ulConnection);
            int MessageOptions(uint ulUIParam, uint ulFlags, [MarshalAs(UnmanagedType.LPWStr)] string lpszAdrType, IntPtr lpMessage);
            int QueryDefaultMessageOpt([MarshalAs(UnmanagedType.LPWStr)] string lpszAdrType, uint ulFlags, out uint lpcValues, out IntPtr lppOptions);
            int EnumAdrTypes(uint ulFlags, out uint lpcAdrTypes, out IntPtr lpppszAdrTypes);
            int QueryIdentity(out uint lpcbEntryID, out IntPtr lppEntryID);
            int Logoff(uint ulUIParam, uint ulFlags, uint ulReserved);
            int SetDefaultStore(uint ulFlags, uint cbEntryID, IntPtr lpEntryID);
            int AdminServices(uint ulFlags, out IntPtr lppServiceAdmin);
            int ShowForm(uint ulUIParam, IntPtr lpMsgStore, IntPtr lpParentFolder, ref Guid lpInterface, uint ulMessageToken, IntPtr lpMessageSent, uint ulFlags, uint ulMessageStatus, uint ulMessageFlags, uint ulAccess, [MarshalAs(UnmanagedType.LPWStr)] string lpszMessageClass);
            int PrepareForm(ref Guid lpInterface, IntPtr lpMessage, out uint lpulMessageToken);
        }
    }
}
