/*
 * Maps an Outlook interop item to its OlItemType by testing it against one item interface after
 * another.
 */
namespace Priberex.Merced.Outlook.Utilities
{
    public static class OutlookItemUtilities
    {
        /// <summary>
        /// Starts from olAppointmentItem and keeps it when no test matches. A null, or any type not
        /// listed here, such as a string, therefore returns olAppointmentItem, the same value as a
        /// real appointment.
        /// </summary>
        public static global::Microsoft.Office.Interop.Outlook.OlItemType GetItemType(object item)
        {
            global::Microsoft.Office.Interop.Outlook.OlItemType itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olAppointmentItem;

            // The tests run in order and the first match wins. An item that matched none of them
            // keeps the default.
            if (item is global::Microsoft.Office.Interop.Outlook.AppointmentItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olAppointmentItem;
            }
            else if (item is global::Microsoft.Office.Interop.Outlook.ContactItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olContactItem;
            }
            else if (item is global::Microsoft.Office.Interop.Outlook.DistListItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olDistributionListItem;
            }
            else if (item is global::Microsoft.Office.Interop.Outlook.JournalItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olJournalItem;
            }
            else if (item is global::Microsoft.Office.Interop.Outlook.MailItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olMailItem;
            }
            else if (item is global::Microsoft.Office.Interop.Outlook.NoteItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olNoteItem;
            }
            else if (item is global::Microsoft.Office.Interop.Outlook.PostItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olPostItem;
            }
            else if (item is global::Microsoft.Office.Interop.Outlook.TaskItem)
            {
                itemType = global::Microsoft.Office.Interop.Outlook.OlItemType.olTaskItem;
            }

            // Exactly one value is returned: the first matched type, or the appointment default.
            return itemType;
        }
    }
}
