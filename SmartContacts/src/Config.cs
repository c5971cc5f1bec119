/*
 * Stores the add-in's per-user settings as DWORD values under one registry key, and supplies the
 * data folder and database path. Flags are written as 0 or 1 through Convert.ToInt16 and read back
 * with Convert.ToBoolean, with a default used when the value is missing. The three contact-count
 * settings clamp negative stored values to zero. Only the contact-picture flag is cached in
 * memory, using the three-valued State enum, so only its first read touches the registry.
 * ShowKeyButton exists only in memory and is never saved.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace SmartContacts
{
    public static class Config
    {
        /// <summary>
        /// Opened writable when Config is first touched, using the add-in module's key path under
        /// HKEY_CURRENT_USER, so AddinModule.CurrentInstance must exist by then. OpenSubKey returns
        /// null when the subkey is absent, so the key has to exist before any setting is used.
        /// </summary>
        private static readonly RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(AddinModule.CurrentInstance.RegistryKey, true);

        private static bool _showKeyButton = true;

        /// <summary>
        /// Unknown means the registry has not been read yet. True and False hold the last value
        /// read or written.
        /// </summary>
        private static State contactPictureState = State.Unknown; // cache contact picture setting

        public static bool AddinVisible
        {
            // A missing value falls back to Convert.ToInt16(true), which is 1 and converts back to
            // true. A stored 0 reads as false, and any other number reads as true.
            get { return Convert.ToBoolean(RegKey.GetValue("AddinVisible", Convert.ToInt16(true))); }
            set { RegKey.SetValue("AddinVisible", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static bool CollapsedFavorites
        {
            get { return Convert.ToBoolean(RegKey.GetValue("CollapsedFavorites", Convert.ToInt16(false))); }
            set { RegKey.SetValue("CollapsedFavorites", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static bool CollapsedFrequent
        {
            get { return Convert.ToBoolean(RegKey.GetValue("CollapsedFrequent", Convert.ToInt16(false))); }
            set { RegKey.SetValue("CollapsedFrequent", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static bool CollapsedRecent
        {
            get { return Convert.ToBoolean(RegKey.GetValue("CollapsedRecent", Convert.ToInt16(false))); }
            set { RegKey.SetValue("CollapsedRecent", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static bool ContactPicture
        {
            get
            {
                // Only the first read goes to the registry. Later reads use the cache, so a value
                // changed outside this class is not picked up until the process restarts.
                if (contactPictureState == State.Unknown)
                {
                    bool pictureState = Convert.ToBoolean(RegKey.GetValue("ContactPicture", Convert.ToInt16(true)));
                    contactPictureState = (pictureState ? State.True : State.False);
                }

                if (contactPictureState == State.False)
                    return false;
                return true;
            }
            set
            {
                // The cache is updated before the write, so the next get matches the new value
                // without reading it back.
                contactPictureState = (value ? State.True : State.False);
                RegKey.SetValue("ContactPicture", Convert.ToInt16(value), RegistryValueKind.DWord);
            }
        }

        public static string DBPath
        {
            // Reading this path creates the data folder if it does not exist, because it goes
            // through AppFolder.
            get { return Path.Combine(AppFolder, "smartcontacts.db"); }
        }

        public static bool DefaultAction
        {
            get { return Convert.ToBoolean(RegKey.GetValue("DefaultExplorerAction", Convert.ToInt16(true))); }
            set { RegKey.SetValue("DefaultExplorerAction", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static short FavoritesContactsNumber
        {
            get
            {
                // A missing value gives 5, and a stored -3 reads as 0. A stored value above 32767
                // makes Convert.ToInt16 throw OverflowException.
                short value = Convert.ToInt16(RegKey.GetValue("FavoritesContactsNumber", Convert.ToInt16(5)));
                if (value < 0)
                {
                    value = 0;
                }
                return value;
            }
            set { RegKey.SetValue("FavoritesContactsNumber", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static bool FirstStart
        {
            get { return Convert.ToBoolean(RegKey.GetValue("FirstStart", Convert.ToInt16(true))); }
            set { RegKey.SetValue("FirstStart", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static short FrequentContactsNumber
        {
            get
            {
                short value = Convert.ToInt16(RegKey.GetValue("FrequentContactsNumber", Convert.ToInt16(5)));
                if (value < 0)
                {
                    value = 0;
                }
                return value;
            }
            set { RegKey.SetValue("FrequentContactsNumber", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static bool MinimizedForm
        {
            get { return Convert.ToBoolean(RegKey.GetValue("MinimizedForm", Convert.ToInt16(false))); }
            set { RegKey.SetValue("MinimizedForm", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static Consts.ContactGroup MinimizedView
        {
            get
            {
                // The stored number is cast straight to the enum with no range check, so an
                // undefined number comes back as an undefined ContactGroup. A missing value gives
                // member 0.
                var state = Convert.ToInt16(RegKey.GetValue("MinimizedView", Convert.ToInt16(0)));
                return (Consts.ContactGroup) state;
            }
            // Convert.ToInt16 stores the enum's underlying numeric value, which is the number the
            // getter casts back.
            set { RegKey.SetValue("MinimizedView", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        public static short RecentContactsNumber
        {
            get
            {
                short value = Convert.ToInt16(RegKey.GetValue("RecentContactsNumber", Convert.ToInt16(5)));
                if (value < 0)
                {
                    value = 0;
                }
                return value;
            }
            set { RegKey.SetValue("RecentContactsNumber", Convert.ToInt16(value), RegistryValueKind.DWord); }
        }

        internal static string AppFolder
        {
            get
            {
                // Resolves to the roaming application-data folder. The subfolder is created on any
                // read that finds it missing, so callers can write into it right away.
                string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string appFolder = Path.Combine(appData, "Smart Contacts for Microsoft Outlook");
                if (!Directory.Exists(appFolder))
                {
                    Directory.CreateDirectory(appFolder);
                }
                return appFolder;
            }
        }

        /// <summary>
        /// Kept only in a static field, so it resets to true in every new process.
        /// </summary>
        internal static bool ShowKeyButton
        {
            get { return _showKeyButton; }
            set { _showKeyButton = value; }
        }

        /// <summary>
        /// Three values are needed so the cache can tell "not read yet" apart from a stored false.
        /// </summary>
        enum State
        {
            Unknown,
            True,
            False
        }
    }
}
