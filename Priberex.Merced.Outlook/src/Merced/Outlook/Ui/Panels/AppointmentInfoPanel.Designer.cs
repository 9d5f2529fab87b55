namespace Priberex.Merced.Outlook.Ui.Panels
{
    partial class AppointmentInfoPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppointmentInfoPanel));
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors1 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            Priberex.Merced.Outlook.Utilities.RectangleColors rectangleColors2 = new Priberex.Merced.Outlook.Utilities.RectangleColors();
            this.labelSubject = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelSenderPrefix = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelDate = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.labelLocation = new Priberex.Merced.Outlook.Ui.Controls.LabelEx(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.senderPicture = new Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx();
            this.personActionPanel = new Priberex.Merced.Outlook.Ui.Controls.PersonActionPanel();
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // labelSubject
            // 
            this.labelSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSubject.AutoEllipsis = true;
            this.labelSubject.BackColor = System.Drawing.Color.Transparent;
            this.labelSubject.EmptyText = "[No subject]";
            this.labelSubject.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelSubject.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultBoldFont;
            this.labelSubject.Location = new System.Drawing.Point(3, 4);
            this.labelSubject.Name = "labelSubject";
            this.labelSubject.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.labelSubject.Size = new System.Drawing.Size(242, 27);
            this.labelSubject.StyleName = null;
            this.labelSubject.TabIndex = 4;
            this.labelSubject.Text = "Subject";
            this.labelSubject.TextToHighlight = null;
            // 
            // labelSenderPrefix
            // 
            this.labelSenderPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSenderPrefix.AutoEllipsis = true;
            this.labelSenderPrefix.BackColor = System.Drawing.Color.Transparent;
            this.labelSenderPrefix.EmptyText = "";
            this.labelSenderPrefix.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelSenderPrefix.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelSenderPrefix.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.labelSenderPrefix.Location = new System.Drawing.Point(42, 34);
            this.labelSenderPrefix.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelSenderPrefix.Name = "labelSenderPrefix";
            this.labelSenderPrefix.Size = new System.Drawing.Size(33, 13);
            this.labelSenderPrefix.StyleName = null;
            this.labelSenderPrefix.TabIndex = 5;
            this.labelSenderPrefix.Text = "From";
            this.labelSenderPrefix.TextToHighlight = null;
            // 
            // labelDate
            // 
            this.labelDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDate.AutoEllipsis = true;
            this.labelDate.BackColor = System.Drawing.Color.Transparent;
            this.labelDate.EmptyText = "";
            this.labelDate.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelDate.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelDate.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.labelDate.Location = new System.Drawing.Point(41, 48);
            this.labelDate.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(203, 13);
            this.labelDate.StyleName = null;
            this.labelDate.TabIndex = 5;
            this.labelDate.Text = "Date";
            this.labelDate.TextToHighlight = null;
            // 
            // labelLocation
            // 
            this.labelLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLocation.AutoEllipsis = true;
            this.labelLocation.BackColor = System.Drawing.Color.Transparent;
            this.labelLocation.EmptyText = "";
            this.labelLocation.EmptyTextColor = System.Drawing.Color.Gray;
            this.labelLocation.Font = Priberex.Merced.Outlook.Ui.Assets.Assets.DefaultFont;
            this.labelLocation.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.labelLocation.Location = new System.Drawing.Point(42, 62);
            this.labelLocation.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.labelLocation.Name = "labelLocation";
            this.labelLocation.Size = new System.Drawing.Size(202, 13);
            this.labelLocation.StyleName = null;
            this.labelLocation.TabIndex = 5;
            this.labelLocation.Text = "Location";
            this.labelLocation.TextToHighlight = null;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Location = new System.Drawing.Point(3, 83);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(247, 2);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Visible = false;
            // 
            // senderPicture
            // 
            this.senderPicture.BorderColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.senderPicture.BorderWidth = 1;
            this.senderPicture.CenterHorizontally = true;
            this.senderPicture.CenterVertically = true;
            this.senderPicture.Image = Priberex.Merced.Outlook.Ui.Assets.Assets.PicturePlaceholderSmall;
            this.senderPicture.Location = new System.Drawing.Point(6, 34);
            this.senderPicture.Name = "senderPicture";
            this.senderPicture.Size = new System.Drawing.Size(32, 32);
            this.senderPicture.StyleName = "PersonPicture";
            this.senderPicture.TabIndex = 27;
            this.senderPicture.TabStop = false;
            // 
            // personActionPanel
            // 
            this.personActionPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.personActionPanel.BackColor = System.Drawing.Color.Transparent;
            this.personActionPanel.BackColorBegin = System.Drawing.Color.Empty;
            this.personActionPanel.BackColorEnd = System.Drawing.Color.Empty;
            this.personActionPanel.BaseColor = System.Drawing.Color.Empty;
            this.personActionPanel.BorderColor = System.Drawing.Color.Empty;
            this.personActionPanel.BorderColors = rectangleColors1;
            this.personActionPanel.BorderCorner = Priberex.Merced.Outlook.Utilities.RectangleCorner.All;
            this.personActionPanel.BorderSide = Priberex.Merced.Outlook.Utilities.RectangleSide.All;
            this.personActionPanel.BorderWidth = 0;
            this.personActionPanel.Controller = null;
            this.personActionPanel.CornerRadius = 0;
            this.personActionPanel.CornerRadiusLeftBottom = 0;
            this.personActionPanel.CornerRadiusLeftTop = 0;
            this.personActionPanel.CornerRadiusRightBottom = 0;
            this.personActionPanel.CornerRadiusRightTop = 0;
            this.personActionPanel.EnableGradient = false;
            this.personActionPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.personActionPanel.Location = new System.Drawing.Point(74, 34);
            this.personActionPanel.Name = "personActionPanel";
            this.personActionPanel.Person = null;
            this.personActionPanel.Size = new System.Drawing.Size(168, 13);
            this.personActionPanel.StyleName = null;
            this.personActionPanel.TabIndex = 28;
            // 
            // AppointmentInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColors = rectangleColors2;
            this.Controls.Add(this.personActionPanel);
            this.Controls.Add(this.senderPicture);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelLocation);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.labelSenderPrefix);
            this.Controls.Add(this.labelSubject);
            this.Name = "AppointmentInfoPanel";
            this.Size = new System.Drawing.Size(247, 84);
            this.StyleName = "InfoPanel";
            ((System.ComponentModel.ISupportInitialize)(this.senderPicture)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Priberex.Merced.Outlook.Ui.Controls.LabelEx labelSubject;
        private Priberex.Merced.Outlook.Ui.Controls.LabelEx labelSenderPrefix;
        private Priberex.Merced.Outlook.Ui.Controls.LabelEx labelDate;
        private Priberex.Merced.Outlook.Ui.Controls.LabelEx labelLocation;
        private System.Windows.Forms.GroupBox groupBox1;
        private Priberex.Merced.Outlook.Ui.Controls.PictureBoxEx senderPicture;
        private Priberex.Merced.Outlook.Ui.Controls.PersonActionPanel personActionPanel;
    }
}
