/*
 * Holds one contact from the add-in's database with its three email addresses, and fetches the
 * matching Outlook ContactItem by EntryId through the session only when needed. Choosing an
 * address works in layers: first the favorite field stored by ContactController, otherwise the
 * rated field, both turned into an address by EmailByFieldNumber. Dial, EditInspector and the
 * picture loader fetch the COM item, use it, and then assign ContactItem = null, which releases
 * it; the next access fetches it again. The picture comes from a "ContactPicture" attachment saved
 * to a temp file, is cached, and is resized by PictureSize. Dispose and the finalizer release the
 * picture and the COM object.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;

namespace SmartContacts
{
    public class Contact : IDisposable
    {
        /// <summary>
        /// The values combine numerically: IgnoreBoth (3) equals IgnoreRecent (1) plus
        /// IgnoreFavorite (2).
        /// </summary>
        public enum ContactIgnore
        {
            None = 0,
            IgnoreRecent = 1,
            IgnoreFavorite = 2,
            IgnoreBoth = 3
        }

        /// <summary>
        /// Email0 means no particular field, and EmailByFieldNumber(0) then picks the first
        /// non-empty address. None (4) marks the favorite cache as not yet loaded. Any asks
        /// SetFavoriteEmail to act on the contact as a whole.
        /// </summary>
        public enum EmailField
        {
            Email0 = 0,
            Email1 = 1,
            Email2 = 2,
            Email3 = 3,
            None = 4,
            Any = 5
        }

        /// <summary>
        /// Each number is the target length in pixels of the picture's longer side. Original means
        /// no resizing.
        /// </summary>
        public enum PictureScale
        {
            Original = 0,
            Normal = 40,
            Big = 100
        }

        public string CompanyName;
        public long ContactId;
        /// <summary>
        /// Compared with the three numbered addresses in GetEmailAddressField to find which field
        /// it came from.
        /// </summary>
        public string EmailAddress;
        public string Email1Address;
        public string Email2Address;
        public string Email3Address;
        public string EntryId;
        public string FirstName;
        public string LastName;
        private ContactItem _contactItem;
        /// <summary>
        /// None marks the favorite field as not yet loaded. SetFavoriteEmail sets it back to None
        /// so the next read reloads it.
        /// </summary>
        private EmailField _favoriteEmailField = EmailField.None;

        /// <summary>
        /// Passes false so the managed picture is left alone during finalization. The COM item is
        /// still released.
        /// </summary>
        ~Contact()
        {
            Cleanup(false);
        }

        private bool _disposed;
        private Image _picture;
        private string _toolTip;

        /// <summary>
        ///     Wraps the stored Outlook ContactItem specified by the EntryID field.
        /// </summary>
        public ContactItem ContactItem
        {
            // Returns the cached item, or fetches it once from the session by EntryId. It gives
            // null when EntryId is empty, when the item is not a ContactItem, or when Outlook
            // throws a COMException, which is logged.
            get
            {
                try
                {
                    if (_contactItem != null)
                    {
                        return _contactItem;
                    }

                    if (!string.IsNullOrEmpty(EntryId))
                    {
                        object item = AddinModule.CurrentInstance.Session.GetItemFromID(EntryId);
                        _contactItem = item as ContactItem;
                        if (_contactItem != null)
                        {
                            return _contactItem;
                        }
                    }
                }
                catch (COMException ex)
                {
                    Utils.Log("ContactItem COMException: " + ex.Message);
                }

                return null;
            }
            set
            {
                // Only null has an effect: it releases the held COM object and clears the cache so
                // the next get fetches it again. Assigning any other value does nothing.
                if (value == null)
                {
                    if (_contactItem != null)
                    {
                        Utils.ReleaseComObject(_contactItem);
                    }
                    _contactItem = null;
                }
            }
        }

        /// <summary>
        ///     Returns the email address string by the email field from the contact.
        /// </summary>
        /// <returns>string</returns>
        private string EmailByEmailField(EmailField emailField)
        {
            // Email0, None and Any all give null, so FavoriteEmail is null when no specific
            // favorite field is set.
            if (emailField == EmailField.Email1)
            {
                return Email1Address;
            }
            if (emailField == EmailField.Email2)
            {
                return Email2Address;
            }
            if (emailField == EmailField.Email3)
            {
                return Email3Address;
            }
            return null;
        }

        /// <summary>
        /// Number 0 means the first non-empty address, checked in the order 1, 2, 3. Numbers 1 to 3
        /// return that field even when it is empty. Any other number gives null.
        /// </summary>
        private string EmailByFieldNumber(int number)
        {
            switch (number)
            {
                case 0:
                    if (!string.IsNullOrEmpty(Email1Address))
                    {
                        return Email1Address;
                    }
                    if (!string.IsNullOrEmpty(Email2Address))
                    {
                        return Email2Address;
                    }
                    if (!string.IsNullOrEmpty(Email3Address))
                    {
                        return Email3Address;
                    }
                    break;
                case 1:
                    return Email1Address;
                case 2:
                    return Email2Address;
                case 3:
                    return Email3Address;
            }

            return null;
        }

        private string FavoriteEmail
        {
            get { return EmailByEmailField(FavoriteEmailField); }
        }

        /// <summary>
        ///     Get the favorite email client field.
        /// </summary>
        /// <returns>EmailField</returns>
        public EmailField FavoriteEmailField
        {
            get
            {
                // Loaded from the controller on first use. A stored 1, 2 or 3 maps to the matching
                // field, and anything else becomes Email0. Because Email0 is not None, the
                // controller is not asked again until SetFavoriteEmail resets the cache. For
                // example, a stored 2 gives Email2.
                if (_favoriteEmailField == EmailField.None)
                {
                    short favoriteField = AddinModule.CurrentInstance.ContactController.GetFavoriteEmailField(ContactId, false);
                    _favoriteEmailField = EmailField.Email0;
                    if (favoriteField == 1)
                        _favoriteEmailField = EmailField.Email1;
                    if (favoriteField == 2)
                        _favoriteEmailField = EmailField.Email2;
                    if (favoriteField == 3)
                        _favoriteEmailField = EmailField.Email3;
                }
                return _favoriteEmailField;
            }
        }

        public string Recipient(string customEmail = null)
        {
            var email = customEmail ?? FirstEmail;
            var recipient = email;
            if (!string.IsNullOrEmpty(FirstName) || !string.IsNullOrEmpty(LastName))
                recipient = string.Format("{0} <{1}>", FullName, email);
            if (string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName))
                recipient = string.Format("{0}", email);

            return recipient;
        }


        public string FirstEmail
        {
            get
            {
                // Only null counts as no favorite here. A favorite field whose address is an empty
                // string returns that empty string.
                if (FavoriteEmail != null)
                {
                    return FavoriteEmail;
                }
                // Asks the controller for the highest-rated field on every read; nothing is
                // cached.
                int ratingEmailField = AddinModule.CurrentInstance.ContactController.RatingEmailField(ContactId);
                return EmailByFieldNumber(ratingEmailField);
            }
        }

        public string FrequentEmail
        {
            get
            {
                // Unlike FirstEmail, this ignores the favorite and uses only the rated field from
                // the controller.
                int frequentEmailField = AddinModule.CurrentInstance.ContactController.RatingEmailField(ContactId);
                return EmailByFieldNumber(frequentEmailField);
            }
        }

        public string FullName
        {
            get
            {
                // When both names are empty, the first non-empty address is used. When the
                // addresses are also empty, this falls through and returns a single space.
                if (string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName))
                {
                    if (!string.IsNullOrEmpty(Email1Address))
                    {
                        return Email1Address;
                    }
                    if (!string.IsNullOrEmpty(Email2Address))
                    {
                        return Email2Address;
                    }
                    if (!string.IsNullOrEmpty(Email3Address))
                    {
                        return Email3Address;
                    }
                }
                return FirstName + " " + LastName;
            }
        }

        public bool HasContactItem
        {
            get
            {
                // Check if we have a valid EntryID
                if (ContactItem != null && !string.IsNullOrEmpty(ContactItem.EntryID))
                {
                    return true;
                }
                return false;
            }
        }

        public bool HasEmail
        {
            get
            {
                if (!string.IsNullOrEmpty(Email1Address))
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(Email2Address))
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(Email3Address))
                {
                    return true;
                }
                return false;
            }
        }

        public bool HasIM
        {
            // Leaves the fetched item in _contactItem, so a later action can reuse it without
            // fetching again.
            get { return ContactItem != null && !string.IsNullOrEmpty(ContactItem.IMAddress); }
        }

        public bool HasPhoneNumber
        {
            get
            {
                // Returns true at the first non-empty number out of the eight phone fields
                // checked. A missing Outlook item counts as having no phone number.
                if (ContactItem != null)
                {
                    if (!string.IsNullOrEmpty(ContactItem.HomeTelephoneNumber))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(ContactItem.Home2TelephoneNumber))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(ContactItem.MobileTelephoneNumber))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(ContactItem.PrimaryTelephoneNumber))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(ContactItem.BusinessTelephoneNumber))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(ContactItem.Business2TelephoneNumber))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(ContactItem.OtherTelephoneNumber))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(ContactItem.RadioTelephoneNumber))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public ContactIgnore Ignore
        {
            // Every get and set goes straight to the controller, so the value always reflects the
            // database.
            get { return AddinModule.CurrentInstance.ContactController.GetContactIgnore(ContactId); }
            set { AddinModule.CurrentInstance.ContactController.SetContactIgnore(ContactId, value); }
        }

        public string Tooltip
        {
            get
            {
                if (_toolTip == null)
                {
                    StringBuilder tip = new StringBuilder();
                    if (!string.IsNullOrEmpty(CompanyName))
                    {
                        tip.Append("<b>Company:</b> " + CompanyName + "<br>");
                    }
                    if (!string.IsNullOrEmpty(Email1Address))
                    {
                        tip.Append("<b>Email:</b> " + Email1Address);
                        if (FavoriteEmailField == EmailField.Email1)
                        {
                            tip.Append(" <b>Favorite!</b>");
                        }
                        tip.Append("<br>");
                    }
                    if (!string.IsNullOrEmpty(Email2Address))
                    {
                        tip.Append("<b>Email:</b> " + Email2Address);
                        if (FavoriteEmailField == EmailField.Email2)
                        {
                            tip.Append(" <b>Favorite!</b>");
                        }
                        tip.Append("<br>");
                    }
                    if (!string.IsNullOrEmpty(Email3Address))
                    {
                        tip.Append("<b>Email:</b> " + Email3Address);
                        if (FavoriteEmailField == EmailField.Email3)
                        {
                            tip.Append(" <b>Favorite!</b>");
                        }
                        tip.Append("<br>");
                    }
                    _toolTip = tip.ToString();
                }
                return _toolTip;
            }
        }

        private bool HasPicture
        {
            get { return ContactItem != null && ContactItem.HasPicture; }
        }

        private Image Picture
        {
            get
            {
                // The default profile image is set first, so it stays as the result when there is
                // no picture, no matching attachment, or a failed load.
                if (_picture == null)
                {
                    // get default picture
                    _picture = Properties.Resources.profile;

                    // check for contact picture
                    if (HasPicture && ContactItem != null)
                    {
                        Attachments attachments = ContactItem.Attachments;
                        // Outlook collections are indexed from 1, so the loop runs from 1 to Count
                        // inclusive.
                        for (int i = 1; i <= attachments.Count; i++)
                        {
                            Attachment attachment = attachments[i];
                            string file = null, tempPictureFile = null;
                            try
                            {
                                // outlook saves the picture as an attachment
                                // the attachment file name filter: ContactPicture.jpg
                                if (attachment.FileName.Contains("ContactPicture"))
                                {
                                    // temp jpg file
                                    file = Path.GetTempFileName(); // create temp file
                                    // GetTempFileName already creates an empty file, and the
                                    // changed extension gives a second path. Both are deleted
                                    // after loading, or when loading fails.
                                    tempPictureFile = Path.ChangeExtension(file, "jpg"); // attachments are only jpg

                                    // save attachment to temp file
                                    attachment.SaveAsFile(tempPictureFile);

                                    // load temp file as image
                                    using (FileStream stream = new FileStream(tempPictureFile, FileMode.Open))
                                    {
                                        using (Bitmap picture = new Bitmap(stream))
                                        {
                                            // The clone is kept because the loaded bitmap and its
                                            // file stream are both disposed when these using
                                            // blocks end.
                                            _picture = (Bitmap) picture.Clone(); // scale image after
                                        }
                                    }
                                    // Only the first matching attachment is used. The finally
                                    // block still runs before the loop exits.
                                    break;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Utils.Log("Picture exception: " + ex.Message);
                                // A failed save or load puts the default image back, so the result
                                // is never left partly set.
                                _picture = Properties.Resources.profile;
                            }
                            finally
                            {
                                // file is only set once a matching attachment has been reached, so
                                // non-matching attachments delete nothing.
                                if (file != null)
                                {
                                    File.Delete(file);
                                    File.Delete(tempPictureFile);
                                }
                                if (attachment != null)
                                {
                                    Utils.ReleaseComObject(attachment);
                                }
                            }
                        }
                        Utils.ReleaseComObject(attachments);
                        // Releases the Outlook item once the picture has been read, since the
                        // picture is then cached in _picture.
                        ContactItem = null;
                    }
                    return _picture;
                }
                return _picture;
            }
        }

        public string RecentEmail
        {
            get
            {
                // Asks the controller for the most recently used field on each read and maps it
                // through EmailByFieldNumber.
                int recentEmailField = AddinModule.CurrentInstance.ContactController.RecentEmailField(ContactId);
                return EmailByFieldNumber(recentEmailField);
            }
        }

        public void CreateEmail(string email = null)
        {
            var emailAddress = email ?? FirstEmail;
            // Without an explicit address or a FirstEmail, no mail item is created.
            if (emailAddress == null) return;

            MailItem mailItem = AddinModule.CurrentInstance.OutlookApp.CreateItem(OlItemType.olMailItem) as MailItem;

            if (mailItem != null)
            {
                mailItem.To = Recipient(emailAddress);
                // When the add-in gives no account, the mail keeps Outlook's default sending
                // account.
                if (AddinModule.CurrentInstance.UsingAccount() != null)
                {
                    mailItem.SendUsingAccount = AddinModule.CurrentInstance.UsingAccount();
                }

                Recipients recipients = mailItem.Recipients;
                // Recipients are resolved before the window is shown. The COM references are
                // released afterwards, once Display has returned.
                recipients.ResolveAll();
                mailItem.Display();
                Utils.ReleaseComObject(recipients);
                Utils.ReleaseComObject(mailItem);
            }
        }

        public void Delete()
        {
            // delete contact in Outlook
            if (ContactItem != null && !string.IsNullOrEmpty(EntryId))
            {
                ContactItem.Delete();
            }

            // delete in SmartContacts database
            AddinModule.CurrentInstance.ContactController.ContactDelete(ContactId);
        }

        public void Dial()
        {
            // The contact item is released after dialing.
            if (ContactItem != null)
            {
                AddinModule.CurrentInstance.Session.Dial(ContactItem);
                ContactItem = null;
            }
        }

        public void Dispose()
        {
            // Passes true so the picture is disposed as well, and suppresses the finalizer because
            // cleanup has already run.
            Cleanup(true);
            GC.SuppressFinalize(this);
        }

        public void EditInspector()
        {
            if (ContactItem != null)
            {
                // Shows the contact's Outlook edit window, then releases both the inspector and
                // the contact item.
                Inspector inspector = ContactItem.GetInspector;
                inspector.Activate();
                Utils.ReleaseComObject(inspector);
                ContactItem = null;
            }
        }

        public Image PictureSize(PictureScale pictureScale = PictureScale.Original)
        {
            // For a 200x100 picture the ratio is 0.5, so Normal (40) gives 40x20. For a 100x200
            // picture the ratio is 2, which gives 20x40. Original returns the cached image itself
            // rather than a copy, and Cleanup disposes that image.
            double heightRatio = Convert.ToDouble(Picture.Height)/Convert.ToDouble(Picture.Width);
            if (pictureScale != PictureScale.Original)
            {
                var targetScale = (int) pictureScale;

                if (heightRatio < 1)
                {
                    return new Bitmap(Picture, targetScale, Convert.ToInt32(targetScale*heightRatio));
                }
                return new Bitmap(Picture, Convert.ToInt32(targetScale/heightRatio), targetScale);
            }
            return Picture;
        }

        public Image PictureSize(int pictureScale)
        {
            // Works like the enum overload but takes any pixel length and always returns a new
            // bitmap. For example, 64 on a 300x150 picture gives 64x32.
            double heightRatio = Convert.ToDouble(Picture.Height)/Convert.ToDouble(Picture.Width);

            if (heightRatio < 1)
            {
                return new Bitmap(Picture, pictureScale, Convert.ToInt32(pictureScale*heightRatio));
            }
            return new Bitmap(Picture, Convert.ToInt32(pictureScale/heightRatio), pictureScale);
        }

        public void SetFavoriteEmail(EmailField field, ContactController.EmailFavoriteState state)
        {
            if (field == EmailField.Any)
            {
                // Any uses the overload without a field number. Other values pass the field's
                // numeric value, 0 to 4.
                AddinModule.CurrentInstance.ContactController.SetFavoriteEmail(ContactId, state);
            }
            else
            {
                AddinModule.CurrentInstance.ContactController.SetFavoriteEmail(ContactId, Convert.ToInt16(field), state);
            }
            // Resets the cache so the next FavoriteEmailField read loads the new value from the
            // controller.
            _favoriteEmailField = EmailField.None;
        }

        public EmailField GetEmailAddressField()
        {
            // Fields are checked in order 1, 2, 3, so when two fields hold the same address the
            // lower field wins. When there is no match, the result is Email0.
            if (EmailAddress == Email1Address)
                return EmailField.Email1;
            if (EmailAddress == Email2Address)
                return EmailField.Email2;
            if (EmailAddress == Email3Address)
                return EmailField.Email3;

            return EmailField.Email0;
        }

        private void Cleanup(bool disposing)
        {
            // Repeat calls do nothing once _disposed is set. The picture is only disposed on the
            // Dispose path, while the COM item is released on both paths.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_picture != null)
                    {
                        _picture.Dispose();
                    }
                }
                if (_contactItem != null)
                {
                    Utils.ReleaseComObject(_contactItem);
                }
            }
            _disposed = true;
        }
    }
}
