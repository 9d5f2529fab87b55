// Stand-in for Redemption: RDOMail and the item kinds (RDORssItem, RDOContactItem,
// RDOAppointmentItem), their attachments, recipients and address entries, each a view of an
// item of the Outlook stand-in's in-memory mailbox.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using OutlookMailbox;

namespace Redemption
{
    /// <summary>
    /// MAPIOBJECT gives the in-memory MailboxItem itself, where Redemption gives the item's
    /// underlying MAPI IMessage object.
    /// </summary>
    public enum rdoAttachmentType
    {
        olByValue = 1,
        olEmbeddeditem = 5
    }

    public enum rdoRecipientType
    {
        olCC = 2
    }

    public class RDOMail
    {
        // The one the mail was sent for, when not the sender (MAPI's sent-representing properties).
        private const int PR_SENT_REPRESENTING_NAME = 0x0042001F;
        private const int PR_SENT_REPRESENTING_EMAIL_ADDRESS = 0x0065001F;

        private readonly MailFolder _newItemFolder;

        internal RDOMail(MailboxItem item, MailFolder newItemFolder)
        {
            Item = item;
            _newItemFolder = newItemFolder;
        }

        internal MailboxItem Item { get; private set; }

        public object MAPIOBJECT
        {
            get { return Item; }
        }

        public string EntryID
        {
            get { return Item.EntryID; }
        }

        public string MessageClass
        {
            get { return Item.MessageClass; }
        }

        /// <summary>The item's folder.</summary>
        public object Parent
        {
            get { return RDOFolder.Wrap(Item.Parent); }
        }

        public string Subject
        {
            get { return Item.Subject; }
            set { Item.Subject = value; }
        }

        public string Body
        {
            get { return Item.Body; }
            set { Item.Body = value; }
        }

        public string ConversationIndex
        {
            get { return Item.ConversationIndex; }
        }

        public string ConversationTopic
        {
            get { return Item.ConversationTopic; }
        }

        public DateTime CreationTime
        {
            get { return Item.CreationTime; }
        }

        public DateTime LastModificationTime
        {
            get { return Item.LastModificationTime; }
        }

        public DateTime ReceivedTime
        {
            get { return Item.ReceivedTime; }
            set { Item.ReceivedTime = value; }
        }

        public DateTime SentOn
        {
            get { return Item.SentOn; }
            set { Item.SentOn = value; }
        }

        public bool Sent
        {
            get { return Item.Sent; }
            set { Item.Sent = value; }
        }

        public bool UnRead
        {
            get { return Item.UnRead; }
            set { Item.UnRead = value; }
        }

        public string SenderName
        {
            get { return Item.SenderName; }
        }

        public string SenderEmailAddress
        {
            get { return Item.SenderEmailAddress; }
        }

        /// <summary>
        /// In this stub the type is derived only from the address, "EX" for one starting /O= and
        /// "SMTP" for any other; Redemption reads the address type stored on the message.
        /// </summary>
        public string SenderEmailType
        {
            get { return RDOAddressEntry.TypeOf(Item.SenderEmailAddress); }
        }

        public RDOAddressEntry Sender
        {
            get { return string.IsNullOrEmpty(Item.SenderEmailAddress) ? null : new RDOAddressEntry(Item.SenderName, Item.SenderEmailAddress); }
            set
            {
                Item.SenderName = value.Name;
                Item.SenderEmailAddress = value.Address;
            }
        }

        /// <summary>The one the mail was sent for: the sender unless another was set.</summary>
        public RDOAddressEntry SentOnBehalfOf
        {
            get
            {
                object name, address;
                return Item.Properties.TryGetValue(PR_SENT_REPRESENTING_EMAIL_ADDRESS, out address) && Item.Properties.TryGetValue(PR_SENT_REPRESENTING_NAME, out name)
                    ? new RDOAddressEntry((string)name, (string)address)
                    : Sender;
            }
            set
            {
                Item.Properties[PR_SENT_REPRESENTING_NAME] = value.Name;
                Item.Properties[PR_SENT_REPRESENTING_EMAIL_ADDRESS] = value.Address;
            }
        }

        public RDORecipients Recipients
        {
            get { return new RDORecipients(Item); }
        }

        public RDOAttachments Attachments
        {
            get { return new RDOAttachments(this); }
        }

