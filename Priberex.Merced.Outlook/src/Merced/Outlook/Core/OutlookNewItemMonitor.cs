/*
 * Watches for new mail and passes each new item to indexing on a dedicated serial scheduler. The
 * constructor creates the scheduler and subscribes only to InitializationComplete. When that event
 * fires, the class subscribes to MailItemAdded, so mail added before initialization completes is
 * not seen here. Each added item is queued on the scheduler, so items are processed one at a time
 * in arrival order and off the thread that raised the event. Dispose shuts the scheduler down.
 */
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Core;
using Priberex.Threading;
using System;
using System.Threading;
//Monitor folders for new item creation
namespace Priberex.Merced.Outlook.Core
{
	public class OutlookNewItemMonitor : IDisposable
	{
		private ApplicationContext _context;
		SerialScheduler _newItemIndexerScheduler;
		
		public OutlookNewItemMonitor(ApplicationContext context)
		{
			using(LogMethodCheckPointScope.Create())
			{
				_context = context;
				// A failure while creating the scheduler or subscribing is reported here and not
				// rethrown, so the object can exist without a working scheduler.
				try
				{
					_newItemIndexerScheduler = new SerialScheduler(ThreadPriority.Normal, 0, ApartmentState.Unknown, "OutlookNewItemMonitor");
					Initialize();
				}
				catch(Exception ex)
				{
					ExceptionHandler.HandleAndReport(ex);
				}
			}
		}
		
		public void Dispose()
		{
			using(LogMethodCheckPointScope.Create())
			{
				_newItemIndexerScheduler.Dispose();
			}
		}
		
		private void Initialize()
		{
			using(LogMethodInfoScope.Create())
			{
				SubscribeToEvents();
			}
		}
		
		private void SubscribeToEvents()
		{
			using(LogMethodInfoScope.Create())
			{
				Context.EventDispatcher.InitializationComplete += GenericUtilities.EventHandler(OnInitializationComplete).Invoke;
			}
		}
		
		private void OnInitializationComplete()
		{
			using(LogMethodInfoScope.Create())
			{
				Context.EventDispatcher.MailItemAdded += GenericUtilities.EventHandler<LightMailItem>(OnMailItemAdded).Invoke;
			}
		}
		
		private ApplicationContext Context { get { return _context; } }
		
		private void OnMailItemAdded(LightMailItem lightMailItem)
		{
			// Only the light item is queued; the heavier mail object is built later on the
			// scheduler's thread.
			_newItemIndexerScheduler.Enqueue(OnMailItemAddedImpl, lightMailItem);
		}
		
		private void OnMailItemAddedImpl(object state)
		{
			LightMailItem lightMailItem = state as LightMailItem;
			
			// The mail object is created on the scheduler thread, and the COM scope releases it
			// once the indexing queue has decided whether to accept it.
			var mailItem = lightMailItem.CreateRdoMailItem();
			using(ComObjectScope.Create(mailItem))
			{
				Context.OutlookIndexingQueue.EnqueueMailItemIfValid(mailItem);
			}
		}
	}
}
