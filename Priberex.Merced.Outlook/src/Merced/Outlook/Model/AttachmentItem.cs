/*
 * Represents an e-mail attachment that is reached either through an index node or directly from a
 * live Redemption attachment, and lets the UI preview, open, forward, save and thumbnail it.
 * Node-backed items read their size, preview text, source message and attachment index lazily from
 * node properties. Items built by Create instead hold the RDOAttachment, entry id and index
 * directly and have no node. Every file operation goes through GetAttachmentWrapper, which either
 * wraps the held attachment or looks it up again from the source message's entry id and 1-based
 * index. Saved copies come from the attachment cache through SaveAndGetPath, and thumbnails are
 * made on the thread pool and stored in the block service.
 */
namespace Priberex.Merced.Outlook.Model
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using Microsoft.Office.Interop.Outlook;

    using Priberex.Merced.Core;
    using Priberex.Merced.Core.Block;
    using Priberex.Merced.Core.Indexer;
    using Priberex.Merced.Core.Query;
    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Ui.Controls;
    using Priberex.Merced.Outlook.Ui.Core;
    using Priberex.Merced.Outlook.Utilities;
    using Priberex.Merced.Utilities;
    using Priberex.Reporting;
    using Priberex.Threading;

    using Redemption;

    public class AttachmentItem : Item, IEmailAttachment, ISource
    {
        /// <summary>
        /// Static, so TrySave calls on every AttachmentItem instance are serialized, not just calls
        /// on one item.
        /// </summary>
        private static object __savingLock = new object();

        private const string GroupNameSameConversation = "In this message";
        private const string GroupNameOtherConversation = "In this conversation";
        private const string AttachmentImageIdSuffix = "Thumbnail";

        private AttachmentFile _file;
        private readonly Identity _id;
        private string _entryId;
        private bool _attachmentIndexInitialized;
        private RDOAttachment _attachment;
        private string _baseMessageId = string.Empty;
        private string _bodyPreview = string.Empty;
        /// <summary>
        /// Stays -1 until a node supplies an attachment property, so Size reports -1 for items made
        /// by Create.
        /// </summary>
        private long _sizeBytes = -1;
        /// <summary>
        /// -1 means unknown. It is filled from the node's attributes or the node id, or is set
        /// directly by Create.
        /// </summary>
        private int _attachmentIndex = -1;
        private string _messageId = string.Empty;
        private string _folderName = string.Empty;
        private bool _messageIdInitialized;
        private MessageItem _messageItem;
        private bool _folderInitialized;

        public AttachmentItem(INode relatedInfo, string fileName, Identity id)
            : base(relatedInfo, fileName)
        {
            _file = new AttachmentFile(fileName, this);
            _id = id;
        }

        /// <summary>
        /// Returns null when the node has no named property or its name is empty, so callers must
        /// check the result.
        /// </summary>
        public static AttachmentItem CreateFromNode(INode node)
        {
            AttachmentItem attachment = null;
            var nameProperty = node.Get<INamedProperty>();
            if (nameProperty != null)
            {
                var fileName = nameProperty.Name;

                if (!string.IsNullOrEmpty(fileName))
                {
                    attachment = new AttachmentItem(node, fileName, node.Id);
                }
            }

            return attachment;
        }

        /// <summary>
        /// Returns null for a null or invalid attachment. The held attachment makes
        /// GetAttachmentWrapper skip the lookup and never release it, and because Node is null
        /// every node-based initializer leaves its field at the default.
        /// </summary>
        public static AttachmentItem Create(RDOAttachment attachment, string entryId, string messageStableId, int attachmentIndex)
        {
            AttachmentItem attachmentItem = null;
            if (attachment != null && attachment.IsValid())
            {
                attachmentItem = new AttachmentItem(null, attachment.FileName, Identity.FromString(CreateStableId(messageStableId, attachmentIndex)));
                attachmentItem._attachment = attachment;
                attachmentItem._entryId = entryId;
                attachmentItem._attachmentIndex = attachmentIndex;
            }

            return attachmentItem;
        }

        public static Identity CreateIdentity(MailItem mailItem, int attachmentIndex)
        {
            var identityString = CreateStableId(mailItem, attachmentIndex);
            return Identity.FromString(identityString);
        }

        public static Identity CreateIdentity(RDOMail mailItem, int attachmentIndex)
        {
            var identityString = CreateStableId(mailItem, attachmentIndex);
            return Identity.FromString(identityString);
        }

        public static string CreateStableId(MailItem mailItem, int attachmentIndex)
        {
            var mailItemStableId = MailItemHelper.CreateStableId(mailItem);
            return CreateStableId(mailItemStableId, attachmentIndex);
        }

        public static string CreateStableId(RDOMail mailItem, int attachmentIndex)
        {
            var mailItemStableId = MailItemHelper.CreateStableId(mailItem);
            return CreateStableId(mailItemStableId, attachmentIndex);
        }

        /// <summary>
        /// The same message stable id and index always hash to the same identity, so an attachment
        /// keeps its id across sessions as long as the message's stable id does not change.
        /// </summary>
        public static string CreateStableId(string messageStableId, int attachmentIndex)
        {
            return Identity.Hash(messageStableId, attachmentIndex).ToString();
        }

        /// <summary>
        /// Resolved at most once. A value from the node's attributes wins; otherwise it is derived
        /// from the node id.
        /// </summary>
        public int AttachmentIndex
        {
            get
            {
                InitializeAttachmentIndexIfNeeded();

                return _attachmentIndex;
            }
        }

        public string MessageId
        {
            get
            {
                InitializeMessageIdIfNeeded();

                return _messageId;
            }
        }

        public long Size
        {
            get
            {
                InitializeExtraInfoIfNeeded();

                return _sizeBytes;
            }
        }

        /// <summary>
        /// Reads the size from the live attachment rather than from the index, and returns -1 when
        /// no attachment can be found.
        /// </summary>
        public int EstimateSize()
        {
            int size = -1;
            using (var att = this.GetAttachmentWrapper())
            {
                att.ExecuteOnAttachment(a => size = a.Size);
            }

            return size;
        }

        public string BaseMessageId
        {
            get
            {
                return this._baseMessageId;
            }

            set
            {
                this._baseMessageId = value;
            }
        }

        public string SizeDisplay
        {
            get
            {
                string sizeString = GenericUtilities.BytesToString(Size);
                return sizeString;
            }
        }

        /// <summary>
        /// Each step does nothing when Node is null, so the fields keep their defaults (empty text,
        /// size -1, no message).
        /// </summary>
        protected override void InitializeExtraInfo()
        {
            InitializePreviewTextInfo();
            InitializeSizeInfo();
            InitializeMessageInfo();
            InitializeAttributesInfo();
        }

        private void InitializePreviewTextInfo()
        {
            if (Node != null)
            {
                var previewTextProperty = Node.Get<IPreviewTextProperty>();
                if (previewTextProperty != null)
                {
                    _bodyPreview = previewTextProperty.PreviewText;
                }
            }
        }

        private void InitializeSizeInfo()
        {
            if (Node != null)
            {
                var sizeProperty = Node.Get<IAttachmentProperty>();
                if (sizeProperty != null)
                {
                    _sizeBytes = sizeProperty.SizeBytes;
                }
            }
        }

        private void InitializeMessageInfo()
        {
            if (Node != null)
            {
                var attachmentProperty = Node.Get<IAttachmentProperty>();
                if (attachmentProperty != null)
                {
                    INode sourceMessage = attachmentProperty.SourceEmailMessage;
                    if (sourceMessage != null)
                    {
                        _messageItem = MessageItem.CreateFromNode(sourceMessage);
                        // The entry id is taken from the source message, which is what later lets
                        // TryGetAttachment reopen the mail and fetch the attachment.
                        _entryId = _messageItem.EntryId;
                    }
                }
            }
        }

        private void InitializeAttributesInfo()
        {
            if (Node != null)
            {
                var attributes = Node.GetAll<IAttributeProperty>();
                if (attributes != null)
                {
                    foreach (var attribute in attributes)
                    {
                        foreach (var pair in attribute.Attributes)
                        {
                            if (pair.Key == IndexerUtilities.AttachmentIndexProperty)
                            {
                                // A value that does not parse makes TryParse store 0, not leave
                                // -1. That skips the node-id fallback in
                                // InitializeAttachmentIndexIfNeeded and fails the index > 0 checks
                                // later on.
                                int.TryParse(pair.Value, out _attachmentIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cached after the first read even when Message is null, so an item without a source
        /// message always reports an empty folder name.
        /// </summary>
        public string FolderName
        {
            get
            {
                if (!_folderInitialized)
                {
                    if (Message != null)
                    {
                        _folderName = Message.FolderName;
                    }

                    _folderInitialized = true;
                }

                return _folderName;
            }
        }

        public MessageItem Message
        {
            get
            {
                InitializeExtraInfoIfNeeded();

                return _messageItem;
            }
        }

        /// <summary>
        /// The flag is set before the lookup, so a node without a source message is not asked again
        /// on later reads.
        /// </summary>
        private void InitializeMessageIdIfNeeded()
        {
            if (!_messageIdInitialized)
            {
                _messageIdInitialized = true;

                if (Node != null)
                {
                    var attachmentProperty = Node.Get<IAttachmentProperty>();
                    if (attachmentProperty != null)
                    {
                        var sourceEmailMessage = attachmentProperty.SourceEmailMessage;
                        if (sourceEmailMessage != null)
                        {
                            _messageId = sourceEmailMessage.Id.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extra info must load first because the attributes may already supply the index. Only a
        /// still-unknown -1 falls back to parsing the node id.
        /// </summary>
        private void InitializeAttachmentIndexIfNeeded()
        {
            if (!_attachmentIndexInitialized)
            {
                _attachmentIndexInitialized = true;
                InitializeExtraInfoIfNeeded();

                if (_attachmentIndex == -1 && Node != null)
                {
                    _attachmentIndex = IndexerUtilities.GetAttachmentIndexFromIndex(Node.Id.ToString());
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The saved copy is opened with its default application. The launched event fires only
        /// after Process.Start succeeds, and a Win32Exception, raised when no application handles
        /// the file, is reported and shown instead.
        /// </summary>
        public void Launch()
        {
            string path = SaveAndGetPath();

            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    System.Diagnostics.Process.Start(path);
                    Context.EventDispatcher.NotifyItemLaunched(new ItemLaunchedEventArgs(this));
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    string message = string.Format("{0} could not find an application to open this attachment.", Properties.Resources.ApplicationName);
                    ReportingUtilities.ReportError(message, ReportingMode.None);

                    MessageBox.Show(message, Properties.Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Creates a new Outlook mail, attaches a saved copy by value at position 1 and shows it
        /// without blocking. If no attachment is found the action never runs, so nothing is
        /// displayed.
        /// </summary>
        public void Forward()
        {
            var mailItem = Context.GetApplication().CreateItem(OlItemType.olMailItem) as MailItem;
            using (var att = this.GetAttachmentWrapper())
            {
                att.ExecuteOnAttachment(a =>
                {
                    string path = SaveAndGetPath();
                    mailItem.Attachments.Add(path, OlAttachmentType.olByValue, 1, a.FileName);
                    mailItem.Subject = string.Format("File sent from {0}: {1}", Properties.Resources.ApplicationName, a.FileName);
                    mailItem.Display(false);
                });
            }
        }

        /// <summary>
        /// The dialog starts in the user's Documents folder and offers the attachment's own file
        /// name. Nothing is written unless the user confirms with OK.
        /// </summary>
        public void SaveAs()
        {
            using (var att = this.GetAttachmentWrapper())
            {
                att.ExecuteOnAttachment(a =>
                {
                    var saveFileDialog = new SaveFileDialog();
                    saveFileDialog.FileName = a.FileName;
                    saveFileDialog.Filter = "All files (*.*)|*.*";
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    DialogResult result = saveFileDialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        string filePath = saveFileDialog.FileName;

                        // The dialog has already asked the user to confirm overwrite, and
                        // SaveAsFile replaces an existing file.
                        a.SaveAsFile(filePath);
                    }
                });
            }
        }

        /// <summary>
        /// A name from the base class wins. Only document-type and conversation grouping are filled
        /// in here.
        /// </summary>
        public override string GetGroupName(ItemProperty property)
        {
            var name = base.GetGroupName(property);
            if (string.IsNullOrEmpty(name))
            {
                if (property.Name == ItemPropertyUtilities.DocumentTypePropertyName)
                {
                    var type = FileIconRegistry.GetDocumentTypeForFile(Name);
                    name = type;
                }
                else if (property.Name == ItemPropertyUtilities.ConversationPropertyName)
                {
                    // Example: if BaseMessageId and MessageId are both "42", the group is "In this
                    // message"; if they are "42" and "57", it is "In this conversation". An empty
                    // BaseMessageId leaves the name as the base returned it.
                    if (!string.IsNullOrEmpty(BaseMessageId) && BaseMessageId == MessageId)
                    {
                        name = GroupNameSameConversation;
                    }
                    else if (!string.IsNullOrEmpty(BaseMessageId) && BaseMessageId != MessageId)
                    {
                        name = GroupNameOtherConversation;
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// When the base class has no relevance value, the file name stands in for it.
        /// </summary>
        public override object GetPropertyValue(ItemProperty property)
        {
            var value = base.GetPropertyValue(property);

            if (value == null && property.Name == ItemPropertyUtilities.RelevancePropertyName)
            {
                value = this.Name;
            }

            return value;
        }

        public override string GetPreviewText()
        {
            InitializeExtraInfoIfNeeded();
            return _bodyPreview;
        }

        #region IEmailAttachment implementation

        /// <summary>
        /// Yields at most one pair, holding the attachment index as text, and only when an entry id
        /// is known or the index is not negative.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> SourceAttributes
        {
            get
            {
                if ((!string.IsNullOrEmpty(_entryId)) || (_attachmentIndex >= 0))
                {
                    yield return new KeyValuePair<string, string>(IndexerUtilities.AttachmentIndexProperty, _attachmentIndex.ToString());
                }
            }
        }

        public Identity Id
        {
            get
            {
                return _id;
            }
        }

        public IFile File
        {
            get
            {
                return _file;
            }
        }

        /// <summary>
        /// Succeeds only for a positive index and a known entry id. Those are the same conditions
        /// TryGetAttachment uses, because Redemption attachment indexes start at 1.
        /// </summary>
        public bool TryGetMailItem(out RDOMail mailItem)
        {
            InitializeExtraInfoIfNeeded();

            if (AttachmentIndex > 0 && !string.IsNullOrEmpty(_entryId))
            {
                mailItem = OutlookUtilities.GetMailItemFromEntryId(_entryId);
                if (mailItem != null)
                {
                    return true;
                }
            }

            mailItem = null;
            return false;
        }

        /// <summary>
        /// Returns false when no attachment is found or when saving throws, because the exception
        /// is caught here. completeSaveHandler is always null.
        /// </summary>
        public bool TrySave(string fileName, out CompleteSaveHandler completeSaveHandler)
        {
            using (var stopwatchScope = new Merced.Utilities.IndexingIoStopwatchScope("AttachmentItem.TrySave()"))
            {
                completeSaveHandler = null;

                bool retVal = false;

                try
                {
                    // Taking the static lock before getting the wrapper means only one attachment
                    // is written to disk at a time across all items.
                    lock (__savingLock)
                    using (var att = this.GetAttachmentWrapper())
                    {
                        att.ExecuteOnAttachment(a =>
                        {
                            a.SaveAsFile(fileName);
                            retVal = true;
                        });
                    }
                }
                catch (Exception)
                {
                }

                return retVal;
            }
        }

        /// <summary>
        /// Ownership rule: an attachment held since Create belongs to this item and is wrapped with
        /// doRelease false. One looked up here is released when the wrapper is disposed. A failed
        /// lookup gives a wrapper around null, and its actions then silently do nothing.
        /// </summary>
        public DisposableAttachmentWrapper GetAttachmentWrapper()
        {
            if (_attachment != null)
            {
                return new DisposableAttachmentWrapper(_attachment, false);
            }
            RDOAttachment att = null;
            TryGetAttachment(out att);
            return new DisposableAttachmentWrapper(att, true);
        }

        private bool TryGetAttachment(out RDOAttachment attachment)
        {
            if (this._attachment != null)
            {
                attachment = this._attachment;
                return true;
            }

            InitializeExtraInfoIfNeeded();

            // Example: with index 2 the mail must have at least two attachments, and
            // Attachments[2] is the second one. An index of 0 or -1 never reaches the lookup.
            if (AttachmentIndex > 0 && !string.IsNullOrEmpty(_entryId))
            {
                var mailItem = OutlookUtilities.GetMailItemFromEntryId(_entryId);

                if (mailItem != null)
                {
                    using (var comScope = ComObjectScope.Create(mailItem))
                    using (var attachmentsScope = new ComObjectScope<RDOAttachments>(mailItem.Attachments))
                    {
                        var attachments = attachmentsScope.Object;

                        if (mailItem != null && attachments.Count >= AttachmentIndex)
                        {
                            attachment = mailItem.Attachments[AttachmentIndex];
                            return true;
                        }
                    }
                }
            }

            attachment = null;
            return false;
        }

        /// <summary>
        /// Returns null when no attachment is found. Otherwise the cache decides where the copy
        /// lives and calls the save lambda with that path. The key is the parent message's stable
        /// id plus the index, the same pair CreateStableId hashes.
        /// </summary>
        public string SaveAndGetPath()
        {
            using (new StopwatchScope("AttachmentItem.SaveAndGetPath() - Saving attachment to cache.", 10, false))
            {
                string path = null;
                using (var attachmentScope = this.GetAttachmentWrapper())
                {
                    attachmentScope.ExecuteOnAttachment(a =>
                    {
                        string messageStableId = MailItemHelper.CreateStableId(a.Parent);

                        path = Context.AttachmentManager.GetCachedAttachmentPath(messageStableId, this.AttachmentIndex, a.FileName, p => a.SaveAsFile(p));
                    });

                    return path;
                }
            }
        }

        private string EnsureAttachmentFolder()
        {
            string attachmentFromOutlookFolder = Path.Combine(FileUtilities.GetAttachmentsDirectoryName(), FileUtilities.MakeValidFileName(this._entryId));
            FileUtilities.EnsureDirectoryExists(attachmentFromOutlookFolder);

            return attachmentFromOutlookFolder;
        }

        /// <summary>
        /// Pairs an attachment with whether Dispose should release its COM object, so callers can
        /// always dispose it without checking who owns the attachment.
        /// </summary>
        public class DisposableAttachmentWrapper : IDisposable
        {
            private bool _isDisposed = false;

            private readonly RDOAttachment _theAttachment;
            private readonly bool _doRelease;

            public DisposableAttachmentWrapper(RDOAttachment attachment, bool doRelease)
            {
                _theAttachment = attachment;
                _doRelease = doRelease;
            }

            /// <summary>
            /// Before disposal a null attachment is a no-op. After disposal it throws only if an
            /// attachment is still wrapped.
            /// </summary>
            public void ExecuteOnAttachment(Action<RDOAttachment> theAction)
            {
                if (!_isDisposed)
                {
                    if (_theAttachment != null)
                    {
                        theAction(this._theAttachment);
                    }
                }
                else if (_theAttachment != null)
                {
                    throw new ObjectDisposedException(this.GetType().Name);
                }
            }

            /// <summary>
            /// Idempotent: the COM object is released at most once, and only when the wrapper owns
            /// it.
            /// </summary>
            public void Dispose()
            {
                if (!this._isDisposed)
                {
                    if (this._doRelease && this._theAttachment != null)
                    {
                        ComUtilities.ReleaseComObject(_theAttachment);
                    }

                    this._isDisposed = true;
                }
            }
        }

        #endregion

        #region Presentation methods

        public override bool CanShowPreview()
        {
            return true;
        }

        public override bool CanLaunch()
        {
            return true;
        }

        public override bool CanNavigate()
        {
            return true;
        }

        /// <summary>
        /// The attachment is written to the cache first, so the preview can open it from disk.
        /// </summary>
        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {
            SaveAndGetPath();
            controller.ShowAttachmentPreview(this, arguments);
        }

        public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            Launch();
        }

        public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            controller.NavigateToAttachment(this, arguments);
        }

        public override void Search(ISearchBarController controller, ViewActivatedEventArgs viewArgs)
        {
            controller.SearchAttachment(this, viewArgs);
        }

        public override Image Icon
        {
            get
            {
                Image icon = null;
                icon = FileIconRegistry.GetIconForFile(Name);

                return icon;
            }
        }

        public override Image Preview
        {
            get
            {
                return FileIconRegistry.GetIconForFile(Name, true);
            }
        }

        /// <summary>
        /// With no base key the index is used, for example "3"; an unknown index gives "-1".
        /// </summary>
        public override string Key
        {
            get
            {
                string key = base.Key;
                if (string.IsNullOrEmpty(key))
                {
                    key = AttachmentIndex.ToString();
                }

                return key;
            }
        }

        public delegate void AttachmentImageReceivedHandler(AttachmentItem attachmentItem, Image image);

        /// <summary>
        /// A node is required because the thumbnail's block id is built from it; without a node
        /// this returns null and the callback never runs. When nothing is cached it returns null
        /// now and delivers the image later through the callback on a thread-pool thread.
        /// </summary>
        public Image GetAttachmentImage(AttachmentImageReceivedHandler callback)
        {
            Image image = null;

            if (Node == null)
            {
                return image;
            }

            image = GetCachedAttachmentImage();
            if (image == null)
            {
                var state = new AttachmentImageRequestState();
                state.AttachmentItem = this;
                state.Callback = callback;

                ThreadPoolEx.QueueItem(GetAttachmentImageInternal, state);
            }

            return image;
        }

        /// <summary>
        /// Returns null when the block service has no block for this attachment's thumbnail id.
        /// </summary>
        public Image GetCachedAttachmentImage()
        {
            Image image = null;
            BlockMetadata metadata;
            var blockIdentity = CreateAttachmentImageIdentity();

            if (Context.BlockService.HasBlock(blockIdentity))
            {
                Context.BlockService.TryGetImage(blockIdentity, out image, out metadata);
            }

            return image;
        }

        private void GetAttachmentImageInternal(object state)
        {
            var imageRequestState = state as AttachmentImageRequestState;
            var attachmentItem = imageRequestState.AttachmentItem;
            var callback = imageRequestState.Callback;

            Image image = null;
            var blockIdentity = CreateAttachmentImageIdentity();

            // Runs on the thread pool. The attachment is written to the cache first, and then a
            // separate temporary copy is made for the thumbnail creator.
            attachmentItem.SaveAndGetPath();
            var validName = FileUtilities.MakeValidFileName(attachmentItem.Name);
            string filePath = null;

            // The temporary name is a GUID without dashes plus the attachment's extension, for
            // example "3f2a….pdf". A name with no extension gets no temporary file, so no
            // thumbnail.
            if (Path.HasExtension(validName))
            {
                filePath = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString().Replace("-", string.Empty) + Path.GetExtension(validName));
                CompleteSaveHandler completeSaveHandler;
                if (!attachmentItem.TrySave(filePath, out completeSaveHandler))
                {
                    filePath = null;
                }
            }

            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    image = GetFileThumbnail(filePath);

                    // Only a non-empty image under a non-empty id is stored, so later calls to
                    // GetCachedAttachmentImage can return it without doing this work again.
                    if (!blockIdentity.IsEmpty && image != null)
                    {
                        if (image.Size.IsEmpty == false)
                        {
                            BlockServiceExtension.SetImage(Context.BlockService, blockIdentity, BlockMetadata.New(), image);
                        }
                    }
                }
                finally
                {
                    // The temporary copy is deleted even if making or storing the thumbnail
                    // throws.
                    System.IO.File.Delete(filePath);
                    LogUtilities.LogMethodInfo(string.Format("Deleted {0}", filePath));
                }
            }

            // The callback runs whether or not a thumbnail was made; an image of null means none
            // is available.
            callback.Invoke(attachmentItem, image);
        }

        private Identity CreateAttachmentImageIdentity()
        {
            Identity blockIdentity = Identity.Empty;
            if (Node != null)
            {
                // Example: a node id "abc" gives the block id made from the string
                // "abc/Thumbnail".
                blockIdentity = Identity.FromString(Node.Id.ToString() + "/" + AttachmentImageIdSuffix);
            }

            return blockIdentity;
        }

        private Bitmap GetFileThumbnail(string filePath)
        {
            Bitmap bitmap = null;

            try
            {
                using (new StopwatchScope("AttachmentItem.GetFileThumbnail()", 10, false))
                {
                    bitmap = Context.ThumbnailCreatorClient.GetThumbnail(filePath);

                    if (bitmap != null)
                    {
                        // The clone is returned, so the caller gets a bitmap separate from the one
                        // the thumbnail client returned.
                        bitmap = (Bitmap)bitmap.Clone();
                    }
                }
            }
            catch (Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.ToString());
            }

            return bitmap;
        }

        private class AttachmentImageRequestState
        {
            public AttachmentItem AttachmentItem;
            public AttachmentImageReceivedHandler Callback;
        }

        #endregion
    }
}
