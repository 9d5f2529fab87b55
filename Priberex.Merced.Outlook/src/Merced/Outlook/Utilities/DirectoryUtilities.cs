/*
 * Turns a directory entry into a PersonItem when it is a user under the Users container, reading
 * name, mail and phone attributes through a helper that gives empty text for missing values.
 */
using System;
using System.DirectoryServices;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class DirectoryUtilities
    {
        /// <summary>
        /// Returns null for a null entry, for one whose parent is not named exactly "CN=Users",
        /// when reading the entry throws a COMException, or when the built person fails
        /// IsValidPerson.
        /// </summary>
        public static PersonItem CreatePersonItemFromDirectoryEntry(DirectoryEntry directoryEntry)
        {
            PersonItem result = null;
            if (directoryEntry != null)
            {
                bool validUser = false;

                try
                {
                    string guid = directoryEntry.Guid.ToString();
                    validUser = !string.IsNullOrEmpty(guid) && directoryEntry.Parent.Name.Equals("CN=Users");
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // system.directoryservices related exception on servers without an exchange
                }
                if (validUser)
                {
                    // get properties from directory entry
                    string firstName = GetDirectoryEntryPropertyValue(directoryEntry, "givenName");
                    string lastName = GetDirectoryEntryPropertyValue(directoryEntry, "sn");
                    // A missing attribute reads as empty, so an entry with only a given name
                    // yields that name followed by a trailing space.
                    string fullName = string.Format("{0} {1}", firstName, lastName);
                    string email = GetDirectoryEntryPropertyValue(directoryEntry, "mail");
                    string phone = GetDirectoryEntryPropertyValue(directoryEntry, "telephoneNumber");

                    PersonItem personItem = PersonItem.Create(null, fullName, email, string.Empty, phone);
                    result = personItem.IsValidPerson() ? personItem : null;
                }
            }
            return result;
        }

        public static string GetDirectoryEntryPropertyValue(DirectoryEntry directoryEntry, string propName)
        {
            string value = string.Empty;
            // Absent or null attributes give an empty string; a value that is not a string, such
            // as a multi-valued array, gives null from the as cast.
            if (directoryEntry.Properties.Contains(propName) && directoryEntry.Properties[propName].Value != null)
            {
                value = directoryEntry.Properties[propName].Value as string;
            }
            return value;
        }
    }
}
