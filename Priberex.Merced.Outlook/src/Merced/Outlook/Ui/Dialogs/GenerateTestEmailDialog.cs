/*
 * A form that collects settings for generating test e-mail messages: message count, a body size
 * range, and optionally attachment count and size ranges plus a number of attachment sizes. The
 * dialog generates nothing itself. Start disables its button and raises StartClicked, and the
 * subscriber reads the settings through the properties. The subscriber reports progress with
 * SetStatus and re-enables Start with Reset. Both of those calls post their work to the UI thread
 * with BeginInvoke, so a worker thread can call them. Each property parses its text box and falls
 * back to a fixed default when the text is not an integer.
 */
namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Threading;

    public class GenerateTestEmailDialog : Form
    {
        #region Members

        /// <summary>
        /// Backing delegate for ExitClicked. The custom accessors swap it atomically, and
        /// bnExit_Click invokes it.
        /// </summary>
        private Action exitClicked;

        /// <summary>
        /// Backing delegate for StartClicked. It is updated the same way and invoked by
        /// bnStart_Click.
        /// </summary>
        private Action startClicked;

        #endregion

        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDescription = new System.Windows.Forms.Label();
            this.bnStart = new System.Windows.Forms.Button();
            this.bnExit = new System.Windows.Forms.Button();
            this.lblNumMsgs = new System.Windows.Forms.Label();
            this.tbNumMsgs = new System.Windows.Forms.TextBox();
            this.tbBodySizeMin = new System.Windows.Forms.TextBox();
            this.lblBodySizeMin = new System.Windows.Forms.Label();
            this.tbBodySizeMax = new System.Windows.Forms.TextBox();
            this.lblBodySizeMax = new System.Windows.Forms.Label();
            this.chkAttachments = new System.Windows.Forms.CheckBox();
            this.tbNumAttMax = new System.Windows.Forms.TextBox();
            this.lblNumAttMax = new System.Windows.Forms.Label();
            this.tbNumAttMin = new System.Windows.Forms.TextBox();
            this.lblNumAttMin = new System.Windows.Forms.Label();
            this.tbAttSizeMax = new System.Windows.Forms.TextBox();
            this.lblAttSizeMax = new System.Windows.Forms.Label();
            this.tbAttSizeMin = new System.Windows.Forms.TextBox();
            this.lblAttSizeMin = new System.Windows.Forms.Label();
            this.tbNumAttSizes = new System.Windows.Forms.TextBox();
            this.lblNumAttSizes = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.progress = new System.Windows.Forms.ToolStripProgressBar();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(13, 12);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(281, 33);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Generate a specified number of test e-mail messages in the currently selected fol" +
    "der. (Sizes in bytes)";
            // 
            // bnStart
            // 
            this.bnStart.Location = new System.Drawing.Point(145, 238);
            this.bnStart.Name = "bnStart";
            this.bnStart.Size = new System.Drawing.Size(75, 23);
            this.bnStart.TabIndex = 2;
            this.bnStart.Text = "&Start...";
            this.bnStart.UseVisualStyleBackColor = true;
            this.bnStart.Click += new System.EventHandler(this.bnStart_Click);
            // 
            // bnExit
            // 
            this.bnExit.Location = new System.Drawing.Point(298, 238);
            this.bnExit.Name = "bnExit";
            this.bnExit.Size = new System.Drawing.Size(75, 23);
            this.bnExit.TabIndex = 1;
            this.bnExit.Text = "Exit";
            this.bnExit.UseVisualStyleBackColor = true;
            this.bnExit.Click += new System.EventHandler(this.bnExit_Click);
            // 
            // lblNumMsgs
            // 
            this.lblNumMsgs.AutoSize = true;
            this.lblNumMsgs.Location = new System.Drawing.Point(56, 51);
            this.lblNumMsgs.Name = "lblNumMsgs";
            this.lblNumMsgs.Size = new System.Drawing.Size(83, 13);
            this.lblNumMsgs.TabIndex = 3;
            this.lblNumMsgs.Text = "Num Messages:";
            // 
            // tbNumMsgs
            // 
            this.tbNumMsgs.Location = new System.Drawing.Point(149, 48);
            this.tbNumMsgs.Name = "tbNumMsgs";
            this.tbNumMsgs.Size = new System.Drawing.Size(67, 20);
            this.tbNumMsgs.TabIndex = 4;
            this.tbNumMsgs.Text = "1";
            // 
            // tbBodySizeMin
            // 
            this.tbBodySizeMin.Location = new System.Drawing.Point(149, 73);
            this.tbBodySizeMin.Name = "tbBodySizeMin";
            this.tbBodySizeMin.Size = new System.Drawing.Size(67, 20);
            this.tbBodySizeMin.TabIndex = 6;
            this.tbBodySizeMin.Text = "1024";
            // 
            // lblBodySizeMin
            // 
            this.lblBodySizeMin.AutoSize = true;
            this.lblBodySizeMin.Location = new System.Drawing.Point(56, 76);
            this.lblBodySizeMin.Name = "lblBodySizeMin";
            this.lblBodySizeMin.Size = new System.Drawing.Size(83, 13);
            this.lblBodySizeMin.TabIndex = 5;
            this.lblBodySizeMin.Text = "Body Size - Min:";
            // 
            // tbBodySizeMax
            // 
            this.tbBodySizeMax.Location = new System.Drawing.Point(262, 73);
            this.tbBodySizeMax.Name = "tbBodySizeMax";
            this.tbBodySizeMax.Size = new System.Drawing.Size(67, 20);
            this.tbBodySizeMax.TabIndex = 8;
            this.tbBodySizeMax.Text = "10240";
            // 
            // lblBodySizeMax
            // 
            this.lblBodySizeMax.AutoSize = true;
            this.lblBodySizeMax.Location = new System.Drawing.Point(226, 76);
            this.lblBodySizeMax.Name = "lblBodySizeMax";
            this.lblBodySizeMax.Size = new System.Drawing.Size(30, 13);
            this.lblBodySizeMax.TabIndex = 7;
            this.lblBodySizeMax.Text = "Max:";
            // 
            // chkAttachments
            // 
            this.chkAttachments.AutoSize = true;
            this.chkAttachments.Location = new System.Drawing.Point(16, 121);
            this.chkAttachments.Name = "chkAttachments";
            this.chkAttachments.Size = new System.Drawing.Size(132, 17);
            this.chkAttachments.TabIndex = 9;
            this.chkAttachments.Text = "Generate Attachments";
            this.chkAttachments.UseVisualStyleBackColor = true;
            this.chkAttachments.CheckedChanged += new System.EventHandler(this.chkAttachments_CheckedChanged);
            // 
            // tbNumAttMax
            // 
            this.tbNumAttMax.Location = new System.Drawing.Point(262, 170);
            this.tbNumAttMax.Name = "tbNumAttMax";
            this.tbNumAttMax.Size = new System.Drawing.Size(67, 20);
            this.tbNumAttMax.TabIndex = 13;
            this.tbNumAttMax.Text = "3";
            // 
            // lblNumAttMax
            // 
            this.lblNumAttMax.AutoSize = true;
            this.lblNumAttMax.Location = new System.Drawing.Point(226, 173);
            this.lblNumAttMax.Name = "lblNumAttMax";
            this.lblNumAttMax.Size = new System.Drawing.Size(30, 13);
            this.lblNumAttMax.TabIndex = 12;
            this.lblNumAttMax.Text = "Max:";
            // 
            // tbNumAttMin
            // 
            this.tbNumAttMin.Location = new System.Drawing.Point(149, 170);
            this.tbNumAttMin.Name = "tbNumAttMin";
            this.tbNumAttMin.Size = new System.Drawing.Size(67, 20);
            this.tbNumAttMin.TabIndex = 11;
            this.tbNumAttMin.Text = "1";
            // 
            // lblNumAttMin
            // 
            this.lblNumAttMin.AutoSize = true;
            this.lblNumAttMin.Location = new System.Drawing.Point(33, 173);
            this.lblNumAttMin.Name = "lblNumAttMin";
            this.lblNumAttMin.Size = new System.Drawing.Size(106, 13);
            this.lblNumAttMin.TabIndex = 10;
            this.lblNumAttMin.Text = "Num Att\'s/Msg - Min:";
            // 
            // tbAttSizeMax
            // 
            this.tbAttSizeMax.Location = new System.Drawing.Point(262, 196);
            this.tbAttSizeMax.Name = "tbAttSizeMax";
            this.tbAttSizeMax.Size = new System.Drawing.Size(67, 20);
            this.tbAttSizeMax.TabIndex = 17;
            this.tbAttSizeMax.Text = "1024000";
            // 
            // lblAttSizeMax
            // 
            this.lblAttSizeMax.AutoSize = true;
            this.lblAttSizeMax.Location = new System.Drawing.Point(226, 199);
            this.lblAttSizeMax.Name = "lblAttSizeMax";
            this.lblAttSizeMax.Size = new System.Drawing.Size(30, 13);
            this.lblAttSizeMax.TabIndex = 16;
            this.lblAttSizeMax.Text = "Max:";
            // 
            // tbAttSizeMin
            // 
            this.tbAttSizeMin.Location = new System.Drawing.Point(149, 196);
            this.tbAttSizeMin.Name = "tbAttSizeMin";
            this.tbAttSizeMin.Size = new System.Drawing.Size(67, 20);
            this.tbAttSizeMin.TabIndex = 15;
            this.tbAttSizeMin.Text = "104";
            // 
            // lblAttSizeMin
            // 
            this.lblAttSizeMin.AutoSize = true;
            this.lblAttSizeMin.Location = new System.Drawing.Point(60, 199);
            this.lblAttSizeMin.Name = "lblAttSizeMin";
            this.lblAttSizeMin.Size = new System.Drawing.Size(79, 13);
            this.lblAttSizeMin.TabIndex = 14;
            this.lblAttSizeMin.Text = "Att\'s Size - Min:";
            // 
            // tbNumAttSizes
            // 
            this.tbNumAttSizes.Location = new System.Drawing.Point(149, 144);
            this.tbNumAttSizes.Name = "tbNumAttSizes";
            this.tbNumAttSizes.Size = new System.Drawing.Size(67, 20);
            this.tbNumAttSizes.TabIndex = 19;
            this.tbNumAttSizes.Text = "5";
            // 
            // lblNumAttSizes
            // 
            this.lblNumAttSizes.AutoSize = true;
            this.lblNumAttSizes.Location = new System.Drawing.Point(22, 147);
            this.lblNumAttSizes.Name = "lblNumAttSizes";
            this.lblNumAttSizes.Size = new System.Drawing.Size(117, 13);
            this.lblNumAttSizes.TabIndex = 18;
            this.lblNumAttSizes.Text = "Num Attachment Sizes:";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.progress});
            this.statusStrip1.Location = new System.Drawing.Point(0, 281);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(385, 22);
            this.statusStrip1.TabIndex = 20;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(55, 17);
            this.toolStripStatusLabel1.Text = "Progress:";
            // 
            // progress
            // 
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(275, 16);
            this.progress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // GenerateTestEmailDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 303);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tbNumAttSizes);
            this.Controls.Add(this.lblNumAttSizes);
            this.Controls.Add(this.tbAttSizeMax);
            this.Controls.Add(this.lblAttSizeMax);
            this.Controls.Add(this.tbAttSizeMin);
            this.Controls.Add(this.lblAttSizeMin);
            this.Controls.Add(this.tbNumAttMax);
            this.Controls.Add(this.lblNumAttMax);
            this.Controls.Add(this.tbNumAttMin);
            this.Controls.Add(this.lblNumAttMin);
            this.Controls.Add(this.chkAttachments);
            this.Controls.Add(this.tbBodySizeMax);
            this.Controls.Add(this.lblBodySizeMax);
            this.Controls.Add(this.tbBodySizeMin);
            this.Controls.Add(this.lblBodySizeMin);
            this.Controls.Add(this.tbNumMsgs);
            this.Controls.Add(this.lblNumMsgs);
            this.Controls.Add(this.bnExit);
            this.Controls.Add(this.bnStart);
            this.Controls.Add(this.lblDescription);
            this.Name = "GenerateTestEmailDialog";
            this.Text = "GenerateTestEmailDialog";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Constructor

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Button bnStart;
        private System.Windows.Forms.Button bnExit;
        private System.Windows.Forms.Label lblNumMsgs;
        private System.Windows.Forms.TextBox tbNumMsgs;
        private System.Windows.Forms.TextBox tbBodySizeMin;
        private System.Windows.Forms.Label lblBodySizeMin;
        private System.Windows.Forms.TextBox tbBodySizeMax;
        private System.Windows.Forms.Label lblBodySizeMax;
        private System.Windows.Forms.CheckBox chkAttachments;
        private System.Windows.Forms.TextBox tbNumAttMax;
        private System.Windows.Forms.Label lblNumAttMax;
        private System.Windows.Forms.TextBox tbNumAttMin;
        private System.Windows.Forms.Label lblNumAttMin;
        private System.Windows.Forms.TextBox tbAttSizeMax;
        private System.Windows.Forms.Label lblAttSizeMax;
        private System.Windows.Forms.TextBox tbAttSizeMin;
        private System.Windows.Forms.Label lblAttSizeMin;
        private System.Windows.Forms.TextBox tbNumAttSizes;
        private System.Windows.Forms.Label lblNumAttSizes;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar progress;        
        
        public GenerateTestEmailDialog()
        {
            InitializeComponent();

            // by default, disable the attachments options
            chkAttachments.Checked = false;
            // CheckedChanged fires only when the value changes, and the checkbox already starts
            // unchecked, so the line above raises no event. The inputs must be disabled here
            // directly.
            DisableAttachmentsOptions();
        }

        #endregion

        #region API

        /// <summary>
        /// BeginInvoke queues the update and returns without waiting, and it needs the form's
        /// window handle to exist. The IsDisposed test avoids posting to a form that has been
        /// disposed.
        /// </summary>
        public void SetStatus(int current, int max)
        {
            if (IsDisposed == false)
            {
                BeginInvoke((Action) (() =>
                    {
                        // Maximum is set before Value because a Value above the current Maximum
                        // throws. For example, with old Maximum 100, current 150 and max 200,
                        // setting Value first would fail.
                        progress.Maximum = max;
                        progress.Value = current;
                    })
                );
            }
        }

        /// <summary>
        /// Undoes what bnStart_Click does by re-enabling Start, and clears the progress bar. It is
        /// marshalled to the UI thread like SetStatus.
        /// </summary>
        public void Reset()
        {
            if (IsDisposed == false)
            {
                BeginInvoke((Action)(() =>
                    {
                        bnStart.Enabled = true;
                        progress.Value = 0;
                    })
                );
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Lock-free subscription: read the current delegate, build the combined one, and store it
        /// only if the field is still unchanged. Otherwise the loop retries, so concurrent adds or
        /// removes are not lost.
        /// </summary>
        public event Action ExitClicked
        {
            add
            {
                Action compareValue;
                Action newValue;
                do
                {
                    compareValue = this.exitClicked;
                    // Delegate.Combine treats a null current value as empty, so the first
                    // subscriber becomes the whole list.
                    newValue = (Action)Delegate.Combine(compareValue, value);
                }
                while (Interlocked.CompareExchange(ref this.exitClicked, newValue, compareValue) != compareValue);
            }
            remove
            {
                Action compareValue;
                Action newValue;
                do
                {
                    compareValue = this.exitClicked;
                    newValue = (Action)Delegate.Remove(compareValue, value);
                }
                while (Interlocked.CompareExchange(ref this.exitClicked, newValue, compareValue) != compareValue);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as ExitClicked, applied to startClicked.
        /// </summary>
        public event Action StartClicked
        {
            add
            {
                Action compareValue;
                Action newValue;
                do
                {
                    compareValue = this.startClicked;
                    newValue = (Action)Delegate.Combine(compareValue, value);
                }
                while (Interlocked.CompareExchange(ref this.startClicked, newValue, compareValue) != compareValue);
            }
            remove
            {
                Action compareValue;
                Action newValue;
                do
                {
                    compareValue = this.startClicked;
                    newValue = (Action)Delegate.Remove(compareValue, value);
                }
                while (Interlocked.CompareExchange(ref this.startClicked, newValue, compareValue) != compareValue);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns 0 when the text does not parse, such as "abc". Parsed values are not clamped, so
        /// "-5" comes back as -5.
        /// </summary>
        public int NumMessages
        {
            get
            {
                return IntFromTextBox(tbNumMsgs, 0);
            }
        }

        /// <summary>
        /// The fallback of 100 applies only to unparsable text, since the box starts at "1024". Min
        /// and max are never checked against each other.
        /// </summary>
        public int MinBodySizeBytes
        {
            get
            {
                return IntFromTextBox(tbBodySizeMin, 100);
            }
        }

        public int MaxBodySizeBytes
        {
            get 
            {
                return IntFromTextBox(tbBodySizeMax, 1024*1024);
            }
        }

        public bool GenerateAttachments
        {
            get
            {
                return chkAttachments.Checked;
            }
        }

        /// <summary>
        /// Each attachment property returns 0 while the checkbox is unchecked, whatever its box
        /// holds. Only when checked does it parse with its own fallback.
        /// </summary>
        public int NumAttachmentSizes
        {
            get
            {
                if (!GenerateAttachments)
                    return 0;

                return IntFromTextBox(tbNumAttSizes, 5);
            }
        }

        public int MinNumAttachments
        {
            get
            {
                if (!GenerateAttachments)
                    return 0;

                return IntFromTextBox(tbNumAttMin, 1);
            }
        }

        public int MaxNumAttachments
        {
            get
            {
                if (!GenerateAttachments)
                    return 0;

                return IntFromTextBox(tbNumAttMax, 3);
            }
        }

        public int MinAttachmentSize
        {
            get
            {
                if (!GenerateAttachments)
                    return 0;

                return IntFromTextBox(tbAttSizeMin, 100);
            }
        }

        public int MaxAttachmentSize
        {
            get
            {
                if (!GenerateAttachments)
                    return 0;

                // Fallback is 5 * 1024 * 1024 = 5242880, while the box starts at "1024000".
                return IntFromTextBox(tbAttSizeMax, 5 * 1024 * 1024);
            }
        }

        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Keeps the attachment inputs' Enabled state in step with the checkbox.
        /// </summary>
        private void chkAttachments_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAttachments.Checked)
            {
                EnableAttachmentsOptions();
            }
            else
            {
                DisableAttachmentsOptions();
            }
        }

        /// <summary>
        /// TryParse accepts surrounding whitespace and a leading sign. It rejects group separators
        /// and out-of-range numbers, so "1,024" or "99999999999" yields defValue.
        /// </summary>
        private int IntFromTextBox(TextBox tb, int defValue)
        {
            int rv;
            if (!Int32.TryParse(tb.Text, out rv))
                rv = defValue;

            return rv;
        }


        /// <summary>
        /// Disables each attachment text box together with its label. The typed values are kept,
        /// but the properties ignore them while unchecked.
        /// </summary>
        private void DisableAttachmentsOptions()
        {
            tbNumAttSizes.Enabled = false;
            lblNumAttSizes.Enabled = false;

            tbNumAttMax.Enabled = false;
            lblNumAttMax.Enabled = false;

            tbNumAttMin.Enabled = false;
            lblNumAttMin.Enabled = false;

            tbAttSizeMax.Enabled = false;
            lblAttSizeMax.Enabled = false;

            tbAttSizeMin.Enabled = false;
            lblAttSizeMin.Enabled = false;
        }


        private void EnableAttachmentsOptions()
        {
            tbNumAttSizes.Enabled = true;
            lblNumAttSizes.Enabled = true;

            tbNumAttMax.Enabled = true;
            lblNumAttMax.Enabled = true;

            tbNumAttMin.Enabled = true;
            lblNumAttMin.Enabled = true;

            tbAttSizeMax.Enabled = true;
            lblAttSizeMax.Enabled = true;

            tbAttSizeMin.Enabled = true;
            lblAttSizeMin.Enabled = true;
        }

        /// <summary>
        /// Start is disabled before subscribers run, so a second click cannot begin another run. It
        /// stays disabled until Reset, even when nothing is subscribed.
        /// </summary>
        private void bnStart_Click(object sender, EventArgs e)
        {
            bnStart.Enabled = false;
            if (startClicked != null)
            {
                startClicked();
            }
        }

        /// <summary>
        /// Exit only raises ExitClicked and does not close the form itself.
        /// </summary>
        private void bnExit_Click(object sender, EventArgs e)
        {
            if (exitClicked != null)
            {
                exitClicked();
            }
        }
        #endregion
    }
}
