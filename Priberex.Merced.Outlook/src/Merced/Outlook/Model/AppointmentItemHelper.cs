/*
 * Adapts a Redemption appointment item to the IndexedItem base, which receives the application
 * context, by supplying the identifiers the base asks for: entry id, stable id, parent folder id
 * and message class. The stable id can also be computed statically from an item or from a sender
 * address and creation time. Callers can therefore produce the same key without building a helper.
 */
using System;
using Redemption;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Model
{
    public class AppointmentItemHelper : IndexedItem
    {
        private RDOAppointmentItem _appointmentItem;

        public AppointmentItemHelper(RDOAppointmentItem appointmentItem, ApplicationContext context)
            : base(context)
        {
            _appointmentItem = appointmentItem;
        }

        public RDOAppointmentItem AppointmentItem
        {
            get
            {
                return _appointmentItem;
            }
        }

        public static string CreateStableId(RDOAppointmentItem appointmentItem)
        {
            return CreateStableId(appointmentItem.SenderEmailAddress, appointmentItem.CreationTime);
        }

        /// <summary>
        /// The key is the sender address followed directly by the UTC creation time, formatted with
        /// the current culture's default ToString and no separator. The same item can therefore
        /// yield a different key under a different culture setting.
        /// </summary>
        public static string CreateStableId(string senderEmailAddress, DateTime creationTime)
        {
            var id = senderEmailAddress + creationTime.ToUniversalTime().ToString();
            return id;
        }

        protected override string CreateEntryId()
        {
            return AppointmentItem.EntryID;
        }

        protected override string CreateStableId()
        {
            return CreateStableId(AppointmentItem.SenderEmailAddress, AppointmentItem.CreationTime);
        }

        /// <summary>
        /// Returns an empty string when there is no item or when its Parent is not an RDOFolder.
        /// </summary>
        protected override string CreateFolderId()
        {
            var result = string.Empty;
            if (AppointmentItem != null)
            {
                var folder = AppointmentItem.Parent as RDOFolder;
                if(folder != null)
                {
                    result = folder.EntryID;
                }
            }
            return result;
        }

        /// <summary>
        /// Empty string when no item is held; otherwise the item's own message class is passed
        /// through unchanged.
        /// </summary>
        protected override string CreateMessageClass()
        {
            var result = string.Empty;
            if (AppointmentItem != null)
            {
                result = AppointmentItem.MessageClass;
            }
            return result;
        }
    }
}
