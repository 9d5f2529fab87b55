using System;
using System.Collections.Generic;
using System.Threading;
using System.DirectoryServices;

using Priberex.Merced.Core;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Utilities;

using Redemption;

using Priberex.Reporting;

namespace Priberex.Merced.Outlook.Utilities {
	/// <summary>
	/// Indexer utility methods
	/// </summary>
    public static class IndexerUtilities {

		public static readonly string DirectoryIdProperty = "http://schema.welvorix.priberex.com/Outlook/2009/DirectoryId";
		public static readonly string EntryIdProperty = "http://schema.welvorix.priberex.com/Outlook/2009/EntryId";
		public static readonly string FolderIdProperty = "http://schema.welvorix.priberex.com/Outlook/2009/FolderId";
		public static readonly string IndexFailureCountProperty = "http://schema.welvorix.priberex.com/Outlook/2009/IndexFailureCount";
        public static readonly string MessageClassProperty = "http://schema.welvorix.priberex.com/Outlook/2009/MessageClass";
		public static readonly string AttachmentIndexProperty = "http://schema.welvorix.priberex.com/Outlook/2009/AttachmentIndex";

		public static readonly string NumberOfIndexingItemsOption = IndexFailureCountProperty;

		private static object __indexingLock = new object();
        private static int __numberOfIndexingItems = 0;
		/// <summary>
		/// Maximum number of submissions in flight at once. It stays 1 until Initialize runs, so
		/// before that only one mail item is submitted at a time.
		/// </summary>
		private static int NumberOfIndexingItemsToStartWaiting = 1;
        private static bool __isDisposed = false;

        /// <summary>
        /// Defines the possible indexing status of an Outlook item
        /// </summary>
        public enum IndexingStatus {
            /// <summary>
            /// Mail item does not have to be indexed
            /// </summary>
            NotRequired,
            /// <summary>
            /// Mail item must be indexed
            /// </summary>
            Required
        }

        static int NumberOfFailuresToDisplay = 2;

		/// <summary>
		/// Message fragments of failures treated as recoverable. An item failing with one of them
		/// does not have its failure count raised.
		/// </summary>
		static readonly string[] RecoverableExceptionIndicators = new[] {
			"IAddrBook::OpenEntry: MAPI_E_NETWORK_ERROR",
			"IAddrBook::OpenEntry: MAPI_E_NOT_FOUND",
			"IMessage.GetRecipientTable: MAPI_E_NETWORK_ERROR",
			"IMessage.GetRecipientTable: MAPI_E_CORRUPT_STORE",
			"IMessage.GetAttachmentTable: MAPI_E_EXTENDED_ERROR",
			"HRESULT: 0x800300FD (STG_E_UNKNOWN)"
		};

		private static DateTime __lastSubmittedMessageTime = DateTime.Now;

        private static ApplicationContext Context {
            get {
                return MercedAddIn.Context;
            }
        }
        
		static public void Initialize() {
			// Must run before the first submission to replace the default limit of 1 with the
			// configured maximum.
			NumberOfIndexingItemsToStartWaiting = Context.OptionsManager.MaximumNumberOfIndexingItems;
		}

        static public void Dispose() {

            using (LogMethodInfoScope.Create()) {

                lock (__indexingLock) {

                    if (!__isDisposed) {

                        // The flag is set before PulseAll so that waiters in WaitForIndexer leave
                        // their loop. WaitForThrottler and ItemIndexedCallback then skip the
                        // indexer service. A second call does nothing.
                        __isDisposed = true;

                        // Unlock all waiting threads
                        Monitor.PulseAll(__indexingLock);
                    }
                }
            }
        }

        public static string GetIndexNodeIdForStableId(string stableId) {
            return stableId;
        }

