/*
 * Backs a dialog that looks up an Outlook entry by its EntryID. As the user types, the trimmed ID
 * is resolved first as a mail item and then, failing that, as a folder. The result is kept in two
 * fields that drive the dialog's button and label states. OnOpen and OnForward act on those
 * fields. Opening only records the mail in MailItemToOpen, and forwarding builds a new Outlook
 * item with the mail attached in MailItemToForward, both for the caller to read after the dialog
 * closes. CreateAndShowDialog must run before text changes arrive, because OnEntryIdTextChanged
 * writes to Dialog.
 */
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

using Redemption;

using System;
using System.IO;
using System.Windows.Forms;

using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
	public class FindEmailDialogController
	{
		private RDOMail _mailItem;
		private string _folderNameMessage;

		public FindEmailDialogController(ApplicationContext context)
		{
			Context = context;
		}

		public void CreateAndShowDialog()
		{
			Dialog = new FindEmailDialog(this);

			Dialog.ShowDialog();
		}
		
		public void OnOpen()
		{
			if(_mailItem != null)
			{
				// The mail is not opened here; the caller reads MailItemToOpen once the dialog is
				// closed.
				MailItemToOpen = _mailItem;
			}
			else if(!string.IsNullOrEmpty(_folderNameMessage))
			{
				MessageBox.Show(_folderNameMessage, "Folder name by folder EntryID:");
			}
		}

		public void OnForward()
		{
			if(_mailItem != null)
			{
				// The temporary file is named after the EntryID, for example "ABC123.msg", so the
				// attachment shows which entry it came from.
				string entryId       = _mailItem.EntryID + ".msg";
				string temporaryFile = Path.Combine(FileUtilities.GetTemporaryDirectoryPath(), entryId);

				_mailItem.SaveAs(temporaryFile, Type.Missing);

				MailItem cloneMailItem = Context.GetApplication().CreateItem(OlItemType.olMailItem) as MailItem;
				cloneMailItem.Subject = "EntryId = " + _mailItem.EntryID;
				// The attachment is added before the temporary file is deleted below; deleting it
				// first would leave nothing to attach.
				cloneMailItem.Attachments.Add(temporaryFile, OlAttachmentType.olEmbeddeditem, Type.Missing, Type.Missing);

				MailItemToForward = cloneMailItem;

				// A failed delete is ignored, so the forward still succeeds and the file may stay
				// in the temporary directory.
				try { File.Delete(temporaryFile); }
				catch { }
			}
		}

		public void OnEntryIdTextChanged(string entryId)
		{
			// Both results are cleared first so that state from an earlier ID never survives a new
			// lookup.
			_mailItem            = null;
			_folderNameMessage   = null;
			entryId              = entryId.Trim();

			if(!string.IsNullOrEmpty(entryId))
			{
				_mailItem = OutlookUtilities.GetMailItemFromEntryId(entryId);
				if(_mailItem == null)
				{
					Redemption.RDOFolder folder = OutlookUtilities.GetFolderFromEntryId(entryId);
					if(folder != null)
					{
						using(new ComObjectScope(folder))
						{
							_folderNameMessage = string.Format("The name of folder with EntryId [{0}] is [{1}]", entryId, folder.FullFolderPath());
						}
					}
				}

				// If the ID matches only a folder, Open is enabled and shows the folder path,
				// Forward stays disabled and the not-found label is hidden.
				var isEnabled = _mailItem != null || !string.IsNullOrEmpty(_folderNameMessage);
				Dialog.OpenButtonIsEnabled = isEnabled;
				Dialog.EmailNotFoundLabelIsVisible = !isEnabled;
				Dialog.ForwardButtonIsEnabled = _mailItem != null;
			}
			else
			{
				_mailItem = null;
				Dialog.OpenButtonIsEnabled = false;
				Dialog.ForwardButtonIsEnabled = false;
				Dialog.EmailNotFoundLabelIsVisible = false;
			}
		}

		public RDOMail MailItemToOpen { get; private set; }
		public MailItem MailItemToForward { get; private set; }
		private FindEmailDialog Dialog { get; set; }
		private ApplicationContext Context { get; set; }
	}
}
