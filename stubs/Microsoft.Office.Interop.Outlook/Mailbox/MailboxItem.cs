// Part of the Outlook stand-in's in-memory mailbox: an item (mail, post, contact, appointment…,
// told apart by its message class) with its recipients and attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace OutlookMailbox
{
    public class MailboxItem
    {
        public MailboxItem(Mailbox mailbox, string messageClass)
        {
            Mailbox = mailbox;
            MessageClass = messageClass;
            EntryID = string.Empty;
            Subject = string.Empty;
            Body = string.Empty;
            HTMLBody = string.Empty;
            SenderName = string.Empty;
            SenderEmailAddress = string.Empty;
            CreationTime = LastModificationTime = DateTime.Now;
            Recipients = new List<MailRecipient>();
            Attachments = new List<MailAttachment>();
            Properties = new Dictionary<int, object>();
        }

        public Mailbox Mailbox { get; private set; }

        /// <summary>
        /// Empty until the item is saved in a folder.
        /// </summary>
        public string EntryID { get; internal set; }

        public MailFolder Parent { get; internal set; }

        /// <summary>
        /// IPM.Note (mail), IPM.Post, IPM.Contact, IPM.Appointment, IPM.Task, IPM.StickyNote,
        /// IPM.Activity, IPM.DistList.
        /// </summary>
        public string MessageClass { get; set; }

        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedTime { get; set; }
        public bool Sent { get; set; }
        public bool UnRead { get; set; }

        /// <summary>
        /// The subject without reply and forward prefixes; shared by a conversation's messages.
        /// </summary>
        public string ConversationTopic { get; set; }

        /// <summary>
        /// Hex: 44 characters for a conversation's first message, 10 more for each reply level.
        /// </summary>
        public string ConversationIndex { get; set; }

        public List<MailRecipient> Recipients { get; private set; }
        public List<MailAttachment> Attachments { get; private set; }

        // contacts
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public string Email1Address { get; set; }
        public string Email1DisplayName { get; set; }
        public string BusinessTelephoneNumber { get; set; }

        // appointments
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Location { get; set; }
        public string Organizer { get; set; }
        /// <summary>
        /// 0 not a meeting, 1 meeting.
        /// </summary>
        public int MeetingStatus { get; set; }

        /// <summary>
        /// Further MAPI properties by tag.
        /// </summary>
        public Dictionary<int, object> Properties { get; private set; }

        public bool IsMail => MessageClass.StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A new item goes into its kind's default folder of the first store (Drafts for mail);
        /// a saved one tells its folder that it changed.
        /// </summary>
        public void Save()
        {
            LastModificationTime = DateTime.Now;
            // An unsent draft's received time is the time it was saved, as in Outlook.
            if (!Sent)
                ReceivedTime = LastModificationTime;
            if (Parent != null)
            {
                Parent.RaiseItemChange(this);
                return;
            }

            var kind = DefaultFolderKind(MessageClass);
            var store = Mailbox.DefaultStore ?? Mailbox.AddStore("Personal Folders");
            var folder = store.GetDefaultFolder(kind) ?? store.RootFolder.AddFolder(kind.ToString(), kind);
            folder.Add(this);
        }

        public static MailFolderKind DefaultFolderKind(string messageClass)
        {
            switch (messageClass.Split('.').Take(2).Last().ToUpperInvariant())
            {
                case "CONTACT":
                case "DISTLIST": return MailFolderKind.Contacts;
                case "APPOINTMENT": return MailFolderKind.Calendar;
                case "TASK": return MailFolderKind.Tasks;
                case "STICKYNOTE": return MailFolderKind.Notes;
                case "ACTIVITY": return MailFolderKind.Journal;
                default: return MailFolderKind.Drafts;
            }
        }

        public static string TopicOf(string subject) => Regex.Replace(subject ?? string.Empty, @"^((re|fw|fwd|aw|wg)\s*:\s*)+", string.Empty, RegexOptions.IgnoreCase);

        /// <summary>
        /// The GUID part is random, or made from the key (the same at every load of a mailbox file).
        /// </summary>
        public static string NewConversationIndex(DateTime time, string key = null) => "01" + (time.ToFileTimeUtc() >> 16).ToString("X10") + (key == null ? Guid.NewGuid().ToString("N").ToUpperInvariant() : Mailbox.Hash(key));

        public static string ChildConversationIndex(string parentIndex, DateTime time) => parentIndex + (time.Ticks & 0xFFFFFFFFFFL).ToString("X10");

        public override string ToString() => Subject;
    }

    public class MailRecipient
    {
        public MailRecipient(string name, string address, int type)
        {
            Name = name;
            Address = address;
            Type = type;
        }

        public string Name { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Mail: 0 originator, 1 To, 2 Cc, 3 Bcc. Meeting: 0 organizer, 1 required, 2 optional.
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// A recipient written "Name &lt;address&gt;" or just as an address.
        /// </summary>
        public static MailRecipient Parse(string text, int type)
        {
            text = text.Trim();
            int open = text.IndexOf('<');
            return open > 0 && text.EndsWith(">")
                ? new MailRecipient(text.Substring(0, open).Trim(), text.Substring(open + 1, text.Length - open - 2).Trim(), type)
                : new MailRecipient(text, text, type);
        }

        public override string ToString() => string.IsNullOrEmpty(Name) || Name == Address ? Address : Name + " <" + Address + ">";
    }

    public class MailAttachment
    {
        public const int TypeByValue = 1;
        public const int TypeByReference = 4;
        public const int TypeEmbeddedItem = 5;

        public MailAttachment(string fileName, byte[] content)
        {
            FileName = DisplayName = fileName;
            Content = content;
            Type = TypeByValue;
        }

        public string FileName { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// 1 by value (Content), 4 by reference (PathName), 5 an embedded item (EmbeddedItem).
        /// </summary>
        public int Type { get; set; }

        public byte[] Content { get; set; }
        public string PathName { get; set; }
        public MailboxItem EmbeddedItem { get; set; }
        public bool Hidden { get; set; }

        public string MimeTag => MimeTypeOf(FileName);

        public int Size => Content != null ? Content.Length : 0;

        /// <summary>
        /// Writes the attachment's bytes, or copies the file a reference points to. An embedded
        /// item is written as its subject and body.
        /// </summary>
        public void SaveAsFile(string path)
        {
            switch (Type)
            {
                case TypeByReference:
                    File.Copy(PathName, path, true);
                    break;
                case TypeEmbeddedItem:
                    File.WriteAllText(path, EmbeddedItem.Subject + Environment.NewLine + Environment.NewLine + EmbeddedItem.Body);
                    break;
                default:
                    File.WriteAllBytes(path, Content ?? new byte[0]);
                    break;
            }
        }

        public static string MimeTypeOf(string fileName)
        {
            switch ((Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant())
            {
                case ".txt": return "text/plain";
                case ".htm":
                case ".html": return "text/html";
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".pdf": return "application/pdf";
                default: return "application/octet-stream";
            }
        }

        public override string ToString() => DisplayName;
    }
}