		/// <summary>
		/// Returns the stored failure count, or -1 when the id is empty, no value is stored or
		/// reading fails.
		/// </summary>
		public static int GetIndexFailureCount(string stableId) {

			string value = string.Empty;
			int retValue = -1;

			try {
				if (!string.IsNullOrEmpty(stableId)) {

					Priberex.Merced.Core.Identity identityFromStable = Priberex.Merced.Core.Identity.FromString(stableId);

					if (Context.AttributeService.TryGetValue(identityFromStable, IndexFailureCountProperty, out value)) {
						// int.Parse throws on a malformed stored value, and the catch turns that
						// into -1, the same as a missing value.
						retValue = int.Parse(value);
					}
				}
			}
			catch (Exception ex) {
                ExceptionHandler.HandleAndReport(ex, ReportingMode.Log | ReportingMode.None);
                retValue = -1;
            }                
            return retValue;
		}

		public static void SetIndexFailureCount(string stableId, string entryId, int failureCount) {

			try {
				
LogUtilities.LogMethodInfo(string.Format("Updating failure count in index: stableId = {0}, entryId = {1}, failureCount = {2}; ", stableId, entryId, failureCount));

				if (!string.IsNullOrEmpty(stableId)) {
					Priberex.Merced.Core.Identity identityFromStable = Priberex.Merced.Core.Identity.FromString(stableId);
					Context.AttributeService.SetKeyValue(identityFromStable, IndexFailureCountProperty, failureCount.ToString());
				}
			}
			catch (Exception ex) {
				ExceptionHandler.HandleAndReport(ex, ReportingMode.Log | ReportingMode.None);
			}
		}

		public static string GetCachedEntryId(string stableId) {
			string retValue = string.Empty;
			if (!string.IsNullOrEmpty(stableId)) {
				Identity identityFromStable = Identity.FromString(stableId);
				Context.AttributeService.TryGetValue(identityFromStable, EntryIdProperty, out retValue);
			}
			return retValue;
		}

        public static string GetEntryIdFromIndex(string documentId) {
            string entryIdValue = null;
            if (!String.IsNullOrEmpty(documentId)) {
                Context.AttributeService.TryGetValue(Priberex.Merced.Core.Identity.FromString(documentId), EntryIdProperty, out entryIdValue);
            }
            return entryIdValue;
        }

		public static int GetAttachmentIndexFromIndex(string attachmentId) {
			int attachmentIndex = -1;
			if (!String.IsNullOrEmpty(attachmentId)) {
				string attachmentIndexValue = null;
				Context.AttributeService.TryGetValue(Priberex.Merced.Core.Identity.FromString(attachmentId), AttachmentIndexProperty, out attachmentIndexValue);
				if (!String.IsNullOrEmpty(attachmentIndexValue)) {
					int.TryParse(attachmentIndexValue, out attachmentIndex);
				}
			}
			return attachmentIndex;
		}

		public static void PauseIndexer() {
			Context.IndexerService.Pause();
		}

		public static void ResumeIndexer() {
			Context.IndexerService.Resume();
		}

