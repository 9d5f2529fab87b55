#pragma warning disable 1591

namespace Priberex.Merced.Outlook.Ui.Assets {
    public static class Assets {
        
        private static global::System.Drawing.Font DefaultFontCache;
        
        public static global::System.Drawing.Font DefaultFont {
            get {
                if (DefaultFontCache == null)
                    DefaultFontCache = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                
                return DefaultFontCache;
            }
        }
        
        private static global::System.Drawing.Font DefaultBoldFontCache;
        
        public static global::System.Drawing.Font DefaultBoldFont {
            get {
                if (DefaultBoldFontCache == null)
                    DefaultBoldFontCache = new global::System.Drawing.Font("Tahoma", 8.25F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(238)));
                
                return DefaultBoldFontCache;
            }
        }
        
        private static System.Drawing.Bitmap AboutSmallIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap AboutSmallIcon {
            get {
                if (AboutSmallIconCache == null)
                    AboutSmallIconCache = global::Priberex.Merced.Outlook.Properties.Resources.AboutSmallIcon;
                
                return AboutSmallIconCache;
            }
        }
        
        private static System.Drawing.Bitmap AboutIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap AboutIcon {
            get {
                if (AboutIconCache == null)
                    AboutIconCache = global::Priberex.Merced.Outlook.Properties.Resources.AboutIcon;
                
                return AboutIconCache;
            }
        }
        
        private static System.Drawing.Bitmap SettingsSmallIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SettingsSmallIcon {
            get {
                if (SettingsSmallIconCache == null)
                    SettingsSmallIconCache = global::Priberex.Merced.Outlook.Properties.Resources.SettingsSmallIcon;
                
                return SettingsSmallIconCache;
            }
        }
        
        private static System.Drawing.Bitmap FeedbackIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap FeedbackIcon {
            get {
                if (FeedbackIconCache == null)
                    FeedbackIconCache = global::Priberex.Merced.Outlook.Properties.Resources.FeedbackIcon;
                
                return FeedbackIconCache;
            }
        }
        
        private static System.Drawing.Bitmap FeedbackSmallIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap FeedbackSmallIcon {
            get {
                if (FeedbackSmallIconCache == null)
                    FeedbackSmallIconCache = global::Priberex.Merced.Outlook.Properties.Resources.FeedbackSmallIcon;
                
                return FeedbackSmallIconCache;
            }
        }
        
        private static System.Drawing.Bitmap FeedbackLargeIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap FeedbackLargeIcon {
            get {
                if (FeedbackLargeIconCache == null)
                    FeedbackLargeIconCache = global::Priberex.Merced.Outlook.Properties.Resources.FeedbackLargeIcon;
                
                return FeedbackLargeIconCache;
            }
        }
        
        private static System.Drawing.Bitmap TellAFriendSmallIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap TellAFriendSmallIcon {
            get {
                if (TellAFriendSmallIconCache == null)
                    TellAFriendSmallIconCache = global::Priberex.Merced.Outlook.Properties.Resources.TellAFriendSmallIcon;
                
                return TellAFriendSmallIconCache;
            }
        }
        
        private static System.Drawing.Bitmap TellAFriendIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap TellAFriendIcon {
            get {
                if (TellAFriendIconCache == null)
                    TellAFriendIconCache = global::Priberex.Merced.Outlook.Properties.Resources.TellAFriendIcon;
                
                return TellAFriendIconCache;
            }
        }
        
        private static System.Drawing.Bitmap AddItemCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap AddItem {
            get {
                if (AddItemCache == null)
                    AddItemCache = global::Priberex.Merced.Outlook.Properties.Resources.AddItem;
                
                return AddItemCache;
            }
        }
        
        private static System.Drawing.Bitmap AddressIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap AddressIcon {
            get {
                if (AddressIconCache == null)
                    AddressIconCache = global::Priberex.Merced.Outlook.Properties.Resources.AddressIcon;
                
                return AddressIconCache;
            }
        }
        
        private static System.Drawing.Bitmap AttachmentCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Attachment {
            get {
                if (AttachmentCache == null)
                    AttachmentCache = global::Priberex.Merced.Outlook.Properties.Resources.Attachment;
                
                return AttachmentCache;
            }
        }
        
        private static System.Drawing.Bitmap AttachmentIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap AttachmentIcon {
            get {
                if (AttachmentIconCache == null)
                    AttachmentIconCache = global::Priberex.Merced.Outlook.Properties.Resources.AttachmentIcon;
                
                return AttachmentIconCache;
            }
        }
        
        private static System.Drawing.Bitmap AttachmentPlaceholderLoadingCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap AttachmentPlaceholderLoading {
            get {
                if (AttachmentPlaceholderLoadingCache == null)
                    AttachmentPlaceholderLoadingCache = global::Priberex.Merced.Outlook.Properties.Resources.AttachmentPlaceholderLoading;
                
                return AttachmentPlaceholderLoadingCache;
            }
        }
        
        private static System.Drawing.Bitmap AttachmentPlaceholderCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap AttachmentPlaceholder {
            get {
                if (AttachmentPlaceholderCache == null)
                    AttachmentPlaceholderCache = global::Priberex.Merced.Outlook.Properties.Resources.AttachmentPlaceholder;
                
                return AttachmentPlaceholderCache;
            }
        }
        
