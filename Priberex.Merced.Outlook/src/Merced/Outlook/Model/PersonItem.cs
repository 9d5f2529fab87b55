using System;
using System.Collections.Generic;

using System.Drawing;
using System.Linq;
using System.Runtime.Remoting.Messaging;

using Priberex.Merced.Core;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Controls.Cloud;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

using Redemption;

namespace Priberex.Merced.Outlook.Model
{
	/// <summary>
	/// Model class to represent a person item in cloud/lookout/receive/sent etc
	/// </summary>
    public class PersonItem : Item, IEmailContact, ISource
    {
	    /// <summary>
	    /// name format of the person.
	    /// will be in the person details section
	    /// </summary>
	    private const string NameFormat = "{0} {1}";

	    /// <summary>
	    /// address of the person
	    /// </summary>
	    private string _address;
		private bool _addressInitialized;

		/// <summary>
		/// whether the node is initialized
		/// </summary>
		private bool _nodeInitialized;

		/// <summary>
		/// whether a thread is already initializing the node.
		/// we dont want multiple threads initializing the node
		/// </summary>
		private bool _isInitializingNode;

		/// <summary>
		/// organization item.
		/// </summary>
		private OrganizationItem _organization;

		/// <summary>
		/// whether the organization is initialized
		/// </summary>
		private bool _organizationInitialized;

	    /// <summary>
	    /// native address of the person
	    /// </summary>
	    private readonly string _nativeAddress;

	    /// <summary>
	    /// native name of the person
	    /// </summary>
	    private readonly string _nativeName;

	    /// <summary>
	    /// address type of the email address - smtp/exchange
	    /// </summary>
	    private readonly AddressType _addressType;

	    /// <summary>
	    /// phone number of the person
	    /// </summary>
	    private string _phoneNumber;
	    private bool _phoneNumberInitialized;

	    /// <summary>
	    /// whether the person can be edited in contacts
	    /// </summary>
	    private bool _canEditInContacts;

	    /// <summary>
	    /// whether the CanEditInContacts has been computed
	    /// </summary>
	    private bool _canEditInContactsInitialized;

	    /// <summary>
	    /// Picture request image
	    /// </summary>
	    private Image _pictureCache;

        /// <summary>
        /// Gets the current profile source for the given person
        /// </summary>
        /// <returns>Returns the profile source</returns>
        public ProfileSource GetCurrentProfileSource()
        {
            return ProfileImageManager.GetCurrentSource(PersonId);
        }

        /// <summary>
        /// Sets the current profile source for the given person
        /// </summary>
        /// <param name="source">The source to set</param>
        public void SetCurrentProfileSource(ProfileSource source)
        {
            ProfileImageManager.SetCurrentSource(PersonId, source);
        }

        /// <summary>
        /// Gets the excluded profile source for the given person
        /// </summary>
        /// <returns>Returns the excluded profile source</returns>
        public IEnumerable<ProfileSource> GetExcludedProfileSources()
        {
            return ProfileImageManager.GetExcludedSources(PersonId);
        }

        /// <summary>
        /// Sets the excluded profile source for the given person
        /// </summary>
        /// <param name="source">The source to exclude</param>
        public void SetExcludedProfileSource(ProfileSource source)
        {
            ProfileImageManager.SetExcludedSource(PersonId, source);
        }

        /// <summary>
        /// Excludes the current profile source for the specified person
        /// </summary>
        public void ExcludeCurrentProfileSource()
        {
            ProfileImageManager.ExcludeCurrentSource(PersonId);
        }

	    public bool IsProfileSourceExcluded(ProfileSource source)
	    {
		    return ProfileImageManager.IsSourceExcluded(PersonId, source);
	    }

