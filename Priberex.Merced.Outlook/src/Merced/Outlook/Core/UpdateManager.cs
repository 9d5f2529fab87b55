/*
 * Schedules automatic update checks and forwards update results to the application's event
 * dispatcher. The constructor describes the installed product from the assembly version, creates
 * an Updater and subscribes to initialization-complete and update-completed events. When
 * initialization completes, a periodic timer first fires after 15 seconds and then every 24 hours.
 * Dispose stops the timer, detaches the handlers and sets _disposed, which turns any later
 * callbacks into no-ops.
 */
using System;
using Diagnostics = System.Diagnostics;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.UpdateService.Client.Core;
using Priberex.Merced.UpdateService.Client.Model;
using Priberex.Merced.Utilities;
using CommonShell = Priberex.Merced.CommonShell;
using Model = Priberex.Merced.UpdateService.Client.Model;
using Priberex.Threading;
using Priberex.Merced.Outlook.Commands.UI;

namespace Priberex.Merced.Outlook.Core
{
	public class UpdateManager : IDisposable
	{
		/// <summary>
		/// 15 000 ms, that is 15 seconds after initialization completes.
		/// </summary>
		private const int DelayUntilFirstCheckForUpdatesMilliseconds = 15000;
		/// <summary>
		/// 24 × 60 × 60 × 1000 = 86 400 000 ms.
		/// </summary>
		private const int CheckForUpdatesIntervalMilliseconds = 24 * 60 * 60 * 1000;		// 24 hours

		private Updater _updater;
		private PeriodicTimer _timer;
		private ProductInformation _installed;
		private EventDispatcher.InitializationCompleteHandler _initializationCompleteHandler;
		private Updater.UpdateCompletedHandler _updateCompletedHandler;
		private bool _disposed;

		/// <summary>
		/// These identifiers go into the installed ProductInformation and are compared in
		/// RequiresManualInstallation.
		/// </summary>
		public static readonly Guid ProductLineId = new Guid(@"fee4c3205dcf41d29bfa3a546dbc0dd7");
		public static readonly Guid UpdateScopeId = new Guid(@"95b6409b079f4939ba87fc7632fa83bb");

		private ApplicationContext Context { get; set; }

		public UpdateManager(ApplicationContext applicationContext)
		{
			using (LogMethodCheckPointScope.Create())
			{
				Context = applicationContext;
				// A failure while setting up is handled and reported, so the constructor still
				// returns.
				try
				{
					_installed = new ProductInformation
					{
						ProductLineId = ProductLineId,
						UpdateScopeId = UpdateScopeId,
						Version = CommonShell.VersionLocator.MercedAssembly.GetName().Version
					};
					_updater = new Updater(_installed, Context.StateManager);
					SubscribeToEvents();
				}
				catch (Exception exception)
				{
					ExceptionHandler.HandleAndReport(exception);
				}
			}
		}

		public void Dispose()
		{
			using (LogMethodCheckPointScope.Create())
			{
				StopTimer();

				UnsubscribeFromEvents();
				_disposed = true;
			}
		}

		private void SubscribeToEvents()
		{
			InitializeEventHandlers();

			Context.EventDispatcher.InitializationComplete += _initializationCompleteHandler;

			_updater.UpdateCompleted += _updateCompletedHandler;
		}

		private void InitializeEventHandlers()
		{
			// The delegates are kept in fields so that the same instances can be removed later; a
			// newly built delegate would not match on -=.
			_initializationCompleteHandler = GenericUtilities.EventHandler(OnInitializationComplete).Invoke;

			_updateCompletedHandler = GenericUtilities.EventHandler<IUpdateInformation>(OnUpdateCompleted).Invoke;
		}

		private void UnsubscribeFromEvents()
		{
			Context.EventDispatcher.InitializationComplete -= _initializationCompleteHandler;

			_updater.UpdateCompleted -= _updateCompletedHandler;

			UninitializeEventHandlers();
		}

		private void UninitializeEventHandlers()
		{
			_initializationCompleteHandler = null;
			_updateCompletedHandler = null;
		}

		private void OnUpdateCompleted(IUpdateInformation updateInfo)
		{
			using (LogMethodCheckPointScope.Create())
			{
				// Guards against an update result that arrives after Dispose.
				if (!_disposed)
				{
					Context.EventDispatcher.NotifyUpdateCompleted(updateInfo);
				}
			}
		}

		private void OnInitializationComplete()
		{
			if (!_disposed)
			{
				SetAndStartTimer(DelayUntilFirstCheckForUpdatesMilliseconds);
			}
		}

		#region Private methods

		private void SetAndStartTimer(int intervalMilliseconds)
		{
			// The first period is the initial delay; OnTimerElapsed lengthens it after the first
			// check.
			_timer = new PeriodicTimer(OnTimerElapsed, intervalMilliseconds);
		}

		private void StopTimer()
		{
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
		}

		#endregion

		#region Event handlers

		private void OnTimerElapsed()
		{
			if (!_disposed)
			{
				CheckForUpdates();
				// An equal period marks the first tick. For example, after the check at 15 000 ms
				// the period becomes 86 400 000, so later ticks no longer match and keep the daily
				// period.
				if (_timer.PeriodMilliseconds == DelayUntilFirstCheckForUpdatesMilliseconds)
				{
					_timer.PeriodMilliseconds = CheckForUpdatesIntervalMilliseconds;
				}
			}
		}

		#endregion

		#region Public methods

		public void CheckForUpdates()
		{
			CheckForUpdates(false);
		}

		public void CheckForUpdates(bool displayUpdateUnavailable)
		{
			using (var scope = LogMethodCheckPointScope.Create())
			{
				// With no context, no options manager or updates disabled, the check does nothing.
				if (Context != null &&
					Context.OptionsManager != null && Context.OptionsManager.EnableUpdates)
				{
					IUpdateInformation updateInfo;
					if (_updater.IsUpdateAvailable(out updateInfo))
					{
						Context.EventDispatcher.NotifyUpdatesAvailable(updateInfo);
					}
					else if (displayUpdateUnavailable)
					{
						Context.EventDispatcher.NotifyUpdatesAvailable(updateInfo);
					}
				}
			}
		}

		public void Update()
		{
			using (LogMethodCheckPointScope.Create())
			{
				// Runs the update only when updates are enabled in the options.
				if (Context.OptionsManager.EnableUpdates)
				{
					_updater.Update();
				}
			}
		}

		/// <summary>
		/// True only for the same product line with a different update scope. A different
		/// ProductLineId gives false whatever the scope.
		/// </summary>
		public static bool RequiresManualInstallation(IUpdateInformation updateInfo)
		{
			return (updateInfo.LatestProduct.ProductLineId == UpdateManager.ProductLineId)
				   && (updateInfo.LatestProduct.UpdateScopeId != UpdateManager.UpdateScopeId);
		}
		#endregion
	}
}
