/*
 * Represents one indexed email or post as a sidebar item and fills its fields lazily from the
 * index node's properties, from attribute and query service lookups, and from the Redemption or
 * Outlook object found by entry id. Most getters first call the base InitializeExtraInfoIfNeeded;
 * this class's InitializeExtraInfo override reads attributes, preview text, attachment count and
 * conversation from the node. Per-field flags mark a value as resolved even when it is null or
 * empty, so the slower lookups are not repeated. Sidebar verbs reopen the message through Outlook
 * interop, and the rendering properties pick images from the attachment count, the message class
 * and the recorded reply or forward action.
 */
#define PERF_LOGGING

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Merced = Priberex.Merced.Core.Query;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.OutlookShell;
using RDO = Redemption;
using OL = Microsoft.Office.Interop.Outlook;

namespace Priberex.Merced.Outlook.Model
{
   public class MessageItem : Item
   {
      #region Constants
      const string GroupNameSameConversation = "In this conversation";
      const string GroupNameOtherConversation = "In other conversations";
      const string GroupNameRssFeeds = "In RSS feeds";
      /// <summary>
      /// The placeholders take, in order, the context text, the document id, the exception message
      /// and the stack trace.
      /// </summary>
      static readonly string ErrorFormat = "!!!!! Error: {0} \r\n\r\nDocumentId: {1}\r\n\r\nError message: {2}\r\n\r\nStack trace: {3}";
      public const string ReceivedTimeProperty = "ReceivedTime";
      #endregion


      #region Fields
      private string _entryId;
      private string _conversationId = string.Empty;
      private string _baseConversationId = string.Empty;
      private string _body = string.Empty;
      private string _folderName = string.Empty;
      private string _bodyPreview;
      private string _messageClass;
      /// <summary>
      /// Stays null when neither the node property nor the conversation query yields a
      /// conversation.
      /// </summary>
      private ConversationItem _conversation;
      private long _attachmentCount;
      private ItemPerspective _displayNamePerspective = ItemPerspective.Empty;

      /// <summary>
      /// Each initialized flag marks its field as resolved, so a null or empty result is kept and
      /// not looked up again.
      /// </summary>
      private bool _conversationInfoInitialized;
      private LightMailItem _lightMailItem;
      private RDO.RDOMail _mailItem;
      private bool _mailItemInitialized;
      private bool _entryIdInitialized;
      private bool _messageClassInitialized;
      private bool _bodyInitialized;
      private bool _folderInitialized;
      /// <summary>
      /// Holds the sender picture stored by PictureRequestCallback; the placeholder image is never
      /// stored here.
      /// </summary>
      private System.Drawing.Image _pictureCache;
      #endregion

      #region Constructors
      public MessageItem(INode relatedInfo) : base(relatedInfo) {

      }

      /// <summary>
      /// The private setters also set the initialized flags, so EntryId and MessageClass skip their
      /// index and attribute lookups; InitializeAttributesInfo can still overwrite both from node
      /// attributes.
      /// </summary>
      public MessageItem(INode relatedInfo, RDO.RDOMail mailItem) : base(relatedInfo) {
         _lightMailItem = LightMailItem.CreateFromMailItem(mailItem);

         // Seed entry id.
         this.EntryId = mailItem.EntryID;
         // Seed Message Class.
         this.MessageClass = mailItem.MessageClass;
      }
      #endregion

      #region Public static methods
      /// <summary>
      /// Returns null for a null node or when construction throws; the failure goes to Trace and to
      /// the error log, together with the node id.
      /// </summary>
      public static MessageItem CreateFromNode(INode node) {
         MessageItem result = null;
         string debugDocumentId = string.Empty;
         if (node != null) {
            try {
               debugDocumentId = node.Id.ToString();
               result = new MessageItem(node);

            } catch (Exception ex) {
               string diagnosticsMessage = string.Format(ErrorFormat,
                  "MessageItem::CreateFromNode: Cannot create item from node.",
                  debugDocumentId,
                  ex.Message,
                  ex.StackTrace);

               Trace.WriteLine(diagnosticsMessage);
               LogUtilities.LogError(diagnosticsMessage);
            }
         }

         return result;
      }


