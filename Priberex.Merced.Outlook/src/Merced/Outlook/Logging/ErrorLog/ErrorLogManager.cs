/*
 * Uploads each file in the error-log folder on a timer and deletes each one once its upload
 * returns. The constructor records itself as Instance, creates a timer with a one-second period
 * and initializes the error-log utilities. The first tick stretches the period to thirty seconds.
 * Every tick then hands the folder's files, one at a time, to an uploader that is built on first
 * use. Failures are logged, not thrown.
 */
using System;
using System.IO;
using System.Net;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Logging.AWS;	
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Logging.ErrorLog
{
	public sealed class ErrorLogManager : IDisposable
	{
        #region Consts and Member Variables
        /// <summary>
        /// Passed through ToLower when the uploader is built, so the bucket name it receives is
        /// always lowercase.
        /// </summary>
        private const string ErrorLogBucketName = "priberex-welvorix-outlook-errorlog";

		private const string ErrorMessageFormat = "Error: {0}\r\n\r\nError message: {1}\r\n\r\nStack trace: {2}";

		private static int InitialTimerInterval = 1000; // milliseconds
		
		/// <summary>
		/// Each constructor call overwrites this under _instanceGuard, so Instance returns the most
		/// recently built manager.
		/// </summary>
		private static ErrorLogManager _instance = null;
		private static object _instanceGuard = new object();

		private PeriodicTimer _uploadLogTimer;
		private IFileUploader _fileUploader;

		private bool _disposed = false;
        #endregion

        #region Public Properties        
		public static ErrorLogManager Instance
		{
			get
			{
				lock(_instanceGuard)
				{
					return _instance;
				}
			}
		}

        public ApplicationContext Context { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Exceptions are logged and swallowed, so the timer can be left null; Dispose and
        /// OnUploadTimeout both check for that.
        /// </summary>
        public ErrorLogManager(ApplicationContext context)
		{
			try
			{
                Context = context;
				lock(_instanceGuard)
				{
					_instance = this;
				}

                _uploadLogTimer = new PeriodicTimer(OnUploadTimeout, InitialTimerInterval, false);

                ErrorLogUtilities.Initialize();
			}
			catch (Exception exception)
			{
                LogUtilities.LogError(String.Format("Error: {0}\r\nStack Trace:\r\n{1}", exception.Message, exception.StackTrace));
			}
		}

		/// <summary>
		/// Clears the timer reference after disposing it, so a second call skips that step and only
		/// sets the flag.
		/// </summary>
		public void Dispose()
		{
			try
			{
				if (_uploadLogTimer != null)
				{
					_uploadLogTimer.Dispose();
					_uploadLogTimer = null;
				}

				_disposed = true;
			}
			catch (Exception exception)
			{
                LogUtilities.LogError(String.Format("Error: {0}\r\nStack Trace:\r\n{1}", exception.Message, exception.StackTrace));
			}
		}

		public bool IsDisposed
		{
			get { return _disposed; }
		}
		#endregion

		#region Private Methods
		private void OnUploadTimeout()
		{
			try
			{
				// Only the first tick matches the one-second period; after the switch to 30,000 ms
				// the pause, change and resume never run again.
				if (_uploadLogTimer != null && _uploadLogTimer.PeriodMilliseconds == InitialTimerInterval)
				{
					_uploadLogTimer.Pause();
					_uploadLogTimer.PeriodMilliseconds = 30 * 1000; // 30 seconds
					_uploadLogTimer.Resume();
				}

                // Creating the folder first keeps GetFiles from throwing
                // DirectoryNotFoundException before any error has been logged.
                FileUtilities.EnsureDirectoryExists(ErrorLogConfiguration.LogFolder);

                DirectoryInfo errorLogDirectoryInfo = new DirectoryInfo(ErrorLogConfiguration.LogFolder);

				// UploadFile catches its own exceptions, so one failed file doesn't stop the loop.
				foreach (FileInfo fileInfo in errorLogDirectoryInfo.GetFiles())
				{
					UploadFile(fileInfo);
				}
			}
			catch (Exception exception)
			{
                LogUtilities.LogError(String.Format("Error: {0}\r\nStack Trace:\r\n{1}", exception.Message, exception.StackTrace));
			}
		}

		/// <summary>
		/// Deletion happens only after Upload returns; if Upload throws, the file stays and is
		/// retried on the next tick.
		/// </summary>
		private void UploadFile(FileInfo file)
		{
			try
			{
				FileUploader.Upload(file);

                LogUtilities.LogMethodCheckPoint(String.Format("Deleting file: {0}", file.FullName));

                file.Delete();
			}
			catch (WebException exception)
			{
				string result = String.Format("Error location: {0}\r\n\r\nError message: {1}\r\n\r\nStack trace: {2}", "ErrorLogManager::UploadFile", exception.Message, exception.StackTrace);
                LogUtilities.LogError(result);
			}
			catch (Exception exception)
			{
                LogUtilities.LogError(String.Format("Error: {0}\r\nStack Trace:\r\n{1}", exception.Message, exception.StackTrace));
			}
		}

		private IFileUploader FileUploader
		{
			get
			{
				if (_fileUploader == null)
				{
					_fileUploader = new LoggedS3FileUploader("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY", ErrorLogBucketName.ToLower());
				}

				return _fileUploader;
			}
		}
		#endregion
	}
}