        /// <summary>A new item goes into the folder it was added to; a saved one reports its change.</summary>
        public void Save()
        {
            if (Item.Parent == null && _newItemFolder != null)
            {
                Item.LastModificationTime = DateTime.Now;
                _newItemFolder.Add(Item);
            }
            else
            {
                Item.Save();
            }
        }

        /// <summary>Writes the item to a file: its subject, an empty line and its body.</summary>
        public void SaveAs(string Path, object Type)
        {
            File.WriteAllText(Path, Item.Subject + Environment.NewLine + Environment.NewLine + Item.Body);
        }

        /// <summary>Opens the item in the program that shows the mailbox.</summary>
        public void Display(object Modal = null, object ParentWnd = null)
        {
            Item.Mailbox.Display(Item);
        }

        /// <summary>The Redemption type of a mailbox item, by its message class.</summary>
        internal static RDOMail Wrap(MailboxItem item, MailFolder newItemFolder)
        {
            string messageClass = item.MessageClass.ToUpperInvariant();
            if (messageClass.StartsWith("IPM.CONTACT"))
            {
                return new RDOContactItem(item, newItemFolder);
            }

            if (messageClass.StartsWith("IPM.APPOINTMENT"))
            {
                return new RDOAppointmentItem(item, newItemFolder);
            }

            return messageClass.StartsWith("IPM.POST.RSS") ? new RDORssItem(item, newItemFolder) : new RDOMail(item, newItemFolder);
        }
    }

    public class RDORssItem : RDOMail
    {
        // Where the mailbox keeps an RSS item's guid among the item's further properties.
        internal const int PR_RSS_ITEM_GUID = unchecked((int)0x8001001F);

        internal RDORssItem(MailboxItem item, MailFolder newItemFolder)
            : base(item, newItemFolder)
        {
        }

        public string ItemGuid
        {
            get
            {
                object guid;
                return Item.Properties.TryGetValue(PR_RSS_ITEM_GUID, out guid) ? (string)guid : string.Empty;
            }
        }
    }

    public class RDOContactItem : RDOMail
    {
        internal RDOContactItem(MailboxItem item, MailFolder newItemFolder)
            : base(item, newItemFolder)
        {
        }

        public string FullName
        {
            get { return Item.FullName; }
        }

        public string CompanyName
        {
            get { return Item.CompanyName; }
            set { Item.CompanyName = value; }
        }

        public string Email1Address
        {
            get { return Item.Email1Address; }
            set { Item.Email1Address = value; }
        }

        public string Email1AddressType
        {
            get { return string.IsNullOrEmpty(Item.Email1Address) ? string.Empty : RDOAddressEntry.TypeOf(Item.Email1Address); }
        }

        public string Email1DisplayName
        {
            get { return Item.Email1DisplayName; }
        }

        public string BusinessTelephoneNumber
        {
            get { return Item.BusinessTelephoneNumber; }
            set { Item.BusinessTelephoneNumber = value; }
        }
    }

    public class RDOAppointmentItem : RDOMail
    {
        internal RDOAppointmentItem(MailboxItem item, MailFolder newItemFolder)
            : base(item, newItemFolder)
        {
        }

        public DateTime Start
        {
            get { return Item.Start; }
        }

        public DateTime End
        {
            get { return Item.End; }
        }

        public string Location
        {
            get { return Item.Location; }
        }

        public string Organizer
        {
            get { return Item.Organizer; }
        }
    }

    /// <summary>An address: a name and an SMTP address (or an Exchange one, written /O=…).</summary>
    public class RDOAddressEntry
    {
        internal RDOAddressEntry(string name, string address)
        {
            Name = name ?? string.Empty;
            Address = address ?? string.Empty;
        }

        public string Name { get; private set; }

        public string Address { get; private set; }

        /// <summary>
        /// This stub always returns Address, so an Exchange entry gives its /O= address here, while
        /// Redemption resolves the SMTP address of an Exchange entry.
        /// </summary>
        public string SMTPAddress
        {
            get { return Address; }
        }

        public string Type
        {
            get { return TypeOf(Address); }
        }

        /// <summary>The name but its last word.</summary>
        public string FirstName
        {
            get { return Name.Contains(" ") ? Name.Substring(0, Name.LastIndexOf(' ')) : string.Empty; }
        }

        /// <summary>The last word of the name.</summary>
        public string LastName
        {
            get { return Name.Substring(Name.LastIndexOf(' ') + 1); }
        }

