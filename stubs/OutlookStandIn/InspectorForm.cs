// Part of the program that plays Outlook: the inspector window that shows one item. Its fields can
// be edited; Save writes them back to the mailbox (a new item goes to its default folder).
// Activating and closing the window raise the Inspector's Activate and Close.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using OutlookMailbox;

namespace OutlookStandIn
{
    public class InspectorForm : Form, ITaskPaneWindow
    {
        private readonly Inspector _inspector;
        private bool _activated;

        public InspectorForm(Inspector inspector)
        {
            _inspector = inspector;
            var item = (MailboxItem)((OutlookItem)inspector.CurrentItem).MAPIOBJECT;
            Text = inspector.Caption;
            Size = new Size(800, 600);
            TaskPaneArea = new Panel { Dock = DockStyle.Fill };

            var fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            fields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            var editors = new List<KeyValuePair<ItemFields, TextBox>>();
            foreach (var field in ItemFields.Of(item))
            {
                var editor = new TextBox { Text = field.Get(item), Dock = DockStyle.Fill, ReadOnly = field.Set == null };
                fields.Controls.Add(new Label { Text = field.Label, AutoSize = true, Anchor = AnchorStyles.Left });
                fields.Controls.Add(editor);
                editors.Add(new KeyValuePair<ItemFields, TextBox>(field, editor));
            }
            var body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical, Text = item.Body };
            var attachments = new ListBox { Dock = DockStyle.Bottom, Height = 60 };
            attachments.Items.AddRange(item.Attachments.ToArray());
            attachments.DoubleClick += (sender, e) => SaveAttachment(attachments.SelectedItem as MailAttachment);

            var save = new ToolStripButton("&Save");
            save.Click += (sender, e) =>
            {
                foreach (var editor in editors.Where(p => p.Key.Set != null))
                    editor.Key.Set(item, editor.Value.Text);
                item.Body = body.Text;
                item.Save();
                Text = inspector.Caption;
            };
            var toolbar = new ToolStrip();
            toolbar.Items.Add(save);

            TaskPaneArea.Controls.Add(body);
            if (item.Attachments.Count > 0)
                TaskPaneArea.Controls.Add(attachments);
            TaskPaneArea.Controls.Add(fields);
            Controls.Add(TaskPaneArea);
            Controls.Add(toolbar);
        }

        public Control TaskPaneArea { get; private set; }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            _activated = true;
            _inspector.Activate();
        }

        /// <summary>
        /// Without a window manager (Xvfb) a window is never activated; showing it counts then.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!_activated)
                _inspector.Activate();
        }

        /// <summary>
        /// Close is raised only after the window has closed, whereas Outlook raises its inspector's
        /// Close while the inspector is still closing.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            _inspector.Close();
        }

        private static void SaveAttachment(MailAttachment attachment)
        {
            if (attachment == null)
                return;
            using (var dialog = new SaveFileDialog { FileName = attachment.FileName })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    attachment.SaveAsFile(dialog.FileName);
            }
        }
    }

    /// <summary>
    /// The fields an inspector and the reading pane show for each kind of item.
    /// </summary>
    public class ItemFields
    {
        private ItemFields(string label, Func<MailboxItem, string> get, Action<MailboxItem, string> set)
        {
            Label = label;
            Get = get;
            Set = set;
        }

        public string Label { get; private set; }

        public Func<MailboxItem, string> Get { get; private set; }

        /// <summary>
        /// Null for a field that can't be edited.
        /// </summary>
        public Action<MailboxItem, string> Set { get; private set; }

        public static IEnumerable<ItemFields> Of(MailboxItem item)
        {
            switch (MailboxItem.DefaultFolderKind(item.MessageClass))
            {
                case MailFolderKind.Contacts:
                    yield return new ItemFields("Full name", i => i.FullName, (i, v) => i.FullName = i.Subject = i.Email1DisplayName = v);
                    yield return new ItemFields("Company", i => i.CompanyName, (i, v) => i.CompanyName = v);
                    yield return new ItemFields("E-mail", i => i.Email1Address, (i, v) => i.Email1Address = v);
                    yield return new ItemFields("Business phone", i => i.BusinessTelephoneNumber, (i, v) => i.BusinessTelephoneNumber = v);
                    break;
                case MailFolderKind.Calendar:
                    yield return new ItemFields("Subject", i => i.Subject, (i, v) => i.Subject = v);
                    yield return new ItemFields("Location", i => i.Location, (i, v) => i.Location = v);
                    yield return new ItemFields("Start", i => i.Start.ToString("g"), (i, v) => i.Start = DateTime.Parse(v, CultureInfo.CurrentCulture));
                    yield return new ItemFields("End", i => i.End.ToString("g"), (i, v) => i.End = DateTime.Parse(v, CultureInfo.CurrentCulture));
                    yield return new ItemFields("Organizer", i => i.Organizer, null);
                    yield return new ItemFields("Attendees", i => Recipients(i, 1), (i, v) => SetRecipients(i, 1, v));
                    break;
                default:
                    yield return new ItemFields("From", i => new MailRecipient(i.SenderName, i.SenderEmailAddress, 0).ToString(), null);
                    yield return new ItemFields("To", i => Recipients(i, 1), (i, v) => SetRecipients(i, 1, v));
                    yield return new ItemFields("Cc", i => Recipients(i, 2), (i, v) => SetRecipients(i, 2, v));
                    yield return new ItemFields("Subject", i => i.Subject, (i, v) => i.Subject = v);
                    yield return new ItemFields("Sent", i => i.Sent ? i.SentOn.ToString("g") : string.Empty, null);
                    break;
            }
        }

        private static string Recipients(MailboxItem item, int type) => string.Join("; ", item.Recipients.Where(r => r.Type == type));

        /// <summary>
        /// "Name &lt;address&gt;; address; …" replaces the recipients of this type.
        /// </summary>
        private static void SetRecipients(MailboxItem item, int type, string text)
        {
            item.Recipients.RemoveAll(r => r.Type == type);
            foreach (var entry in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                item.Recipients.Add(MailRecipient.Parse(entry, type));
        }
    }
}
