/*
 * Watches the Outlook explorer's selection and reports changes in the selected mail item, waiting
 * until selection changes stop for a short time before acting. Each selection change restarts a
 * 250 ms timer. When it fires, UpdateSelection reads the selected item and compares its entry id
 * with the last one seen. On a change it copies the item into a LightMailItem and queues the rest
 * of the work on the thread pool. That work passes the id to the sidebar controller and then
 * raises MailItemSelectionChanged on the UI thread, but only while the sidebar is enabled.
 * Initialize creates the timer that the timer methods and Dispose use, so it must run first.
 */
using System;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Redemption;

namespace Priberex.Merced.Outlook.Core
{
	#region Using directives

	using Exception = System.Exception;
	using Action = System.Action;
		using Microsoft.Office.Interop.Outlook;
	using Priberex.Threading;

	#endregion

	public partial class OutlookSelectionMonitor : IDisposable
	{
		/// <summary>
		/// Delay in milliseconds. Every selection change restarts the timer, so several changes
		/// within 250 ms of each other lead to a single UpdateSelection.
		/// </summary>
		private const int SelectionDelay = 250;
		#region MailItemSelectionChanged

		public delegate void MailItemSelectionChangedHandler(LightMailItem lightMailItem);

		public event MailItemSelectionChangedHandler MailItemSelectionChanged;

		#endregion MailItemSelectionChanged

		/// <summary>
		/// Only stores the wrapper; the timer, the subscriptions and the first selection read come
		/// from Initialize.
		/// </summary>
		public OutlookSelectionMonitor(ExplorerWrapper explorerWrapper)
		{
			using (LogMethodCheckPointScope.Create())
			{
				_explorerWrapper = explorerWrapper;
			}
		}

		/// <summary>
		/// The timer is stopped first so that no pending tick starts another update while the
		/// handlers are being removed.
		/// </summary>
		public void Dispose()
		{
			using (LogMethodCheckPointScope.Create())
			{
				StopSelectionTimer();
				UnsubscribeFromEvents();
				_selectionTimer.Dispose();
				_selectionTimer = null;
			}
		}

		public string SelectedItemEntryId
		{
			get { return _selectedItemEntryId; }
		}

		#region Private properties

		private Explorer Explorer
		{
			get { return _explorerWrapper.Explorer; }
		}

		#endregion Private properties

		#region Initialization

		public void Initialize()
		{
			using (LogMethodCheckPointScope.Create())
			{
				_selectionTimer = new Timer { Interval = SelectionDelay };
				SubscribeToEvents();
				// Reads the selection present at start-up. If nothing is selected, the empty id
				// equals the initial _selectedItemEntryId, so no event is raised.
				UpdateSelection();
			}
		}

		#endregion Initialization

		#region Timers

		/// <summary>
		/// Stop followed by Start restarts the interval, so the 250 ms is counted from the latest
		/// change rather than the first.
		/// </summary>
		private void StartSelectionTimer()
		{
			_selectionTimer.Stop();
			_selectionTimer.Start();
		}

		private void StopSelectionTimer()
		{
			_selectionTimer.Stop();
		}

		/// <summary>
		/// Stopping here makes the timer fire once per burst of changes instead of every 250 ms.
		/// </summary>
		private void OnSelectionTimer(object sender, EventArgs e)
		{
			StopSelectionTimer();
			UpdateSelection();
		}

		#endregion

		/// <summary>
		/// Each handler is detached only if it is stored, and is then cleared, so a second call
		/// finds nothing to remove.
		/// </summary>
		private void UnsubscribeFromEvents()
		{
			using (LogMethodCheckPointScope.Create())
			{
				var explorer = Explorer as ExplorerEvents_Event;
				if (_selectionChangeHandler != null)
				{
					explorer.SelectionChange -= _selectionChangeHandler;
					_selectionChangeHandler = null;
				}
				if (_folderSwitchHandler != null)
				{
					explorer.FolderSwitch -= _folderSwitchHandler;
					_folderSwitchHandler = null;
				}
				if (_timerHandler != null)
				{
					_selectionTimer.Tick -= _timerHandler;
					_timerHandler = null;
				}
			}
		}

		#region Private properties

