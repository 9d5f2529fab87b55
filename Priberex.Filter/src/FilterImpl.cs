/*
 * Extracts text from documents with Windows IFilter components inside the current process.
 * GetFilterModes loads each extension's filter only to test whether it can open from a file, a
 * stream or both. Filter reads a stream through a filter, on an STA pool thread when called from
 * the user-interface thread and inline otherwise. Failures never leave Filter: they go to
 * errorAction and null text is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using EPocalipse.IFilter;
using Priberex.Threading;

namespace Priberex.Filter
{
    public class FilterImpl : IFilterImpl
    {
        [Flags]
        public enum FilterMode
        {
            None = 0,
            File = 1,
            Stream = 2
        }

        /// <summary>
        /// A null filter records None. A loader exception propagates after the release in finally,
        /// so entries already gathered are not returned. Duplicate extensions just overwrite the
        /// same key.
        /// </summary>
        public static Dictionary<string, FilterMode> GetFilterModes(IEnumerable<string> extensions)
        {
            var map = new Dictionary<string, FilterMode>();
            var mode = FilterMode.None;
            IFilter filter;
            foreach (var extension in extensions)
            {
                mode = FilterMode.None;
                filter = null;

                try
                {
                    filter = FilterLoader.LoadIFilter(extension);
                    if (filter is IPersistFile)
                    {
                        mode |= FilterMode.File;
                    }
                    if (filter is IPersistStream)
                    {
                        mode |= FilterMode.Stream;
                    }
                    map[extension] = mode;
                }
                finally
                {
                    if (filter != null)
                    {
                        Priberex.Merced.Utilities.ComUtilities.ReleaseComObject(filter);
                    }
                }
            }
            return map;
        }

        public string Filter(Stream theStream, string normalizedExtension, out bool hasIFilter, Action<string, Exception> errorAction)
        {
            FilterStreamReader reader;
            string text = null;
            hasIFilter = false;
            Action filterAction;

            try
            {
                var internalHasIFilter = false;
                Exception filterException = null;
                // The lambda may run on another thread, so its results come back through captured
                // locals and its exception is stored, not thrown.
                filterAction = () =>
                {
                    try
                    {
                        if (FilterStreamReader.TryCreate(theStream, normalizedExtension, out reader))
                        {
                            using (reader)
                            {
                                text = reader.ReadToEnd();
                            }
                            internalHasIFilter = true;
                        }
                    }
                    catch (Exception e)
                    {
                        filterException = e;
                    }
                };

                if (UserInterfaceThread.IsCurrent)
                {
                    StaThreadPoolEx.ExecuteSynchronouslyOnQueueThread(filterAction);
                    // Any stored exception, not only a timeout, triggers exactly one retry with
                    // the same stream. A second failure stays stored and is rethrown below.
                    if (filterException != null)
                    {
                        filterException = null;
                        ThreadPoolEx.ExecuteSynchronouslyOnNormalPriorityQueueThread(filterAction); // try for the case where the StaThreadPoolEx thread is aborted (TimeoutException);
                    }
                }
                else
                {
                    filterAction();
                }
                // Rethrowing moves the worker's failure into the catch blocks below, where
                // hasIFilter stays false unless the filter was partly initialized.
                if (filterException != null) throw filterException;
                hasIFilter = internalHasIFilter;
            }
            catch (PartiallyInitializedException e)
            {
                // Unlike other failures, a partially initialized filter is still reported as
                // present.
                hasIFilter = true;
                var message = FilterModel.FormatExceptionAsString(e, FilterModel.Mode.InProcess);
                errorAction(message, e);
            }
            catch (Exception e)
            {
                var message = FilterModel.FormatExceptionAsString(e, FilterModel.Mode.InProcess);
                errorAction(message, e);
            }
            return text;
        }
    }
}