        /// <summary>
        /// Gets the profile image manager associated with this item
        /// </summary>
        private IProfileImageManager ProfileImageManager
        {
	        get
	        {
		        return Context.ProfileImageManager;
	        }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="relatedInfo">node backing the item</param>
        /// <param name="name">name of the item</param>
        /// <param name="address">email address of the item</param>
        public PersonItem(INode relatedInfo, string name, string address, string nativeName, string nativeAddress, AddressType addressType, string phoneNumber)
            : base(relatedInfo, name)
        {
            _address = address;
	        _nativeAddress = nativeAddress;
	        _nativeName = nativeName;
	        _addressType = addressType;
            _phoneNumber = phoneNumber;
        }


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="relatedInfo">node backing the item</param>
        protected PersonItem(INode relatedInfo)
            : base(relatedInfo)
        {
        }
		
	/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="relatedInfo">node backing the item</param>
		/// <param name="address">address of the person</param>
	    protected PersonItem(INode relatedInfo, string address) : base(relatedInfo)
        {
            _address = address;
        }


		/// <summary>
		/// Returns the type of the item - project/contact etc
		/// </summary>
		public override ItemType Type
		{
			get
			{
				return ItemType.Person;
			}
		}

		/// <summary>
		/// Creates a PersonItem from the underlying 3P node. Returns null if the item is invalid
		/// </summary>
		/// <param name="node">node peg to person item</param>
		/// <returns>created person item. Returns null, if item is invalid</returns>
	    public static PersonItem CreateFromNode(INode node)
	    {
	        return CreateFromNode(node, string.Empty);
	    }
		
        /// <summary>
        /// Creates a PersonItem from the underlying 3P node. Returns null if the item is invalid
        /// </summary>
        /// <param name="node">node peg to person item</param>
        /// <param name="emailAddress">email address</param>
        /// <returns>created person item. Returns null, if item is invalid</returns>
        public static PersonItem CreateFromNode(INode node, string emailAddress)
        {
		    PersonItem result = null;
			
		    var item = new PersonItem(node, emailAddress);
		    if (item.IsValidPerson())
		    {
				result = item;
		    }
		    else
		    {
				LogUtilities.LogFormattedMethodInfo("Cannot create person item from node. Email=[{0}]", emailAddress);
		    }

            return result;
        }

		/// <summary>
		/// Creates a PersonItem from message item
		/// </summary>
        /// <param name="item">message item</param>
        public static PersonItem CreateFromMessageItem(MessageItem item)
	    {
			PersonItem result = null;

			if (item != null && item.Node != null)
			{
				// Get the sent/received property of the node
				ISentReceivedProperty sentReceivedProperty = item.Node.Get<ISentReceivedProperty>();
				if (sentReceivedProperty != null)
				{
					// Get the sender node
					INode senderNode = sentReceivedProperty.Sender;

					// get the contact property
					IContactProperty contactProperty = sentReceivedProperty.Sender.Get<IContactProperty>();
					// A sender that has no contact email is logged; a sender that has one but
					// fails IsValidPerson is dropped without a log entry.
					if (contactProperty != null && contactProperty.EmailAddress != null)
					{
						// if the contact property exists, fetch the email address from it
						INamedProperty namedProperty = contactProperty.EmailAddress.Get<INamedProperty>();
						// Assumes the email node always has an INamedProperty; the result is not
						// checked for null.
						string address = namedProperty.Name;

						PersonItem personItem = new PersonItem(senderNode, address);
						if (personItem.IsValidPerson())
						{
							result = personItem;
						}
					}
					else
					{
                        LogUtilities.LogMethodInfo("Cannot create person item from message item");
					}
				}
			}

			return result;
	    }

		/// <summary>
		/// Creates a person item from a mail item
        /// </summary>
        /// <param name="mailItem">outlook mail item</param>
        public static PersonItem CreateFromMailItem(RDOMail mailItem)
		{
			using (LogMethodInfoScope scope = LogMethodInfoScope.Create())
			{
                PersonItem item = null;

                if (mailItem != null && mailItem.IsValid())
                {
                    RDOAddressEntry sender = null;

                    // SentOnBehalfOf is tried first so a delegate-sent message is shown as coming
                    // from the represented person; the empty catch blocks treat an inaccessible
                    // property the same as a missing sender.
                    try
                    {
                        sender = mailItem.SentOnBehalfOf;
                    }
                    catch (Exception) { }

                    if (sender == null)
                    {
                        try
                        {
                            sender = mailItem.Sender;
                        }
                        catch (Exception) { }
                    }

                    if (sender != null && sender.IsValid())
                    {
	                    using (ComObjectScope senderScope = ComObjectScope.Create(sender))
	                    {

		                    string nativeName = sender.Name;
		                    string nativeAddress = sender.SMTPAddress;
		                    string name = sender.Name;
		                    // First and last names are used only when both are present; otherwise
		                    // the display name is cleaned of annotations.
		                    if (!string.IsNullOrEmpty(sender.FirstName) && !string.IsNullOrEmpty(sender.LastName))
		                    {
			                    string first = sender.FirstName.Trim();
			                    string last = sender.LastName.Trim();
			                    name = string.Format(NameFormat, first, last);
		                    }
		                    else
		                    {
			                    // Remove the memo/annotation field in the name
			                    name = name.RemoveAnnotations();
		                    }

		                    string address = sender.SMTPAddress;
		                    AddressType addressType = AddressType.Smtp;

		                    // An empty SMTP address (which can happen for Exchange senders) falls
		                    // back to the raw sender address, and the address type is then taken
		                    // from the mail item rather than assumed SMTP.
		                    if (string.IsNullOrEmpty(address))
		                    {
			                    address = mailItem.SenderEmailAddress;
			                    addressType = mailItem.SenderAddressType();
		                    }

		                    // Remove the memo/annotation field in the native name
		                    if (!string.IsNullOrEmpty(nativeName))
		                    {
			                    nativeName = nativeName.RemoveAnnotations();
		                    }

		                    LogUtilities.LogMethodInfo(string.Format("Creating PersonItem for Name={0}; Address={1}", name, address));
		                    // The node is null here and is resolved later, when Node is first
		                    // read.
		                    item = new PersonItem(null, name, address, nativeName, nativeAddress, addressType, string.Empty);
	                    }
                    }
                    // Outlook RSS items
                    else if (mailItem is RDORssItem)
                    {
                        item = CreateFromRssItem((RDORssItem)mailItem);
                    }
                    else
                    {
                        // The last fallback gives null when both sender name and address are
                        // empty.
                        item = CreateFromSenderData(mailItem.SenderName, mailItem.SenderEmailAddress, mailItem.SenderAddressType());
                    }
                }

                return item;		        
            }
			
		}

		/// <summary>
		/// Creates a person item from a RSS mail item
		/// </summary>
        /// <param name="rssItem">mail item</param>
        private static PersonItem CreateFromRssItem(RDORssItem rssItem)
		{
			PersonItem item = null;

			try
			{
				item = new PersonItem(null, rssItem.SenderName, string.Empty, rssItem.SenderName, string.Empty, AddressType.Smtp, string.Empty);
			}
			catch (Exception)
			{
			}

			return item;
		}

		/// <summary>
		/// Creates a person item from sender data
		/// </summary>
		/// <param name="senderName">name of the sender</param>
		/// <param name="senderEmailAddress">email address</param>
		/// <param name="senderEmailAddressType">type of the address</param>
		/// <returns>Created person item</returns>
		private static PersonItem CreateFromSenderData(string senderName, string senderEmailAddress, AddressType senderEmailAddressType)
		{
			PersonItem item = null;

			try
			{
				if (!string.IsNullOrEmpty(senderName) || !string.IsNullOrEmpty(senderEmailAddress))
				{
					item = new PersonItem(null, senderName, senderEmailAddress, senderName, senderEmailAddress, senderEmailAddressType, string.Empty);
				}
			}
			catch (Exception)
			{
			}

			return item;
		}

        /// <summary>
        /// Creates a person item from a mail recipient
        /// </summary>
        /// <param name="mailRecipient">mail recipient which is from outlook message</param>
        public static PersonItem CreateFromRecipientItem(RDORecipient mailRecipient)
        {
            PersonItem item = null;

	        if (mailRecipient != null && mailRecipient.AddressEntry != null && mailRecipient.AddressEntry.IsValid())
            {
                // With both names empty this yields a single space, which is non-empty, so the
                // item will still pass IsValidPerson.
                string name = string.Format(NameFormat, mailRecipient.AddressEntry.FirstName, mailRecipient.AddressEntry.LastName);

                LogUtilities.LogMethodInfo(string.Format("Creating PersonItem from mail recipient. Name={0}", name));
		        item = Create(null, name, mailRecipient.AddressEntry.SMTPAddress, mailRecipient.AddressEntry.Type);
            }

            return item;
        }


		/// <summary>
		/// Returns the person details
		/// </summary>
		private string PersonDetails
		{
			get
			{
				string name = OrganizationName;
				if (string.IsNullOrEmpty(name))
				{
					name = Address;
				}
				return name;
			}
		}

	    /// <summary>
	    /// Returns the value of the given property
		/// </summary>
		/// <param name="property">property to get</param>
		/// <returns>property value</returns>
		public override object GetPropertyValue(ItemProperty property)
		{
			// This calls the base display value rather than this class's override, so the role
			// fallback below returns the PersonRoleType enum, not the "Sender"/"Recipient" text.
			var displayValue = base.GetPropertyDisplayValue(property);
			object value = displayValue;

			if (string.IsNullOrEmpty(displayValue))
			{
				if (property.Name == ItemPropertyUtilities.PersonDetailsPropertyName)
				{
					value = PersonDetails;
				}
				else if (property.Name == ItemPropertyUtilities.PersonRolePropertyName)
				{
					value = RoleType;
				}
			}

			return value;
		}


		/// <summary>
		/// Returns the display value of the given property
		/// </summary>
		/// <param name="property">property to return value for</param>
		public override string GetPropertyDisplayValue(ItemProperty property)
		{
			string displayValue = base.GetPropertyDisplayValue(property);
			if (string.IsNullOrEmpty(displayValue))
			{
				if (property.Name == ItemPropertyUtilities.PersonDetailsPropertyName)
				{
					displayValue = PersonDetails;
				}
				else if (property.Name == ItemPropertyUtilities.PersonRolePropertyName)
				{
					if (BaseNode != null && BaseNode.Has<ISentReceivedProperty>())
					{
						ISentReceivedProperty p = BaseNode.Get<ISentReceivedProperty>();
						// Any person on the message who is not the sender is reported as a
						// recipient, and To, Cc and Bcc are not told apart.
						if (p.Sender.Id == Node.Id)
						{
							displayValue = "Sender";
						}
						else
						{
							displayValue = "Recipient";
						}
					}
				}
			}

			return displayValue;
		}

		/// <summary>
		/// Gets source attributes
		/// </summary>
        public IEnumerable<KeyValuePair<string, string>> SourceAttributes
        {
            get
            {
                yield break;
            }
        }

		/// <summary>
		/// Returns the person role type - From/To/Cc/Bcc
		/// </summary>
		public PersonRoleType RoleType
		{
			get
			{
				PersonRoleType roleType = PersonRoleType.Unknown;
				if (BaseNode != null && BaseNode.Has<ISentReceivedProperty>())
				{
					ISentReceivedProperty p = BaseNode.Get<ISentReceivedProperty>();
					if (p.Sender.Id == Node.Id)
					{
						roleType = PersonRoleType.Sender;
					}
					else
					{
						// Every non-sender is mapped to the To role.
						roleType = PersonRoleType.RecepientTo;
					}
				}
				return roleType;
			}
		}

		/// <summary>
		/// Returns the person organization
		/// </summary>
		public string OrganizationName
		{
			get
			{
				string name = string.Empty;
				if (Organization != null && Organization.Node.Has<INamedProperty>())
				{
					INamedProperty n = Organization.Node.Get<INamedProperty>();
					name = n.Name;
				}
				return name;
			}
		}

		/// <summary>
		/// Underlying 3P node backing the item
		/// </summary>
		public override INode Node
		{
			get
			{
				// The guard flag stops the query below from running again while a lookup is
				// already in progress, for example when Name or Address re-enter Node; during that
				// window the getter returns the bare base node, which may be null.
				if (!_nodeInitialized && !_isInitializingNode)
				{
					if (base.Node == null)
					{
						_isInitializingNode = true;

						// Some person items were being created from just the email addresses
                        // .. The name would be an e-mail address.. So when we search by name, no results would be returned and nothing would render in the UI
                        // Check for email as the name here, so no weirdness gets passed to indexing code
                        var personName = EmailUtilities.IsEmailAddress(Name) ? string.Empty : Name;
				        var emailAddress = EmailUtilities.IsEmailAddress(Address) ? Address.ToLower() : string.Empty;
						
						// Person name is there -- try and get the node by name
						if (!string.IsNullOrEmpty(personName))
						{
							INode node = null;

							LogUtilities.LogMethodInfo("Trying to find person node by name " + personName);
                            if (Context.QueryService.TryGetNodeByName(NodeKind.Person, personName, out node))
							{
								base.Node = node;
							}
						}
							// Fetch the node by email address
						if (base.Node == null && !string.IsNullOrEmpty(emailAddress))
						{
							INode node = null;

							LogUtilities.LogMethodInfo("Trying to find email node by email address " + emailAddress);
							if (Context.QueryService.TryGetNodeByName(NodeKind.EmailAddress, emailAddress, out node))
							{
                                LogUtilities.LogMethodInfo("Trying to find person node by email node");
                                // An email node can map to several people; only the first is used,
                                // and an empty result leaves base.Node null.
                                INode personNode = Context.QueryService.GetEmailAddressPeople(node.Id).FirstOrDefault();

								base.Node = personNode;
							}
						}

						_isInitializingNode = false;
					}

					// Set even when no node was found, so a failed lookup is not repeated on later
					// reads.
					_nodeInitialized = true;
				}

				return base.Node;
			}
		}

		/// <summary>
		/// Returns the normalized address (lower case) of the person
		/// </summary>
		public string NormalizedAddress
		{
			get
			{
				string address = Address;
				if (!string.IsNullOrEmpty(address))
				{
					address = address.ToLower();
				}
				return address;
			}
		}

		/// <summary>
		/// email address of the person
		/// </summary>
		public string Address
		{
			get
			{
				if (!_addressInitialized)
				{
					// The lookup runs only once; an address given at construction is never
					// replaced by the one on the node, and a null node simply leaves the address
					// empty.
					if (string.IsNullOrEmpty(_address) && Node != null)
					{
						INode addressNode = null;
						if (Node.Has<IContactProperty>())
						{
							IContactProperty contactProperty = Node.Get<IContactProperty>();
							addressNode = contactProperty.EmailAddress;
						}
						if (addressNode != null && addressNode.Has<INamedProperty>())
						{
							INamedProperty namedProperty = addressNode.Get<INamedProperty>();
							_address = namedProperty.Name;
						}
					}
					_addressInitialized = true;
				}

				return _address;
			}
		}

		/// <summary>
		/// organization of the contact
		/// </summary>
		public OrganizationItem Organization
		{
			get
			{
				if (!_organizationInitialized)
				{
					if (Node != null)
					{
						INode organizationNode = null;
						if (Node.Has<IContactProperty>())
						{
							IContactProperty contactProperty = Node.Get<IContactProperty>();
							organizationNode = contactProperty.Organization;
						}
						if (organizationNode != null)
						{
							_organization = OrganizationItem.CreateFromNode(organizationNode);
						}
					}

					_organizationInitialized = true;
				}

				return _organization;
			}
		}
        /// <summary>
        /// Name as found in Outlook
        /// </summary>
        string IEmailContact.Name
        {
	        get
	        {
		        return _nativeName;
	        }
        }

		/// <summary>
		/// address as tracked in outlook
		/// </summary>
        string IEmailContact.Address
        {
	        get
	        {
		        return _nativeAddress;
	        }
        }

		/// <summary>
		/// phone number as tracked in outlook
		/// </summary>
		string IEmailContact.PhoneNumber
        {
	        get
	        {
		        return _phoneNumber;
	        }
        }

		/// <summary>
		/// phone number of the person 
		/// </summary>
		public string PhoneNumber
		{
			get
			{
				if (!_phoneNumberInitialized)
				{
					if (string.IsNullOrEmpty(_phoneNumber) && Node != null)
					{
						INode phoneNode = null;
						if (Node.Has<IContactProperty>())
						{
							IContactProperty contactProperty = Node.Get<IContactProperty>();
							phoneNode = contactProperty.PhoneNumber;
						}
						if (phoneNode != null && phoneNode.Has<INamedProperty>())
						{
							INamedProperty namedProperty = phoneNode.Get<INamedProperty>();
							_phoneNumber = namedProperty.Name;
						}
					}

					_phoneNumberInitialized = true;
				}

				return _phoneNumber;
			}
		}

		/// <summary>
		/// address type
		/// </summary>
		AddressType IEmailContact.AddressType
        {
	        get
	        {
		        return _addressType;
	        }
        }

		/// <summary>
		/// Display name of the person - Name if available else address
		/// </summary>
		public string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(Name))
				{
					return Name;
				}
				return Address;
			}
		}

		/// <summary>
		/// Returns the display name of the person
		/// </summary>
		/// <returns>name of the person</returns>
		public override string ToString()
		{
			return DisplayName;
		}

	    /// <summary>
	    /// Returns whether the person is valid or not
	    /// </summary>
	    /// <returns>true if the person is valid, false otherwise</returns>
	    public bool IsValidPerson()
		{
			bool isValid = true;

			// Validate person
			if (string.IsNullOrEmpty(Address) && string.IsNullOrEmpty(Name))
			{
				isValid = false;
			}

			return isValid;
		}

		/// <summary>
		/// Creates a person item from item properties
		/// </summary>
		/// <param name="relatedInfo">node backing the item</param>
		/// <param name="name">name of the person</param>
		/// <param name="address">address of the person</param>
		/// <param name="type">address type</param>
		/// <returns>created person item</returns>
		public static PersonItem Create(INode relatedInfo, string name, string address, string type)
		{
			return Create(relatedInfo, name, address, type, string.Empty);
		}

		/// <summary>
		/// Create a normalized person item
		/// </summary>
		/// <remarks>This is required because, Outlook stores name + address in various formats and we need to convert them to the same
		/// so that indexing/searching will work consistently. If the address type cannot be determined, we assume it is an email address as Outlook
		/// renders all unknown email address types as "EX" and points them to a substitute type of SMTP - This is exactly how outlook behaves (as of writing this comment)</remarks>
		/// <param name="relatedInfo">node backing the item</param>
		/// <param name="name">name of the person</param>
		/// <param name="address">address of the person</param>
		/// <param name="type">address type</param>
		/// <param name="phoneNumber">phone number of the contact</param>
		/// <returns>created person item</returns>
		public static PersonItem Create(INode relatedInfo, string name, string address, string type, string phoneNumber)
		{
			using (LogMethodInfoScope scope = LogMethodInfoScope.Create())
			{
				PersonItem item = null;
				AddressType addressType = AddressType.Smtp;
				// Only the literal type "EX" is treated as Exchange; any other value, including
				// null, counts as SMTP.
				if (type == "EX")
				{
					addressType = AddressType.Exchange;
				}

				// If the address is an email address FORCE it to become a SMTP email item
				if (item == null && EmailUtilities.IsEmailAddress(address))
				{
					// Treat the address as the name of the entity if there is no name
					string calculatedName = string.IsNullOrEmpty(name) ? address : name;
					item = new PersonItem(relatedInfo, calculatedName, address, name, address, addressType, phoneNumber);
				}

				// This is to handle instances where the address contains outlook email addresses
				if (item == null && EmailUtilities.IsOutlookEmailAddress(address))
				{
					// The display name and address are parsed out of the Outlook-form string,
					// while the raw name and address are still kept as the values exposed through
					// IEmailContact.
					item = new PersonItem(relatedInfo, EmailUtilities.GetDisplayNameFromOutlookEmailAddress(address), EmailUtilities.GetEmailFromOutlookEmailAddress(address), name, address, addressType, phoneNumber);
				}

				// This is to handle instances where the name contains outlook email addresses
				if (item == null && EmailUtilities.IsOutlookEmailAddress(name))
				{
					item = new PersonItem(relatedInfo, EmailUtilities.GetDisplayNameFromOutlookEmailAddress(name), EmailUtilities.GetEmailFromOutlookEmailAddress(name), name, address, addressType, phoneNumber);
				}

				// Create failsafe
				if (item == null)
				{
					// Ok.. still not able to determine.. So create the item with what we have
					item = new PersonItem(relatedInfo, name, address, name, address, addressType, phoneNumber);
				}

				return item;
			}
		}

        /// <summary>
        /// Whether the item can show a preview
        /// </summary>
        public override bool CanShowPreview()
        {
            return true;
        }

        /// <summary>
        /// id associated with the person
        /// </summary>
        public string PersonId
        {
            get
            {
                return Key;
            }
        }

        /// <summary>
        /// Returns the default icon
        /// </summary>
        public override Image Icon
        {
            get
            {
                return Priberex.Merced.Outlook.Ui.Assets.Assets.ListItemPerson;
            }
        }

        /// <summary>
        /// Whether the item can be launched
        /// </summary>
        /// <returns>true if the item can be launched, false otherwise</returns>
        public override bool CanLaunch()
        {
            return false;
        }

        /// <summary>
        /// Whether the item can be navigated to by the controller
        /// </summary>
        /// <returns>true if the item can be navigated to, false otherwise</returns>
        public override bool CanNavigate()
        {
            return true;
        }

        /// <summary>
        /// Shows the person profile preview control in the outlook sidebar
        /// </summary>
        /// <param name="controller">sideebar controller to host the preview</param>
        /// <param name="arguments">arguments for the preview</param>
        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {
            controller.ShowPersonPreview(this, arguments);
        }

		/// <summary>
		/// Launches the item
		/// </summary>
		/// <param name="controller">controller class to handle navigation/channging UI</param>
		/// <param name="arguments">arguments passed to the controller from the UI</param>
		public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
		{
			Navigate(controller, arguments);
		}

	    /// <summary>
	    /// Navigates the associated to person item
	    /// </summary>
	    /// <param name="controller">navigation controller</param>
	    /// <param name="arguments">arbitrary arguments given by the caller</param>
	    public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
	    {
		    controller.NavigateToPerson(this, arguments);
	    }

	    /// <summary>
	    /// Whether the person can send email or not
	    /// </summary>
	    /// <returns></returns>
	    public bool CanSendEmail()
        {
	        return !string.IsNullOrEmpty(Address);
        }

		/// <summary>
		/// Sends email to the person
		/// </summary>
		public void SendEmail()
		{
			if (CanSendEmail())
			{
				OutlookUtilities.SendEmail(this.Address);
			}
		}

		/// <summary>
		/// Whether the person can schedule a meeting or not
		/// </summary>
		/// <returns></returns>
		public bool CanScheduleAppointment()
		{
			return !string.IsNullOrEmpty(Address);
		}

		/// <summary>
		/// Schedules an appointment with the person
		/// </summary>
		public void ScheduleAppointment()
		{
			if (CanScheduleAppointment())
			{
				OutlookUtilities.ScheduleMeeting(this.Address);
			}
		}

		/// <summary>
		/// Whether the person can have the option to be added to contact or not
		/// </summary>
		/// <returns>true if the person can be added to contacts, false otherwise</returns>
		public bool CanAddToContacts()
		{
			// Adding is offered only when the person is not already editable and has both a name
			// and an address.
			return !CanEditInContacts() && HasCompleteContactInfo();
		}

		/// <summary>
		/// Adds the person to contact
		/// </summary>
		public void AddToContacts()
		{
			OutlookUtilities.AddToContacts(this);
			// Resetting the cache makes the next CanEditInContacts call ask Outlook again, so the
			// add option changes to edit once the contact exists.
			_canEditInContactsInitialized = false;
		}

	    /// <summary>
	    /// Tests whether the person can be edited in contacts
	    /// </summary>
	    /// <returns>true if the person can be edited in contacts, false otherwise</returns>
	    public bool CanEditInContacts()
	    {
            if (!_canEditInContactsInitialized)
            {
                // The result is cached, so contacts added or removed outside AddToContacts are not
                // seen until the flag is reset.
                _canEditInContacts = HasCompleteContactInfo() &&
                    OutlookUtilities.CanEditInContacts(this);

                _canEditInContactsInitialized = true;
            }
	        return _canEditInContacts;
	    }

	    /// <summary>
	    /// Shows the person in contacts, provided it is present there
	    /// </summary>
	    public void EditInContacts()
	    {
	        if (CanEditInContacts())
	        {
				OutlookUtilities.AddToContacts(this);
	        }
	    }

	    /// <summary>
        /// Tests whether the person has all the associated attributes
        /// </summary>
        /// <returns>true if the person has all the attributes, false otherwise</returns>
        private bool HasCompleteContactInfo()
        {
            // Check a few things to see if we have all the data on this person
            // .. Name
            // .. Email
            return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Address);
        }
        
        public override Image Preview
        {
            get
            {
                // Only a real picture is cached; the placeholder is returned without caching so
                // that later reads ask for the image again.
                var image = _pictureCache;
                if (image == null)
                {
                    image = ItemImageUtilities.GetPersonImage(this, PictureRequestCallback);
                    if (image == null)
                        image = Priberex.Merced.Outlook.Ui.Assets.Assets.PicturePlaceholderSmall;
                    else
                        _pictureCache = image;
                }
                return image;
            }
        }

        private void PictureRequestCallback(PersonItem personItem, Image personImage)
        {
            // The callback can arrive later with a picture fetched asynchronously; it is ignored
            // unless it is for this same instance, and then it updates the cache and raises
            // ItemUpdated so the view redraws.
            if (personImage != null && personItem == this)
            {
                _pictureCache = personImage;
                RaiseItemUpdated();
            }
        }
    }
}
