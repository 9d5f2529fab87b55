using System;
using System.Threading;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Controls.Cloud;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Model
{
    public abstract class Item : ICloudItem, IDisposable
    {
        private const string GroupNameSent = "Sent";
        private const string GroupNameReceived = "Received";
        private const string GroupNameReferencing = "About";

        #region IDispose Support
        private int _hasDiposeEverStarted;
        private volatile bool _isDisposed;
        /// <summary>
        /// A public, user-callable Dispose method was called. From this method call the inner, virtual Dispose method
        /// which handles freeing manually allocated resources.
        /// </summary>
        public void Dispose()
        {
            // Only the first caller, whether Dispose or the finalizer, gets 0 back, so the
            // disposal body runs once even under concurrent calls.
            if (Interlocked.Exchange(ref _hasDiposeEverStarted, 1) == 0)
            {
                // Marked disposed before Dispose(true) runs so CheckDisposed throws from the first
                // moment of teardown.
                _isDisposed = true;
                GC.SuppressFinalize(this);
                Dispose(true);
            }
        }

        /// <summary>
        /// Override Dispose method to exlude manually allocated resources.
        /// </summary>
        /// <param name="isDisposing"></param>
        protected virtual void Dispose(bool isDisposing)
        {
        }

        /// <summary>
        /// Generate object disposed exception if it was called after disposal.
        /// </summary>
        protected void CheckDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// The disposed status of this item.
        /// </summary>
        protected bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~Item()
        {
            //Don t call Dispose because inner items may have been released by the GC.
            if (Interlocked.Exchange(ref _hasDiposeEverStarted, 1) == 0)
            {
                _isDisposed = true;
                Dispose(false);
            }
        }

        #endregion
        
        #region OPERATORS

        public override bool Equals(object obj)
        {
            Item item = obj as Item;

            if (item == null)
            {
                return false;
            }

            // Identity is the node id alone, so two items wrapping the same node are equal even if
            // their kinds or names differ. A null Node on either side throws here.
            return Node.Id == item.Node.Id;
        }

        public override int GetHashCode()
        {
            // Hashes the id's string form, consistent with Equals as long as equal ids give equal
            // strings.
            return Node.Id.ToString().GetHashCode();
        }
        #endregion

        #region EVENTS
        public delegate void ItemUpdatedHandler(Item item);

        /// <summary>
        /// This event will fire when the Item has updated its state.
        /// </summary>
        public event ItemUpdatedHandler ItemUpdated;
        #endregion
        #region FIELDS
        private DateTime _receivedTime = DateTime.MinValue;
        private string _name = string.Empty;
        private double? _rankValue = null;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node"></param>
        public Item(INode node)
        {
            _node = node;
        }

        public Item(INode node, string name)
        {
            _node = node;
            _name = name;
        }
        private INode _node;

        /// <summary>
        /// Gets or sets the item for this shelf.
        /// If there is no base item set this is the GD item.
        /// If there is a base item set, this will be the computer item.
        /// </summary>
        public virtual INode Node
        {
            get
            {
                return _node;
            }
            set
            {
                _node = value;
                // Replacing the node clears the cached flag so that name, sender, time, feedback
                // and snippet are read again from the new node on next access. Fields the new node
                // lacks keep their old values, and a non-empty name is kept.
                _extraInfoInitialized = false;
            }
        }

        private INode _baseNode;
        /// <summary>
        /// Gets or sets the base item for this shelf.
        /// This may be null 
        /// If it is null then the cloud as null it's base item
        /// If it is not null this is the computer item and <value>Node</value> is the GD item.
        /// </summary>
        public virtual INode BaseNode
        {
            get
            {
                return _baseNode;
            }
            set
            {
                _baseNode = value;
            }
        }

        public DateTime ReceivedTime
        {
            get
            {
                InitializeExtraInfoIfNeeded();
                return _receivedTime;
            }
        }

        public bool HasReceivedTime
        {
            get
            {
                InitializeExtraInfoIfNeeded();
                // MinValue is the "never set" marker, so a node without a sent/received property
                // reports no time rather than year one.
                return _receivedTime != DateTime.MinValue && _receivedTime.IsValid();
            }
        }

        private bool _extraInfoInitialized = false;

        private FeedbackStatus _feedbackStatus = FeedbackStatus.None;

        private PersonItem _sender;
        public PersonItem Sender
        {
            get
            {
                InitializeExtraInfoIfNeeded();
                return _sender;
            }
        }

        public bool HasSender
        {
            get
            {
                InitializeExtraInfoIfNeeded();
                return _sender != null;
            }
        }

        private ISearchSnippetProperty _searchSnippetProperty;
        public ISearchSnippetProperty SearchSnippet
        {
            get
            {
                InitializeExtraInfoIfNeeded();
                return _searchSnippetProperty;
            }    
        }

        public string Name
        {
            get
            {
                InitializeExtraInfoIfNeeded();
                return _name;
            }
            protected set { _name = value; }
        }

        /// <summary>
        /// Gets the feedback status of the item
        /// </summary>
        public FeedbackStatus FeedbackStatus
        {
            get
            {
                InitializeExtraInfoIfNeeded();
                return _feedbackStatus;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Change the feedback status of the item
        /// </summary>
        /// <param name="feedbackStatus"></param>
        public void ChangeFeedbackStatus(FeedbackStatus feedbackStatus)
        {
            // Only the cached value changes; nothing is written back to the node, and the value is
            // overwritten from the node if extra info has not yet been initialized.
            _feedbackStatus = feedbackStatus;
        }

        #endregion

        #region Helpers
        protected static ApplicationContext Context
        {
            get
            {
                return MercedAddIn.Context;
            }
        }

        protected void InitializeExtraInfoIfNeeded()
        {
            if (!_extraInfoInitialized)
            {
                // The flag is set before the initializers run so that a property getter reached
                // from inside them, or from an override of InitializeExtraInfo, does not re-enter
                // and loop.
                _extraInfoInitialized = true;
                // The base fields are filled first so that InitializeExtraInfo overrides can read
                // or overwrite name, sender, time, feedback and snippet.
                InitializeExtraInfoInternal();
                InitializeExtraInfo();
            }
        }

        protected virtual void InitializeExtraInfo()
        {
        }

        private void InitializeExtraInfoInternal()
        {
            InitializeNameInfo();
            InitializeFeedbackInfo();
            InitializeSentReceivedInfo();
            InitializeRelevanceInfo();
            InitializeSnippetsInfo();
        }

        private void InitializeNameInfo()
        {
            // A name given to the constructor or set by a subclass wins over the node's named
            // property; the node is consulted only when the name is null or empty.
            if (String.IsNullOrEmpty(_name) && Node != null)
            {
                INamedProperty nameProp = Node.Get<INamedProperty>();
                if (nameProp != null)
                {
                    _name = nameProp.Name;
                }
            }
        }

        private void InitializeFeedbackInfo()
        {
            IFeedbackProperty item = Node != null ? Node.Get<IFeedbackProperty>() : null;

            if (item != null)
            {
                _feedbackStatus = FeedbackController.DoubleToFeedbackStatus(item.FeedbackValue);
            }
        }

        private void InitializeRelevanceInfo()
        {
            IRankedProperty rankProperty = Node != null ? Node.Get<IRankedProperty>() : null;
            if (rankProperty != null)
            {
                _rankValue = rankProperty.RankValue;
            }
        }

        private void InitializeSentReceivedInfo()
        {
            ISentReceivedProperty item = Node != null ? Node.Get<ISentReceivedProperty>() : null;

            if (item != null)
            {
                // The stored time is converted to local time so date grouping and short-date
                // display follow the user's clock.
                _receivedTime = item.DateTime.ToLocalTime();

                if (item.Sender != null)
                {
                    // Starts empty so the sender item is still created when the contact has no
                    // email address or the address has no name.
                    var senderContactDisplayName = string.Empty;

                    IContactProperty senderContactProperty = item.Sender.Get<IContactProperty>();
                    if (senderContactProperty != null && senderContactProperty.EmailAddress != null)
                    {
                        var senderEmailAddress = senderContactProperty.EmailAddress.Get<INamedProperty>();
                        if (senderEmailAddress != null)
                        {
                            senderContactDisplayName = senderEmailAddress.Name;
                        }
                    }
                    _sender = PersonItem.CreateFromNode(item.Sender, senderContactDisplayName);
                }
            }
        }

        private void InitializeSnippetsInfo()
        {
            ISearchSnippetProperty item = Node != null ? Node.Get<ISearchSnippetProperty>() : null;
            if (item != null)
            {
                _searchSnippetProperty = item;
            }
        }

        [Flags]
        protected enum ItemDirection
        {
            Unknown = 0,
            Inbound = 1,
            Outbound = 2,
            /// <summary>
            /// Inbound | Outbound; the value 3 keeps the flags combinable.
            /// </summary>
            InboundOutbound = 3,
            Referencing = 4
        }

        protected ItemDirection GetItemDirection()
        {
            ItemDirection direction = ItemDirection.Unknown;
            IFlagsProperty<ExchangedFlags> item = Node != null ? Node.Get<IFlagsProperty<ExchangedFlags>>() : null;
            IFlagsProperty<ExchangedWithOrReferencingFlags> item2 = Node != null ? Node.Get<IFlagsProperty<ExchangedWithOrReferencingFlags>>() : null;

            Boolean anyReferencing = false;
            // A referencing flag marks the item Referencing; if it is also not exchanged, the
            // exchange flags below are ignored so a pure reference never also counts as sent or
            // received.
            if (item2 != null && (item2.Flags & ExchangedWithOrReferencingFlags.Referencing) > 0)
            {
                direction |= ItemDirection.Referencing;
                if ((item2.Flags & ExchangedWithOrReferencingFlags.ExchangedWith) == 0)
                {
                    anyReferencing = true;
                }      
            }
            if (item != null && !anyReferencing)
            {
                // Only exact matches count: From or Mutual mean outbound, To means inbound; any
                // other combination of exchange flags leaves the direction unchanged.
                bool outbound = item.Flags == ExchangedFlags.From || item.Flags == ExchangedFlags.Mutual;
                bool inbound = item.Flags == ExchangedFlags.To;

                if (outbound)
                {
                    direction |= ItemDirection.Outbound;
                }
                if (inbound)
                {
                    direction |= ItemDirection.Inbound;
                }
            }

            return direction;
        }
        #endregion
        #region Virtuals

        /// <summary>
        /// Checks to see if we can show preview
        /// </summary>
        /// <returns></returns>
        public abstract bool CanShowPreview();

        /// <summary>
        /// Show preview
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="arguments"></param>
        public abstract void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments);

        /// <summary>
        /// Checks if we can launch the item
        /// </summary>
        /// <returns></returns>
        public abstract bool CanLaunch();

        /// <summary>
        /// Launches the cloud item
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="arguments"></param>
        public abstract void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments);

        /// <summary>
        /// Checks to see if we can simply navigate to an item or if we need to bring it up, *eg onto the workspace"
        /// </summary>
        /// <returns></returns>
        public abstract bool CanNavigate();

        /// <summary>
        /// Navigates to the cloud item
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="arguments"></param>
        public abstract void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments);

        /// <summary>
        /// The icon of the item
        /// </summary>
        public abstract System.Drawing.Image Icon { get; }

        /// <summary>
        /// The preview image of the item
        /// </summary>
        public abstract System.Drawing.Image Preview { get; }

        /// <summary>
        /// Returns the preview text of the item
        /// </summary>
        /// <returns></returns>
        public virtual string GetPreviewText()
        {
            return string.Empty;
        }

        /// <summary>
        /// Zero means "equal" for every property unless a subclass overrides it.
        /// </summary>
        public virtual int CompareTo(Item item, ItemProperty property)
        {
            return 0;
        }

        /// <summary>
        /// Returns the group name for an item based on a specific property
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public virtual string GetGroupName(ItemProperty property)
        {
            string groupName = string.Empty;

            if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                // Items without a valid time are gathered under one shared placeholder group
                // instead of a relative date.
                groupName =  HasReceivedTime ? DateUtilities.DateAsRelative(ReceivedTime) : "[Date not available]" ;
            }
            else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
            {
                if (HasSender)
                {
                    groupName = Sender.DisplayName;
                }
            }
            else if (property.Name == ItemPropertyUtilities.ItemTypePropertyName)
            {
                // Unlike the other branches this does not guard Node, so grouping by type needs a
                // node.
                groupName = ItemUtilities.GetNodeKindString(Node.Kind, true);
            }
            else if (property.Name == ItemPropertyUtilities.PersonRolePropertyName)
            {
                ItemDirection direction = GetItemDirection();
                // Checked in order received, sent, about, so an item with several bits set takes
                // the first matching group; with no bits the group name stays empty.
                if ((direction & ItemDirection.Inbound) > 0)
                {
                    groupName = GroupNameReceived;
                }
                else if ((direction & ItemDirection.Outbound) > 0)
                {
                    groupName = GroupNameSent;
                }
                else if ((direction & ItemDirection.Referencing) > 0)
                {
                    groupName = GroupNameReferencing;
                }
            }
            return groupName;
        }

        public double RankValue
        {
            get
            {
                if (!_rankValue.HasValue)
                {
                    // Seeding with 1.0 before reading the node means a node with no rank property
                    // ranks 1.0, not 0.0, and stops the lookup from running again on every read.
                    _rankValue = 1.0;
                    InitializeRelevanceInfo();
                }
                // The fallback to 0.0 only applies if a setter stores null; after the seed above,
                // the value always has a value here.
                return _rankValue ?? 0.0;
            }
            set
            {
                _rankValue = value;
            }
        }

        public virtual object GetPropertyValue(ItemProperty property)
        {
            object result = null;

            if (property.Name == ItemPropertyUtilities.NamePropertyName)
            {
                result = Name;
            }
            else if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                // Returns DateTime.MinValue when the node has no sent/received property; callers
                // should check HasReceivedTime.
                result = ReceivedTime;
            }
            else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
            {
                if (Sender != null)
                {
                    result = Sender.ToString();
                }
            }
            else if (property.Name == ItemPropertyUtilities.RelevancePropertyName)
            {
                result = RankValue;
            }

            return result;
        }

        /// <summary>
        /// Returns a given property value as a string rather than a type object
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public virtual string GetPropertyDisplayValue(ItemProperty property)
        {
            string result = string.Empty;

            if (property.Name == ItemPropertyUtilities.NamePropertyName)
            {
                result = Name;
            }
            else if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                // An invalid time shows as an empty string rather than a date.
                result = ReceivedTime.IsValid() ? ReceivedTime.ToShortDateString() : string.Empty;
            }
            else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
            {
                if (Sender != null)
                {
                    result = Sender.ToString();
                }
            }

            return result;
        }

        public virtual string Key
        {
            get
            {
                // Items without a node all share the empty key, and so the same CloudItemId.
                string key = "";
                if (Node != null)
                {
                    key = Node.Id.ToString();
                }

                return key;
            }
        }

        /// <summary>
        /// The state image of the item
        /// </summary>
        public virtual System.Drawing.Image StateImage
        {
            get { return null; }
        }

        /// <summary>
        /// The badge image of the item
        /// </summary>
        public virtual System.Drawing.Image BadgeImage
        {
            get { return null; }
        }

        /// <summary>
        /// SubItemCount is the number of items in the item if the item is treated as a workspace or person
        /// </summary>
        public virtual int SubItemCount
        {
            get { return 0; }
        }

        protected void RaiseItemUpdated()
        {
            // Reading the event into a local first would avoid a race with a handler being removed
            // between the check and the call.
            if (ItemUpdated != null)
            {
                ItemUpdated(this);
            }
        }

        /// <summary>
        /// Search starting point use this item as the basis for search
        /// </summary>
        /// <param name="controller">
        /// The <see cref="ISearchBarController"/> that holds the search textbox which searches are based on
        /// </param>
        /// <param name="viewArgs">
        /// </param>
        public virtual void Search(ISearchBarController controller, ViewActivatedEventArgs viewArgs)
        {
        }

        #region ICloudItem members

        /// <summary>
        /// The key of the item. Globally unique.
        /// </summary>
        public string CloudItemId
        {
            get { return Key; }
        }

        /// <summary>
        /// The visual description of the ifem.
        /// </summary>
        public string Text
        {
            get { return Name; }
        }

        public virtual ItemType Type
        {
            get { return ItemType.Unknown; }
        }
        #endregion

        #endregion
    }
}
