/*
 * Shows one of two overlapping panels for the message's folder: an animated "analyzing" view, or a
 * view offering to add the folder to analysis. Setting Folder asks the folder settings manager
 * whether the folder could be indexed, IsIndexable says whether it is, and both setters call
 * UpdateControls, which picks the visible panel and resumes or pauses a periodic timer that cycles
 * three animation frames. Clicking Analyze Now whitelists the folder, sends a notification on a
 * pool thread, then rereads IsIndexable. Click handlers are kept in fields so the designer's
 * Dispose can detach them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Commands;
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Commands.UI;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Threading;
using Redemption;
using System.Drawing;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public partial class NotIndexedViewPanel : ViewPanel
    {
        private const string NotIndexedText = "We are analyzing this message, it will be ready momentarily.";
        private const string WillNotIndexText = "Prilator doesn't have any additional information about this message.";
        private const int IndexingTimerPeriod = 500;
        private EventHandler _indexingOptionsClickedHandler;
        private EventHandler _analyzeNowClickedHandler;
        private bool _isIndexable;
        private readonly List<Image> _indexingImages = new List<Image>();
        private RDOFolder _folder;

        public RDOFolder Folder
        {
            get { return _folder; }
            set
            {
                // CouldBeIndexable is worked out from the incoming value before it is stored, and
                // UpdateControls runs only after both are set.
                CouldBeIndexable = Context.FolderSettingsManager.CanFolderBeIndexable(value);
                _folder = value;
                UpdateControls();
            }
        }

        private bool CouldBeIndexable { get; set; }
        private Priberex.Threading.PeriodicTimer IndexingAnimationTimer { get; set; }
        private int IndexingImage { get; set; }

        public NotIndexedViewPanel()
        {
            InitializeComponent();

            StyleName = "EmptyView";
            ViewIcon = Assets.Assets.MessageIcon;
            ViewTitle = Properties.Resources.ApplicationName;

            // The timer must exist before UpdateControls runs below, since UpdateControls calls
            // Resume or Pause on it; each tick comes every 500 ms.
            IndexingAnimationTimer = new PeriodicTimer(OnIndexingTimerTick, IndexingTimerPeriod);
            SubscribeToEvents();
            SetImages();
            // Starting at Count makes the first tick wrap to the first frame: with three images, 3
            // becomes 4, which is at least 3, so index 0 is shown.
            IndexingImage = _indexingImages.Count;
            UpdateControls();
        }

        private void OnIndexingTimerTick()
        {
            IndexingImage++;
            if (IndexingImage >= _indexingImages.Count)
                IndexingImage = 0;

            indexingPicture.Image = _indexingImages[IndexingImage];
        }

        private void SetImages()
        {
            analyzeNowButton.SetFrameImages(
                Assets.Assets.StartPrilatorButtonBackground,
                Assets.Assets.StartPrilatorButtonBackgroundHovered,
                Assets.Assets.StartPrilatorButtonBackgroundPressed,
                Assets.Assets.StartPrilatorButtonBackground);

            _indexingImages.Add(Assets.Assets.IndexingAnimation1);
            _indexingImages.Add(Assets.Assets.IndexingAnimation2);
            _indexingImages.Add(Assets.Assets.IndexingAnimation3);
        }

        private void SubscribeToEvents()
        {
            // The wrapped delegate is stored so that UnSubscribeFromEvents can remove the same
            // instance it added.
            _indexingOptionsClickedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnIndexingOptionsButtonClick).Invoke);
            goToIndexingOptionsLink.Click += _indexingOptionsClickedHandler;

            _analyzeNowClickedHandler = new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnIndexFolderButtonClick).Invoke);
            analyzeNowButton.Click += _analyzeNowClickedHandler;
        }

        private void UnSubscribeFromEvents()
        {
            if (_indexingOptionsClickedHandler != null)
            {
                goToIndexingOptionsLink.Click -= _indexingOptionsClickedHandler;
                _indexingOptionsClickedHandler = null;
            }

            if (_analyzeNowClickedHandler != null)
            {
                analyzeNowButton.Click -= _analyzeNowClickedHandler;
                _analyzeNowClickedHandler = null;
            }
        }

        private void OnIndexingOptionsButtonClick(object sender, EventArgs e)
        {
            ICommand command = new ShowSettingsDialogCommand(Context, SettingsDialog.TabName.Indexing);
            Context.CommandProcessor.QueueItem(command);
        }

        private void OnIndexFolderButtonClick(object sender, EventArgs e)
        {
            Context.OutlookItemSynchronizer.Synchronize();
            // Assumes Folder has been set; the folder is taken off the blacklist before being
            // saved to the whitelist, using its entry ID and name.
            Context.FolderSettingsManager.RemoveFolderFromBlackList(Folder.EntryID, Folder.Name);
            Context.FolderSettingsManager.SaveFolderToWhiteList(Folder.EntryID, Folder.Name);
            // The lambda reads Folder when it runs on the pool thread, not when the click happens.
            ThreadPoolEx.QueueItem(() => Context.EventDispatcher.NotifyFolderSelectedForIndexing(Folder.EntryID));

            // Going through the property setter reruns UpdateControls, so the panel switches as
            // soon as the settings manager reports the folder as indexable.
            IsIndexable = Context.FolderSettingsManager.IsFolderIndexable(Folder);
        }

        public bool IsIndexable
        {
            get { return _isIndexable; }
            set
            {
                _isIndexable = value;
                UpdateControls();
            }
        }

        public override void ApplyStyle()
        {
            // Without a matching style, ViewColor and BackColor keep their current values; with
            // one, those values are the fallback for each missing key.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", BackColor);
            }
        }

        private void UpdateControls()
        {
            // Only a folder that could be indexed but is not gets the Analyze Now panel; every
            // other case shows the indexing panel, with the animation for folders that could be
            // indexed and the "no additional information" text for those that cannot.
            bool showNonIndexable = !IsIndexable && CouldBeIndexable;
            nonIndexablePanel.Visible = showNonIndexable;
            indexablePanel.Visible = !showNonIndexable;

            if (!showNonIndexable)
                IndexingAnimationTimer.Resume();
            else
                IndexingAnimationTimer.Pause();
            indexingPicture.Visible = CouldBeIndexable;
            infoLabel.Text = CouldBeIndexable ? NotIndexedText : WillNotIndexText;
        }
    }
}
