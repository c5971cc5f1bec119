/*
 * Holds the add-in's shared constants: UI text, contact field labels, reload progress labels,
 * group names and product links, plus a few runtime values. The only code that runs is
 * SetupProductGuid, which reads a product code from the current user's registry under the product
 * key. ProductCollection_StateSuffixName is a mutable static that starts empty and can be set at
 * runtime.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace SmartContacts
{
    public static class Consts
    {
        #region Const

        public const int MaximizedSize = 260;
        public const int MinimizedSize = 74;

        /// <summary>
        /// Also used as the registry path below Software in the current-user hive by
        /// SetupProductGuid, so changing it moves where that value is read from.
        /// </summary>
        public const string ProtKey = @"Add-in Express\Smart Contacts for Outlook";
        public const string HelpPath = @"help.chm";

        public const string ProductHelpLink = "http://www.contacts-vendor.example/outlook-contacts/" +
            "outlook-contact-manager.php?r1=view-help&r2=ol-smart-contacts";

        public const string ProductHomePage = "http://www.contacts-vendor.example/outlook-contacts/" +
            "index.php?r1=visitsite&r2=ol-smart-contacts&r3=about";

        public const string ProductBuyPage = "http://www.contacts-vendor.example/purchase/index.php?r1=" +
            "purchase&r2=ol-smart-contacts&r3=about";

        public const string SupportMailAddress = "support@contacts-vendor.example";

        public const string NeedRestartText =
            @"Please restart your Outlook to see that the add-in is registered.";

        public const string ProductName = "Smart Contacts for Microsoft Outlook";

        public const string SearchDefaultText = "Search all contacts";

        public const string RecentGroupName = "Recent";
        public const string FrequentGroupName = "Frequent";
        public const string FavoritesGroupName = "Favorites";

        public const string DeleteDialogTitle = "Smart Contacts for Microsoft Outlook";
        /// <summary>
        /// The {0} placeholder takes the contact's display text through string.Format; a literal
        /// brace added to this text would need doubling.
        /// </summary>
        public const string DeleteDialogText =
            "Are you sure you want to delete contact \"{0}\" from your address book?";

        public const string EmptyFavoritesGroup = "You have no favorite contacts at the " +
            " moment.  Please  right-click the contact you want to see here and  select  " +
            "\"Add  to  Favorites\"";

        public const string EditManyContactsDialogText = "You have selected more than 5 " +
            "contacts for editing, would you like to open all contact cards?";

        /// <summary>
        /// The five reload labels carry their own "(n/5)" counters, so adding or removing a step
        /// means renumbering every label.
        /// </summary>
        public const string ReloadStep1 = "(1/5) Creating a database";
        public const string ReloadStep2 = "(2/5) Reading Outlook address book";
        public const string ReloadStep3 = "(3/5) Preparing to read outgoing email addresses";
        public const string ReloadStep4 = "(4/5) Reading outgoing email addresses";
        public const string ReloadStep5 = "(5/5) Saving data";

        public const string ReloadStopping = "Saving the collected data.";

        public const string msgNotSupportVersion =
            "We are really sorry, Smart Contacts doesn't support Outlook 2013.";

        public const string ReloadDialogTitle = "Smart Contacts for Microsoft Outlook";
        public const string ReloadDialogText =
            "Reloading your Smart Contact list will overwrite the current list.";

        public const string ContactCompanyGroup = "Company";
        public const string ContactAdditionalGroup = "Additional";
        public const string ContactPersonalGroup = "Personal";
        public const string ContactItemEmail1 = "E-mail";
        public const string ContactItemEmail2 = "E-mail 2";
        public const string ContactItemEmail3 = "E-mail 3";
        public const string ContactItemPrimaryTelephoneNumber = "Primary phone number";
        public const string ContactItemMobileTelephoneNumber = "Mobile telephone number";
        public const string ContactItemCompanyName = "Company";
        public const string ContactItemJobTitle = "Job title";
        public const string ContactItemBusinessTelephoneNumber = "Business telephone number";
        public const string ContactItemBusiness2TelephoneNumber = "Business 2 telephone number";
        public const string ContactItemOtherAddress = "Other address";
        public const string ContactItemBody = "Notes";

        public const string msgAdxThreadError = "Product registration failed.";
        public const string ProductKeyPrefix = "TSMCT";

        public const string ContactItemHomeAddress = "Home address";
        public const string ContactItemBirthday = "Birthday";
        public const string ContactItemBusinessAddress = "Business";
        public const string ContactItemHomeFaxNumber = "Home fax number";

        public const string ContactItemBusinessFaxNumber = "Business fax number";
        public const string ContactItemHomeTelephoneNumber = "Home phone number";
        public const string ContactItemHome2TelephoneNumber = "Home 2 phone number";

        #endregion

        #region Enum

        /// <summary>
        /// Members follow the order of RecentGroupName, FrequentGroupName and FavoritesGroupName
        /// and take the default values 0, 1 and 2.
        /// </summary>
        public enum ContactGroup
        {
            Recent,
            Frequent,
            Favorites
        };

        #endregion

        /// <summary>
        /// Maps a flag to a one-letter suffix: false gives "T" and true gives "R". Both keys are
        /// present, so indexing with any bool succeeds.
        /// </summary>
        public static readonly Dictionary<bool, string> RegSuffixes = new Dictionary<bool, string>
                    {
                        {false, "T"}, {true, "R"}
                    };

        /// <summary>
        /// The mailto template takes three string.Format arguments in order: address, subject and
        /// body.
        /// </summary>
        public const string SupportEmailRequestURI = "mailto:{0}?subject={1}&body={2}";

        /// <summary>
        /// CreateSubKey creates the key when it is missing, so reading this property can leave an
        /// empty key in the registry.
        /// </summary>
        public static string SetupProductGuid
        {
            get
            {
                string result = "";
                RegistryKey key = null;
                try
                {
                    key = Registry.CurrentUser.CreateSubKey(@"Software\" + Consts.ProtKey);
                }
                catch
                {
                    // Any failure to open or create the key, such as a permissions error, yields
                    // an empty result instead of an exception.
                    key = null;
                }
                if (key != null)
                {
                    // The "" default means a key without a ProductCode value also gives an empty
                    // string.
                    result = key.GetValue("ProductCode", "").ToString();
                    key.Close();
                }
                return result;
            }
        }

        /// <summary>
        /// Unlike the constants above, this is an assignable field, so its value depends on what
        /// code has set it by the time it is read.
        /// </summary>
        public static string ProductCollection_StateSuffixName = String.Empty;
    }
}
