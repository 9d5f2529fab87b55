using System;
using System.Threading;

namespace Priberex.Reliability
{
    public partial class RetrySection<T> where T : Exception
    {
        /// <summary>
        /// Runs the steps in order. A step that throws T is run again after a back-off that starts
        /// at the initial value and doubles each time; once it would pass the maximum the section
        /// gives up: it rethrows when built to throw through, else returns false. Other exceptions
        /// pass at once. Returns true when every step has run.
        /// </summary>
        public bool Try(params Action[] steps)
        {
            int backoffMilliseconds = _initialBackoffMilliseconds;

            foreach (var step in steps)
            {
                while (true)
                {
                    try
                    {
                        step();
                        break;
                    }
                    catch (T)
                    {
                        if (backoffMilliseconds > _maximumBackoffMilliseconds)
                        {
                            if (_throwThrough)
                                throw;

                            return false;
                        }

                        Thread.Sleep(backoffMilliseconds);
                        backoffMilliseconds = Math.Max(1, backoffMilliseconds * 2);
                    }
                }
            }

            return true;
        }
    }
}