      public static MessageItem CreateFromMailItem(RDO.RDOMail mailItem) {
         Exception exception = null;
         MessageItem result = CreateFromMailItem(mailItem, out exception);
         return result;
      }

      /// <summary>
      /// Builds the message's stable id and fetches the EmailMessage node for it. The result is
      /// null when the mail item is null, when no node matches or when a call throws, and exception
      /// is set only in the last case.
      /// </summary>
      public static MessageItem CreateFromMailItem(RDO.RDOMail mailItem, out Exception exception) {
         exception = null;
         using (LogMethodInfoScope performanceLogScope = LogMethodInfoScope.Create()) {
            MessageItem result = null;
            if (mailItem != null) {
               try {

                  // Get actual message node from the fabric (possibly the node we searched for, 
                  // or one of analogous nodes)
                  Identity mailId = Identity.FromString(MailItemHelper.CreateStableId(mailItem));
                  LogUtilities.LogMethodInfo("Looking for node...");
                  INode messageNode = null;
                  if (Context.QueryService.TryGetNodeByIdentity(NodeKind.EmailMessage, mailId, out messageNode)) {
                     LogUtilities.LogMethodInfo("Found node!");
                     result = new MessageItem(messageNode, mailItem);
                  }
               } catch (Exception ex) {
                  exception = ex;
                  ExceptionHandler.HandleAndReport(ex, Priberex.Reporting.ReportingMode.Log);
               }
            }

            return result;
         }
      }

      #endregion


      #region Sidebar verbs
      /// <summary>
      /// The codes 0, 102, 103 and 104 are the same values that BadgeImage reads back from the
      /// message actions manager.
      /// </summary>
      public void Launch() { Launch(0); }
      public void Reply() { Launch(102); }
      public void ReplyAll() { Launch(103); }
      public void Forward() { Launch(104); }


      /// <summary>
      /// Resolved once from EntryId; a null lookup result is kept and not retried.
      /// </summary>
      private RDO.RDOMail MailItem {
         get {
            if (!_mailItemInitialized) {
               _mailItem = OutlookUtilities.GetMailItemFromEntryId(EntryId);
               _mailItemInitialized = true;
            }
            return _mailItem;
         }
      }

