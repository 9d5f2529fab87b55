/*
 * Shows one person as a name link, a marker shown only when that person is the current Outlook
 * user, and a menu button whose context menu holds send email, schedule meeting, save contact and
 * web search actions. ShowPersonDetails stores the person and the preview flag, and the click
 * handlers act on them later. Each menu handler acts only when Person is set, then reports the
 * click through the application's event dispatcher. Click handlers are attached in the constructor
 * and detached on dispose.
 */
namespace Priberex.Merced.Outlook.Ui.Controls
{
    using System;
    using System.Windows.Forms;
    using Assets;
    using Priberex.Merced.Outlook.Core;
    using Model;
    using Utilities;

    public sealed class PersonActionPanel : PanelEx
    {
        /// <summary>
        /// Each wrapped handler is kept in a field so the same delegate instance can be removed in
        /// UnSubscribeFromEvents; a newly built wrapper would not match and would stay attached.
        /// </summary>
        EventHandler _navigateToSenderHandler;
        EventHandler _actionMenuHandler;
        EventHandler _sendEmailHandler;
        EventHandler _scheduleMeetingHandler;
        EventHandler _saveContactHandler;
        EventHandler _googleSearchHandler;
        EventHandler _linkedInSearchHandler;
        EventHandler _facebookSearchHandler;

        public PersonActionPanel()
        {
            InitializeComponent();

            //Style apply
            nameLink.StyleName = "InfoPanelEntityLink";
            // Images are assigned after InitializeComponent, so these values replace whatever the
            // designer code set.
            youPanel.BackgroundImage = Assets.YouIcon;
            actionMenuButton.Image = Assets.PanelMenu;
            sendEmail.Image = Assets.SendEmail;
            scheduleMeeting.Image = Assets.ScheduleMeeting;
            saveContact.Image = Assets.SaveAsContact;
            googleSearch.Image = Assets.GoogleSearch;
            linkedInSearch.Image = Assets.LinkedInSearch;
            facebookSearch.Image = Assets.FacebookIcon;

            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            // Handlers are built through GenericUtilities.EventHandler, and the resulting Invoke
            // delegate is what both subscribe and unsubscribe use.
            _navigateToSenderHandler = GenericUtilities.EventHandler<object, EventArgs>(OnNavigateToSender).Invoke;
            _actionMenuHandler = GenericUtilities.EventHandler<object, EventArgs>(OnActionMenuButtonClick).Invoke;
            _sendEmailHandler = GenericUtilities.EventHandler<object, EventArgs>(OnSendEmail).Invoke;
            _scheduleMeetingHandler = GenericUtilities.EventHandler<object, EventArgs>(OnScheduleMeeting).Invoke;
            _saveContactHandler = GenericUtilities.EventHandler<object, EventArgs>(OnSaveContact).Invoke;
            _googleSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnGoogleSearch).Invoke;
            _linkedInSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnLinkedInSearch).Invoke;
            _facebookSearchHandler = GenericUtilities.EventHandler<object, EventArgs>(OnFacebookSearch).Invoke;

