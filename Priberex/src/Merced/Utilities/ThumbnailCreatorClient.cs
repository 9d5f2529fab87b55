/*
 * Gets document thumbnails from separate host processes, an AnyCpu build and, on a 64-bit OS, an
 * x86 build. The first time an extension is seen, both hosts are asked in parallel within TimeOut,
 * and the host that first returns a bitmap is remembered for that extension. Later requests for
 * the extension go straight to that host, and when no host succeeds the file-type icon is used.
 * Failures of every kind end in a null result rather than an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml.Linq;

using Priberex.Host;
using Priberex.Threading;

namespace Priberex.Merced.Utilities
{
    public class ThumbnailCreatorClient : IDisposable
    {
        private const string ServerExecutableName_AnyCpu = "Priberex.ThumbnailCreator.Host.AnyCpu.exe";
        private const string ServerExecutableName_x86 = "Priberex.ThumbnailCreator.Host.x86.exe";
        /// <summary>
        /// Ten seconds, the total time TryGetThumbnail waits for the hosts together.
        /// </summary>
        private readonly TimeSpan DefaultTimeout = new TimeSpan(0, 0, 10);

        private readonly ThumbnailCreatorClientImpl _anyCpuClient = new ThumbnailCreatorClientImpl(ServerExecutableName_AnyCpu);
        private readonly ThumbnailCreatorClientImpl _x86Client;

        /// <summary>
        /// The host is given the document path and a random temp .png path; a reply that is empty
        /// or has no text counts as success, and the image is then loaded from that file.
        /// </summary>
        private class ThumbnailCreatorClientImpl : Client
        {
            public ThumbnailCreatorClientImpl(string executableFileName)
                : base(executableFileName)
            {
            }

            public Bitmap GetThumbnail(string documentPath)
            {
                Bitmap retVal = null;
                string randomPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");

                try
                {
                    XElement request = new XElement(ThumbnailCreatorModel.RequestElement,
                        new XElement(ThumbnailCreatorModel.DocumentPathElement, documentPath),
                        new XElement(ThumbnailCreatorModel.ThumbnailResultPathElement, randomPath));

                    XElement result = Execute(request);
                    if (result.IsEmpty || String.IsNullOrEmpty(result.Value))
                    {
                        using (FileStream fs = File.OpenRead(randomPath))
                        using (Image img = Image.FromStream(fs))
                        {
                            // The decoded image is copied into a new Bitmap, so the file stream
                            // can be closed and the temp file deleted in finally.
                            retVal = new Bitmap(img);
                        }
                    }
                }
                finally
                {
                    if (File.Exists(randomPath))
                    {
                        File.Delete(randomPath);
                    }
                }

                return retVal;
            }

        }

        /// <summary>
        /// Guards the result and counter variables shared between TryGetThumbnail and its
        /// thread-pool workers.
        /// </summary>
        private object _theLock = new object();
        /// <summary>
        /// Maps a lowercased extension to the host that first produced a thumbnail for it; entries
        /// are never removed except by Dispose.
        /// </summary>
        private readonly Dictionary<string, ThumbnailCreatorClientImpl> _preferredServerMap = new Dictionary<string, ThumbnailCreatorClientImpl>();
        private readonly Dictionary<string, Bitmap> _documentIconThumbnails = new Dictionary<string, Bitmap>();

        public ThumbnailCreatorClient()
        {
            if (OsBitnessUtilities.Is64BitOperatingSystem())
            {
                _x86Client = new ThumbnailCreatorClientImpl(ServerExecutableName_x86);
            }

            TimeOut = DefaultTimeout;
        }

        private bool _isDisposed;

        public void Dispose()
        {
            if (!_isDisposed)
            {
                _documentIconThumbnails.Clear();
                _preferredServerMap.Clear();
                _anyCpuClient.Dispose();

                if (_x86Client != null)
                {
                    _x86Client.Dispose();
                }
                _isDisposed = true;
            }
        }

        public TimeSpan TimeOut { get; set; }

        /// <summary>
        /// Lookup order: icon bitmap for the extension, then the remembered host, then the parallel
        /// race, then the file-type icon. A path without an extension returns null.
        /// </summary>
        public Bitmap GetThumbnail(string documentPath)
        {
            Bitmap retVal = null;
            try
            {
                string extension = GetNormalizedExtension(documentPath);

                if (!String.IsNullOrEmpty(extension))
                {
                    if (_documentIconThumbnails.ContainsKey(extension))
                    {
                        // The stored bitmap is cloned, so callers own and can dispose what they
                        // get.
                        retVal = _documentIconThumbnails[extension].Clone() as Bitmap;
                    }
                    else if (_preferredServerMap.ContainsKey(extension))
                    {
                        // Calls the remembered host directly, with no TimeOut and no fallback; the
                        // wait is bounded only by that host client's execution timer.
                        retVal = _preferredServerMap[extension].GetThumbnail(documentPath);
                    }
                    else if (!TryGetThumbnail(extension, documentPath, out retVal))
                    {
                        // The icon lookup's own result is ignored, so retVal can still be null
                        // here.
                        TryGetIconBitmap(extension, out retVal);
                    }
                }
            }
            catch (Exception)
            {
            }

            return retVal;
        }

        /// <summary>
        /// Static, so GetThumbnailThreadsafe serializes calls across all instances; GetThumbnail
        /// itself takes no lock.
        /// </summary>
        private static readonly object __guard = new object();

        public Bitmap GetThumbnailThreadsafe(string documentPath)
        {
            lock (__guard)
            {
                return GetThumbnail(documentPath);
            }
        }

        /// <summary>
        /// Example: with TimeOut of 10 s, AnyCpu returns null after 2 s, so WaitAny returns 0, no
        /// bitmap is stored, one worker remains and about 8 s is left. x86 then returns a bitmap at
        /// 5 s, so it wins and is mapped to the extension.
        /// </summary>
        private bool TryGetThumbnail(string extension, string documentPath, out Bitmap thumbnailBitmap)
        {
            var success = false;
            thumbnailBitmap = null;
            Bitmap resultBitmap = null;
            ThumbnailCreatorClientImpl resultClient = null;

            int numProcesses = _x86Client != null ? 2 : 1;
            var events = new AutoResetEvent[numProcesses];
            for (int i = 0; i < events.Length; i++)
            {
                events[i] = new AutoResetEvent(false);
            }

            // Only the first non-null bitmap is kept. The counter is decremented in finally, so a
            // worker that throws still counts as finished, and it is decremented before Set so the
            // waiter sees the new count.
            var executeRequest = new Action<ThumbnailCreatorClientImpl, AutoResetEvent>((pc, e) =>
            {
                try
                {
                    var bm = pc.GetThumbnail(documentPath);
                    lock (_theLock)
                    {
                        if (resultBitmap == null && bm != null)
                        {
                            resultBitmap = bm;
                            resultClient = pc;
                        }
                    }
                }
                finally
                {
                    lock (_theLock)
                    {
                        numProcesses--;
                    }
                    e.Set();
                }
            });


            //Run 64-bit first since it might be smaller, but if one is much-much faster,
            //we will not wait for it.
            ThreadPoolEx.QueueItem(() => executeRequest(_anyCpuClient, events[0]));

            if (_x86Client != null)
            {
                ThreadPoolEx.QueueItem(() => executeRequest(_x86Client, events[1]));
            }

            var startTime = DateTime.Now;
            var currentTimeOut = TimeOut;
            do
            {
                int ind = WaitHandle.WaitAny(events, currentTimeOut);

                // On timeout the method returns false while workers may still be running; a late
                // result is neither returned nor remembered.
                if (WaitHandle.WaitTimeout == ind)
                {
                    break;
                }

                lock (_theLock)
                {
                    if (resultBitmap != null)
                    {
                        thumbnailBitmap = resultBitmap;
                        _preferredServerMap[extension] = resultClient;
                        success = true;
                        break;
                    }

                    if (numProcesses < 1)
                    {
                        break;
                    }

                    // The remaining time is measured from the start, so successive waits share one
                    // overall budget.
                    currentTimeOut = TimeOut - (DateTime.Now - startTime);
                }
            } while (currentTimeOut >= TimeSpan.Zero);

            return success;
        }

        /// <summary>
        /// Returns true whenever the lookup does not throw, even if the icon is null or not a
        /// Bitmap; the clone gives the caller its own copy to dispose.
        /// </summary>
        private bool TryGetIconBitmap(string extension, out Bitmap thumbnailBitmap)
        {
            bool retVal = false;
            thumbnailBitmap = null;

            try
            {
                thumbnailBitmap = FileIconRegistry.GetIconForFileType(extension, true) as Bitmap;
                if (thumbnailBitmap != null)
                {
                    thumbnailBitmap = thumbnailBitmap.Clone() as Bitmap;
                }
                retVal = true;
            }
            // catch all -- thumbnail creation should never fail
            catch (Exception)
            {
            }

            return retVal;
        }



        /// <summary>
        /// The extension is lowercased, so ".PDF" and ".pdf" share one entry in each map; with no
        /// extension, GetExtension gives an empty string.
        /// </summary>
        private static string GetNormalizedExtension(string filePath)
        {
            return Path.GetExtension(FileUtilities.MakeValidFileName(filePath)).ToLower();
        }

    }
}