      // 0=open, 102=reply, 103=replyall, 104=Forward
      private void Launch(int action) {

         // Tries the entry id as a mail item first: 102, 103 and 104 create a reply, reply-all or
         // forward to display, while 0 or any other code displays the original. The change
         // notification is built from the original item, not from the one displayed.
         try {
            OL.MailItem olMailItem = OutlookUtilities.GetOutlookMailItemFromEntryId(this.EntryId);
            if (olMailItem != null && olMailItem.IsValid()) {
               OL.MailItem itemToDisplay = olMailItem;

               // Get the new item appropriately.
               switch (action) {
                  case 102: itemToDisplay = olMailItem.Reply(); break;
                  case 103: itemToDisplay = olMailItem.ReplyAll(); break;
                  case 104: itemToDisplay = olMailItem.Forward(); break;
               }

               itemToDisplay.Display(false);

               LightMailItem lightMailItem = LightMailItem.CreateFromMailItem(olMailItem);
               Context.EventDispatcher.NotifyMailItemChange(lightMailItem);

            } else {
               // For a post item, only open (0) and forward (104) do anything; 102 and 103 are
               // ignored.
               OL.PostItem postItem = OutlookUtilities.GetOutlookPostItemFromEntryId(this.EntryId);
               if (postItem != null && postItem.IsValid()) {
                  switch (action) {
                     case 0:  // open
                        postItem.Display(false);
                        break;
                     case 104:
                        OL.MailItem forwardItem = postItem.Forward();

                        forwardItem.Display(false);
                        break;
                  }
               }
            }

         } catch (Exception ex) {
            // Interop failures are reported and shown in a message box instead of being passed to
            // the caller.
            ExceptionHandler.HandleAndReport(ex);
            MessageBox.Show("Cannot launch message.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }
      #endregion

      #region Properties
      public string EntryId {
         get {
            // Extra info runs first because the node's attributes may already carry the entry id;
            // the index is asked, with the node id string, only when none was found.
            this.InitializeExtraInfoIfNeeded();
            if (!_entryIdInitialized) {
               if (this.Node != null) {
                  string docId = this.Node.Id.ToString();
                  _entryId = IndexerUtilities.GetEntryIdFromIndex(docId);
               }
               // Set even without a node, so a missing entry id is not looked up again.
               _entryIdInitialized = true;
            }
            return _entryId;
         }

         private set {
            _entryId = value;
            _entryIdInitialized = true;
         }
      }

      public string Subject {
         get { return Name; }
      }

      public string Body {
         get {
            // Stays an empty string when the mail item cannot be resolved.
            if (!_bodyInitialized) {
               if (MailItem != null) {
                  _body = this.MailItem.Body;
               }
               _bodyInitialized = true;
            }
            return _body;
         }
      }

      public string FolderName {
         get {
            if (!_folderInitialized) {
               if (MailItem != null) {
                  // A parent that is not an RDOFolder leaves the name empty.
                  RDO.RDOFolder folder = this.MailItem.Parent as RDO.RDOFolder;
                  if (folder != null) {
                     _folderName = folder.Name;
                  }
               }
               _folderInitialized = true;
            }
            return _folderName;
         }
      }

      public string MessageClass {
         get {
            this.InitializeExtraInfoIfNeeded();

            // The attribute service is keyed by the item's Key. A missing or empty value keeps any
            // seeded or attribute-supplied class; if there was none, the getter returns null.
            if (!_messageClassInitialized) {
               string value = string.Empty;
               // try the single index
               Context.AttributeService.TryGetValue(Identity.FromString(Key), IndexerUtilities.MessageClassProperty, out value);
               if (!string.IsNullOrEmpty(value)) {
                  _messageClass = value;
               }
               _messageClassInitialized = true;
            }
            return _messageClass;
         }

         private set {
            _messageClass = value;
            _messageClassInitialized = true;
         }
      }

      public long AttachmentCount {
         get {
            this.InitializeExtraInfoIfNeeded();
            return _attachmentCount;
         }
      }

      public string ConversationId {
         get {
            this.InitializeExtraInfoIfNeeded();
            // The node may lack conversation data, so this can trigger an extra query through
            // AssureConversationInfo.
            AssureConversationInfo();
            return _conversationId;
         }
      }

      public ConversationItem Conversation {
         get {
            this.InitializeExtraInfoIfNeeded();
            AssureConversationInfo();
            return _conversation;
         }
      }

      public string BodyPreview {
         get {
            this.InitializeExtraInfoIfNeeded();
            return _bodyPreview;
         }
      }

      /// <summary>
      /// The caller sets this to the conversation the sidebar is centred on; GetGroupName and
      /// GetPropertyValue compare it with this message's ConversationId.
      /// </summary>
      public string BaseConversationId {
         get { return _baseConversationId; }
         set { _baseConversationId = value; }
      }

      public ItemPerspective DisplayNamePerspective {
         get { return _displayNamePerspective; }
         set { _displayNamePerspective = value; }
      }

      #endregion



      #region Extra info methods
      /// <summary>
      /// Attributes are read first so that the node's entry id and message class are in place
      /// before later steps or getters use them.
      /// </summary>
      protected override void InitializeExtraInfo() {
         this.InitializeAttributesInfo();
         this.InitializePreviewTextInfo();
         this.InitializeAttachmentsInfo();
         InitializeConversationInfo();
      }

      private void InitializeAttributesInfo() {
         if (this.Node != null) {
            IEnumerable<IAttributeProperty> attributeProperties = this.Node.GetAll<IAttributeProperty>();
            if (attributeProperties != null) {
               foreach (IAttributeProperty attributeProperty in attributeProperties) {
                  foreach (KeyValuePair<string, string> attribute in attributeProperty.Attributes) {
                     if (attribute.Key == IndexerUtilities.EntryIdProperty) {
                        EntryId = attribute.Value;
                     } else if (attribute.Key == IndexerUtilities.MessageClassProperty) {
                        MessageClass = attribute.Value;
                     }
                  }
               }
            }
         }
      }

      private void InitializePreviewTextInfo() {
         if (this.Node != null) {
            IPreviewTextProperty previewProp = this.Node.Get<IPreviewTextProperty>();
            if (previewProp != null) {
               _bodyPreview = previewProp.PreviewText;
            }
         }
      }

      private void InitializeAttachmentsInfo() {
         if (this.Node != null) {
            IAttachmentBagProperty attachroperty = this.Node.Get<IAttachmentBagProperty>();
            if (attachroperty != null) {
               _attachmentCount = attachroperty.Count;
            }
         }
      }

      /// <summary>
      /// Marks conversation info as resolved only when the node carries the property; otherwise
      /// AssureConversationInfo falls back to the query service.
      /// </summary>
      private void InitializeConversationInfo() {
         if (this.Node != null) {
            IConversationProperty convProp = this.Node.Get<IConversationProperty>();
            if (convProp != null) {
               this._conversation = ConversationItem.CreateFromNode(convProp.Conversation);
               this._conversationId = convProp.Conversation.Id.ToString();
               this._conversationInfoInitialized = true;
            }
         }
      }

      /// <summary>
      /// Re-reads the node property, then asks the query service and logs the extra query. The flag
      /// is set even when the query finds nothing, which leaves ConversationId empty and
      /// Conversation null with no further queries.
      /// </summary>
      private void AssureConversationInfo() {
         if (this.Node != null && !_conversationInfoInitialized) {
            InitializeConversationInfo();
            if (!_conversationInfoInitialized) {
               // Since QSA was not able to include Conversation property into the result node, 
               // we're forced to make an additional QSA query :-(
               LogUtilities.LogError(
                  string.Format("QueryService overuse: Conversation info is not available for message with EntryId = \"{0}\"", this.EntryId));
               INode conversationNode = null;
               if (Context.QueryService.TryGetConversationOfMessage(this.Node.Id, out conversationNode)) {
                  this._conversation = ConversationItem.CreateFromNode(conversationNode);
                  this._conversationId = conversationNode.Id.ToString();
               }
               this._conversationInfoInitialized = true;
            }
         }
      }
      #endregion

      #region View methods
      public override string ToString() {
         string s = Subject;
         // In the preview perspective, the item's text is its body preview instead of its subject.
         if (!DisplayNamePerspective.IsEmpty && DisplayNamePerspective == ItemPerspective.PreviewPerspective) {
            s = this.BodyPreview;
         }
         return s;
      }

      public bool IsRssMessage() {
         // Exact, case-sensitive match on the message class.
         bool result = (!String.IsNullOrEmpty(this.MessageClass) && this.MessageClass == "IPM.Post.Rss");
         return result;
      }

      /// <summary>
      /// Fills in only when the base returns nothing, and only for the conversation property. With
      /// base id A and own id A the group is "In this conversation". With base A and own B it is
      /// "In RSS feeds" for an IPM.Post.Rss message and "In other conversations" otherwise. An
      /// empty base id leaves the base result.
      /// </summary>
      public override string GetGroupName(ItemProperty property) {
         string s = base.GetGroupName(property);
         if (String.IsNullOrEmpty(s)) {
            if (property.Name == ItemPropertyUtilities.ConversationPropertyName) {
               if (!String.IsNullOrEmpty(this.BaseConversationId) && this.BaseConversationId == this.ConversationId) {
                  s = GroupNameSameConversation;
               } else if (!String.IsNullOrEmpty(this.BaseConversationId) && this.BaseConversationId != this.ConversationId) {
                  if (IsRssMessage()) {
                     s = GroupNameRssFeeds;
                  } else {
                     s = GroupNameOtherConversation;
                  }
               }
            }
         }
         return s;
      }

      public override object GetPropertyValue(ItemProperty property) {
         object o = base.GetPropertyValue(property);
         if (o == null) {
            if (property.Name == ItemPropertyUtilities.ConversationPropertyName) {
               // Carries both the message's conversation id and the base one, so the value can be
               // compared against either.
               o = new ItemPropertyUtilities.ConversationPropertyValue(this.ConversationId, this.BaseConversationId);
            }
         }
         return o;
      }

      public override string GetPropertyDisplayValue(ItemProperty property) {
         string s = base.GetPropertyDisplayValue(property);
         return s;
      }

      public override string GetPreviewText() {
         this.InitializeExtraInfoIfNeeded();
         return _bodyPreview;
      }

      public override bool CanShowPreview() {
         return true;
      }

      public override bool CanLaunch() {
         return true;
      }

      public override bool CanNavigate() {
         return true;
      }

      public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments) {
         controller.ShowMessagePreview(this, arguments);
      }

      public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments) {
         this.Launch();
      }

      public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments) {
         // Uses the Redemption item from MailItem, so it depends on EntryId resolving to a mail
         // item.
         controller.NavigateToMail(LightMailItem.CreateFromMailItem(this.MailItem), arguments);
      }