        private static System.Drawing.Bitmap ClosePanelCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ClosePanel {
            get {
                if (ClosePanelCache == null)
                    ClosePanelCache = global::Priberex.Merced.Outlook.Properties.Resources.ClosePanel;
                
                return ClosePanelCache;
            }
        }
        
        private static System.Drawing.Bitmap ClosePaneCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ClosePane {
            get {
                if (ClosePaneCache == null)
                    ClosePaneCache = global::Priberex.Merced.Outlook.Properties.Resources.ClosePane;
                
                return ClosePaneCache;
            }
        }
        
        private static System.Drawing.Bitmap OpenPaneCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap OpenPane {
            get {
                if (OpenPaneCache == null)
                    OpenPaneCache = global::Priberex.Merced.Outlook.Properties.Resources.OpenPane;
                
                return OpenPaneCache;
            }
        }
        
        private static System.Drawing.Bitmap DiveInCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap DiveIn {
            get {
                if (DiveInCache == null)
                    DiveInCache = global::Priberex.Merced.Outlook.Properties.Resources.DiveIn;
                
                return DiveInCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingStateDoneCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingStateDone {
            get {
                if (IndexingStateDoneCache == null)
                    IndexingStateDoneCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingStateDone;
                
                return IndexingStateDoneCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingStateInProgressOldCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingStateInProgressOld {
            get {
                if (IndexingStateInProgressOldCache == null)
                    IndexingStateInProgressOldCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingStateInProgressOld;
                
                return IndexingStateInProgressOldCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingStateInProgressNewCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingStateInProgressNew {
            get {
                if (IndexingStateInProgressNewCache == null)
                    IndexingStateInProgressNewCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingStateInProgressNew;
                
                return IndexingStateInProgressNewCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingStateInProgressAnalyzingCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingStateInProgressAnalyzing {
            get {
                if (IndexingStateInProgressAnalyzingCache == null)
                    IndexingStateInProgressAnalyzingCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingStateInProgressAnalyzing;
                
                return IndexingStateInProgressAnalyzingCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingStatePausedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingStatePaused {
            get {
                if (IndexingStatePausedCache == null)
                    IndexingStatePausedCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingStatePaused;
                
                return IndexingStatePausedCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingCompleteIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingCompleteIcon {
            get {
                if (IndexingCompleteIconCache == null)
                    IndexingCompleteIconCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingCompleteIcon;
                
                return IndexingCompleteIconCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingPausedIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingPausedIcon {
            get {
                if (IndexingPausedIconCache == null)
                    IndexingPausedIconCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingPausedIcon;
                
                return IndexingPausedIconCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingInProgress1IconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingInProgress1Icon {
            get {
                if (IndexingInProgress1IconCache == null)
                    IndexingInProgress1IconCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingInProgress1Icon;
                
                return IndexingInProgress1IconCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexingInProgress2IconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexingInProgress2Icon {
            get {
                if (IndexingInProgress2IconCache == null)
                    IndexingInProgress2IconCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingInProgress2Icon;
                
                return IndexingInProgress2IconCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexPauseCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexPause {
            get {
                if (IndexPauseCache == null)
                    IndexPauseCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexPause;
                
                return IndexPauseCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexResumeCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexResume {
            get {
                if (IndexResumeCache == null)
                    IndexResumeCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexResume;
                
                return IndexResumeCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexPauseCommandCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexPauseCommand {
            get {
                if (IndexPauseCommandCache == null)
                    IndexPauseCommandCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexPauseCommand;
                
                return IndexPauseCommandCache;
            }
        }
        
        private static System.Drawing.Bitmap IndexResumeCommandCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap IndexResumeCommand {
            get {
                if (IndexResumeCommandCache == null)
                    IndexResumeCommandCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexResumeCommand;
                
                return IndexResumeCommandCache;
            }
        }
        
        private static System.Drawing.Bitmap GoogleSearchCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap GoogleSearch {
            get {
                if (GoogleSearchCache == null)
                    GoogleSearchCache = global::Priberex.Merced.Outlook.Properties.Resources.GoogleSearch;
                
                return GoogleSearchCache;
            }
        }
        
        private static System.Drawing.Bitmap LinkedInSearchCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LinkedInSearch {
            get {
                if (LinkedInSearchCache == null)
                    LinkedInSearchCache = global::Priberex.Merced.Outlook.Properties.Resources.LinkedInSearch;
                
                return LinkedInSearchCache;
            }
        }
        
        private static System.Drawing.Bitmap ListAppointmentsCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListAppointments {
            get {
                if (ListAppointmentsCache == null)
                    ListAppointmentsCache = global::Priberex.Merced.Outlook.Properties.Resources.ListAppointments;
                
                return ListAppointmentsCache;
            }
        }
        
        private static System.Drawing.Bitmap ListAttachmentsCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListAttachments {
            get {
                if (ListAttachmentsCache == null)
                    ListAttachmentsCache = global::Priberex.Merced.Outlook.Properties.Resources.ListAttachments;
                
                return ListAttachmentsCache;
            }
        }
        
        private static System.Drawing.Bitmap ListConversationsCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListConversations {
            get {
                if (ListConversationsCache == null)
                    ListConversationsCache = global::Priberex.Merced.Outlook.Properties.Resources.ListConversations;
                
                return ListConversationsCache;
            }
        }
        
        private static System.Drawing.Bitmap ListLinksCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListLinks {
            get {
                if (ListLinksCache == null)
                    ListLinksCache = global::Priberex.Merced.Outlook.Properties.Resources.ListLinks;
                
                return ListLinksCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItem {
            get {
                if (ListItemCache == null)
                    ListItemCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItem;
                
                return ListItemCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemAbbreviationCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemAbbreviation {
            get {
                if (ListItemAbbreviationCache == null)
                    ListItemAbbreviationCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemAbbreviation;
                
                return ListItemAbbreviationCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemAddressCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemAddress {
            get {
                if (ListItemAddressCache == null)
                    ListItemAddressCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemAddress;
                
                return ListItemAddressCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemAddressMediumCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemAddressMedium {
            get {
                if (ListItemAddressMediumCache == null)
                    ListItemAddressMediumCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemAddressMedium;
                
                return ListItemAddressMediumCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemAppointmentCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemAppointment {
            get {
                if (ListItemAppointmentCache == null)
                    ListItemAppointmentCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemAppointment;
                
                return ListItemAppointmentCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemAppointmentMediumCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemAppointmentMedium {
            get {
                if (ListItemAppointmentMediumCache == null)
                    ListItemAppointmentMediumCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemAppointmentMedium;
                
                return ListItemAppointmentMediumCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemCapitalizedSequenceCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemCapitalizedSequence {
            get {
                if (ListItemCapitalizedSequenceCache == null)
                    ListItemCapitalizedSequenceCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemCapitalizedSequence;
                
                return ListItemCapitalizedSequenceCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemConversationCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemConversation {
            get {
                if (ListItemConversationCache == null)
                    ListItemConversationCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemConversation;
                
                return ListItemConversationCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemConversationWithAttachmentsCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemConversationWithAttachments {
            get {
                if (ListItemConversationWithAttachmentsCache == null)
                    ListItemConversationWithAttachmentsCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemConversationWithAttachments;
                
                return ListItemConversationWithAttachmentsCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemDateCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemDate {
            get {
                if (ListItemDateCache == null)
                    ListItemDateCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemDate;
                
                return ListItemDateCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemLinkCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemLink {
            get {
                if (ListItemLinkCache == null)
                    ListItemLinkCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemLink;
                
                return ListItemLinkCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemLocationCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemLocation {
            get {
                if (ListItemLocationCache == null)
                    ListItemLocationCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemLocation;
                
                return ListItemLocationCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemMailCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemMail {
            get {
                if (ListItemMailCache == null)
                    ListItemMailCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemMail;
                
                return ListItemMailCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemMailForwardedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemMailForwarded {
            get {
                if (ListItemMailForwardedCache == null)
                    ListItemMailForwardedCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemMailForwarded;
                
                return ListItemMailForwardedCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemMailRepliedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemMailReplied {
            get {
                if (ListItemMailRepliedCache == null)
                    ListItemMailRepliedCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemMailReplied;
                
                return ListItemMailRepliedCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemMailWithAttachmentsCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemMailWithAttachments {
            get {
                if (ListItemMailWithAttachmentsCache == null)
                    ListItemMailWithAttachmentsCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemMailWithAttachments;
                
                return ListItemMailWithAttachmentsCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemMeetingRequestCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemMeetingRequest {
            get {
                if (ListItemMeetingRequestCache == null)
                    ListItemMeetingRequestCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemMeetingRequest;
                
                return ListItemMeetingRequestCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemOrganizationCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemOrganization {
            get {
                if (ListItemOrganizationCache == null)
                    ListItemOrganizationCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemOrganization;
                
                return ListItemOrganizationCache;
            }
        }
        
        private static System.Drawing.Bitmap ListOrganizationsCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListOrganizations {
            get {
                if (ListOrganizationsCache == null)
                    ListOrganizationsCache = global::Priberex.Merced.Outlook.Properties.Resources.ListOrganizations;
                
                return ListOrganizationsCache;
            }
        }
        
        private static System.Drawing.Bitmap ListPeopleCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListPeople {
            get {
                if (ListPeopleCache == null)
                    ListPeopleCache = global::Priberex.Merced.Outlook.Properties.Resources.ListPeople;
                
                return ListPeopleCache;
            }
        }
        
        private static System.Drawing.Bitmap ListMessagesCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListMessages {
            get {
                if (ListMessagesCache == null)
                    ListMessagesCache = global::Priberex.Merced.Outlook.Properties.Resources.ListMessages;
                
                return ListMessagesCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemPersonCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemPerson {
            get {
                if (ListItemPersonCache == null)
                    ListItemPersonCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemPerson;
                
                return ListItemPersonCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemPhoneNumberCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemPhoneNumber {
            get {
                if (ListItemPhoneNumberCache == null)
                    ListItemPhoneNumberCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemPhoneNumber;
                
                return ListItemPhoneNumberCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemRssCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemRss {
            get {
                if (ListItemRssCache == null)
                    ListItemRssCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemRss;
                
                return ListItemRssCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemRssMediumCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemRssMedium {
            get {
                if (ListItemRssMediumCache == null)
                    ListItemRssMediumCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemRssMedium;
                
                return ListItemRssMediumCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemSignatureCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemSignature {
            get {
                if (ListItemSignatureCache == null)
                    ListItemSignatureCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemSignature;
                
                return ListItemSignatureCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemSkypePhoneNumberCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemSkypePhoneNumber {
            get {
                if (ListItemSkypePhoneNumberCache == null)
                    ListItemSkypePhoneNumberCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemSkypePhoneNumber;
                
                return ListItemSkypePhoneNumberCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemThreadDelimiterCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemThreadDelimiter {
            get {
                if (ListItemThreadDelimiterCache == null)
                    ListItemThreadDelimiterCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemThreadDelimiter;
                
                return ListItemThreadDelimiterCache;
            }
        }
        
        private static System.Drawing.Bitmap ListItemTopicCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ListItemTopic {
            get {
                if (ListItemTopicCache == null)
                    ListItemTopicCache = global::Priberex.Merced.Outlook.Properties.Resources.ListItemTopic;
                
                return ListItemTopicCache;
            }
        }
        
        private static System.Drawing.Bitmap TopicPlaceholderCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap TopicPlaceholder {
            get {
                if (TopicPlaceholderCache == null)
                    TopicPlaceholderCache = global::Priberex.Merced.Outlook.Properties.Resources.TopicPlaceholder;
                
                return TopicPlaceholderCache;
            }
        }
        
        private static System.Drawing.Bitmap MinimizePanelCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MinimizePanel {
            get {
                if (MinimizePanelCache == null)
                    MinimizePanelCache = global::Priberex.Merced.Outlook.Properties.Resources.MinimizePanel;
                
                return MinimizePanelCache;
            }
        }
        
        private static System.Drawing.Bitmap MaximizePanelCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MaximizePanel {
            get {
                if (MaximizePanelCache == null)
                    MaximizePanelCache = global::Priberex.Merced.Outlook.Properties.Resources.MaximizePanel;
                
                return MaximizePanelCache;
            }
        }
        
        private static System.Drawing.Bitmap ConversationIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ConversationIcon {
            get {
                if (ConversationIconCache == null)
                    ConversationIconCache = global::Priberex.Merced.Outlook.Properties.Resources.ConversationIcon;
                
                return ConversationIconCache;
            }
        }
        
        private static System.Drawing.Bitmap LinkIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LinkIcon {
            get {
                if (LinkIconCache == null)
                    LinkIconCache = global::Priberex.Merced.Outlook.Properties.Resources.LinkIcon;
                
                return LinkIconCache;
            }
        }
        
        private static System.Drawing.Bitmap LogoIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LogoIcon {
            get {
                if (LogoIconCache == null)
                    LogoIconCache = global::Priberex.Merced.Outlook.Properties.Resources.LogoIcon;
                
                return LogoIconCache;
            }
        }
        
        private static System.Drawing.Bitmap PrilatorLogoFirstLaunchCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PrilatorLogoFirstLaunch {
            get {
                if (PrilatorLogoFirstLaunchCache == null)
                    PrilatorLogoFirstLaunchCache = global::Priberex.Merced.Outlook.Properties.Resources.PrilatorLogoFirstLaunch;
                
                return PrilatorLogoFirstLaunchCache;
            }
        }
        
        private static System.Drawing.Bitmap StartPrilatorButtonPicCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap StartPrilatorButtonPic {
            get {
                if (StartPrilatorButtonPicCache == null)
                    StartPrilatorButtonPicCache = global::Priberex.Merced.Outlook.Properties.Resources.StartPrilatorButtonPic;
                
                return StartPrilatorButtonPicCache;
            }
        }
        
        private static System.Drawing.Bitmap StartPrilatorButtonBackgroundCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap StartPrilatorButtonBackground {
            get {
                if (StartPrilatorButtonBackgroundCache == null)
                    StartPrilatorButtonBackgroundCache = global::Priberex.Merced.Outlook.Properties.Resources.StartPrilatorButtonBackground;
                
                return StartPrilatorButtonBackgroundCache;
            }
        }
        
        private static System.Drawing.Bitmap StartPrilatorButtonBackgroundHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap StartPrilatorButtonBackgroundHovered {
            get {
                if (StartPrilatorButtonBackgroundHoveredCache == null)
                    StartPrilatorButtonBackgroundHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.StartPrilatorButtonBackgroundHovered;
                
                return StartPrilatorButtonBackgroundHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap StartPrilatorButtonBackgroundPressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap StartPrilatorButtonBackgroundPressed {
            get {
                if (StartPrilatorButtonBackgroundPressedCache == null)
                    StartPrilatorButtonBackgroundPressedCache = global::Priberex.Merced.Outlook.Properties.Resources.StartPrilatorButtonBackgroundPressed;
                
                return StartPrilatorButtonBackgroundPressedCache;
            }
        }
        
        private static System.Drawing.Bitmap ViewVideoButtonPicCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ViewVideoButtonPic {
            get {
                if (ViewVideoButtonPicCache == null)
                    ViewVideoButtonPicCache = global::Priberex.Merced.Outlook.Properties.Resources.ViewVideoButtonPic;
                
                return ViewVideoButtonPicCache;
            }
        }
        
        private static System.Drawing.Bitmap VideoLinkButtonBackgroundCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap VideoLinkButtonBackground {
            get {
                if (VideoLinkButtonBackgroundCache == null)
                    VideoLinkButtonBackgroundCache = global::Priberex.Merced.Outlook.Properties.Resources.VideoLinkButtonBackground;
                
                return VideoLinkButtonBackgroundCache;
            }
        }
        
        private static System.Drawing.Bitmap VideoLinkButtonBackgroundHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap VideoLinkButtonBackgroundHovered {
            get {
                if (VideoLinkButtonBackgroundHoveredCache == null)
                    VideoLinkButtonBackgroundHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.VideoLinkButtonBackgroundHovered;
                
                return VideoLinkButtonBackgroundHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap VideoLinkButtonBackgroundPressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap VideoLinkButtonBackgroundPressed {
            get {
                if (VideoLinkButtonBackgroundPressedCache == null)
                    VideoLinkButtonBackgroundPressedCache = global::Priberex.Merced.Outlook.Properties.Resources.VideoLinkButtonBackgroundPressed;
                
                return VideoLinkButtonBackgroundPressedCache;
            }
        }
        
        private static System.Drawing.Bitmap GoLinkButtonPicCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap GoLinkButtonPic {
            get {
                if (GoLinkButtonPicCache == null)
                    GoLinkButtonPicCache = global::Priberex.Merced.Outlook.Properties.Resources.GoLinkButtonPic;
                
                return GoLinkButtonPicCache;
            }
        }
        
        private static System.Drawing.Bitmap WebLinkButtonBackgroundCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap WebLinkButtonBackground {
            get {
                if (WebLinkButtonBackgroundCache == null)
                    WebLinkButtonBackgroundCache = global::Priberex.Merced.Outlook.Properties.Resources.WebLinkButtonBackground;
                
                return WebLinkButtonBackgroundCache;
            }
        }
        
        private static System.Drawing.Bitmap WebLinkButtonBackgroundHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap WebLinkButtonBackgroundHovered {
            get {
                if (WebLinkButtonBackgroundHoveredCache == null)
                    WebLinkButtonBackgroundHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.WebLinkButtonBackgroundHovered;
                
                return WebLinkButtonBackgroundHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap WebLinkButtonBackgroundPressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap WebLinkButtonBackgroundPressed {
            get {
                if (WebLinkButtonBackgroundPressedCache == null)
                    WebLinkButtonBackgroundPressedCache = global::Priberex.Merced.Outlook.Properties.Resources.WebLinkButtonBackgroundPressed;
                
                return WebLinkButtonBackgroundPressedCache;
            }
        }
        
        private static System.Drawing.Bitmap LogoLargeIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LogoLargeIcon {
            get {
                if (LogoLargeIconCache == null)
                    LogoLargeIconCache = global::Priberex.Merced.Outlook.Properties.Resources.LogoIconLarge;
                
                return LogoLargeIconCache;
            }
        }
        
        private static System.Drawing.Bitmap LogoVerticalCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LogoVertical {
            get {
                if (LogoVerticalCache == null)
                    LogoVerticalCache = global::Priberex.Merced.Outlook.Properties.Resources.LogoVertical1;
                
                return LogoVerticalCache;
            }
        }
        
        private static System.Drawing.Bitmap MessageIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MessageIcon {
            get {
                if (MessageIconCache == null)
                    MessageIconCache = global::Priberex.Merced.Outlook.Properties.Resources.MessageIcon;
                
                return MessageIconCache;
            }
        }
        
        private static System.Drawing.Bitmap RssIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap RssIcon {
            get {
                if (RssIconCache == null)
                    RssIconCache = global::Priberex.Merced.Outlook.Properties.Resources.RssIcon;
                
                return RssIconCache;
            }
        }
        
        private static System.Drawing.Bitmap MaximizeCommandCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MaximizeCommand {
            get {
                if (MaximizeCommandCache == null)
                    MaximizeCommandCache = global::Priberex.Merced.Outlook.Properties.Resources.MaximizeCommand;
                
                return MaximizeCommandCache;
            }
        }
        
        private static System.Drawing.Bitmap MinimizeCommandCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap MinimizeCommand {
            get {
                if (MinimizeCommandCache == null)
                    MinimizeCommandCache = global::Priberex.Merced.Outlook.Properties.Resources.MinimizeCommand;
                
                return MinimizeCommandCache;
            }
        }
        
        private static System.Drawing.Bitmap PersonIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PersonIcon {
            get {
                if (PersonIconCache == null)
                    PersonIconCache = global::Priberex.Merced.Outlook.Properties.Resources.PersonIcon;
                
                return PersonIconCache;
            }
        }
        
        private static System.Drawing.Bitmap SmarterDocumentsBannerCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SmarterDocumentsBanner {
            get {
                if (SmarterDocumentsBannerCache == null)
                    SmarterDocumentsBannerCache = global::Priberex.Merced.Outlook.Properties.Resources.SmarterDocumentsBanner;
                
                return SmarterDocumentsBannerCache;
            }
        }
        
        private static System.Drawing.Bitmap ViewIconSearchCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ViewIconSearch {
            get {
                if (ViewIconSearchCache == null)
                    ViewIconSearchCache = global::Priberex.Merced.Outlook.Properties.Resources.ViewIconSearch;
                
                return ViewIconSearchCache;
            }
        }
        
        private static System.Drawing.Bitmap NavigateBackCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NavigateBack {
            get {
                if (NavigateBackCache == null)
                    NavigateBackCache = global::Priberex.Merced.Outlook.Properties.Resources.NavigateBack;
                
                return NavigateBackCache;
            }
        }
        
        private static System.Drawing.Bitmap NavigateDashboardCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NavigateDashboard {
            get {
                if (NavigateDashboardCache == null)
                    NavigateDashboardCache = global::Priberex.Merced.Outlook.Properties.Resources.NavigateDashboard;
                
                return NavigateDashboardCache;
            }
        }
        
        private static System.Drawing.Bitmap NavigateHomeCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NavigateHome {
            get {
                if (NavigateHomeCache == null)
                    NavigateHomeCache = global::Priberex.Merced.Outlook.Properties.Resources.NavigateHome;
                
                return NavigateHomeCache;
            }
        }
        
        private static System.Drawing.Bitmap NormalizePanelCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NormalizePanel {
            get {
                if (NormalizePanelCache == null)
                    NormalizePanelCache = global::Priberex.Merced.Outlook.Properties.Resources.NormalizePanel;
                
                return NormalizePanelCache;
            }
        }
        
        private static System.Drawing.Bitmap OrganizationIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap OrganizationIcon {
            get {
                if (OrganizationIconCache == null)
                    OrganizationIconCache = global::Priberex.Merced.Outlook.Properties.Resources.OrganizationIcon;
                
                return OrganizationIconCache;
            }
        }
        
        private static System.Drawing.Bitmap OrganizationPlaceholderCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap OrganizationPlaceholder {
            get {
                if (OrganizationPlaceholderCache == null)
                    OrganizationPlaceholderCache = global::Priberex.Merced.Outlook.Properties.Resources.OrganizationPlaceholder;
                
                return OrganizationPlaceholderCache;
            }
        }
        
        private static System.Drawing.Bitmap PanelMenuCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PanelMenu {
            get {
                if (PanelMenuCache == null)
                    PanelMenuCache = global::Priberex.Merced.Outlook.Properties.Resources.PanelMenu;
                
                return PanelMenuCache;
            }
        }
        
        private static System.Drawing.Bitmap PicturePlaceholderCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PicturePlaceholder {
            get {
                if (PicturePlaceholderCache == null)
                    PicturePlaceholderCache = global::Priberex.Merced.Outlook.Properties.Resources.PicturePlaceholder;
                
                return PicturePlaceholderCache;
            }
        }
        
        private static System.Drawing.Bitmap PicturePlaceholderNotConnectedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PicturePlaceholderNotConnected {
            get {
                if (PicturePlaceholderNotConnectedCache == null)
                    PicturePlaceholderNotConnectedCache = global::Priberex.Merced.Outlook.Properties.Resources.PicturePlaceholderNotConnected;
                
                return PicturePlaceholderNotConnectedCache;
            }
        }
        
        private static System.Drawing.Bitmap PicturePlaceholderSmallCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PicturePlaceholderSmall {
            get {
                if (PicturePlaceholderSmallCache == null)
                    PicturePlaceholderSmallCache = global::Priberex.Merced.Outlook.Properties.Resources.PicturePlaceholderSmall;
                
                return PicturePlaceholderSmallCache;
            }
        }
        
        private static System.Drawing.Bitmap PicturePlaceholderSmallNotConnectedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PicturePlaceholderSmallNotConnected {
            get {
                if (PicturePlaceholderSmallNotConnectedCache == null)
                    PicturePlaceholderSmallNotConnectedCache = global::Priberex.Merced.Outlook.Properties.Resources.PicturePlaceholderSmallNotConnected;
                
                return PicturePlaceholderSmallNotConnectedCache;
            }
        }
        
        private static System.Drawing.Bitmap PreviewIndicatorCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PreviewIndicator {
            get {
                if (PreviewIndicatorCache == null)
                    PreviewIndicatorCache = global::Priberex.Merced.Outlook.Properties.Resources.PreviewIndicator;
                
                return PreviewIndicatorCache;
            }
        }
        
        private static System.Drawing.Bitmap PreviewIndicatorHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap PreviewIndicatorHovered {
            get {
                if (PreviewIndicatorHoveredCache == null)
                    PreviewIndicatorHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.PreviewIndicatorHovered;
                
                return PreviewIndicatorHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap SaveAsContactCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SaveAsContact {
            get {
                if (SaveAsContactCache == null)
                    SaveAsContactCache = global::Priberex.Merced.Outlook.Properties.Resources.SaveAsContact;
                
                return SaveAsContactCache;
            }
        }
        
        private static System.Drawing.Bitmap ScheduleMeetingCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ScheduleMeeting {
            get {
                if (ScheduleMeetingCache == null)
                    ScheduleMeetingCache = global::Priberex.Merced.Outlook.Properties.Resources.ScheduleMeeting;
                
                return ScheduleMeetingCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPanelCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SearchPanel {
            get {
                if (SearchPanelCache == null)
                    SearchPanelCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPanel;
                
                return SearchPanelCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SearchIcon {
            get {
                if (SearchIconCache == null)
                    SearchIconCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchIcon;
                
                return SearchIconCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchIconSmallCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SearchIconSmall {
            get {
                if (SearchIconSmallCache == null)
                    SearchIconSmallCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchIconSmall;
                
                return SearchIconSmallCache;
            }
        }
        
        private static System.Drawing.Bitmap SendEmailCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SendEmail {
            get {
                if (SendEmailCache == null)
                    SendEmailCache = global::Priberex.Merced.Outlook.Properties.Resources.SendEmail;
                
                return SendEmailCache;
            }
        }
        
        private static System.Drawing.Bitmap StatusAttachmentCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap StatusAttachment {
            get {
                if (StatusAttachmentCache == null)
                    StatusAttachmentCache = global::Priberex.Merced.Outlook.Properties.Resources.StatusAttachment;
                
                return StatusAttachmentCache;
            }
        }
        
        private static System.Drawing.Bitmap TwitterStatusCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap TwitterStatus {
            get {
                if (TwitterStatusCache == null)
                    TwitterStatusCache = global::Priberex.Merced.Outlook.Properties.Resources.TwitterStatus;
                
                return TwitterStatusCache;
            }
        }
        
        private static System.Drawing.Bitmap VoteThumbDownCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap VoteThumbDown {
            get {
                if (VoteThumbDownCache == null)
                    VoteThumbDownCache = global::Priberex.Merced.Outlook.Properties.Resources.VoteThumbDown;
                
                return VoteThumbDownCache;
            }
        }
        
        private static System.Drawing.Bitmap VoteThumbUpCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap VoteThumbUp {
            get {
                if (VoteThumbUpCache == null)
                    VoteThumbUpCache = global::Priberex.Merced.Outlook.Properties.Resources.VoteThumbUp;
                
                return VoteThumbUpCache;
            }
        }
        
        private static System.Drawing.Bitmap WikipediaLinkCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap WikipediaLink {
            get {
                if (WikipediaLinkCache == null)
                    WikipediaLinkCache = global::Priberex.Merced.Outlook.Properties.Resources.WikipediaLink;
                
                return WikipediaLinkCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonBlueHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonBlueHovered {
            get {
                if (ButtonBlueHoveredCache == null)
                    ButtonBlueHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonBlueHovered;
                
                return ButtonBlueHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonBlueNormalCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonBlueNormal {
            get {
                if (ButtonBlueNormalCache == null)
                    ButtonBlueNormalCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonBlueNormal;
                
                return ButtonBlueNormalCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonBluePressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonBluePressed {
            get {
                if (ButtonBluePressedCache == null)
                    ButtonBluePressedCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonBluePressed;
                
                return ButtonBluePressedCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonGreenHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonGreenHovered {
            get {
                if (ButtonGreenHoveredCache == null)
                    ButtonGreenHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonGreenHovered;
                
                return ButtonGreenHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonGreenNormalCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonGreenNormal {
            get {
                if (ButtonGreenNormalCache == null)
                    ButtonGreenNormalCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonGreenNormal;
                
                return ButtonGreenNormalCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonGreenPressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonGreenPressed {
            get {
                if (ButtonGreenPressedCache == null)
                    ButtonGreenPressedCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonGreenPressed;
                
                return ButtonGreenPressedCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonGreyHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonGreyHovered {
            get {
                if (ButtonGreyHoveredCache == null)
                    ButtonGreyHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonGreyHovered;
                
                return ButtonGreyHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonGreyNormalCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonGreyNormal {
            get {
                if (ButtonGreyNormalCache == null)
                    ButtonGreyNormalCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonGreyNormal;
                
                return ButtonGreyNormalCache;
            }
        }
        
        private static System.Drawing.Bitmap ButtonGreyPressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonGreyPressed {
            get {
                if (ButtonGreyPressedCache == null)
                    ButtonGreyPressedCache = global::Priberex.Merced.Outlook.Properties.Resources.ButtonGreyPressed;
                
                return ButtonGreyPressedCache;
            }
        }
        
        private static System.Drawing.Bitmap YouIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap YouIcon {
            get {
                if (YouIconCache == null)
                    YouIconCache = global::Priberex.Merced.Outlook.Properties.Resources.YouIcon;
                
                return YouIconCache;
            }
        }
        
        private static System.Drawing.Bitmap FacebookIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap FacebookIcon {
            get {
                if (FacebookIconCache == null)
                    FacebookIconCache = global::Priberex.Merced.Outlook.Properties.Resources.FacebookIcon;
                
                return FacebookIconCache;
            }
        }
        
        private static System.Drawing.Bitmap FacebookLogoutCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap FacebookLogout {
            get {
                if (FacebookLogoutCache == null)
                    FacebookLogoutCache = global::Priberex.Merced.Outlook.Properties.Resources.FacebookLogout;
                
                return FacebookLogoutCache;
            }
        }
        
        private static System.Drawing.Bitmap FacebookLoginCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap FacebookLogin {
            get {
                if (FacebookLoginCache == null)
                    FacebookLoginCache = global::Priberex.Merced.Outlook.Properties.Resources.FacebookLogin;
                
                return FacebookLoginCache;
            }
        }
        
        private static System.Drawing.Bitmap LinkedInLogoutCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LinkedInLogout {
            get {
                if (LinkedInLogoutCache == null)
                    LinkedInLogoutCache = global::Priberex.Merced.Outlook.Properties.Resources.LinkedInLogout;
                
                return LinkedInLogoutCache;
            }
        }
        
        private static System.Drawing.Bitmap LinkedInLoginCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap LinkedInLogin {
            get {
                if (LinkedInLoginCache == null)
                    LinkedInLoginCache = global::Priberex.Merced.Outlook.Properties.Resources.LinkedInLogin;
                
                return LinkedInLoginCache;
            }
        }
        
        private static System.Drawing.Bitmap SettingsCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Settings {
            get {
                if (SettingsCache == null)
                    SettingsCache = global::Priberex.Merced.Outlook.Properties.Resources.Settings;
                
                return SettingsCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabDownNormalCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabDownNormal {
            get {
                if (SearchPadPullTabDownNormalCache == null)
                    SearchPadPullTabDownNormalCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabDownNormal;
                
                return SearchPadPullTabDownNormalCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabDownHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabDownHovered {
            get {
                if (SearchPadPullTabDownHoveredCache == null)
                    SearchPadPullTabDownHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabDownHovered;
                
                return SearchPadPullTabDownHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabDownPressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabDownPressed {
            get {
                if (SearchPadPullTabDownPressedCache == null)
                    SearchPadPullTabDownPressedCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabDownPressed;
                
                return SearchPadPullTabDownPressedCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabDownSelectedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabDownSelected {
            get {
                if (SearchPadPullTabDownSelectedCache == null)
                    SearchPadPullTabDownSelectedCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabDownSelected;
                
                return SearchPadPullTabDownSelectedCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabUpNormalCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabUpNormal {
            get {
                if (SearchPadPullTabUpNormalCache == null)
                    SearchPadPullTabUpNormalCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabUpNormal;
                
                return SearchPadPullTabUpNormalCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabUpHoveredCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabUpHovered {
            get {
                if (SearchPadPullTabUpHoveredCache == null)
                    SearchPadPullTabUpHoveredCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabUpHovered;
                
                return SearchPadPullTabUpHoveredCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabUpPressedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabUpPressed {
            get {
                if (SearchPadPullTabUpPressedCache == null)
                    SearchPadPullTabUpPressedCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabUpPressed;
                
                return SearchPadPullTabUpPressedCache;
            }
        }
        
        private static System.Drawing.Bitmap SearchPadPullTabUpSelectedCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image SearchPadPullTabUpSelected {
            get {
                if (SearchPadPullTabUpSelectedCache == null)
                    SearchPadPullTabUpSelectedCache = global::Priberex.Merced.Outlook.Properties.Resources.SearchPadPullTabUpSelected;
                
                return SearchPadPullTabUpSelectedCache;
            }
        }
        
        private static System.Drawing.Image DefaultFileIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image DefaultFileIcon {
            get {
                if (DefaultFileIconCache == null)
                    DefaultFileIconCache = global::Priberex.Merced.Outlook.Properties.Resources.DefaultFileIcon;
                
                return DefaultFileIconCache;
            }
        }
        
        private static System.Drawing.Image IndexingAlertIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image IndexingAlertIcon {
            get {
                if (IndexingAlertIconCache == null)
                    IndexingAlertIconCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingAlertIcon;
                
                return IndexingAlertIconCache;
            }
        }
        
        private static System.Drawing.Image IndexingAlertArrowCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image IndexingAlertArrow {
            get {
                if (IndexingAlertArrowCache == null)
                    IndexingAlertArrowCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingAlertArrow;
                
                return IndexingAlertArrowCache;
            }
        }
        
        private static System.Drawing.Image ErrorAlertIconCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image ErrorAlertIcon {
            get {
                if (ErrorAlertIconCache == null)
                    ErrorAlertIconCache = global::Priberex.Merced.Outlook.Properties.Resources.ErrorAlertIcon;
                
                return ErrorAlertIconCache;
            }
        }
        
        private static System.Drawing.Image IndexingAnimation1Cache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image IndexingAnimation1 {
            get {
                if (IndexingAnimation1Cache == null)
                    IndexingAnimation1Cache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingAnimation1;
                
                return IndexingAnimation1Cache;
            }
        }
        
        private static System.Drawing.Image IndexingAnimation2Cache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image IndexingAnimation2 {
            get {
                if (IndexingAnimation2Cache == null)
                    IndexingAnimation2Cache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingAnimation2;
                
                return IndexingAnimation2Cache;
            }
        }
        
        private static System.Drawing.Image IndexingAnimation3Cache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image IndexingAnimation3 {
            get {
                if (IndexingAnimation3Cache == null)
                    IndexingAnimation3Cache = global::Priberex.Merced.Outlook.Properties.Resources.IndexingAnimation3;
                
                return IndexingAnimation3Cache;
            }
        }
        
        private static System.Drawing.Image IndexMoreFolderCache;
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Image IndexMoreFolder {
            get {
                if (IndexMoreFolderCache == null)
                    IndexMoreFolderCache = global::Priberex.Merced.Outlook.Properties.Resources.IndexMoreFolder;
                
                return IndexMoreFolderCache;
            }
        }
    }
}

#pragma warning restore 1591
