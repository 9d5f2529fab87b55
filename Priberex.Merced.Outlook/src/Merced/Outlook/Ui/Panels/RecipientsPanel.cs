/*
 * Lists the people on a mail message or an appointment as a double-line list of person items with
 * pictures. Each Initialize method clears the list, adds every person through AddPerson, and only
 * then refreshes the header and the control. For a mail, the sender is added before the
 * recipients, and CC recipients are always left out. GetItemImage shows a person's picture when
 * one is available, and pictures that arrive later are applied through PictureRequestCallback.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Panels
{
	public class RecipientsPanel : ListItemsPanel
	{
		#region Constructors

        public RecipientsPanel()
		{
            Icon = Assets.Assets.ListPeople;
            HeaderPrefix = Resources.ListHeaderPeople;
            NodeKind = NodeKind.Person;

            RowSize = ItemSize.DoubleLine;
            EnableItemIcons = true;

            ItemPropertyDisplay display;

            // The details column is 150 pixels wide and left aligned, and it takes its text color
            // from the item style's SubItemColor entry, falling back to the default color when the
            // style has none.
            display = new ItemPropertyDisplay(ItemPropertyUtilities.PersonDetailsPropertyName);
            display.TextAlign = HorizontalAlignment.Left;
            display.Width = 150;
            display.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);
            AddProperty(display);

            var rolePropertyName = ItemPropertyUtilities.PersonRolePropertyName;
            var property = new ItemProperty(rolePropertyName);

            // The role property is only registered for sorting; no ItemPropertyDisplay is built
            // for it here.
            AddSortableProperty(property);

			//
			// This panel uses a simpler item layout to display the sub-items.
			//
			ListView.ItemLayout = ListViewItemLayout.HorizontalDoubleLine;
        }

        #endregion

		//
		// Implementation.
		//
		#region Public methods

        public void InitializeMailRecipients(Redemption.RDOMail mailItem)
        {
			// Clearing first keeps people from the previously shown item out of the list, and the
			// sender is added before any recipient.
			ClearControl();

		    var senderName = mailItem.SenderName;
		    AddPerson(senderName, mailItem.SenderEmailAddress, mailItem.SenderEmailType);

		    var actualRecipients = mailItem.Recipients;
            InitializeRecipients(actualRecipients);
            // The recipients collection is released only after every entry has been read, and
            // before the header is refreshed.
            Priberex.Merced.Utilities.ComUtilities.ReleaseComObject(actualRecipients);

            UpdateHeader();
			UpdateControl();
        }

        public void InitializeAppointmentRecipients(Redemption.RDOAppointmentItem appointmentItem)
        {
            ClearControl();

            var actualRecipients = appointmentItem.Recipients;
            InitializeRecipients(actualRecipients);
            Priberex.Merced.Utilities.ComUtilities.ReleaseComObject(actualRecipients);

            UpdateHeader();
            UpdateControl();
        }

        void InitializeRecipients(Redemption.RDORecipients recipients)
        {
			CurrentItem = View.CurrentItem;
			CurrentException = null;

            // Recipients are indexed from 1 to Count inclusive. Null entries and CC recipients are
            // skipped, and the type passed on is the address entry's type, not the recipient's.
            for (int index = 1; index <= recipients.Count; index++)
            {
                Redemption.RDORecipient recipient = recipients[index];
            
                if (recipient != null && recipient.Type != (int)Redemption.rdoRecipientType.olCC)
                {
					AddPerson(recipient.Name, recipient.Address, recipient.AddressEntry.Type);
                }

                // Each recipient is released inside the loop, whether or not it was added.
                Priberex.Merced.Utilities.ComUtilities.ReleaseComObject(recipient);
            }

			// Listeners are notified and the control is marked loaded once per call, after the
			// whole loop has run.
			RaiseContentChanged();
			OnControlLoaded();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the new list item, or null when the name or address is empty or
        /// PersonItem.Create gives no valid person. For example, an entry with a name but an empty
        /// address adds nothing.
        /// </summary>
        private ListViewItemEx AddPerson(string name, string address, string type)
        {
            ListViewItemEx item = null;
			var validPerson = !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(address);
			
            if (validPerson)
            {
                var person = PersonItem.Create(null, name, address, type);

                if (person != null && person.IsValidPerson())
                {
                    item = AddItemToList(person);
                }
            }
            return item;
        }

		protected override Image GetItemImage(Item item)
		{
			// Starts from the base image and swaps in the person's picture only when
			// GetPersonImage returns one; the callback lets a picture delivered later update the
			// row.
			var itemImage = base.GetItemImage(item);
			var personItem = item as PersonItem;

			if (personItem != null)
			{
				var personImage = ItemImageUtilities.GetPersonImage(personItem, PictureRequestCallback);

				if (personImage != null)
				{
					itemImage = personImage;
				}
			}

			return itemImage;
		}

		private void PictureRequestCallback(PersonItem personItem, Image personImage)
		{
			// Null pictures are ignored and the current image stays; any other picture is applied
			// through UiUtilities.Invoke.
			if (personImage != null)
			{
				UiUtilities.Invoke(() => UpdateItemImage(personItem, personImage));
			}
		}
		#endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RecipientsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RecipientsPanel";
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components;
	}
}