		public static IndexingStatus GetMailItemIndexingStatus(ItemState itemState, string cachedEntryIdInIndex) {
			
			IndexingStatus indexingStatus = IndexingStatus.NotRequired;

			try {
				
				using (LogMethodInfoScope.Create(itemState.EntryId + " " + itemState.Subject)) {

					MailItemHelper mailItemHelper = MailItemHelper.CreateFromStableId(itemState.EntryId, itemState.StableId, cachedEntryIdInIndex, Context);

					// Add the item message class, if found
					mailItemHelper.MessageClass = itemState.MessageClass;

					// no cached entryId for this stableId in the index
					// this can happen when the index is created
					// we try to get the stableId from the current entryID
					bool cachedEntryIdInIndexHasSameStateEntryID = !String.IsNullOrEmpty(cachedEntryIdInIndex) && (itemState.EntryId == cachedEntryIdInIndex);

					// Three cases. If the cached entry id equals the item's, nothing is needed. If
					// there is a different cached entry id, the item is already indexed under an
					// older id and only the cache is updated. If there is no cached entry id, the
					// item must be indexed.
					if (!cachedEntryIdInIndexHasSameStateEntryID) {

						bool itemEntryIdIsDifferentFromCache = !String.IsNullOrEmpty(cachedEntryIdInIndex) && (itemState.EntryId != cachedEntryIdInIndex);

						if (itemEntryIdIsDifferentFromCache) {
							// mail is in the index, but with a different entryId
							// we just modify the cache
							LogUtilities.LogMethodInfo("Status: Indexed, but not synchronized");
							mailItemHelper.MarkAsIndexed();
							indexingStatus = IndexingStatus.NotRequired;
						}
						else {
							LogUtilities.LogMethodInfo("Status: Indexing required");
							indexingStatus = IndexingStatus.Required;
						}
					}
					else {
						LogUtilities.LogMethodInfo("Status: Indexing not required");
					}
				}
			}
			catch (Exception ex) {
				var dictionary = itemState.ToDictionary();
				ExceptionHandler.HandleAndReport(ex, dictionary);
			}
			// Stays NotRequired when an exception occurred, so a failing item is skipped rather
			// than submitted.
			return indexingStatus;
		}

        public static IndexingStatus PrepareMailItemToIndexing2(ItemState itemState, string cachedEntryIdInIndex) {
            IndexingStatus indexingStatus = IndexingStatus.NotRequired;

            try {
                // Check if is necessary to index this mail item
                indexingStatus = GetMailItemIndexingStatus(itemState, cachedEntryIdInIndex);

                // IndexStarted is raised only for items that will be indexed. The null checks let
                // this run while the context or dispatcher is not set.
                if (indexingStatus == IndexingStatus.Required && Context != null && Context.EventDispatcher != null) {
                    Context.EventDispatcher.NotifyMailItemIndexStarted(itemState);
                }
            }
            catch (Exception ex) {
                var dictionary = itemState.ToDictionary();
                ExceptionHandler.HandleAndReport(ex, dictionary);
            }
            return indexingStatus;
        }

        /// <summary>
        /// Sync a RDO-Object with the index, if needed.
        /// </summary>
        /// <param name="mailItem">RDO-Object to sync</param>
		public static void SyncMailItem(RDOMail mailItem) {

            // Declared outside the try so the catch can report the item once these have been read.
            string entryId = string.Empty;
            string subject = string.Empty;

			try {
                if (mailItem != null && mailItem.IsValid()) {

                    entryId = mailItem.EntryID;
                    subject = mailItem.Subject;

                    using (LogMethodInfoScope.Create(entryId + " - " + subject)) {

                        var mailItemHelper = new MailItemHelper(mailItem, Context);
                        
                        // If the item is already indexed, nothing happens. If it is indexed but
                        // not synchronized, only the local marking is updated. Otherwise the item
                        // is submitted through IndexMailItem.
                        if (!mailItemHelper.IsIndexed()) {
                            if (mailItemHelper.IsIndexedButNotSynchronized()) {
                                LogUtilities.LogMethodInfo("Status: Indexed, but not synchronized");
                                mailItemHelper.MarkAsIndexed();
                            }
                            else {
                                LogUtilities.LogMethodInfo("Status: Not indexed, sending to index...");
                                IndexMailItem(mailItem);
                            }
                        }
                        else {
                            LogUtilities.LogMethodInfo("Status: Indexing not required");
                        }                    
                    }
				}
			}
			catch (Exception ex) {
				var dictionary = new Dictionary<string, string>();
				dictionary.Add("EntryId", entryId);
				dictionary.Add("Subject", subject);
				ExceptionHandler.HandleAndReport(ex, dictionary);
			}
		}

		public static void FlushIndex() {
			Context.IndexerService.Flush(false);
		}

		/// <summary>
		/// Index a mail item.
		/// </summary>
		/// <param name="entryId">Outlook entryId of mail item</param>
		public static void IndexMailItem(string entryId) {
			RDOMail mailItem = OutlookUtilities.GetMailItemFromEntryId(entryId);
			using (ComObjectScope.Create(mailItem)) {
                if (mailItem != null && mailItem.IsValid()) {
                    IndexMailItem(mailItem);
                }
			}
		}

