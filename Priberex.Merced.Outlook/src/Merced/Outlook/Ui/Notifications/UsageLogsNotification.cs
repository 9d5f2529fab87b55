/*
 * Shows a yes/no panel asking whether usage data may be sent, and records the answer in the
 * options manager. Yes turns usage logging on and No sets the never-remind flag; each then raises
 * its own event and removes the panel. The panel also listens for usage logging being enabled and
 * removes itself when that happens, dropping that subscription in RemoveSelf.
 */
using System;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Notifications
{
    /// <summary>
    /// Asks the user if they want to enable usage logging with a yes/no dialog box. 
    /// </summary>
    public class UsageLogsNotification : Notification
    {
        #region Events

        public event EventHandler OnYesClicked;
        public event EventHandler OnNoClicked;

        #endregion // Events

		#region Constructors

        public UsageLogsNotification() : this(DefaultRefresh) { }

        /// <summary>
        /// TimeSpan.MaxValue goes to the base as the first argument. Initialize must run after
        /// InitializeComponent because it sets text on, and subscribes to, buttons that
        /// InitializeComponent creates.
        /// </summary>
        public UsageLogsNotification(TimeSpan frequency) : base(TimeSpan.MaxValue, frequency)
        {
            InitializeComponent();
            Initialize();
        }

		#endregion // Constructors

		#region Methods

        private void Initialize()
        {
            // Resource strings replace the designer's literal Yes and No texts.
            yesButton.Text = Resources.NotificationPanelYesButtonTextDefault;
            noButton.Text = Resources.NotificationPanelNoButtonTextDefault;
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            yesButton.Click += OnYes;
            noButton.Click += OnNo;
            Context.OptionsManager.UsageLogEnabled += OnUsageLogEnabled;
        }

        private void OnUsageLogEnabled(object sender, EventArgs e)
        {
            OnRemoveSelf();
        }

        private void OnYes(object sender, EventArgs e)
        {
            // The option is set before OnYesClicked is raised, so handlers already see usage
            // logging enabled.
            MercedAddIn.Context.OptionsManager.EnableUsageLog = true;
            if (OnYesClicked != null)
                OnYesClicked(this, e);
            OnRemoveSelf();
        }

        private void OnNo(object sender, EventArgs e)
        {
            MercedAddIn.Context.OptionsManager.NeverRemindUsageLogs = true;
            if (OnNoClicked != null)
                OnNoClicked(this, e);
            OnRemoveSelf();            
        }

        protected override void RemoveSelf()
        {
            // Unsubscribing here stops the options manager from holding this panel and calling it
            // after it is removed.
            Context.OptionsManager.UsageLogEnabled -= OnUsageLogEnabled;
            base.RemoveSelf();
        }

        #endregion // Methods

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            global::Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new global::Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.noButton = new global::Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.yesButton = new global::Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.SuspendLayout();
            // 
            // noButton
            // 
            this.noButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.noButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.noButton.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.noButton.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.noButton.BaseColor = System.Drawing.Color.Empty;
            this.noButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(180)))), ((int)(((byte)(184)))));
            this.noButton.BorderWidth = 1;
            this.noButton.CornerRadius = 3;
            this.noButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.noButton.Data = null;
            this.noButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.noButton.DisplayName = null;
            this.noButton.EnableGradient = true;
            this.noButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.noButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.noButton.Font = global::Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.noButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this.noButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.noButton.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.noButton.HoveredBorderWidth = 1;
            this.noButton.Location = new System.Drawing.Point(226, 44);
            this.noButton.Margin = new System.Windows.Forms.Padding(0);
            this.noButton.Name = "noButton";
            this.noButton.Selected = false;
            this.noButton.Size = new System.Drawing.Size(75, 21);
            this.noButton.StyleName = "NotificationPanelButtonCancel";
            this.noButton.TabIndex = 4;
            this.noButton.TabStop = false;
            this.noButton.Text = "No";
            this.noButton.UseVisualStyleBackColor = false;
            // 
            // yesButton
            // 
            this.yesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.yesButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.yesButton.BackColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.yesButton.BackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.yesButton.BaseColor = System.Drawing.Color.Empty;
            this.yesButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(180)))), ((int)(((byte)(184)))));
            this.yesButton.BorderWidth = 1;
            this.yesButton.CornerRadius = 3;
            this.yesButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.yesButton.Data = null;
            this.yesButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.yesButton.DisplayName = null;
            this.yesButton.EnableGradient = true;
            this.yesButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.yesButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.yesButton.Font = global::Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.yesButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(86)))), ((int)(((byte)(150)))));
            this.yesButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.yesButton.HoveredBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.yesButton.HoveredBorderWidth = 1;
            this.yesButton.Location = new System.Drawing.Point(148, 44);
            this.yesButton.Margin = new System.Windows.Forms.Padding(0);
            this.yesButton.Name = "yesButton";
            this.yesButton.Selected = false;
            this.yesButton.Size = new System.Drawing.Size(75, 21);
            this.yesButton.StyleName = "NotificationPanelButtonOk";
            this.yesButton.TabIndex = 5;
            this.yesButton.TabStop = false;
            this.yesButton.Text = "Yes";
            this.yesButton.UseVisualStyleBackColor = false;
            // 
            // UsageLogsNotification
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.Controls.Add(this.noButton);
            this.Controls.Add(this.yesButton);
            this.Name = "UsageLogsNotification";
            this.StyleName = "NotificationPanel";
            this.NotificationText = string.Format("Would you like to help improve {0} by sending anonymous usage data?", global::Priberex.Merced.Outlook.Properties.Resources.ApplicationName);
            this.Size = new System.Drawing.Size(306, 70);
            this.Controls.SetChildIndex(this.yesButton, 0);
            this.Controls.SetChildIndex(this.noButton, 0);
            this.ResumeLayout(false);
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private global::Priberex.Merced.Outlook.Ui.Controls.ButtonEx noButton;
        private global::Priberex.Merced.Outlook.Ui.Controls.ButtonEx yesButton;
    }
}

namespace Priberex.Merced.Outlook.Ui.Controls
{
    /// <summary>
    /// Equality uses only Name and ignores Bounds, so two entries with the same name and different
    /// rectangles compare equal and collapse to one key in a set or dictionary. GetHashCode follows
    /// the same rule, mapping a null Name to 0.
    /// </summary>
    public class GroupDrawParams
    {
        public string Name;
        public System.Drawing.Rectangle Bounds;

        public override bool Equals(object obj)
        {
            var compareTo = obj as GroupDrawParams;
            if (compareTo == null)
                return false;

            return Name == compareTo.Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", Name, Bounds);
        }
    }
}
