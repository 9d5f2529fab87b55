// Stand-in for Microsoft.Office.Interop.Outlook: mail, post, contact, appointment and the other
// item types, their recipients and attachments, each a view of an OutlookMailbox.MailboxItem
// (MAPIOBJECT gives the mailbox item back).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using OutlookMailbox;

namespace Microsoft.Office.Interop.Outlook
{
    public abstract class OutlookItem
    {
        internal OutlookItem(ApplicationClass application, MailboxItem data)
        {
            Application = application;
            Data = data;
        }

        internal MailboxItem Data { get; private set; }

        internal abstract string Kind { get; }

        public _Application Application { get; private set; }

        public object MAPIOBJECT => Data;

        public string EntryID => Data.EntryID;

        public string MessageClass => Data.MessageClass;

        public string Subject { get => Data.Subject; set => Data.Subject = value; }

        public string Body { get => Data.Body; set => Data.Body = value; }

        public DateTime CreationTime => Data.CreationTime;

        public DateTime LastModificationTime => Data.LastModificationTime;

        public Attachments Attachments => new Attachments(Data);

        /// <summary>
        /// Opens an inspector on the item.
        /// </summary>
        public void Display(object Modal = null)
        {
            // Modal is ignored, so the window is never modal, and each call opens another
            // inspector; Outlook shows the item modally when Modal is true and brings an item's
            // open window forward instead of opening a second one.
            Application.Inspectors.Add(this);
        }

        public void Save()
        {
            Data.Save();
        }

        /// <summary>
        /// The Outlook type of a mailbox item, by its message class.
        /// </summary>
        public static OutlookItem Wrap(ApplicationClass application, MailboxItem item)
        {
            // Only the second dot-separated part of the message class is looked at, so
            // IPM.Schedule.Meeting.Request and REPORT.IPM.Note.NDR both come back as MailItem,
            // where Outlook gives a MeetingItem and a ReportItem; Outlook itself has no Wrap
            // method.
            switch (item.MessageClass.Split('.').Take(2).Last().ToUpperInvariant())
            {
                case "POST": return new PostItem(application, item);
                case "CONTACT": return new ContactItem(application, item);
                case "DISTLIST": return new DistListItem(application, item);
                case "APPOINTMENT": return new AppointmentItem(application, item);
                case "TASK": return new TaskItem(application, item);
                case "STICKYNOTE": return new NoteItem(application, item);
                case "ACTIVITY": return new JournalItem(application, item);
                default: return new MailItem(application, item);
            }
        }

        /// <summary>
        /// A new unsaved mail of the mailbox's owner, in the item's conversation.
        /// </summary>
        internal MailItem NewResponse(string prefix)
        {
            var response = new MailboxItem(Data.Mailbox, "IPM.Note")
            {
                Subject = prefix + MailboxItem.TopicOf(Data.Subject),
                ConversationTopic = MailboxItem.TopicOf(Data.Subject),
                ConversationIndex = MailboxItem.ChildConversationIndex(Data.ConversationIndex ?? MailboxItem.NewConversationIndex(Data.SentOn), DateTime.Now),
                SenderName = Data.Mailbox.UserName,
                SenderEmailAddress = Data.Mailbox.UserAddress,
                Body = Environment.NewLine + Environment.NewLine + "From: " + Data.SenderName + Environment.NewLine
                       + "Sent: " + Data.SentOn + Environment.NewLine + "Subject: " + Data.Subject + Environment.NewLine
                       + Environment.NewLine + Data.Body
            };
            return new MailItem((ApplicationClass)Application, response);
        }
    }

    public class MailItem : OutlookItem
    {
        internal MailItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => "Message";

        public string HTMLBody { get => Data.HTMLBody; set => Data.HTMLBody = value; }

        public string SenderName => Data.SenderName;

        public string SenderEmailAddress => Data.SenderEmailAddress;