        /// <summary>
        /// Sync a mail item with the index, if needed.
        /// </summary>
        /// <param name="entryId">Outlook entryId of mail item</param>
        public static void SyncMailItem(string entryId) {
			RDOMail mailItem = OutlookUtilities.GetMailItemFromEntryId(entryId);
			using (ComObjectScope.Create(mailItem)) {
                if (mailItem != null && mailItem.IsValid()) {
                    SyncMailItem(mailItem);
                }
			}
		}

		static void WaitForIndexer() {
			// Lock the indexing process
			lock (__indexingLock) {
				// Monitor.Wait releases the lock while it waits, so AfterSubmitMessage and Dispose
				// can get in and pulse. PulseAll wakes every waiter, so each one checks the limit
				// again and only those that find a free slot go on. After Dispose the limit no
				// longer applies and every waiter returns.
				while (__numberOfIndexingItems >= NumberOfIndexingItemsToStartWaiting && !__isDisposed) {
					Monitor.Wait(__indexingLock);
				}
			}
		}

		static void WaitForThrottler() {
			// Wait until indexer is able to index item and then indexes the item.
			lock (__indexingLock) {
				if (!__isDisposed) {
					// This runs while the lock is held, so other threads that want to submit or
					// finish a submission wait until the throttler returns. It is skipped after
					// Dispose.
					Context.IndexerThrottler.BeforeNextCall();
				}
			}
		}		

		private static void BeforeSubmitMessage() {

			// The free-slot check and the increment run under one lock, so another thread cannot
			// slip in between them. The locks taken inside the helpers are re-entrant. Each call
			// must be matched by exactly one AfterSubmitMessage, which ItemIndexedCallback runs in
			// its finally block.
			lock (__indexingLock) {
				// Block indexing process and wait until max number of items is available
				WaitForIndexer();

				// Waits until it's possible to call indexer service again, considering its performance
				WaitForThrottler();
				
				// number of indexing running tasks
				__numberOfIndexingItems++;
			}
		}

		private static void AfterSubmitMessage() {

			// Frees the slot taken in BeforeSubmitMessage. PulseAll wakes all waiters because each
			// one rechecks the limit itself.
			lock (__indexingLock) {
				// Decrease number of indexing items
				__numberOfIndexingItems--;

				// Signal next thread
				Monitor.PulseAll(__indexingLock);
			}
		}

		private static ItemState CreateItemStateFromMailItemImpl(RDOMail mailItem) {
			
			MailItemHelper mailItemHelper = new MailItemHelper(mailItem, Context);
			ItemState retValue = CreateItemStateFromMailItemImpl(mailItemHelper);
			return retValue;
		}

		private static ItemState CreateItemStateFromMailItemImpl(MailItemHelper mailItemHelper) {

			ItemState retValue = new ItemState {
				EntryId = mailItemHelper.MailItem.EntryID,
				Subject = mailItemHelper.MailItem.Subject,
				StableId = mailItemHelper.StableId,
				MessageClass = mailItemHelper.MessageClass,
				SubmitTime = mailItemHelper.DateTime
			};
			
			return retValue;
		}

		/// <summary>
		/// Builds an instance of <see cref="ItemState"/> to a RDO mail item.
		/// </summary>
		/// <param name="mailItem">A <see cref="RDOMail"/> instance</param>
		/// <returns>An <see cref="ItemState"/> instance</returns>
		public static ItemState CreateItemStateFromMailItem(RDOMail mailItem) {
			
			ItemState retValue = null;

			try {
				retValue = CreateItemStateFromMailItemImpl(mailItem);
			}
			catch (Exception ex) {
				ReportingUtilities.ReportException(ex, ReportingMode.Log | ReportingMode.None);
			}
			
			return retValue;
		}

