/*
 * Dialog where the user types the entry ID of an email or folder. Each text change is passed to
 * the controller, and three public properties let the Open and Forward buttons be enabled and the
 * not-found label be shown. Clicking either button closes the dialog and then calls the matching
 * controller method.
 */
using System;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    public partial class FindEmailDialog : DialogBase
    {
        #region Construction

        /// <summary>
        /// This constructor builds the form.
        /// </summary>
        public FindEmailDialog(FindEmailDialogController controller)
        {
            InitializeComponent();
            SubscribeToEvents();

            // Both buttons start disabled and the label hidden; nothing else in this class changes
            // them except the three properties.
            openButton.Enabled = false;
            forwardButton.Enabled = false;
            emailNotFoundLabel.Visible = false;
            // The handlers read Controller when they run, not when they are subscribed, so
            // assigning it after SubscribeToEvents is enough.
            Controller = controller;
        }
        #endregion

        #region Public Properties
        public bool EmailNotFoundLabelIsVisible
        {
            get { return emailNotFoundLabel.Visible; }
            set { emailNotFoundLabel.Visible = value; }
        }

        public bool OpenButtonIsEnabled
        {
            get { return openButton.Enabled; }
            set { openButton.Enabled = value; }
        }

        public bool ForwardButtonIsEnabled
        {
            get { return forwardButton.Enabled; }
            set { forwardButton.Enabled = value; }
        }

        #endregion

        #region MVC Delegation

        void SubscribeToEvents()
        {
            openButton.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnOpenButtonClicked).Invoke);
            forwardButton.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnForwardButtonClicked).Invoke);
            entryIdTextbox.TextChanged += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnEntryIdTextChanged).Invoke);
        }

        void OnOpenButtonClicked(object sender, EventArgs e)
        {
            // Close runs before the controller is called, so the controller always acts with the
            // dialog already closed.
            Close();
            Controller.OnOpen();
        }

        void OnForwardButtonClicked(object sender, EventArgs e)
        {
            Close();
            Controller.OnForward();
        }

        void OnEntryIdTextChanged(object sender, EventArgs e)
        {
            // The whole current text is passed on every change, including when it becomes empty.
            Controller.OnEntryIdTextChanged(entryIdTextbox.Text);
        }

        FindEmailDialogController Controller 
        {
            get; 
            set;
        }

        #endregion
    }
}