      public override void Search(ISearchBarController controller, ViewActivatedEventArgs viewArgs) {
         controller.SearchMessage(this, viewArgs);
      }
      #endregion

      #region ItemRenderer properties
      public override System.Drawing.Image Icon {
         get {
            // A message with one or more attachments, counted from the node's attachment bag, gets
            // the attachment variant.
            if (this.AttachmentCount > 0) {
               return Assets.ListItemMailWithAttachments;
            }
            return Assets.ListItemMail;
         }
      }

      public override System.Drawing.Image StateImage {
         get {
            if (this.AttachmentCount > 0) {
               return Assets.StatusAttachment;
            }
            return null;
         }
      }

      public override System.Drawing.Image BadgeImage {
         get {
            System.Drawing.Image img = Assets.ListItemMail;
            if (this.IsRssMessage()) {
               img = Assets.ListItemRss;
            } else {
               // Uses the same codes as Launch: 104 gives the forwarded image, 102 and 103 the
               // replied image, and any other value the plain mail image.
               int messageAction = Context.MessageActionsManager.GetMessageActionValueForEntryId(this.EntryId);
               switch (messageAction) {
                  case 104: // Forward
                     img = Assets.ListItemMailForwarded;
                     break;
                  case 102:  // Reply
                  case 103:  // ReplyAll
                     img = Assets.ListItemMailReplied;
                     break;
                  default:
                     img = Assets.ListItemMail;
                     break;
               }
            }
            return img;
         }
      }

      public override System.Drawing.Image Preview {
         get {
            System.Drawing.Image pic = this._pictureCache;

            // With no cached picture, this asks for the sender's image. If none is ready, it
            // returns the placeholder without caching it, so every later read asks again until
            // PictureRequestCallback stores an image.
            if (pic == null) {
               if (this.Sender != null) {
                  pic = ItemImageUtilities.GetPersonImage(this.Sender, PictureRequestCallback);
               }

               if (pic == null) {
                  pic = Assets.PicturePlaceholderSmall;
               }
            }
            return pic;
         }
      }

      /// <summary>
      /// Ignores null images and images for anyone other than the current Sender, then caches the
      /// picture and raises the item-updated notification so views redraw.
      /// </summary>
      private void PictureRequestCallback(PersonItem personItem, System.Drawing.Image personImage) {
         if (personImage != null) {
            if (personItem == this.Sender) {
               this._pictureCache = personImage;
               this.RaiseItemUpdated();
            }
         }
      }
      #endregion
   }
}
