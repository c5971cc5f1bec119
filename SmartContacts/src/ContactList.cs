using System.Collections.Generic;

namespace SmartContacts
{
    /// <summary>
    /// Contacts read from the database, in query order.
    /// </summary>
    public class ContactList : List<Contact>
    {
        /// <summary>
        /// Queries return one row per e-mail address, so a contact can come back several times;
        /// only its first (best ranked) row is kept.
        /// </summary>
        internal void AddUnique(Contact contact)
        {
            if (!Exists(c => c.ContactId == contact.ContactId))
            {
                Add(contact);
            }
        }

        internal long[] ContactIdArray()
        {
            return ConvertAll(c => c.ContactId).ToArray();
        }
    }
}