		/// <summary>
		/// Index a mail item, if necessary. This method must not been called directly by callers outside
		/// the add-in.
		/// </summary>
		/// <param name="mailItem">RDO-Object</param>
		public static void IndexMailItem(RDOMail mailItem) {
			
			// helper variable to help identify the item in case of exception
			ItemState itemState = null;
			bool slotTaken = false;

			try {
				var mailItemHelper = new MailItemHelper(mailItem, Context);
				mailItemHelper.EnableTrottling = true;
				// itemState is built before the slot is taken so the catch can identify the item.
				// It travels as the async state so ItemIndexedCallback gets it back. The slot
				// taken by BeforeSubmitMessage is released by that callback once submitted, else below.
				itemState = CreateItemStateFromMailItemImpl(mailItemHelper);
				TraceEx.WriteLine("Indexing item: EntryId = {0}, StableId = {1}, Sender = {2}", itemState.EntryId, itemState.StableId, itemState.Subject);

				// Begin indexing process
				BeforeSubmitMessage();
				slotTaken = true;

				// Notify the start of indexing operation
				Context.EventDispatcher.NotifyMailItemIndexStarted(itemState);
				
				// Call indexer API
				Context.IndexerService.BeginSubmitMessage(IndexingPriority.Normal, mailItemHelper, ItemIndexedCallback, itemState);				
				slotTaken = false;
			}
			catch (ObjectDisposedException) {
			}
			catch (Exception ex) {
				HandleIndexingException(ex, itemState);
			}
			finally {
				if (slotTaken) {
					AfterSubmitMessage();
				}
			}
		}

		static bool IsRecoverableIndexingException(Exception e) {

			// Walks the InnerException chain from the outer exception and stops at the first
			// recoverable link. A link is recoverable if it is a ReportableException that says so,
			// or if its message contains a known indicator.
			bool retValue = false;
			
			// Check exception chain for recoverable exception
			for (Exception indexingException = e; indexingException != null && !retValue; indexingException = indexingException.InnerException) {

				if (indexingException is ReportableException) {
					ReportableException reportableEx = indexingException as ReportableException;
					retValue = reportableEx.IsRecoverable();
				}

				// For exceptions not being of type reportable exception, check if it
				// can be traced to a program-controlled known reason
				if (! retValue) {
					retValue = CheckRecoverableExceptionIndicators(indexingException.Message);
				}
			}

			return retValue;
		}

		static bool CheckRecoverableExceptionIndicators(string exceptionMessage) {

			bool retValue = false;
		
			if (!string.IsNullOrEmpty(exceptionMessage)) {
				foreach (string exceptionIndicator in RecoverableExceptionIndicators) {
					// Case-sensitive substring match, so an indicator is found anywhere inside a
					// longer message.
					if (exceptionMessage.Contains(exceptionIndicator)) {
						retValue = true;
						break;
					}
				}
			}

			return retValue;
		}

