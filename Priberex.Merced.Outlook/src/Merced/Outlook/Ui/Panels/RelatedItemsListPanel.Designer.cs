namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class RelatedItemsListPanel
    {
        #region Private Fields

        private System.ComponentModel.IContainer components;

        #endregion Private Fields

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// This member is required by the Visual Studio Designer and is not intended
        /// to be modified by user-written code.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TopicsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TopicsPanel";
            this.ResumeLayout(false);

        }

        #endregion Private Methods
    }
}