            nameLink.Click += _navigateToSenderHandler;
            actionMenuButton.Click += _actionMenuHandler;
            sendEmail.Click += _sendEmailHandler;
            scheduleMeeting.Click += _scheduleMeetingHandler;
            saveContact.Click += _saveContactHandler;
            googleSearch.Click += _googleSearchHandler;
            linkedInSearch.Click += _linkedInSearchHandler;
            facebookSearch.Click += _facebookSearchHandler;
        }

        private void UnSubscribeFromEvents()
        {
            // Unsubscribe from events
            nameLink.Click -= _navigateToSenderHandler;
            actionMenuButton.Click -= _actionMenuHandler;
            sendEmail.Click -= _sendEmailHandler;
            scheduleMeeting.Click -= _scheduleMeetingHandler;
            saveContact.Click -= _saveContactHandler;
            googleSearch.Click -= _googleSearchHandler;
            linkedInSearch.Click -= _linkedInSearchHandler;
            facebookSearch.Click -= _facebookSearchHandler;

            // Clearing the fields drops the panel's references to the wrappers once they are
            // detached.
            _navigateToSenderHandler = null;
            _actionMenuHandler = null;
            _sendEmailHandler = null;
            _scheduleMeetingHandler = null;
            _saveContactHandler = null;
            _googleSearchHandler = null;
            _linkedInSearchHandler = null;
            _facebookSearchHandler = null;
        }

        /// <summary>
        /// Decides whether a name click is reported as a preview click or a normal action click.
        /// </summary>
        private bool IsPreview { get; set; }

        public PersonItem Person { get; set; }

        /// <summary>
        /// Can be called again for a new person without clearing first, since every value it sets
        /// is overwritten.
        /// </summary>
        public void ShowPersonDetails(PersonItem person, bool isPreview)
        {
            IsPreview = isPreview;
            Person = person;

            if (OutlookUtilities.IsCurrentUser(person))
            {
                youPanel.Show();
            }
            else
            {
                youPanel.Hide();
            }

            // A null person leaves the previous name text in place; ClearControl is what blanks
            // it.
            if (person != null)
            {
                nameLink.Text = person.DisplayName;
            }

            // We need to set the size of the name link, because the top panel contains auto-sizing container
            // and we need to be able to set the width specifically for the name link.
            nameLink.SizeToText();
        }

        /// <summary>
        /// Controller must be assigned before the name is clicked while Person is set, because it
        /// is dereferenced without a check.
        /// </summary>
        private void OnNavigateToSender(object sender, EventArgs e)
        {
            if (Person != null)
            {
                var viewActivatedEventArgs = new ViewActivatedEventArgs
                {
                    Source = this,
                    SourceType = IsPreview ? EventSourceType.PreviewActionClick : EventSourceType.ActionClick,
                    ActivatedManually = true,
                };

                Controller.NavigateToPerson(Person, viewActivatedEventArgs);
            }
        }

        public Ui.Core.OutlookSideBarController Controller { get; set; }

        /// <summary>
        /// Resets the panel to empty: no person, blank name and no current-user marker.
        /// </summary>
        internal void ClearControl()
        {
            Person = null;

            // Hide all child controls.
            nameLink.Text = String.Empty;
            youPanel.Hide();
        }

        /// <summary>
        /// The menu opens at offset (0, Height) from the button, so with the designer's 13-pixel
        /// height it drops 13 pixels below the button's top-left corner.
        /// </summary>
        private void OnActionMenuButtonClick(object arg1, EventArgs arg2)
        {
            actionMenu.Show(actionMenuButton, 0, actionMenuButton.Height);
        }

        /// <summary>
        /// The click is reported even when no person is set, so the dispatcher sees every menu use.
        /// </summary>
        private void OnSendEmail(object sender, EventArgs e)
        {
            if (Person != null)
            {
                Person.SendEmail();
            }

            NotifyMenuItemClicked(sendEmail);
        }

        private void OnScheduleMeeting(object sender, EventArgs e)
        {
            // A meeting is only scheduled when the person has a non-empty address; otherwise only
            // the notification goes out.
            if (Person != null && !String.IsNullOrEmpty(Person.Address))
            {
                OutlookUtilities.ScheduleMeeting(Person.Address);
            }

            NotifyMenuItemClicked(scheduleMeeting);
        }

        private void OnSaveContact(object sender, EventArgs e)
        {
            if (Person != null)
            {
                Person.AddToContacts();
            }

            NotifyMenuItemClicked(saveContact);
        }

        private void OnGoogleSearch(object sender, EventArgs e)
        {
            if (Person != null)
            {
                WebUtilities.LaunchGoogleSearch(Person.DisplayName);
            }

            NotifyMenuItemClicked(googleSearch);
        }

        private void OnLinkedInSearch(object sender, EventArgs e)
        {
            if (Person != null)
            {
                WebUtilities.LaunchLinkedInPersonSearch(Person.DisplayName);
            }

            NotifyMenuItemClicked(linkedInSearch);
        }

        /// <summary>
        /// The Facebook action depends on the login state at click time, not at the time the person
        /// was shown.
        /// </summary>
        private void OnFacebookSearch(object sender, EventArgs e)
        {
            if (Person != null)
            {
                if (Context.FacebookManager.IsUserLoggedIn)
                {
                    // If user logged in with Facebook launch the person's Facebook page.
                    WebUtilities.LaunchFacebookPage(Person);
                }
                else
                {
                    // If not launch common Facebook people search
                    WebUtilities.LaunchFacebookSearch(Person.DisplayName);
                }
            }
            
            NotifyMenuItemClicked(facebookSearch);
        }

        /// <summary>
        /// Wraps the panel and the chosen menu item in the event args passed to the application's
        /// shared dispatcher.
        /// </summary>
        private void NotifyMenuItemClicked(ToolStripMenuItem menuItem)
        {
            var eventArgs = new MenuItemClickedEventArgs(this, menuItem);
            Context.EventDispatcher.NotifyMenuItemClicked(eventArgs);
        }

        /// <summary>
        /// Read on each access from MercedAddIn, so handlers see whatever context the add-in holds
        /// when the click happens.
        /// </summary>
        private Priberex.Merced.Outlook.Core.ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        /// <summary>
        /// Detaching handlers here stops menu items from calling back into a disposed panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnSubscribeFromEvents();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The flow panel lays out the marker (30 px), the name (100 px) and the button (13 px)
        /// left to right, 143 px in the 164 px panel; hiding the marker lets the name shift to the
        /// left edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            RectangleColors rectangleColors1 = new RectangleColors();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonActionPanel));
            this.content = new System.Windows.Forms.FlowLayoutPanel();
            this.youPanel = new System.Windows.Forms.Panel();
            this.nameLink = new LabelEx(this.components);
            this.actionMenuButton = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.actionMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sendEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.scheduleMeeting = new System.Windows.Forms.ToolStripMenuItem();
            this.saveContact = new System.Windows.Forms.ToolStripMenuItem();
            this.googleSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.linkedInSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.facebookSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.content.SuspendLayout();
            this.actionMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // content
            // 
            this.content.BackColor = System.Drawing.Color.Transparent;
            this.content.Controls.Add(this.youPanel);
            this.content.Controls.Add(this.nameLink);
            this.content.Controls.Add(this.actionMenuButton);
            this.content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.content.Location = new System.Drawing.Point(0, 0);
            this.content.Margin = new System.Windows.Forms.Padding(0);
            this.content.Name = "content";
            this.content.Size = new System.Drawing.Size(164, 13);
            this.content.TabIndex = 0;
            // 
            // youPanel
            // 
            this.youPanel.BackgroundImage = global::Priberex.Merced.Outlook.Ui.Assets.Assets.YouIcon;
            this.youPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.youPanel.Location = new System.Drawing.Point(0, 0);
            this.youPanel.Margin = new System.Windows.Forms.Padding(0);
            this.youPanel.Name = "youPanel";
            this.youPanel.Size = new System.Drawing.Size(30, 13);
            this.youPanel.TabIndex = 21;
            // 
            // nameLink
            // 
            this.nameLink.EmptyText = "";
            this.nameLink.EmptyTextColor = System.Drawing.Color.Gray;
            this.nameLink.Location = new System.Drawing.Point(30, 0);
            this.nameLink.Margin = new System.Windows.Forms.Padding(0);
            this.nameLink.Name = "nameLink";
            this.nameLink.Size = new System.Drawing.Size(100, 13);
            this.nameLink.StyleName = null;
            this.nameLink.TabIndex = 1;
            this.nameLink.Text = "(name)";
            this.nameLink.TextToHighlight = null;
            // 
            // actionMenuButton
            // 
            this.actionMenuButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(203)))), ((int)(((byte)(207)))));
            this.actionMenuButton.BackColorBegin = System.Drawing.Color.Empty;
            this.actionMenuButton.BackColorEnd = System.Drawing.Color.Empty;
            this.actionMenuButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.actionMenuButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(203)))), ((int)(((byte)(207)))));
            this.actionMenuButton.BorderColor = System.Drawing.Color.Empty;
            this.actionMenuButton.BorderWidth = 0;
            this.actionMenuButton.CornerRadius = 0;
            this.actionMenuButton.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.actionMenuButton.Data = null;
            this.actionMenuButton.DisplayName = null;
            this.actionMenuButton.EnableGradient = false;
            this.actionMenuButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.actionMenuButton.FlatAppearance.BorderSize = 0;
            this.actionMenuButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.actionMenuButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.actionMenuButton.HoveredBorderColor = System.Drawing.Color.Empty;
            this.actionMenuButton.HoveredBorderWidth = 0;
            this.actionMenuButton.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.PanelMenu;
            this.actionMenuButton.Location = new System.Drawing.Point(130, 0);
            this.actionMenuButton.Margin = new System.Windows.Forms.Padding(0);
            this.actionMenuButton.Name = "actionMenuButton";
            this.actionMenuButton.Selected = false;
            this.actionMenuButton.Size = new System.Drawing.Size(13, 13);
            this.actionMenuButton.StyleName = "PersonActionPanelMenuButton";
            this.actionMenuButton.TabIndex = 4;
            this.actionMenuButton.TabStop = false;
            this.actionMenuButton.UseVisualStyleBackColor = false;
            // 
            // actionMenu
            // 
            this.actionMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendEmail,
            this.scheduleMeeting,
            this.saveContact,
            this.googleSearch,
            this.linkedInSearch,
            this.facebookSearch});
            this.actionMenu.Name = "contextMenuStrip1";
            this.actionMenu.Size = new System.Drawing.Size(302, 136);
            // 
            // sendEmail
            // 
            this.sendEmail.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.SendEmail;
            this.sendEmail.Name = "sendEmail";
            this.sendEmail.Size = new System.Drawing.Size(301, 22);
            this.sendEmail.Text = "Send email to this person";
            // 
            // scheduleMeeting
            // 
            this.scheduleMeeting.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.ScheduleMeeting;
            this.scheduleMeeting.Name = "scheduleMeeting";
            this.scheduleMeeting.Size = new System.Drawing.Size(301, 22);
            this.scheduleMeeting.Text = "Schedule appointment with this person";
            // 
            // saveContact
            // 
            this.saveContact.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.SaveAsContact;
            this.saveContact.Name = "saveContact";
            this.saveContact.Size = new System.Drawing.Size(301, 22);
            this.saveContact.Text = "Save this person\'s info to Outlook Contacts";
            // 
            // googleSearch
            // 
            this.googleSearch.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.GoogleSearch;
            this.googleSearch.Name = "googleSearch";
            this.googleSearch.Size = new System.Drawing.Size(301, 22);
            this.googleSearch.Text = "Search this person in Google";
            // 
            // linkedInSearch
            // 
            this.linkedInSearch.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.LinkedInSearch;
            this.linkedInSearch.Name = "linkedInSearch";
            this.linkedInSearch.Size = new System.Drawing.Size(301, 22);
            this.linkedInSearch.Text = "Search this person in LinkedIn";
            // 
            // facebookSearch
            // 
            this.facebookSearch.Image = global::Priberex.Merced.Outlook.Ui.Assets.Assets.FacebookIcon;
            this.facebookSearch.Name = "facebookSearch";
            this.facebookSearch.Size = new System.Drawing.Size(301, 22);
            this.facebookSearch.Text = "Search this person in Facebook";
            // 
            // PersonActionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.content);
            this.Name = "PersonActionPanel";
            this.Size = new System.Drawing.Size(164, 13);
            this.content.ResumeLayout(false);
            this.actionMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Controls created in InitializeComponent; the six menu items live only inside actionMenu,
        /// not in the panel's Controls.
        /// </summary>
        private FlowLayoutPanel content;
        private LabelEx nameLink;
        private Panel youPanel;
        private ButtonEx actionMenuButton;
        private ContextMenuStrip actionMenu;
        private ToolStripMenuItem sendEmail;
        private ToolStripMenuItem scheduleMeeting;
        private ToolStripMenuItem saveContact;
        private ToolStripMenuItem googleSearch;
        private ToolStripMenuItem linkedInSearch;
        private ToolStripMenuItem facebookSearch;
        #endregion

    }
}