		static void HandleIndexingException(Exception e, ItemState itemState) {

			// Having an failing item is acceptable and not a bug for add-in.
			// We log it and continue running
			try {

				// Check for recoverable exception
			    bool isRecoverable = IsRecoverableIndexingException(e);

			    bool canDisplayExceptionMessage = false;

				string entryId = itemState != null ? itemState.EntryId : string.Empty;
				string stableId = itemState != null ? itemState.StableId : string.Empty;
				string subject = itemState != null ? itemState.Subject : string.Empty;

				// Gather info
				var eInfo = itemState != null ? itemState.ToDictionary() : new Dictionary<string, string>();
				eInfo.Add("Recoverable", isRecoverable.ToString());

				// Exceptions on recoverable items should not increment failure count
                if (!isRecoverable && !string.IsNullOrEmpty(stableId)) {

					// A negative value means nothing readable is stored, so the first failure
					// stores 1. Example: with NumberOfFailuresToDisplay = 2, an item's first and
					// second non-recoverable failures are reported in Hybrid mode, and from the
					// third on they are only logged quietly. Recoverable exceptions and items
					// without a stable id leave the count untouched.
					int count = GetIndexFailureCount(stableId);
					if (count < 0) {
						count = 1;
					}
					else {
						count += 1;
					}

					int failureCount = count;
					SetIndexFailureCount(stableId, entryId, failureCount);

                    canDisplayExceptionMessage = (failureCount <= NumberOfFailuresToDisplay);
				}

				// Hybrid mode is used only when a count was just stored and is at most
				// NumberOfFailuresToDisplay. Everything else is logged quietly.
				ReportingMode reportingMode = canDisplayExceptionMessage ? ReportingMode.LogAndShowToUser 
					: (ReportingMode.Log | ReportingMode.None);

				ExceptionHandler.HandleAndReport(e, eInfo, reportingMode);
			}
			catch (Exception ex) {
				// A failure while handling the failure is only logged, so the add-in keeps
				// running.
				ReportingUtilities.ReportException(ex, ReportingMode.Log | ReportingMode.None);
			}
		}

		/// <summary>
		/// Called when an item has indexed. Trigger application events, if any.
		/// </summary>
		/// <param name="asyncResult">Asynchoronous result object</param>
		private static void ItemIndexedCallback(IAsyncResult asyncResult) {

			// helper variable to help identify the item in case of exception
		    ItemState itemState = null; 
			Identity nodeId = Identity.Empty;
			try {
				
				using (LogMethodInfoScope.Create()) {
					
					// After Dispose the result is not ended and itemState stays null, so no
					// notification is sent, but the finally block still frees the slot.
					if (!__isDisposed) {
						// Get item state
						itemState = asyncResult.AsyncState as ItemState;

						// Stop indexing process
						INode node = Context.IndexerService.EndSubmitMessage(asyncResult);
						if (node != null) {
							nodeId = node.Id;
						}
					}
				}
			}
			catch (Exception ex) {
				HandleIndexingException(ex, itemState);
			}
			finally {
				// This runs on success, on failure and after Dispose alike. AfterSubmitMessage
				// must run once per submission, or the count stays high and later submissions wait
				// in WaitForIndexer.
				NotifyMailItemIndexed(itemState, nodeId);
				AfterSubmitMessage();
			}
		}
		
		private static void NotifyMailItemIndexed(ItemState itemState, Identity itemIdentity) {
			if (itemState != null) {
                Context.EventDispatcher.NotifyMailItemIndexFinished(itemState);
				// IndexFinished is sent whenever the item state is known. Indexed is sent only
				// when the indexer returned a node, meaning nodeId is not empty.
				if (!String.IsNullOrEmpty(itemState.EntryId) && !itemIdentity.IsEmpty) {					
					LightMailItem mailItem = LightMailItem.CreateFromEntryId(itemState.EntryId);
					Context.EventDispatcher.NotifyMailItemIndexed(mailItem);
				}
			}
		}

        /// <summary>
        /// Index a RDOAppointmentItem object
        /// </summary>
        /// <param name="appointmentItem">RDOAppointmentItem object</param>
		public static void IndexAppointmentItem(RDOAppointmentItem appointmentItem) {
			try {
				using (var item = new AppointmentItemHelper(appointmentItem, Context)) {
					if (! item.IsIndexed()) {

						bool isIndexed = item.IsIndexedButNotSynchronized();
						if (isIndexed) {
							item.MarkAsIndexed();					
						}
					}
				}
			}
			catch (Exception ex) {
				ExceptionHandler.HandleAndReport(ex);
			}
		}

		private static void AppointmentIndexedCallback(IAsyncResult asyncResult) {
		}