		private ApplicationContext Context
		{
			get { return _explorerWrapper.Context; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// A null or invalid item counts as the empty id. For example, selecting A after nothing
		/// gives "A" != "" and raises an event, reselecting A raises nothing, and clearing the
		/// selection gives "" != "A" and raises again. Exceptions are reported here and not
		/// rethrown to the timer.
		/// </summary>
		private void UpdateSelection()
		{
			try
			{
				using (var scope = LogMethodInfoScope.Create())
				{
					var selectedMailItem = Explorer.SelectedMailItem();
					using (var objectScope = ComObjectScope.Create(selectedMailItem))
					{
						bool isValid = (selectedMailItem != null) && selectedMailItem.IsValid();
						string selectedMailItemEntryId = isValid ? selectedMailItem.EntryID : string.Empty;

						if (selectedMailItemEntryId != _selectedItemEntryId)
						{
							if (isValid)
							{
								LogUtilities.LogMethodInfo("Mail item selected: " + selectedMailItem.Subject);
							}
							_selectedItemEntryId = selectedMailItemEntryId;
							// copy properties from the live RDO mail item to a light mail item
							var lightMailItem = LightMailItem.CreateFromMailItem(selectedMailItem);
							HandleSelectionChangedEvent(lightMailItem);
						}
					}
				}
			}
			catch (Exception exception)
			{
				ReportingUtilities.ReportException(exception);
			}
		}

		private bool IsSelectionInOutboxFolder()
		{
			return Explorer.IsSelectionInOutboxFolder();
		}

		#endregion Methods

		#region Event handlers
		#region Selection

		/// <summary>
		/// Only restarts the debounce timer; the item is read later, on the tick.
		/// </summary>
		private void OnSelectionChange()
		{
			using (LogMethodInfoScope.Create())
			{
				StartSelectionTimer();
			}
		}

		private void HandleSelectionChangedEvent(LightMailItem lightMailItem)
		{
			// Queuing lets the caller return at once; the sidebar update and notification run on a
			// pool thread.
			ThreadPoolEx.QueueItem<LightMailItem>(HandleSelectionChangedEventImpl, lightMailItem);
		}

		/// <summary>
		/// Rebuilds an RDO item from the light copy on the worker thread. A null light item means
		/// no selection and gives the sidebar an empty entry id.
		/// </summary>
		private void HandleSelectionChangedEventImpl(LightMailItem lightMailItem)
		{
			using (var scope = LogMethodInfoScope.Create())
			{
				var rdoMail = lightMailItem != null ? lightMailItem.CreateRdoMailItem() : null;
				string entryId = lightMailItem != null ? lightMailItem.EntryId : string.Empty;
				using (ComObjectScope.Create(rdoMail))
				{
					if (lightMailItem != null)
					{
						LogUtilities.LogMethodInfo("MailItem: " + lightMailItem.Subject);
					}
					else
					{
						LogUtilities.LogMethodInfo("No mail item selected.");
					}

					if (_explorerWrapper != null && _explorerWrapper.SideBarController != null)
					{
						_explorerWrapper.SideBarController.SelectedEntryId = entryId;
					}
					// The event is raised through UiUtilities.Invoke rather than on the pool
					// thread.
					Action action = () => NotifyMailItemSelectionChanged(lightMailItem);
						UiUtilities.Invoke(action);
				}
			}
		}

		private void NotifyMailItemSelectionChanged(LightMailItem lightMailItem)
		{
			InvokeIfEnabled(() => { OnMailItemSelectionChanged(lightMailItem); });
		}

		private void OnMailItemSelectionChanged(LightMailItem lightMailItem)
		{
			// The broadcast through EventDispatcher sits inside the subscriber check, so it
			// happens only when this monitor's own event has at least one handler.
			if (MailItemSelectionChanged != null)
			{
				MailItemSelectionChanged(lightMailItem);

				// Notify all other subscribers of mail item selection changed
				Context.EventDispatcher.NotifyMailItemSelectionChanged(lightMailItem);
			}
		}

		/// <summary>
		/// Creates a sidebar command just to read IsSidebarEnabled. When the sidebar is disabled
		/// the action is dropped, not deferred.
		/// </summary>
		private void InvokeIfEnabled(Action action)
		{
			var sidebarCommand = new Commands.UI.ShowHideSidebarCommand(Context);
			if (sidebarCommand.IsSidebarEnabled)
			{
				UiUtilities.Invoke(action);
			}
		}
		#endregion Selection
		#endregion Event handlers

		#region Private fields

		private ExplorerWrapper _explorerWrapper;
		private Timer _selectionTimer;
		private ExplorerEvents_SelectionChangeEventHandler _selectionChangeHandler;
		private ExplorerEvents_FolderSwitchEventHandler _folderSwitchHandler;
		private EventHandler _timerHandler;
		/// <summary>
		/// Starts empty, so the first read with no valid item raises nothing; the empty string also
		/// stands for "no valid item" afterwards.
		/// </summary>
		private string _selectedItemEntryId = string.Empty;

		#endregion Private fields
	}
}
