/*
 * A report window that collects error texts in one multiline box and lets the user copy, clear,
 * email or close them. ReportError appends each text under a timestamped header, increments a
 * static counter shared by every instance, moves the caret to the end and shows the count in the
 * title. The ErrorText property keeps the backing string and the text box in step, so all handlers
 * read and write through it. The buttons are wired in SubscribeToEvents, which must run after
 * InitializeComponent creates them.
 */
namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Utilities;
    using Properties;

    public class ExceptionDialog : DialogBase
    {
        /// <summary>
        /// A header goes before each report; ExceptionSeparator goes between reports and never
        /// before the first one.
        /// </summary>
        private static readonly string ExceptionHeaderFormat = "***** {0} \r\n";
        private static readonly string ExceptionSeparator = "\r\n\r\n";
        private static readonly string TitlePrefix = string.Format("{0} Report", Resources.ApplicationName);
        private static readonly string TitleSuffixFormat = " ({0})";

        private IContainer components;
        private Button openButton;
        private Button sendReportButton;
        private TextBox textError;
        private Button clearButton;
        private Button copyToClipboardButton;
        private Label label2;
        private Label label1;

        private string __errorText = string.Empty;

        public ExceptionDialog()
        {
            InitializeComponent();
            SubscribeToEvents();
        }

        #region Properties
        private string ErrorText
        {
            get
            {
                return __errorText;
            }
            set
            {
                __errorText = value;
                textError.Text = value;
            }
        }

        /// <summary>
        /// Static, so the count is shared by all dialog instances and survives closing one; only
        /// ClearContent resets it.
        /// </summary>
        private static int ErrorCount { get; set; }
        #endregion

        #region Public methods
        public void ClearContent()
        {
            ErrorText = string.Empty;
            ErrorCount = 0;
        }

        public void ReportError(string text)
        {
            ErrorCount++;

            // Example: with an empty box, ReportError("A") gives "***** <time> \r\nA". A second
            // call, ReportError("B"), appends "\r\n\r\n***** <time> \r\nB", and the title becomes
            // "<name> Report (2)".
            string errorText = ErrorText;
            if (!string.IsNullOrEmpty(errorText))
            {
                errorText += ExceptionSeparator;
            }

            errorText += string.Format(ExceptionHeaderFormat, DateTime.Now.ToShortDateTimeString());
            errorText += text;
            ErrorText = errorText;

            // Collapses any selection and puts the caret after the last character, so the new text
            // is not left selected.
            textError.SelectionLength = 0;
            textError.SelectionStart = textError.Text.Length;

            UpdateTitle();
        }
        #endregion

        #region Control handlers
        /// <summary>
        /// Called from the constructor after InitializeComponent; before that, the button fields
        /// are null and subscribing would throw.
        /// </summary>
        private void SubscribeToEvents()
        {
            openButton.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnCloseButtonClicked).Invoke);
            sendReportButton.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnSendButtonClicked).Invoke);
            clearButton.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnClearButtonClicked).Invoke);
            copyToClipboardButton.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnCopyButtonClicked).Invoke);
        }

        private void OnCloseButtonClicked(object sender, EventArgs e)
        {
            Close();
        }

        private void OnSendButtonClicked(object sender, EventArgs e)
        {
            // Sends the whole accumulated text, not just the latest report.
            OutlookUtilities.SendEmail(Resources.FeedbackEmailAddress, Resources.FeedbackSubjectReport, ErrorText);
        }

        private void OnClearButtonClicked(object sender, EventArgs e)
        {
            ErrorText = string.Empty;
        }

        private void OnCopyButtonClicked(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(ErrorText, true);
        }
        #endregion

        private void UpdateTitle()
        {
            string title = TitlePrefix;
            // The suffix appears only once at least one error has been reported; with a count of
            // 0, the title matches the one set in InitializeComponent.
            if (ErrorCount > 0)
            {
                title += string.Format(TitleSuffixFormat, ErrorCount);
            }

            this.Text = title;
        }

        #region WinForms generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.openButton = new Button();
            this.sendReportButton = new Button();
            this.textError = new TextBox();
            this.clearButton = new Button();
            this.copyToClipboardButton = new Button();
            this.label2 = new Label();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // openButton
            // 
            this.openButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.openButton.Location = new Point(780, 484);
            this.openButton.Name = "openButton";
            this.openButton.Size = new Size(84, 28);
            this.openButton.TabIndex = 2;
            this.openButton.Text = "Close";
            this.openButton.UseVisualStyleBackColor = true;
            // 
            // sendReportButton
            // 
            this.sendReportButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.sendReportButton.Location = new Point(12, 484);
            this.sendReportButton.Name = "sendReportButton";
            this.sendReportButton.Size = new Size(106, 28);
            this.sendReportButton.TabIndex = 2;
            this.sendReportButton.Text = "Send Report";
            this.sendReportButton.UseVisualStyleBackColor = true;
            // 
            // textError
            // 
            this.textError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textError.Location = new Point(12, 13);
            this.textError.Multiline = true;
            this.textError.Name = "textError";
            this.textError.ScrollBars = ScrollBars.Vertical;
            this.textError.Size = new Size(852, 463);
            this.textError.TabIndex = 3;
            // 
            // clearButton
            // 
            this.clearButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.clearButton.Location = new Point(691, 484);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new Size(84, 28);
            this.clearButton.TabIndex = 2;
            this.clearButton.Text = "Clear";
            this.clearButton.UseVisualStyleBackColor = true;
            // 
            // copyToClipboardButton
            // 
            this.copyToClipboardButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.copyToClipboardButton.Location = new Point(574, 484);
            this.copyToClipboardButton.Name = "copyToClipboardButton";
            this.copyToClipboardButton.Size = new Size(111, 28);
            this.copyToClipboardButton.TabIndex = 2;
            this.copyToClipboardButton.Text = "Copy to Clipboard";
            this.copyToClipboardButton.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label2.Font = Assets.Assets.DefaultFont;
            this.label2.Location = new Point(211, 485);
            this.label2.Name = "label2";
            this.label2.Size = new Size(347, 27);
            this.label2.TabIndex = 11;
            this.label2.Text = "Please review this report before sending it to make sure it doesn't contain any private or sensitive information";
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Font = Assets.Assets.DefaultBoldFont;
            this.label1.ForeColor = Color.Red;
            this.label1.Location = new Point(122, 485);
            this.label1.Name = "label1";
            this.label1.Size = new Size(94, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Important Info: ";
            // 
            // ExceptionDialog
            // 
            this.AcceptButton = this.openButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(876, 520);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textError);
            this.Controls.Add(this.copyToClipboardButton);
            this.Controls.Add(this.sendReportButton);
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.openButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "ExceptionDialog";
            this.Text = string.Format("{0} Report", Resources.ApplicationName);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
