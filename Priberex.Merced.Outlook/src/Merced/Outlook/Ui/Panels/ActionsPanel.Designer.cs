using System.ComponentModel;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    partial class ActionsPanel
    {
        private IContainer components;
        private FlowLayoutPanel buttonFlow;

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
            RectangleColors rectangleColors = new RectangleColors();
            this.buttonFlow = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // buttonFlow
            // 
            this.buttonFlow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonFlow.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonFlow.Location = new System.Drawing.Point(0, 0);
            this.buttonFlow.Name = "buttonFlow";
            this.buttonFlow.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.buttonFlow.Size = new System.Drawing.Size(300, 30);
            this.buttonFlow.TabIndex = 0;
            // 
            // ActionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(238)))), ((int)(((byte)(238)))));
            this.BorderColors = rectangleColors;
            this.Controls.Add(this.buttonFlow);
            this.Name = "ActionsPanel";
            this.Size = new System.Drawing.Size(300, 30);
            this.StyleName = "ActionsPanel";
            this.ResumeLayout(false);
        }
    }
}