        internal static string TypeOf(string address)
        {
            return (address ?? string.Empty).StartsWith("/O=", StringComparison.OrdinalIgnoreCase) ? "EX" : "SMTP";
        }
    }

    public class RDOAccount
    {
        public string ID { get; internal set; }

        public int AccountType { get; internal set; }

        public bool IsExchange { get; internal set; }
    }

    /// <summary>An item's recipients; indexes are 1-based.</summary>
    public class RDORecipients : IEnumerable
    {
        private readonly MailboxItem _item;

        internal RDORecipients(MailboxItem item)
        {
            _item = item;
        }

        public int Count
        {
            get { return _item.Recipients.Count; }
        }

        public RDORecipient this[object Index]
        {
            get { return new RDORecipient(_item.Recipients[Convert.ToInt32(Index) - 1]); }
        }

        public IEnumerator GetEnumerator()
        {
            return _item.Recipients.Select(recipient => new RDORecipient(recipient)).ToArray().GetEnumerator();
        }
    }

    public class RDORecipient
    {
        private readonly MailRecipient _recipient;

        internal RDORecipient(MailRecipient recipient)
        {
            _recipient = recipient;
        }

        public string Name
        {
            get { return _recipient.Name; }
        }

        public string Address
        {
            get { return _recipient.Address; }
        }

        /// <summary>0 originator, 1 To, 2 Cc, 3 Bcc.</summary>
        public int Type
        {
            get { return _recipient.Type; }
        }

        public RDOAddressEntry AddressEntry
        {
            get { return new RDOAddressEntry(_recipient.Name, _recipient.Address); }
        }
    }

    /// <summary>An item's attachments; indexes are 1-based.</summary>
    public class RDOAttachments : IEnumerable
    {
        private readonly RDOMail _mail;

        internal RDOAttachments(RDOMail mail)
        {
            _mail = mail;
        }

        public int Count
        {
            get { return _mail.Item.Attachments.Count; }
        }

        public RDOAttachment this[object Index]
        {
            get { return new RDOAttachment(_mail, _mail.Item.Attachments[Convert.ToInt32(Index) - 1]); }
        }

        /// <summary>
        /// Source is a file path, the bytes themselves, or an RDO item to embed; Position is 1-based,
        /// any other for the end.
        /// </summary>
        public object Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            RDOMail embedded = Source as RDOMail;
            byte[] content = Source as byte[];
            MailAttachment attachment = embedded != null
                ? new MailAttachment(embedded.Subject + ".msg", null) { Type = MailAttachment.TypeEmbeddedItem, EmbeddedItem = embedded.Item }
                : new MailAttachment(content != null ? string.Empty : Path.GetFileName((string)Source), content ?? File.ReadAllBytes((string)Source));
            if (DisplayName is string)
            {
                attachment.DisplayName = (string)DisplayName;
            }

            int position = Position is int && (int)Position >= 1 && (int)Position <= Count ? (int)Position - 1 : Count;
            _mail.Item.Attachments.Insert(position, attachment);
            return new RDOAttachment(_mail, attachment);
        }

        public IEnumerator GetEnumerator()
        {
            return _mail.Item.Attachments.Select(attachment => new RDOAttachment(_mail, attachment)).ToArray().GetEnumerator();
        }
    }

    public class RDOAttachment
    {
        private readonly MailAttachment _attachment;

        internal RDOAttachment(RDOMail parent, MailAttachment attachment)
        {
            Parent = parent;
            _attachment = attachment;
        }

        /// <summary>The item the attachment belongs to.</summary>
        public RDOMail Parent { get; private set; }

        public string FileName
        {
            get { return _attachment.FileName; }
            set { _attachment.FileName = value; }
        }

        public string DisplayName
        {
            get { return _attachment.DisplayName; }
        }

        public bool Hidden
        {
            get { return _attachment.Hidden; }
        }

        public string MimeTag
        {
            get { return _attachment.MimeTag; }
        }

        public int Size
        {
            get { return _attachment.Size; }
        }

        public rdoAttachmentType Type
        {
            get { return (rdoAttachmentType)_attachment.Type; }
        }

        /// <summary>The attachment's bytes.</summary>
        public object AsArray
        {
            get { return _attachment.Content; }
        }

        public void SaveAsFile(string FileName)
        {
            _attachment.SaveAsFile(FileName);
        }
    }
}