        public DateTime SentOn => Data.SentOn;

        public DateTime ReceivedTime => Data.ReceivedTime;

        public Recipients Recipients => new Recipients(Data);

        /// <summary>
        /// The To recipients' names joined by "; "; setting it replaces them.
        /// </summary>
        public string To
        {
            get => string.Join("; ", Data.Recipients.Where(r => r.Type == (int)OlMailRecipientType.olTo).Select(r => r.Name));
            set
            {
                Data.Recipients.RemoveAll(r => r.Type == (int)OlMailRecipientType.olTo);
                foreach (var name in (value ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    Data.Recipients.Add(MailRecipient.Parse(name, (int)OlMailRecipientType.olTo));
            }
        }

        public MailItem Reply()
        {
            // The reply quotes only the plain Body under a From/Sent/Subject header and leaves
            // HTMLBody unset, whereas Outlook builds a reply in the original item's format.
            var reply = NewResponse("RE: ");
            reply.Data.Recipients.Add(new MailRecipient(Data.SenderName, Data.SenderEmailAddress, (int)OlMailRecipientType.olTo));
            return reply;
        }

        /// <summary>
        /// To the sender and the other To recipients, copied to the Cc recipients; never to the
        /// mailbox's owner.
        /// </summary>
        public MailItem ReplyAll()
        {
            var reply = Reply();
            foreach (var recipient in Data.Recipients.Where(r => r.Type != (int)OlMailRecipientType.olBCC))
            {
                if (!string.Equals(recipient.Address, Data.Mailbox.UserAddress, StringComparison.OrdinalIgnoreCase)
                    && !reply.Data.Recipients.Any(r => string.Equals(r.Address, recipient.Address, StringComparison.OrdinalIgnoreCase)))
                {
                    reply.Data.Recipients.Add(new MailRecipient(recipient.Name, recipient.Address, recipient.Type));
                }
            }
            return reply;
        }

        public MailItem Forward()
        {
            var forward = NewResponse("FW: ");
            forward.Data.Attachments.AddRange(Data.Attachments);
            return forward;
        }
    }

    public class PostItem : OutlookItem
    {
        internal PostItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => "Post";

        public MailItem Forward()
        {
            var forward = NewResponse("FW: ");
            forward.Data.Attachments.AddRange(Data.Attachments);
            return forward;
        }
    }

    public class ContactItem : OutlookItem
    {
        internal ContactItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => "Contact";

        public string FullName { get => Data.FullName; set => Data.FullName = Data.Subject = Data.Email1DisplayName = value; }

        public string CompanyName { get => Data.CompanyName; set => Data.CompanyName = value; }

        public string Email1Address { get => Data.Email1Address; set => Data.Email1Address = value; }

        public string BusinessTelephoneNumber { get => Data.BusinessTelephoneNumber; set => Data.BusinessTelephoneNumber = value; }
    }

    public class DistListItem : OutlookItem
    {
        internal DistListItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => "Distribution List";
    }

    public class AppointmentItem : OutlookItem
    {
        internal AppointmentItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => Data.MeetingStatus == 0 ? "Appointment" : "Meeting";

        public DateTime Start { get => Data.Start; set => Data.Start = value; }

        public DateTime End { get => Data.End; set => Data.End = value; }

        public string Location { get => Data.Location; set => Data.Location = value; }

        public string Organizer => Data.Organizer;

        public OlMeetingStatus MeetingStatus { get => (OlMeetingStatus)Data.MeetingStatus; set => Data.MeetingStatus = (int)value; }

        public Recipients Recipients => new Recipients(Data);
    }

    public class TaskItem : OutlookItem
    {
        internal TaskItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => "Task";
    }

    public class NoteItem : OutlookItem
    {
        internal NoteItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => "Note";
    }

    public class JournalItem : OutlookItem
    {
        internal JournalItem(ApplicationClass application, MailboxItem data) : base(application, data)
        {
        }

        internal override string Kind => "Journal Entry";
    }

    /// <summary>
    /// An item's recipients; indexes are 1-based.
    /// </summary>
    public class Recipients : IEnumerable
    {
        private readonly MailboxItem _item;

        internal Recipients(MailboxItem item)
        {
            _item = item;
        }

        public int Count => _item.Recipients.Count;

        public Recipient this[object Index] => new Recipient(_item.Recipients[Convert.ToInt32(Index) - 1]);

        /// <summary>
        /// Adds a To (or required) recipient; a name written "Name &lt;address&gt;" is split.
        /// </summary>
        public Recipient Add(string Name)
        {
            var recipient = MailRecipient.Parse(Name, (int)OlMailRecipientType.olTo);
            _item.Recipients.Add(recipient);
            return new Recipient(recipient);
        }

        public IEnumerator GetEnumerator() => _item.Recipients.Select(r => new Recipient(r)).ToArray().GetEnumerator();
    }

    public class Recipient
    {
        private readonly MailRecipient _recipient;

        internal Recipient(MailRecipient recipient)
        {
            _recipient = recipient;
        }

        public string Name => _recipient.Name;

        public string Address => _recipient.Address;

        /// <summary>
        /// OlMailRecipientType for mail, OlMeetingRecipientType for meetings.
        /// </summary>
        public int Type { get => _recipient.Type; set => _recipient.Type = value; }
    }

    /// <summary>
    /// An item's attachments; indexes are 1-based.
    /// </summary>
    public class Attachments : IEnumerable
    {
        private readonly MailboxItem _item;

        internal Attachments(MailboxItem item)
        {
            _item = item;
        }

        public int Count => _item.Attachments.Count;

        public Attachment this[object Index] => new Attachment(_item.Attachments[Convert.ToInt32(Index) - 1]);

        /// <summary>
        /// Source is a file path (its bytes are copied, or referenced with olByReference) or an
        /// Outlook item to embed; Position is 1-based, missing for the end.
        /// </summary>
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            var type = Type is OlAttachmentType ? (OlAttachmentType)Type : OlAttachmentType.olByValue;
            MailAttachment attachment;
            if (Source is OutlookItem item)
            {
                attachment = new MailAttachment(item.Subject + ".msg", null) { Type = MailAttachment.TypeEmbeddedItem, EmbeddedItem = item.Data };
            }
            else if (type == OlAttachmentType.olByReference)
            {
                attachment = new MailAttachment(Path.GetFileName((string)Source), null) { Type = MailAttachment.TypeByReference, PathName = (string)Source };
            }
            else
            {
                attachment = new MailAttachment(Path.GetFileName((string)Source), File.ReadAllBytes((string)Source));
            }

            if (DisplayName is string displayName)
                attachment.DisplayName = displayName;
            // Here Position is an index into the attachment list: only a boxed int from 1 to Count
            // counts, and anything else appends. In Outlook, Position is where the attachment sits
            // in a Rich Text body.
            int position = Position is int p && p >= 1 && p <= _item.Attachments.Count ? p - 1 : _item.Attachments.Count;
            _item.Attachments.Insert(position, attachment);
            return new Attachment(attachment);
        }

        public IEnumerator GetEnumerator() => _item.Attachments.Select(a => new Attachment(a)).ToArray().GetEnumerator();
    }

    public class Attachment
    {
        private readonly MailAttachment _attachment;

        internal Attachment(MailAttachment attachment)
        {
            _attachment = attachment;
        }

        public string FileName => _attachment.FileName;

        public string DisplayName => _attachment.DisplayName;

        public string PathName => _attachment.PathName;

        public OlAttachmentType Type => (OlAttachmentType)_attachment.Type;

        public int Size => _attachment.Size;

        public void SaveAsFile(string Path)
        {
            _attachment.SaveAsFile(Path);
        }
    }
}
