/*
 * Starts a helper executable located next to the executing assembly, gives it a fresh pipe name,
 * and exchanges XML requests and replies with it over a named pipe using a length-prefixed text
 * protocol. Execute calls EnsureHost to start or restart the process, then TryExecute writes the
 * request and reads the reply under _guard; an IOException marks the host for recycling and the
 * loop tries again, up to a limit. A background thread wakes periodically to shut down an idle
 * process and to flag a process that has run too long for restarting. A PeriodicTimer runs only
 * while a request is in flight, and its callback kills the process. Requests registered through
 * ExecuteOnRecycle are replayed to each newly started process, and all process and pipe fields are
 * shared state guarded by _guard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;

using Priberex.Reporting;
using Priberex.Threading;

namespace Priberex.Host
{
    public class Client : IDisposable
    {
        private const int RecycleWaitForProcessMilliseconds = 5000;
        private const int RecycleCheckPeriodMilliseconds = 10000;
        /// <summary>
        /// A process that has had no successful request for more than this many seconds is told to
        /// exit by the recycle thread, and the next Execute starts a new one.
        /// </summary>
        private const int RecycleIdlePeriodSeconds = 60;
        /// <summary>
        /// Past this age the recycle thread only sets _isRecyclePending; the restart itself happens
        /// in the next EnsureHost, so it always falls between two requests.
        /// </summary>
        private const int RecyclePeriodSeconds = 600;
        private const int DefaultExecutionTimeoutMilliseconds = 60000;
        /// <summary>
        /// Execute makes at most this many TryExecute attempts: with 10, the loop's eleventh pass
        /// calls EnsureHost, sees retryCount == 10 and throws before attempting again.
        /// </summary>
        private const int MaximumRetryExecuteCount = 10;

        private readonly string _executableFileName;

        /// <summary>
        /// Set by the recycle thread on age, or by TryExecute on an IOException; EnsureHost
        /// consumes it by exiting the process, and it is cleared once a launch attempt finishes.
        /// </summary>
        private bool _isRecyclePending;
        /// <summary>
        /// Ends the recycle thread's loop; _isDisposed is set only after that thread has been
        /// joined, and TryExecute reads it to reject calls.
        /// </summary>
        private bool _isDisposePending;
        private volatile bool _isDisposed;

        private Process _process;
        private Thread _recycleThread;
        private NamedPipeClientStream _stream;
        private StreamWriter _writer;
        private StreamReader _reader;

        // time in UTC of last execution
        private DateTime _lastExecuteTimestamp;

        // time in UTC of last process recycling
        private DateTime _lastRecycleTimestamp;

        /// <summary>
        /// These launch counters are reported in the details of the exception that
        /// RethrowAsLogOnlyReportableException builds.
        /// </summary>
        private int _launchSuccessCount;
        private int _launchFailureCount;

        /// <summary>
        /// Used both as the lock for all process and pipe state and as the monitor the recycle
        /// thread waits on and Dispose pulses.
        /// </summary>
        private readonly object _guard = new object();
        private readonly EventArgs _eventArgs = new EventArgs();
        /// <summary>
        /// Requests kept from ExecuteOnRecycle, replayed in order right after each new process
        /// connects.
        /// </summary>
        private readonly List<XElement> _recycleRequests = new List<XElement>();

        /// <summary>
        /// Resumed just before each pipe exchange and paused after it; if it fires in between, the
        /// host process is killed.
        /// </summary>
        private readonly PeriodicTimer _executeTimer;

        public Client(string executableFileName)
            : this(executableFileName, DefaultExecutionTimeoutMilliseconds)
        {
        }

        /// <summary>
        /// The recycle thread starts here and runs until Dispose; it is not marked as a background
        /// thread, so Dispose is what ends it.
        /// </summary>
        public Client(string executableFileName, int executionTimeoutMilliseconds)
        {
            _executableFileName = executableFileName;

            _recycleThread = new Thread(RecycleThread);
            _recycleThread.Start();
            _recycleThread.Name = String.Format("HostClient#{0}", Path.GetFileNameWithoutExtension(_executableFileName));

            _executeTimer = new PeriodicTimer(HandleExecutionTimeout, executionTimeoutMilliseconds, true);
        }

        /// <summary>
        /// Holds _guard for its whole run except while inside Monitor.Wait, which releases the lock
        /// so that requests can proceed between checks.
        /// </summary>
        private void RecycleThread()
        {
            lock (_guard)
            {
                do
                {
                    if (_process != null)
                    {
                        var now = DateTime.UtcNow;
                        var timeFromLastExecution = now.Subtract(_lastExecuteTimestamp);
                        var timeFromLastRecycle = DateTime.UtcNow.Subtract(_lastRecycleTimestamp);

                        // Example: with the last request 61 seconds ago, 61 > 60, so the host is
                        // sent Exit and waited on for up to 5 seconds.
                        if (timeFromLastExecution.TotalSeconds > RecycleIdlePeriodSeconds)
                        {
                            Exit(RecycleWaitForProcessMilliseconds);
                        }

                        if (!_isRecyclePending && timeFromLastRecycle.TotalSeconds > RecyclePeriodSeconds)
                        {
                            _isRecyclePending = true;
                        }
                    }

                    // Wakes every 10 seconds, or sooner when Dispose pulses, and then rechecks
                    // _isDisposePending.
                    Monitor.Wait(_guard, RecycleCheckPeriodMilliseconds);
                } while (!_isDisposePending);
            }
        }

        public event EventHandler<EventArgs> OnRecycled;

        /// <summary>
        /// Wakes the recycle thread, sends Exit to any running host and waits for it without a time
        /// limit, and disposes the timer, all under the lock.
        /// </summary>
        public void Dispose()
        {
            lock (_guard)
            {
                if (!_isDisposed)
                {
                    _isDisposePending = true;
                    Monitor.Pulse(_guard);
                    if (_process != null)
                    {
                        Exit(-1);
                    }
                    _executeTimer.Dispose();
                }
            }

            // The join happens outside the lock because the recycle thread must reacquire _guard
            // on leaving Monitor.Wait before it can finish.
            _recycleThread.Join();

            _isDisposed = true;
        }

        /// <summary>
        /// The request is stored for future launches and also sent once now; the outcome is
        /// ignored, and if no host is running it is simply delivered at the next launch.
        /// </summary>
        public void ExecuteOnRecycle(XElement request)
        {
            lock (_guard)
            {
                _recycleRequests.Add(request);
            }

            XElement response;
            TryExecute(request, null, out response);
        }

        public XElement Execute(XElement request)
        {
            return Execute(request, null);
        }

        /// <summary>
        /// writeAction receives the raw pipe stream after the XML text has been flushed, so it can
        /// append data that follows the request.
        /// </summary>
        public XElement Execute(XElement request, Action<Stream> writeAction)
        {
            XElement response = null;
            int retryCount = 0;

            do
            {
                // EnsureHost runs before each attempt, so a failed attempt that set
                // _isRecyclePending causes a restart before the next try.
                EnsureHost();
                if (retryCount == MaximumRetryExecuteCount)
                {
                    throw new ReportableException("Host server is not responding", ReportingMode.LogAndShowToUser);
                }
                ++retryCount;
            } while (!TryExecute(request, writeAction, out response));

            return response;
        }

        /// <summary>
        /// Returns false without writing when no process is running, for example after a launch
        /// that failed with an IOException, and Execute then retries.
        /// </summary>
        private bool TryExecute(XElement request, Action<Stream> writeAction, out XElement response)
        {
            response = null;
            bool success = false;
            lock (_guard)
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                try
                {
                    _executeTimer.Resume();

                    if (_process != null)
                    {
                        response = WriteRead(request, writeAction);
                        _lastExecuteTimestamp = DateTime.UtcNow;
                        success = true;
                    }
                }
                catch (IOException)
                {
                    // The pipe is treated as broken, and the next EnsureHost exits the process and
                    // starts a fresh one.
                    _isRecyclePending = true;
                }
                finally
                {
                    _executeTimer.Pause();
                }
            }

            return success;
        }

        private void EnsureHost()
        {
            lock (_guard)
            {
                if (_process != null)
                {
                    // A pending recycle exits the process, which clears _process, so the launch
                    // block below runs in the same call.
                    if (_isRecyclePending)
                    {
                        Exit(RecycleWaitForProcessMilliseconds);
                    }
                    else if (_process.HasExited)
                    {
                        _process = null;
                        if (_stream != null)
                        {
                            try
                            {
                                _stream.Close();
                            }
                            catch (Exception)
                            {
                            }
                        }

                        _stream = null;
                        _writer = null;
                        _reader = null;
                    }
                }

                if (_process == null)
                {
                    // A GUID in hex without dashes gives each launch its own pipe name, passed to
                    // the host as its only argument.
                    string pipeName = Guid.NewGuid().ToString().Replace("-", String.Empty);
                    try
                    {
                        var processStartInfo = new ProcessStartInfo
                        {
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            FileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _executableFileName),
                            Arguments = pipeName
                        };

                        if (!File.Exists(processStartInfo.FileName))
                        {
                            var errorMessage = String.Format("The host process executable [{0}] does not exist.  This is a symptom of a corrupt in/uninstallation or filesystem modifications (manual or automated) post installation.", processStartInfo.FileName);
                            var details = new Dictionary<string, string>();
                            details["MissingHostFile"] = processStartInfo.FileName;

                            throw new ReportableException(errorMessage, details, ReportingMode.LogAndShowToUser);
                        }

                        _process = Process.Start(processStartInfo);
                        _stream = new NamedPipeClientStream(pipeName);
                        // Connect has no timeout, so it blocks until the host has created the
                        // server end of the pipe.
                        _stream.Connect();
                        // The encoder writes no byte order mark, so the first thing the host reads
                        // is the length line.
                        _writer = new StreamWriter(_stream, new UTF8Encoding(false));
                        _reader = new StreamReader(_stream, Encoding.UTF8, false);

                        // Stored requests are replayed before any caller request, and an
                        // IOException here is handled like a failed launch.
                        _recycleRequests.ForEach(r => WriteRead(r, null));
                        Interlocked.Increment(ref _launchSuccessCount);
                    }
                    catch (IOException)
                    {
                        _process = null;
                        _stream = null;
                        _writer = null;
                        _reader = null;
                        Interlocked.Increment(ref _launchFailureCount);
                    }
                    catch (ArgumentException ex)
                    {
                        RethrowAsLogOnlyReportableException(ex);
                    }
                    catch (Win32Exception ex)
                    {
                        RethrowAsLogOnlyReportableException(ex);
                    }
                    catch (Exception)
                    {
                        Interlocked.Increment(ref _launchFailureCount);
                        throw;
                    }

                    // These lines also run after an IOException was caught above, so OnRecycled is
                    // raised even when no process is running.
                    _lastRecycleTimestamp = DateTime.UtcNow;
                    _lastExecuteTimestamp = _lastRecycleTimestamp;
                    _isRecyclePending = false;

                    if (OnRecycled != null)
                    {
                        // Handlers run on the calling thread while _guard is held.
                        OnRecycled(this, _eventArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Always throws: it counts the failure and wraps the exception with the executable name,
        /// folder and both launch counters, marked for logging only.
        /// </summary>
        private void RethrowAsLogOnlyReportableException(Exception ex)
        {
            int currentLaunchFailureCount = Interlocked.Increment(ref _launchFailureCount);

            throw new ReportableException(
                "Failed to launch server process",
                new[]
                        {
                            new KeyValuePair<string, string>("ServerExecutableName", _executableFileName),
                            new KeyValuePair<string, string>("ServerExecutablePath", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)),
                            new KeyValuePair<string, string>("LaunchSuccessCount", _launchSuccessCount.ToString()),
                            new KeyValuePair<string, string>("LaunchFailureCount", currentLaunchFailureCount.ToString())
                        },
                ReportingMode.Log,
                ex);
        }

        /// <summary>
        /// The caller holds _guard and has a live _process; an IOException during the Exit exchange
        /// is ignored, and the fields are cleared in every case, so the next EnsureHost relaunches.
        /// </summary>
        private void Exit(int waitForProcessMilliseconds)
        {
            try
            {
                Trace.WriteLine("Client: About to exit host.");
                WriteRead(new XElement("Exit"), null);
                _process.WaitForExit(waitForProcessMilliseconds);
                _stream.Close();
            }
            catch (IOException)
            {
            }
            finally
            {
                _process = null;
                _stream = null;
                _writer = null;
                _reader = null;
            }
        }

        private XElement WriteRead(XElement request, Action<Stream> writeAction)
        {
            WriteRequest(request, writeAction);
            return ReadResponse();
        }

        /// <summary>
        /// Sends the XML text's UTF-16 character count as a line, then the text with no formatting
        /// and no line break; new XElement("Exit") is sent as "8", a newline, then "&lt;Exit
        /// /&gt;". The writer is flushed before writeAction so the XML reaches the pipe ahead of
        /// the caller's data.
        /// </summary>
        private void WriteRequest(XElement request, Action<Stream> writeAction)
        {
            var requestString = request.ToString(SaveOptions.DisableFormatting);
            _writer.WriteLine(requestString.Length);
            _writer.Write(requestString);
            if (writeAction != null)
            {
                _writer.Flush();
                writeAction(_stream);
            }

            _writer.Flush();
        }

        /// <summary>
        /// Reads the same framing back: a missing or empty length line, or fewer characters than
        /// announced, raises IOException, which TryExecute turns into a recycle. A length of 0
        /// yields null, and a line that is not a number throws FormatException from Int32.Parse.
        /// </summary>
        private XElement ReadResponse()
        {
            var charLengthString = _reader.ReadLine();
            if (String.IsNullOrEmpty(charLengthString))
            {
                throw new IOException("Host protocol violation");
            }

            int charBlobLength = Int32.Parse(charLengthString);
            if (charBlobLength != 0)
            {
                var buffer = new char[charBlobLength];
                int actualBytesRead = _reader.ReadBlock(buffer, 0, charBlobLength);
                if (actualBytesRead != charBlobLength)
                {
                    throw new IOException("Host protocol violation");
                }

                return XElement.Parse(new string(buffer));
            }

            return null;
        }

        /// <summary>
        /// Runs from the timer while the executing thread still holds _guard, so it takes no lock;
        /// the killed process is noticed by EnsureHost through HasExited.
        /// </summary>
        private void HandleExecutionTimeout()
        {
            HardExit();
        }

        /// <summary>
        /// Any exception from Kill is swallowed, and in that case the warning trace is skipped.
        /// </summary>
        private void HardExit()
        {
            try
            {
                if (_process != null)
                {
                    _process.Kill();
                }
                Trace.TraceWarning("Client - Execution timeout resulting in forcible server process termination.");
            }
            catch(Exception)
            {
            }
        }
    }
}
