/*
 * Drives an IndexingIndicator's picture from sync progress notifications. The constructor loads
 * four image sets from resources, subscribes to the event dispatcher's ItemSyncProgressChanged
 * event and shows the single complete-state image. Each notification runs the update on the UI
 * thread, queuing it through UiUtilities.InvokeAsync when called from elsewhere. The update reads
 * the progress monitor's current status and, only when it differs from the last one applied, hands
 * the matching image set to the indicator. Dispose removes the handler, and both subscribing and
 * unsubscribing depend on MercedAddIn.Context being non-null at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public class IndexingIndicatorController : IDisposable
    {
        /// <summary>
        /// Passed as the second SetImages argument for the two animated sets only; the paused and
        /// complete sets hold one image each and use the overload without it.
        /// </summary>
        private const int AnimationFrequency = 40;

        private readonly IndexingIndicator _indicator;
        /// <summary>
        /// Kept so UnSubscribeFromEvents can remove the exact delegate instance that was added;
        /// building a new delegate there would not match and would leave the subscription in place.
        /// </summary>
        private EventDispatcher.ItemSyncProgressChangedHandler _itemSyncProgressChangedHandler;
        /// <summary>
        /// Starts as Idle, so an Idle notification that arrives before any other status changes
        /// nothing, which matches the complete-state image the constructor already shows.
        /// </summary>
        private OutlookSyncProgressMonitor.ProgressStatus _lastProgressStatus = OutlookSyncProgressMonitor.ProgressStatus.Idle;
        /// <summary>
        /// The new-mail and old-mail lists each receive 24 frames in PrepareImages; the paused and
        /// complete lists receive one image each.
        /// </summary>
        private List<Image> _indexingNewMailImages = new List<Image>();
        private List<Image> _indexingOldMailImages = new List<Image>();
        private List<Image> _indexingPausedImages = new List<Image>();
        private List<Image> _indexingCompleteImages = new List<Image>();

        public IndexingIndicatorController(IndexingIndicator indicator)
        {
            _indicator = indicator;
            // Images must be loaded before SetIndexingDefaultImages runs, otherwise the indicator
            // would be given an empty list.
            PrepareImages();
            SubscribeToEvents();
            SetIndexingDefaultImages();
        }

        private void PrepareImages()
        {
            _indexingNewMailImages.Add(Resources.indexing_20001);
            _indexingNewMailImages.Add(Resources.indexing_20002);
            _indexingNewMailImages.Add(Resources.indexing_20003);
            _indexingNewMailImages.Add(Resources.indexing_20004);
            _indexingNewMailImages.Add(Resources.indexing_20005);
            _indexingNewMailImages.Add(Resources.indexing_20006);
            _indexingNewMailImages.Add(Resources.indexing_20007);
            _indexingNewMailImages.Add(Resources.indexing_20008);
            _indexingNewMailImages.Add(Resources.indexing_20009);
            _indexingNewMailImages.Add(Resources.indexing_20010);
            _indexingNewMailImages.Add(Resources.indexing_20011);
            _indexingNewMailImages.Add(Resources.indexing_20012);
            _indexingNewMailImages.Add(Resources.indexing_20013);
            _indexingNewMailImages.Add(Resources.indexing_20014);
            _indexingNewMailImages.Add(Resources.indexing_20015);
            _indexingNewMailImages.Add(Resources.indexing_20016);
            _indexingNewMailImages.Add(Resources.indexing_20017);
            _indexingNewMailImages.Add(Resources.indexing_20018);
            _indexingNewMailImages.Add(Resources.indexing_20019);
            _indexingNewMailImages.Add(Resources.indexing_20020);
            _indexingNewMailImages.Add(Resources.indexing_20021);
            _indexingNewMailImages.Add(Resources.indexing_20022);
            _indexingNewMailImages.Add(Resources.indexing_20023);
            _indexingNewMailImages.Add(Resources.indexing_20024);
            
            _indexingOldMailImages.Add(Resources.indexing_brighter0001);
            _indexingOldMailImages.Add(Resources.indexing_brighter0002);
            _indexingOldMailImages.Add(Resources.indexing_brighter0003);
            _indexingOldMailImages.Add(Resources.indexing_brighter0004);
            _indexingOldMailImages.Add(Resources.indexing_brighter0005);
            _indexingOldMailImages.Add(Resources.indexing_brighter0006);
            _indexingOldMailImages.Add(Resources.indexing_brighter0007);
            _indexingOldMailImages.Add(Resources.indexing_brighter0008);
            _indexingOldMailImages.Add(Resources.indexing_brighter0009);
            _indexingOldMailImages.Add(Resources.indexing_brighter0010);
            _indexingOldMailImages.Add(Resources.indexing_brighter0011);
            _indexingOldMailImages.Add(Resources.indexing_brighter0012);
            _indexingOldMailImages.Add(Resources.indexing_brighter0013);
            _indexingOldMailImages.Add(Resources.indexing_brighter0014);
            _indexingOldMailImages.Add(Resources.indexing_brighter0015);
            _indexingOldMailImages.Add(Resources.indexing_brighter0016);
            _indexingOldMailImages.Add(Resources.indexing_brighter0017);
            _indexingOldMailImages.Add(Resources.indexing_brighter0018);
            _indexingOldMailImages.Add(Resources.indexing_brighter0019);
            _indexingOldMailImages.Add(Resources.indexing_brighter0020);
            _indexingOldMailImages.Add(Resources.indexing_brighter0021);
            _indexingOldMailImages.Add(Resources.indexing_brighter0022);
            _indexingOldMailImages.Add(Resources.indexing_brighter0023);
            _indexingOldMailImages.Add(Resources.indexing_brighter0024);

            _indexingPausedImages.Add(Resources.paused_state);

            _indexingCompleteImages.Add(Resources.normal_state);
        }

        /// <summary>
        /// Does not dispose the images; if Context is null here, the handler is not removed.
        /// </summary>
        public void Dispose()
        {
            UnSubscribeFromEvents();
        }

        private IndexingIndicator Indicator
        {
            get { return _indicator; }
        }

        /// <summary>
        /// Read from MercedAddIn.Context on every access, so the value seen when subscribing may
        /// differ from the one seen when unsubscribing.
        /// </summary>
        private ApplicationContext Context
        {
            get { return MercedAddIn.Context; }
        }

        private void SubscribeToEvents()
        {
            if (Context != null)
            {
                // The parameterless callback is passed to GenericUtilities.EventHandler, and the
                // Invoke method of its result becomes the delegate of the dispatcher's handler
                // type.
                _itemSyncProgressChangedHandler = GenericUtilities.EventHandler(OnOutlookSyncProgressChanged).Invoke;
                Context.EventDispatcher.ItemSyncProgressChanged += _itemSyncProgressChangedHandler;
            }
        }

        private void UnSubscribeFromEvents()
        {
            if (Context != null)
            {
                Context.EventDispatcher.ItemSyncProgressChanged -= _itemSyncProgressChangedHandler;
                // Clearing the field makes a second Dispose remove a null handler rather than the
                // one already removed.
                _itemSyncProgressChangedHandler = null;
            }
        }

        private void OnOutlookSyncProgressChanged()
        {
            UpdateIndexingStatus();
        }

        private void UpdateIndexingStatus()
        {
            // InvokeAsync queues the work, so the status is read when the UI thread runs it,
            // possibly after further notifications; each queued run still compares against
            // _lastProgressStatus.
            if (UiUtilities.InvokeRequired)
            {
                UiUtilities.InvokeAsync(UpdateIndexingStatusImpl);
                return;
            }

            UpdateIndexingStatusImpl();
        }

        private void UpdateIndexingStatusImpl()
        {
            // With no monitor nothing is recorded, so the next notification after a monitor
            // appears still applies its status.
            if (Context.ProgressMonitor != null)
            {
                OutlookSyncProgressMonitor.ProgressStatus newStatus = Context.ProgressMonitor.CurrentProgressStatus;
                // Repeated notifications with an unchanged status do not call SetImages again.
                // Analyzing followed by IndexingNew does call it again, with the same new-mail
                // frames, because the statuses differ.
                if (newStatus != _lastProgressStatus)
                {
                    // Recorded before the switch, so a status that reaches the default branch is
                    // also remembered and not reapplied.
                    _lastProgressStatus = newStatus;

                    switch (newStatus)
                    {
                        case OutlookSyncProgressMonitor.ProgressStatus.Paused:
                            SetIndexingPausedImages();
                            break;
                        case OutlookSyncProgressMonitor.ProgressStatus.Analyzing:
                            SetIndexingNewMailImages();
                            break;
                        case OutlookSyncProgressMonitor.ProgressStatus.IndexingNew:
                            SetIndexingNewMailImages();
                            break;
                        case OutlookSyncProgressMonitor.ProgressStatus.IndexingOld:
                            SetIndexingOldMailImages();
                            break;
                        // Idle and any status not listed above show the complete-state image.
                        default:
                            SetIndexingDefaultImages();
                            break;
                    }
                }
            }
        }

        private void SetIndexingNewMailImages()
        {
            Indicator.SetImages(_indexingNewMailImages, AnimationFrequency);
        }

        private void SetIndexingOldMailImages()
        {
            Indicator.SetImages(_indexingOldMailImages, AnimationFrequency);
        }

        /// <summary>
        /// Single image with no frequency, so the paused state is static.
        /// </summary>
        private void SetIndexingPausedImages()
        {
            Indicator.SetImages(_indexingPausedImages);
        }

        /// <summary>
        /// Also used by the constructor for the initial picture before any notification arrives.
        /// </summary>
        private void SetIndexingDefaultImages()
        {
            Indicator.SetImages(_indexingCompleteImages);
        }
    }
}
