// Part of the Outlook stand-in: reads a mailbox file (XML) into the in-memory mailbox.
//
// <mailbox profile="Outlook" user="Ann Lee" address="ann@example.org">
//   <store name="Ann Lee">
//     <folder name="Inbox" kind="Inbox">
//       <mail subject="…" sent="2024-05-02T09:15" unread="true">   (class="IPM.Post" for a post)
//         <from name="…" address="…"/> <to …/> <cc …/> <bcc …/>
//         <body>…</body> <attachment file="files/notes.txt"/>   (path relative to the file)
//       </mail>
//       <folder …/>                                                 (subfolders)
//     </folder>
//     <folder name="Contacts" kind="Contacts">
//       <contact name="…" company="…" email="…" phone="…" created="…"/>
//     </folder>
//     <folder name="Calendar" kind="Calendar">
//       <appointment subject="…" start="…" end="…" location="…" created="…">
//         <organizer name="…" address="…"/> <attendee …/> <body>…</body>
//       </appointment>
//     </folder>
//   </store>
// </mailbox>
//
// Messages with the same subject (less RE:/FW:) form a conversation, in order of sending. A time
// the entry does not name (a mail's sending, a contact's or an appointment's creation) is the file's
// own time plus the entry's place in its folder in seconds, so every load of the same file gives the
// same times, as Outlook keeps them, and no two entries of a folder share one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace OutlookMailbox
{
    public static class MailboxFile
    {
        public static Mailbox Read(string path)
        {
            var root = XDocument.Load(path).Root;
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            DateTime fileTime = File.GetLastWriteTime(path);
            var mailbox = new Mailbox
            {
                ProfileName = (string)root.Attribute("profile") ?? "Outlook",
                UserName = (string)root.Attribute("user") ?? string.Empty,
                UserAddress = (string)root.Attribute("address") ?? string.Empty
            };

            foreach (var storeElement in root.Elements("store"))
            {
                var store = mailbox.AddStore((string)storeElement.Attribute("name"));
                ReadFolders(storeElement, store.RootFolder, directory, fileTime);
            }

            // Conversations: the first message of a topic starts an index, each later one
            // extends the index of the one before it.
            var messages = mailbox.AllFolders.SelectMany(f => f.Items).Where(i => i.IsMail || i.MessageClass == "IPM.Post");
            foreach (var conversation in messages.GroupBy(i => i.ConversationTopic, StringComparer.OrdinalIgnoreCase))
            {
                MailboxItem previous = null;
                foreach (var message in conversation.OrderBy(i => i.SentOn))
                {
                    message.ConversationIndex = previous == null
                        ? MailboxItem.NewConversationIndex(message.SentOn, conversation.Key)
                        : MailboxItem.ChildConversationIndex(previous.ConversationIndex, message.SentOn);
                    previous = message;
                }
            }
            return mailbox;
        }

        private static void ReadFolders(XElement parentElement, MailFolder parent, string directory, DateTime fileTime)
        {
            foreach (var element in parentElement.Elements("folder"))
            {
                var kindText = (string)element.Attribute("kind");
                var kind = kindText == null ? MailFolderKind.Generic : (MailFolderKind)Enum.Parse(typeof(MailFolderKind), kindText, true);
                var folder = parent.AddFolder((string)element.Attribute("name"), kind);
                int place = 0;
                foreach (var itemElement in element.Elements().Where(e => e.Name != "folder"))
                {
                    folder.Add(ReadItem(itemElement, parent.Store.Mailbox, directory, fileTime.AddSeconds(place++)), folder.FolderPath + "\n" + itemElement.ToString(SaveOptions.DisableFormatting));
                }
                ReadFolders(element, folder, directory, fileTime);
            }
        }

        private static MailboxItem ReadItem(XElement element, Mailbox mailbox, string directory, DateTime itemTime)
        {
            switch (element.Name.LocalName)
            {
                case "mail": return ReadMessage(element, mailbox, directory, itemTime);
                case "contact": return ReadContact(element, mailbox, itemTime);
                case "appointment": return ReadAppointment(element, mailbox, directory, itemTime);
                default: throw new InvalidDataException("Unknown mailbox element <" + element.Name + ">");
            }
        }

        private static MailboxItem ReadMessage(XElement element, Mailbox mailbox, string directory, DateTime itemTime)
        {
            var item = new MailboxItem(mailbox, (string)element.Attribute("class") ?? "IPM.Note");
            ReadCommon(element, item, directory);
            var from = element.Element("from");
            item.SenderName = (string)from?.Attribute("name") ?? mailbox.UserName;
            item.SenderEmailAddress = (string)from?.Attribute("address") ?? mailbox.UserAddress;
            item.SentOn = ReadTime(element, "sent", itemTime);
            item.ReceivedTime = ReadTime(element, "received", item.SentOn);
            item.CreationTime = item.LastModificationTime = item.ReceivedTime;
            item.Sent = true;
            item.UnRead = (bool?)element.Attribute("unread") ?? false;
            ReadRecipients(element, "to", 1, item);
            ReadRecipients(element, "cc", 2, item);
            ReadRecipients(element, "bcc", 3, item);
            return item;
        }

        private static MailboxItem ReadContact(XElement element, Mailbox mailbox, DateTime itemTime)
        {
            var item = new MailboxItem(mailbox, "IPM.Contact")
            {
                FullName = (string)element.Attribute("name") ?? string.Empty,
                CompanyName = (string)element.Attribute("company") ?? string.Empty,
                Email1Address = (string)element.Attribute("email") ?? string.Empty,
                BusinessTelephoneNumber = (string)element.Attribute("phone") ?? string.Empty
            };
            item.Subject = item.Email1DisplayName = item.FullName;
            item.CreationTime = item.LastModificationTime = ReadTime(element, "created", itemTime);
            item.Body = (string)element.Element("body") ?? string.Empty;
            return item;
        }

        private static MailboxItem ReadAppointment(XElement element, Mailbox mailbox, string directory, DateTime itemTime)
        {
            var item = new MailboxItem(mailbox, "IPM.Appointment");
            ReadCommon(element, item, directory);
            item.Start = ReadTime(element, "start", DateTime.Now);
            item.End = ReadTime(element, "end", item.Start.AddHours(1));
            item.Location = (string)element.Attribute("location") ?? string.Empty;
            var organizer = element.Element("organizer");
            item.SenderName = item.Organizer = (string)organizer?.Attribute("name") ?? mailbox.UserName;
            item.SenderEmailAddress = (string)organizer?.Attribute("address") ?? mailbox.UserAddress;
            ReadRecipients(element, "attendee", 1, item);
            item.MeetingStatus = item.Recipients.Count > 0 ? 1 : 0;
            item.CreationTime = item.LastModificationTime = ReadTime(element, "created", itemTime);
            return item;
        }

        private static void ReadCommon(XElement element, MailboxItem item, string directory)
        {
            item.Subject = (string)element.Attribute("subject") ?? string.Empty;
            item.ConversationTopic = MailboxItem.TopicOf(item.Subject);
            item.Body = (string)element.Element("body") ?? string.Empty;
            foreach (var attachment in element.Elements("attachment"))
            {
                string file = Path.Combine(directory, (string)attachment.Attribute("file"));
                item.Attachments.Add(new MailAttachment(Path.GetFileName(file), File.ReadAllBytes(file)));
            }
        }

        private static void ReadRecipients(XElement element, string name, int type, MailboxItem item)
        {
            foreach (var recipient in element.Elements(name))
            {
                string address = (string)recipient.Attribute("address") ?? string.Empty;
                item.Recipients.Add(new MailRecipient((string)recipient.Attribute("name") ?? address, address, type));
            }
        }

        private static DateTime ReadTime(XElement element, string name, DateTime defaultTime)
        {
            var text = (string)element.Attribute(name);
            return text == null ? defaultTime : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
        }
    }
}
