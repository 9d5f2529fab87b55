/*
 * Lists messages with all of MessagesPanel's layout, sorting and filtering, and changes only how
 * each item is named. Every MessageItem built from a node displays its name through the preview
 * perspective.
 */
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Panels
{
	public class ConversationMessagesPanel : MessagesPanel
	{
		private const string HEADER_PREFIX = "Messages";

		public ConversationMessagesPanel() 
		{
			
		}

		protected override Item CreateItemFromNode(INode node)
		{
			var item = base.CreateItemFromNode(node);
			// Other item types returned by the base factory, and null, are passed through
			// unchanged. The type test guards the cast below.
			if (item is MessageItem)
			{
                ((MessageItem)item).DisplayNamePerspective = ItemPerspective.PreviewPerspective;
			}

			return item;
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MessagesPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MessagesPanel";
			this.ResumeLayout(false);

		}
	    #endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	}
}
