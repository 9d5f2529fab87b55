/*
 * Wraps a graph node as a conversation list item, taking its id and subject at construction and
 * deferring the rest. Attachment, message and participant details are read from the node's
 * property bags in InitializeExtraInfo, and each lazy property calls InitializeExtraInfoIfNeeded
 * before returning its field. The date and sender columns are answered from the finish date and
 * the initiator, and other properties go to the base class. Preview and badge choices treat a
 * one-message conversation as that message. The initiator's picture arrives through a callback
 * that caches it and raises an item update.
 */
using System;
using System.Drawing;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;

using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Model
{
	public class ConversationItem : Item
	{
		private const string DisplayFormat = "{0} ({1})";
		private const string DisplayFormatSingleMessage = "{0}";

		private string _conversationId;
		private string _conversationSubject;
		private string _conversationPreview;
		private long _messageCount;
		private long _participantCount;
		private long _attachmentCount;
		private DateTime _startedOn;
		private DateTime _finishedOn;
		private PersonItem _initiator;
		private MessageItem _firstMessage;
		private Image _pictureCache;

		public ConversationItem(INode node)
			: base(node)
		{
			_conversationId = node.Id.ToString();

			INamedProperty namedProperty = node.Get<INamedProperty>();
			// Without a named property the subject stays null, so ToString also returns null.
			if (namedProperty != null)
			{
				_conversationSubject = namedProperty.Name;
			}
		}

		/// <summary>
		/// A null node yields null instead of an exception, so callers must check the result.
		/// </summary>
		public static ConversationItem CreateFromNode(INode node)
		{
			ConversationItem conversationItem = null;
			if (node != null)
			{
				conversationItem = new ConversationItem(node);
			}
			return conversationItem;
		}

		#region Public properties

		public string ConversationId
		{
			get { return _conversationId; }
		}

		public string ConversationSubject
		{
			get { return _conversationSubject; }
		}

		public string ConversationPreview
		{
			get
			{
				// Every getter from here down reads fields that InitializeExtraInfo fills, so each
				// asks for that initialization first.
				InitializeExtraInfoIfNeeded();
				return _conversationPreview;
			}
		}

		public long MessageCount
		{
			get
			{
				InitializeExtraInfoIfNeeded();
				return _messageCount;
			}
		}

		public long AttachmentCount
		{
			get
			{
				InitializeExtraInfoIfNeeded();
				return _attachmentCount;
			}
		}

		public long ParticipantCount
		{
			get
			{
				InitializeExtraInfoIfNeeded();
				return _participantCount;
			}
		}

		public DateTime StartedOn
		{
			get
			{
				InitializeExtraInfoIfNeeded();
				return _startedOn;
			}
		}

		public DateTime FinishedOn
		{
			get
			{
				InitializeExtraInfoIfNeeded();
				return _finishedOn;
			}
		}

		public PersonItem Initiator
		{
			get
			{
				InitializeExtraInfoIfNeeded();
				return _initiator;
			}
		}

		public MessageItem FirstMessage
		{
			get
			{
				InitializeExtraInfoIfNeeded();
				return _firstMessage;
			}
		}

		#endregion

		/// <summary>
		/// Get group name of specific property of this item
		/// </summary>
		/// <param name="property">The specific property</param>
		/// <returns>The group name got</returns>
		public override string GetGroupName(ItemProperty property)
		{
			// A sender grouping with no initiator falls through with an empty group name.
			string groupName = string.Empty;

			if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
			{
				// Dates for which IsValid reports false are grouped under a fixed placeholder
				// label instead of a relative date.
				groupName = FinishedOn.IsValid() ? DateUtilities.DateAsRelative(FinishedOn) : "[Date not available]";
			}
			else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
			{
				if (Initiator != null)
				{
					groupName = Initiator.DisplayName;
				}
			}
			else
			{
				groupName = base.GetGroupName(property);
			}

			return groupName;
		}

		/// <summary>
		/// Get the specific property's value of this item
		/// </summary>
		/// <param name="property">The specific property</param>
		/// <returns>The value got</returns>
		public override object GetPropertyValue(ItemProperty property)
		{
			// The date comes back as a raw DateTime, not text, and the sender value stays null
			// when there is no initiator.
			object value = null;
			if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
			{
				value = FinishedOn;
			}
			else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
			{
				if (Initiator != null)
				{
					value = Initiator.DisplayName;
				}
			}
			else
			{
				value = base.GetPropertyValue(property);
			}

			return value;
		}

		/// <summary>
		/// Get the specific property's display value of this item
		/// </summary>
		/// <param name="property">The specific property</param>
		/// <returns>The display value got</returns>
		public override string GetPropertyDisplayValue(ItemProperty property)
		{
			string displayValue = string.Empty;

			if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
			{
				// Uses the short date pattern of the current culture, giving an empty string for a
				// date that IsValid rejects.
				displayValue = FinishedOn.IsValid() ? FinishedOn.ToShortDateString() : string.Empty;
			}
			else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
			{
				if (Initiator != null)
				{
					displayValue = Initiator.DisplayName;
				}
			}
			else
			{
				displayValue = base.GetPropertyDisplayValue(property);
			}

			return displayValue;
		}

		/// <summary>
		/// Get the item's preview text
		/// </summary>
		/// <returns>The preview text got</returns>
		public override string GetPreviewText()
		{
			InitializeExtraInfoIfNeeded();
			return _conversationPreview;
		}

		#region Private and protected methods

		/// <summary>
		/// If the node or its attachment bag is missing, the count keeps its default of zero.
		/// </summary>
		private void InitializeAttachmentsInfo()
		{
			if (Node != null)
			{
				IAttachmentBagProperty attachmentsBag = Node.Get<IAttachmentBagProperty>();
				if (attachmentsBag != null)
				{
					_attachmentCount = attachmentsBag.Count;
				}
			}
		}

		/// <summary>
		/// Start date and initiator come from the first message, the finish date from the last one,
		/// and both dates are converted to local time.
		/// </summary>
		private void InitializeMessagesInfo()
		{
			if (Node != null)
			{
				IMessageBagProperty messagesBag = Node.Get<IMessageBagProperty>();
				if (messagesBag != null)
				{
					_messageCount = messagesBag.Count;
					if (messagesBag.FirstMessage != null)
					{
						ISentReceivedProperty senderInfo = messagesBag.FirstMessage.Get<ISentReceivedProperty>();
						if (senderInfo != null)
						{
							_startedOn = senderInfo.DateTime.ToLocalTime();
							if (senderInfo.Sender != null)
							{
								// The initiator's display name stays empty unless the sender has a
								// contact whose email address carries a name.
								string displayName = string.Empty;
								IContactProperty senderContact = senderInfo.Sender.Get<IContactProperty>();
								if (senderContact != null && senderContact.EmailAddress != null)
								{
									INamedProperty senderPersonNamed = senderContact.EmailAddress.Get<INamedProperty>();
									if (senderPersonNamed != null)
									{
										displayName = senderPersonNamed.Name;
									}
								}

								_initiator = PersonItem.CreateFromNode(senderInfo.Sender, displayName);
							}
						}
					}

					// Kept apart from the sender block so the first message and the preview text
					// are still set when the first message has no sent/received info.
					if (messagesBag.FirstMessage != null)
					{
						_firstMessage = MessageItem.CreateFromNode(messagesBag.FirstMessage);

						IPreviewTextProperty previewTextProperty = messagesBag.FirstMessage.Get<IPreviewTextProperty>();
						if (previewTextProperty != null)
						{
							_conversationPreview = previewTextProperty.PreviewText;
						}
					}

					if (messagesBag.LastMessage != null)
					{
						ISentReceivedProperty senderInfo = messagesBag.LastMessage.Get<ISentReceivedProperty>();
						if (senderInfo != null)
						{
							_finishedOn = senderInfo.DateTime.ToLocalTime();
						}
					}
				}
			}
		}

		private void InitializeParticipantsInfo()
		{
			if (Node != null)
			{
				IParticipantBagProperty participantsBag = Node.Get<IParticipantBagProperty>();
				if (participantsBag != null)
				{
					_participantCount = participantsBag.Count;
				}
			}
		}

		/// <summary>
		/// The three steps write separate fields and each stops quietly when its bag is absent, so
		/// a missing bag leaves only its own values at their defaults.
		/// </summary>
		protected override void InitializeExtraInfo()
		{
			InitializeAttachmentsInfo();
			InitializeMessagesInfo();
			InitializeParticipantsInfo();
		}

		#endregion

		public override String ToString()
		{
			string display = ConversationSubject;
			return display;
		}

		#region Actions

		public override bool CanShowPreview()
		{
			return true;
		}

		/// <summary>
		/// Launching is reported as unavailable, but Launch still forwards to Navigate if it is
		/// called.
		/// </summary>
		public override bool CanLaunch()
		{
			return false;
		}
		
		public override bool CanNavigate()
		{
			return true;
		}

		public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
		{
			// With MessageCount 1 and a first message present, the message preview opens directly.
			// With MessageCount 3, the conversation preview opens instead.
			if (MessageCount == 1 && FirstMessage != null)
			{
				controller.ShowMessagePreview(FirstMessage, arguments);
			}
			else
			{
				controller.ShowConversationPreview(this, arguments);
			}
		}

		public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
		{
			Navigate(controller, arguments);
		}

		public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
		{
			controller.NavigateToConversation(this, arguments);
		}
		

		#endregion

		#region Presentation

		public override System.Drawing.Image Icon
		{
			get {
				// The icon variant depends only on whether any attachments were counted.
				if (AttachmentCount > 0) {
					return Assets.ListItemConversationWithAttachments;
				}
				return Assets.ListItemConversation;
			}
		}

		public override System.Drawing.Image StateImage { 
			get {
				// With no attachments there is no state image, so null is returned.
				if (AttachmentCount <= 0) {
					return null;
				}
				return Assets.StatusAttachment;
			}
		}

		public override System.Drawing.Image BadgeImage
		{
			get {
				// A one-message conversation borrows that message's badge. Otherwise the generic
				// conversation image is used.
				if (MessageCount == 1 && FirstMessage != null) {
					return FirstMessage.BadgeImage;
				}
				return Assets.ListItemConversation;
			}
		}

		public override int SubItemCount
		{
			get { return (int)MessageCount; }
		}

		public override System.Drawing.Image Preview
		{
			get
			{
				// The cache is filled only by PictureRequestCallback. Until it is, a person image
				// is requested on each read, with the small placeholder used whenever the request
				// returns nothing.
				System.Drawing.Image itemImage = _pictureCache;
				if (itemImage == null)
				{
					if (Initiator != null)
					{
						itemImage = ItemImageUtilities.GetPersonImage(Initiator, PictureRequestCallback);
					}
					if (itemImage == null)
					{
						itemImage = Assets.PicturePlaceholderSmall;
					}
				}
				return itemImage;
			}
		}

		private void PictureRequestCallback(PersonItem personItem, System.Drawing.Image personImage)
		{
			// Null images and replies for any person other than the current Initiator reference
			// are ignored. A match is cached and an item update is raised, so later reads of
			// Preview return the stored picture.
			if (personImage != null && personItem == Initiator)
			{
				_pictureCache = personImage;
				RaiseItemUpdated();
			}
		}

		#endregion
	}
}