        /// <summary>
        /// Prepare a contactItem object to indexing
        /// </summary>
        /// <param name="contactItem">RDOContactItem object</param>
        /// <returns>A IndexingStatus</returns>
        public static IndexingStatus PrepareContactItemToIndexing(RDOContactItem contactItem) {

            IndexingStatus indexingStatus = IndexingStatus.NotRequired; 

            try {

                using (LogMethodInfoScope.Create(contactItem.EntryID + " - " + contactItem.FullName)) {

                    using (ContactItemHelper outlookItem = new ContactItemHelper(contactItem, Context))
        {
                        if (! outlookItem.IsIndexed()) {
							bool isIndexed = outlookItem.IsIndexedButNotSynchronized();
							if (isIndexed) {
                                LogUtilities.LogMethodInfo("Status: Indexed, but not synchronized");
								outlookItem.MarkAsIndexed();
                                indexingStatus = IndexingStatus.NotRequired;
							}
							else {
                                LogUtilities.LogMethodInfo("Status: Indexing required");
                                string strEntryId = contactItem.EntryID;
                                Context.EventDispatcher.NotifyContactItemIndexStarted(strEntryId);
                                indexingStatus = IndexingStatus.Required;
							}
						}
                        else {
                            LogUtilities.LogMethodInfo("Status: Indexing not required");
                        }
                    }
                }
            }
            catch (Exception ex) {
                ExceptionHandler.HandleAndReport(ex);
            }
            return indexingStatus;
        }

        /// <summary>
        /// Sync a contact item with the index, if needed.
        /// </summary>
        /// <param name="contactItem">RDOContactItem instance</param>
        public static void SyncContactItem(RDOContactItem contactItem) {

			try {				
                using (LogMethodInfoScope.Create(contactItem.EntryID + " - " + contactItem.FullName)) {

                    using (ContactItemHelper outlookItem = new ContactItemHelper(contactItem, Context)) {
                        if (!outlookItem.IsIndexed()) {
                            if (outlookItem.IsIndexedButNotSynchronized()) {
                                LogUtilities.LogMethodInfo("Status: Indexed, but not synchronized");
                                outlookItem.MarkAsIndexed();
                            }
                            else {
                                LogUtilities.LogMethodInfo("Status: Not indexed, sending to index...");
								IndexContactItem(contactItem);
							}
                        }
                    }
                }
			}
			catch (Exception ex) {
				ExceptionHandler.HandleAndReport(ex);
			}
		}

        /// <summary>
        /// Index a contact item.
        /// </summary>
        /// <param name="entryId">Contact item entryId</param>
		public static void IndexContactItem(string entryId) {
			RDOContactItem contactItem = OutlookUtilities.GetContactItemFromEntryId(entryId);
			using (ComObjectScope.Create(contactItem)) {
				if (contactItem != null) {
					IndexContactItem(contactItem);
				}
			}
		}

		public static void IndexContactItem(RDOContactItem contactItem) {
			PersonItem person = null;
			try {

					person = PersonItem.Create(null,
					contactItem.Email1DisplayName,
					contactItem.Email1Address,
					contactItem.Email1AddressType,
					contactItem.BusinessTelephoneNumber);
				try {
					// The entry id is passed as the async state so ContactIndexedCallback can
					// reopen the contact and store the node id on it.
					Context.IndexerService.BeginSubmitContact(person, EmailContactSource.Local, ContactIndexedCallback, contactItem.EntryID);
				}
				catch (ObjectDisposedException) {
				}
			}
			catch (Exception ex) {
				ExceptionHandler.HandleAndReport(ex);
			}
		}

