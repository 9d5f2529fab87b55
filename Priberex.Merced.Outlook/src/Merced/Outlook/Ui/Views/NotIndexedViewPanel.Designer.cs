namespace Priberex.Merced.Outlook.Ui.Views
{
    partial class NotIndexedViewPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                UnSubscribeFromEvents();

                if (IndexingAnimationTimer != null)
                {
                    IndexingAnimationTimer.Dispose();
                    IndexingAnimationTimer = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotIndexedViewPanel));
            this.indexablePanel = new System.Windows.Forms.Panel();
            this.indexingPicture = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.infoLabel = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.nonIndexablePanel = new System.Windows.Forms.Panel();
            this.nonIndexableFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.indexMoreFolderPictureBox = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.explanationFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.nonIndexableExplanationLabel = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.analyzeNowButton = new Priberex.Merced.Outlook.Ui.Controls.ButtonEx();
            this.instructionsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.nonIndexableInstructionsLabel = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.goToIndexingOptionsLink = new Priberex.Merced.Outlook.Ui.Controls.LinkButtonEx();
            this.indexablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indexingPicture)).BeginInit();
            this.nonIndexablePanel.SuspendLayout();
            this.nonIndexableFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indexMoreFolderPictureBox)).BeginInit();
            this.explanationFlowLayoutPanel.SuspendLayout();
            this.instructionsFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // indexablePanel
            // 
            this.indexablePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.indexablePanel.Controls.Add(this.indexingPicture);
            this.indexablePanel.Controls.Add(this.infoLabel);
            this.indexablePanel.Location = new System.Drawing.Point(0, 0);
            this.indexablePanel.Name = "indexablePanel";
            this.indexablePanel.Size = new System.Drawing.Size(247, 681);
            this.indexablePanel.TabIndex = 1;
            // 
            // indexingPicture
            // 
            this.indexingPicture.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.indexingPicture.BorderColor = System.Drawing.Color.Empty;
            this.indexingPicture.BorderWidth = 1;
            this.indexingPicture.CenterHorizontally = true;
            this.indexingPicture.CenterVertically = true;
            this.indexingPicture.Location = new System.Drawing.Point(75, 167);
            this.indexingPicture.Name = "indexingPicture";
            this.indexingPicture.RichToolTip = null;
            this.indexingPicture.Size = new System.Drawing.Size(97, 87);
            this.indexingPicture.StyleName = null;
            this.indexingPicture.TabIndex = 2;
            this.indexingPicture.TabStop = false;
            // 
            // infoLabel
            // 
            this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.infoLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.infoLabel.Ellipsis = true;
            this.infoLabel.EmptyText = "";
            this.infoLabel.EmptyTextColor = System.Drawing.Color.Gray;
            this.infoLabel.Font = new System.Drawing.Font("Arial", 11.25F);
            this.infoLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this.infoLabel.Location = new System.Drawing.Point(20, 271);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.RangesToHighlight = null;
            this.infoLabel.RichToolTip = null;
            this.infoLabel.Size = new System.Drawing.Size(207, 63);
            this.infoLabel.StyleName = "InfoLabel";
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = "We are analyzing this message, it will be ready momentarily";
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.infoLabel.TextToHighlight = null;
            this.infoLabel.ToolTip = null;
            this.infoLabel.WrapText = true;
            // 
            // nonIndexablePanel
            //
            this.nonIndexablePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nonIndexablePanel.Controls.Add(this.nonIndexableFlowLayoutPanel);
            this.nonIndexablePanel.Location = new System.Drawing.Point(0, 0);
            this.nonIndexablePanel.Name = "nonIndexablePanel";
            this.nonIndexablePanel.Padding = new System.Windows.Forms.Padding(20, 13, 20, 0);
            this.nonIndexablePanel.Size = new System.Drawing.Size(247, 681);
            this.nonIndexablePanel.TabIndex = 2;
            // 
            // nonIndexableFlowLayoutPanel
            // 
            this.nonIndexableFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nonIndexableFlowLayoutPanel.Controls.Add(this.indexMoreFolderPictureBox);
            this.nonIndexableFlowLayoutPanel.Controls.Add(this.explanationFlowLayoutPanel);
            this.nonIndexableFlowLayoutPanel.Controls.Add(this.analyzeNowButton);
            this.nonIndexableFlowLayoutPanel.Controls.Add(this.instructionsFlowLayoutPanel);
            this.nonIndexableFlowLayoutPanel.Controls.Add(this.goToIndexingOptionsLink);
            this.nonIndexableFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.nonIndexableFlowLayoutPanel.Location = new System.Drawing.Point(20, 13);
            this.nonIndexableFlowLayoutPanel.Name = "nonIndexableFlowLayoutPanel";
            this.nonIndexableFlowLayoutPanel.Size = new System.Drawing.Size(207, 423);
            this.nonIndexableFlowLayoutPanel.TabIndex = 9;
            // 
            // indexMoreFolderPictureBox
            // 
            this.indexMoreFolderPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.indexMoreFolderPictureBox.BorderColor = System.Drawing.Color.Empty;
            this.indexMoreFolderPictureBox.BorderWidth = 1;
            this.indexMoreFolderPictureBox.CenterHorizontally = true;
            this.indexMoreFolderPictureBox.CenterVertically = true;
            this.indexMoreFolderPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("indexMoreFolderPictureBox.Image")));
            this.indexMoreFolderPictureBox.Location = new System.Drawing.Point(70, 0);
            this.indexMoreFolderPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.indexMoreFolderPictureBox.Name = "indexMoreFolderPictureBox";
            this.indexMoreFolderPictureBox.RichToolTip = null;
            this.indexMoreFolderPictureBox.Size = new System.Drawing.Size(67, 62);
            this.indexMoreFolderPictureBox.StyleName = null;
            this.indexMoreFolderPictureBox.TabIndex = 8;
            this.indexMoreFolderPictureBox.TabStop = false;
            // 
            // explanationFlowLayoutPanel
            // 
            this.explanationFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.explanationFlowLayoutPanel.AutoSize = true;
            this.explanationFlowLayoutPanel.Controls.Add(this.nonIndexableExplanationLabel);
            this.explanationFlowLayoutPanel.Location = new System.Drawing.Point(7, 75);
            this.explanationFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(7, 13, 6, 0);
            this.explanationFlowLayoutPanel.Name = "explanationFlowLayoutPanel";
            this.explanationFlowLayoutPanel.Size = new System.Drawing.Size(194, 51);
            this.explanationFlowLayoutPanel.TabIndex = 9;
            // 
            // nonIndexableExplanationLabel
            // 
            this.nonIndexableExplanationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nonIndexableExplanationLabel.AutoSize = true;
            this.nonIndexableExplanationLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.nonIndexableExplanationLabel.Ellipsis = false;
            this.nonIndexableExplanationLabel.EmptyText = "";
            this.nonIndexableExplanationLabel.EmptyTextColor = System.Drawing.Color.Gray;
            this.nonIndexableExplanationLabel.Font = new System.Drawing.Font("Arial", 11.25F);
            this.nonIndexableExplanationLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this.nonIndexableExplanationLabel.Location = new System.Drawing.Point(3, 0);
            this.nonIndexableExplanationLabel.Name = "nonIndexableExplanationLabel";
            this.nonIndexableExplanationLabel.RangesToHighlight = null;
            this.nonIndexableExplanationLabel.RichToolTip = null;
            this.nonIndexableExplanationLabel.Size = new System.Drawing.Size(188, 51);
            this.nonIndexableExplanationLabel.StyleName = "InfoLabel";
            this.nonIndexableExplanationLabel.TabIndex = 6;
            this.nonIndexableExplanationLabel.Text = "This message belongs to a folder that Prilator did not analyze.";
            this.nonIndexableExplanationLabel.TextToHighlight = null;
            this.nonIndexableExplanationLabel.ToolTip = null;
            this.nonIndexableExplanationLabel.WrapText = true;
            // 
            // analyzeNowButton
            // 
            this.analyzeNowButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.analyzeNowButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.analyzeNowButton.BackColorBegin = System.Drawing.Color.Empty;
            this.analyzeNowButton.BackColorEnd = System.Drawing.Color.Empty;
            this.analyzeNowButton.BaseColor = System.Drawing.Color.Empty;
            this.analyzeNowButton.BorderColor = System.Drawing.Color.Empty;
            this.analyzeNowButton.BorderWidth = 0;
            this.analyzeNowButton.CornerRadius = 0;
            this.analyzeNowButton.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.analyzeNowButton.Data = null;
            this.analyzeNowButton.DisplayName = null;
            this.analyzeNowButton.EnableGradient = false;
            this.analyzeNowButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.analyzeNowButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.analyzeNowButton.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.analyzeNowButton.HoveredBorderColor = System.Drawing.Color.Empty;
            this.analyzeNowButton.HoveredBorderWidth = 0;
            this.analyzeNowButton.Location = new System.Drawing.Point(15, 152);
            this.analyzeNowButton.Margin = new System.Windows.Forms.Padding(0, 26, 0, 0);
            this.analyzeNowButton.Name = "analyzeNowButton";
            this.analyzeNowButton.RichToolTip = null;
            this.analyzeNowButton.Selected = false;
            this.analyzeNowButton.Size = new System.Drawing.Size(177, 40);
            this.analyzeNowButton.StyleName = "NotIndexedViewButton";
            this.analyzeNowButton.TabIndex = 10;
            this.analyzeNowButton.TabStop = false;
            this.analyzeNowButton.Text = "Analyze Now";
            this.analyzeNowButton.ToolTip = null;
            this.analyzeNowButton.UseVisualStyleBackColor = true;
            // 
            // instructionsFlowLayoutPanel
            // 
            this.instructionsFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.instructionsFlowLayoutPanel.AutoSize = true;
            this.instructionsFlowLayoutPanel.Controls.Add(this.nonIndexableInstructionsLabel);
            this.instructionsFlowLayoutPanel.Location = new System.Drawing.Point(3, 218);
            this.instructionsFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 26, 3, 0);
            this.instructionsFlowLayoutPanel.Name = "instructionsFlowLayoutPanel";
            this.instructionsFlowLayoutPanel.Size = new System.Drawing.Size(201, 85);
            this.instructionsFlowLayoutPanel.TabIndex = 11;
            // 
            // nonIndexableInstructionsLabel
            // 
            this.nonIndexableInstructionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.nonIndexableInstructionsLabel.AutoSize = true;
            this.nonIndexableInstructionsLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this.nonIndexableInstructionsLabel.Ellipsis = true;
            this.nonIndexableInstructionsLabel.EmptyText = "";
            this.nonIndexableInstructionsLabel.EmptyTextColor = System.Drawing.Color.Gray;
            this.nonIndexableInstructionsLabel.Font = new System.Drawing.Font("Arial", 11.25F);
            this.nonIndexableInstructionsLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(119)))), ((int)(((byte)(119)))));
            this.nonIndexableInstructionsLabel.Location = new System.Drawing.Point(3, 0);
            this.nonIndexableInstructionsLabel.Name = "nonIndexableInstructionsLabel";
            this.nonIndexableInstructionsLabel.RangesToHighlight = null;
            this.nonIndexableInstructionsLabel.RichToolTip = null;
            this.nonIndexableInstructionsLabel.Size = new System.Drawing.Size(194, 85);
            this.nonIndexableInstructionsLabel.StyleName = "InfoLabel";
            this.nonIndexableInstructionsLabel.TabIndex = 3;
            this.nonIndexableInstructionsLabel.Text = "You can choose the folders you want us to analyze by opening the \"Options\" dialog " +
    "and selecting the \"Indexing\" tab.";
            this.nonIndexableInstructionsLabel.TextToHighlight = null;
            this.nonIndexableInstructionsLabel.ToolTip = null;
            this.nonIndexableInstructionsLabel.WrapText = true;
            // 
            // goToIndexingOptionsLink
            // 
            this.goToIndexingOptionsLink.AutoSize = true;
            this.goToIndexingOptionsLink.BackColorBegin = System.Drawing.Color.Empty;
            this.goToIndexingOptionsLink.BackColorEnd = System.Drawing.Color.Empty;
            this.goToIndexingOptionsLink.BaseColor = System.Drawing.Color.Empty;
            this.goToIndexingOptionsLink.BorderColor = System.Drawing.Color.Empty;
            this.goToIndexingOptionsLink.BorderWidth = 0;
            this.goToIndexingOptionsLink.CornerRadius = 0;
            this.goToIndexingOptionsLink.Data = null;
            this.goToIndexingOptionsLink.DisplayName = null;
            this.goToIndexingOptionsLink.EnableGradient = false;
            this.goToIndexingOptionsLink.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            this.goToIndexingOptionsLink.FlatAppearance.BorderSize = 0;
            this.goToIndexingOptionsLink.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.goToIndexingOptionsLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.goToIndexingOptionsLink.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.goToIndexingOptionsLink.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.goToIndexingOptionsLink.HoveredBorderColor = System.Drawing.Color.Empty;
            this.goToIndexingOptionsLink.HoveredBorderWidth = 0;
            this.goToIndexingOptionsLink.Location = new System.Drawing.Point(0, 314);
            this.goToIndexingOptionsLink.Margin = new System.Windows.Forms.Padding(0, 11, 0, 0);
            this.goToIndexingOptionsLink.Name = "goToIndexingOptionsLink";
            this.goToIndexingOptionsLink.RichToolTip = null;
            this.goToIndexingOptionsLink.Selected = false;
            this.goToIndexingOptionsLink.Size = new System.Drawing.Size(122, 23);
            this.goToIndexingOptionsLink.StyleName = "";
            this.goToIndexingOptionsLink.TabIndex = 12;
            this.goToIndexingOptionsLink.TabStop = false;
            this.goToIndexingOptionsLink.Text = "Go to indexing options";
            this.goToIndexingOptionsLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.goToIndexingOptionsLink.ToolTip = null;
            this.goToIndexingOptionsLink.UseVisualStyleBackColor = true;
            // 
            // NotIndexedViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.nonIndexablePanel);
            this.Controls.Add(this.indexablePanel);
            this.Name = "NotIndexedViewPanel";
            this.indexablePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.indexingPicture)).EndInit();
            this.nonIndexablePanel.ResumeLayout(false);
            this.nonIndexableFlowLayoutPanel.ResumeLayout(false);
            this.nonIndexableFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indexMoreFolderPictureBox)).EndInit();
            this.explanationFlowLayoutPanel.ResumeLayout(false);
            this.explanationFlowLayoutPanel.PerformLayout();
            this.instructionsFlowLayoutPanel.ResumeLayout(false);
            this.instructionsFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel indexablePanel;
        private Ui.Controls.LabelEx infoLabel;
        private Ui.Controls.PictureBoxEx indexingPicture;
        private System.Windows.Forms.Panel nonIndexablePanel;
        private System.Windows.Forms.FlowLayoutPanel nonIndexableFlowLayoutPanel;
        private Ui.Controls.PictureBoxEx indexMoreFolderPictureBox;
        private System.Windows.Forms.FlowLayoutPanel explanationFlowLayoutPanel;
        private Ui.Controls.LabelEx nonIndexableExplanationLabel;
        private Ui.Controls.ButtonEx analyzeNowButton;
        private System.Windows.Forms.FlowLayoutPanel instructionsFlowLayoutPanel;
        private Ui.Controls.LabelEx nonIndexableInstructionsLabel;
        private Ui.Controls.LinkButtonEx goToIndexingOptionsLink;
    }
}