		private static void ContactIndexedCallback(IAsyncResult asyncResult) {

			// helper variable to help identify the item in case of exception
			string strEntryId = string.Empty;

			try {

				using (LogMethodInfoScope.Create()) {

                    // Stop indexing process
                    Identity identity = Context.IndexerService.EndSubmitContact(asyncResult).Id;

                    // Finaliza indexação
					strEntryId = asyncResult.AsyncState as string;

					// IndexFinished is raised even without a node id. The contact's status is
					// updated only when both an entry id and a node id are present.
					Context.EventDispatcher.NotifyContactItemIndexFinished(strEntryId);

					// Update item
					if (! string.IsNullOrEmpty(strEntryId) && !identity.IsEmpty) {
                        
                        LogUtilities.LogMethodInfo("Contact indexed, updating item status... (" + strEntryId + ")");

						RDOContactItem contactItem = OutlookUtilities.GetContactItemFromEntryId(strEntryId);

						if (contactItem != null) {
							using (ContactItemHelper outlookItem = new ContactItemHelper(contactItem, Context)) {
								// Marked under the contact's stable id, where IsIndexed looks for it.
								outlookItem.MarkAsIndexed();
								Context.EventDispatcher.NotifyContactItemIndexed(contactItem);
                                
                                LogUtilities.LogMethodInfo("Item status updated (" + strEntryId + " - " + contactItem.FullName + ")");
							}
						}
						else {
                            LogUtilities.LogMethodInfo("FAILED to update item status - item not found (" + strEntryId + ")");
						}
					}
				}
			}
			catch (Exception ex) {
				var dictionary = new Dictionary<string, string>();
				dictionary.Add("EntryId", strEntryId);
				ExceptionHandler.HandleAndReport(ex, dictionary);
			}
		}

		/// <summary>
		/// Gets the value of a property in a DirectoryEntry instance.
		/// </summary>
		/// <param name="directoryEntry">DirectoryEntry instance</param>
		/// <param name="propName">Name of the property</param>
		/// <returns>Value of the property</returns>
		public static string GetDirectoryEntryPropValue(DirectoryEntry directoryEntry, string propName) {

			// Returns an empty string when the property is missing or has no value. Returns null
			// when the value is not a single string, such as the object array of a multi-valued
			// property.
			string retVal = string.Empty;
			if (directoryEntry.Properties.Contains(propName)
				&& directoryEntry.Properties[propName].Value != null) {
				retVal = directoryEntry.Properties[propName].Value as string;
			}
			return retVal;
		}

		/// <summary>
		/// Index a directory entry retrieved from Active Directory.
		/// </summary>
		/// <param name="directoryEntry">DirectoryEntry object to index</param>
		public static void IndexDirectoryEntry(DirectoryEntry directoryEntry) {

			using (LogMethodInfoScope.Create()) {

				PersonItem person = DirectoryUtilities.CreatePersonItemFromDirectoryEntry(directoryEntry);
				// A missing or invalid person is never submitted.
				if (person != null && person.IsValidPerson()) {
					try {
						// The entry's Guid string is the async state.
						// DirectoryEntryIndexedCallback stores it under DirectoryIdProperty on the
						// returned index identity.
						Context.IndexerService.BeginSubmitContact(person, EmailContactSource.Directory, DirectoryEntryIndexedCallback, directoryEntry.Guid.ToString());
					}
					catch (ObjectDisposedException) {
					}
					catch (Exception ex) {
						ExceptionHandler.HandleAndReport(ex);
					}
				}
			}
		}

		private static void DirectoryEntryIndexedCallback(IAsyncResult asyncResult) {
			
			string strEntryId = string.Empty;
			
			try {

				using (LogMethodInfoScope.Create()) {

					// Stop indexing process
					Identity identity = Context.IndexerService.EndSubmitContact(asyncResult).Id;

					// Finaliza indexação
					strEntryId = asyncResult.AsyncState as string;
					
					// Update item
					if (! string.IsNullOrEmpty(strEntryId) && !identity.IsEmpty) {
                        LogUtilities.LogMethodInfo("Directory entry indexed, updating item status... (" + strEntryId + ")");
						Context.AttributeService.SetKeyValue(identity, DirectoryIdProperty, strEntryId);
						Context.EventDispatcher.NotifyDirectoryEntryIndexFinished(strEntryId);
					}
				}
			}
			catch (Exception ex) {
				var dictionary = new Dictionary<string, string>();
				dictionary.Add("EntryId", strEntryId);
				ExceptionHandler.HandleAndReport(ex, dictionary);
			}
		}

	}
}
