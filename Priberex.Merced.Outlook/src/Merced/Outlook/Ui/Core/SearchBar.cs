using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using ApplicationContext = Priberex.Merced.Outlook.Core.ApplicationContext;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// The search box of the side bar and of the list panels. What the user types is handed to the
    /// Controller's Search a moment after the last key (at once on Enter or a click on the icon);
    /// a message or attachment dropped on it is searched for through SearchMessage or
    /// SearchAttachment and its name stays in the box until ClearSearchedItem.
    /// </summary>
    public class SearchBar : PanelEx
    {
        private const int TypingDelay = 500;

        private readonly TextBox searchTextBox = new TextBox();
        private readonly Label hintLabel = new Label();
        private readonly PictureBox searchIconBox = new PictureBox();
        private readonly Timer _typingTimer = new Timer();

        private Item _searchedItem;
        private bool _settingText;

        public SearchBar()
        {
            searchTextBox.BorderStyle = BorderStyle.None;
            hintLabel.ForeColor = Color.Gray;
            hintLabel.BackColor = Color.Transparent;
            hintLabel.AutoSize = false;
            searchIconBox.SizeMode = PictureBoxSizeMode.CenterImage;
            searchIconBox.Cursor = Cursors.Hand;
            searchIconBox.BackColor = Color.Transparent;
            Controls.Add(searchIconBox);
            Controls.Add(hintLabel);
            Controls.Add(searchTextBox);

            _typingTimer.Interval = TypingDelay;
            _typingTimer.Tick += OnTypingTimerTick;
            searchTextBox.TextChanged += OnSearchTextChanged;
            searchTextBox.PreviewKeyDown += OnSearchPreviewKeyDown;
            searchTextBox.KeyDown += OnSearchKeyDown;
            searchTextBox.GotFocus += delegate { UpdateHint(); };
            searchTextBox.LostFocus += delegate { UpdateHint(); };
            hintLabel.Click += delegate { searchTextBox.Focus(); };
            searchIconBox.Click += delegate { SearchNow(); };
        }

        public ApplicationContext Context { get; set; }

        public ISearchBarController Controller { get; set; }

        public string Hint
        {
            get { return hintLabel.Text; }
            set { hintLabel.Text = value; }
        }

        /// <summary>
        /// With this set the box takes Enter for itself before the window around it can treat it
        /// as a dialog key.
        /// </summary>
        public bool OverrideKeyboardHandling { get; set; }

        public Image SearchIcon
        {
            get { return searchIconBox.Image; }
            set { searchIconBox.Image = value; }
        }

        /// <summary>
        /// Setting the text searches for it at once, even when the box already holds it; the query
        /// replaces a searched item, so ClearSearchedItem leaves it.
        /// </summary>
        public string SearchText
        {
            get { return searchTextBox.Text; }
            set
            {
                _searchedItem = null;
                SetTextWithoutSearch(value);
                SearchNow();
            }
        }

        /// <summary>
        /// Empties the box of a typed query; only a box that held text searches (for the empty
        /// text), so a reset of the empty box, as at the start before the views exist, searches for
        /// nothing. A searched (dropped) item's name stays: ClearSearchedItem removes it when a view
        /// other than the search pad's comes.
        /// </summary>
        public void ResetSearchQuery()
        {
            if (_searchedItem == null && SearchText.Length > 0)
                SearchText = string.Empty;
        }

        public void ClearSearchedItem()
        {
            if (_searchedItem != null)
            {
                _searchedItem = null;
                SetTextWithoutSearch(string.Empty);
            }
        }

        public bool CanDrop(IDataObject data)
        {
            Item item = GetDroppedItem(data);
            return item is MessageItem || item is AttachmentItem;
        }

        public void SearchItem(IDataObject data)
        {
            Item item = GetDroppedItem(data);
            if (Controller == null || !(item is MessageItem || item is AttachmentItem))
                return;

            _searchedItem = item;
            SetTextWithoutSearch(item.ToString());

            ViewActivatedEventArgs arguments = new ViewActivatedEventArgs
                {
                    Source = this,
                    SourceType = EventSourceType.SearchBar,
                    ActivatedManually = true
                };
            if (item is MessageItem)
                Controller.SearchMessage(item, arguments);
            else
                Controller.SearchAttachment(item, arguments);
        }

        private static Item GetDroppedItem(IDataObject data)
        {
            string format = typeof(Item).ToString();
            return data != null && data.GetDataPresent(format) ? data.GetData(format) as Item : null;
        }

        private void SetTextWithoutSearch(string text)
        {
            _typingTimer.Stop();
            _settingText = true;
            searchTextBox.Text = text ?? string.Empty;
            _settingText = false;
            UpdateHint();
        }

        private void SearchNow()
        {
            _typingTimer.Stop();
            if (Controller != null)
            {
                SearchEventArgs arguments = new SearchEventArgs { Source = this, SourceType = EventSourceType.SearchBar };
                Controller.Search(searchTextBox.Text, arguments);
            }
        }

        private void OnSearchTextChanged(object sender, EventArgs e)
        {
            UpdateHint();
            if (!_settingText)
            {
                _searchedItem = null;
                _typingTimer.Stop();
                _typingTimer.Start();
            }
        }

        private void OnTypingTimerTick(object sender, EventArgs e)
        {
            SearchNow();
        }

        private void OnSearchPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (OverrideKeyboardHandling && e.KeyCode == Keys.Enter)
                e.IsInputKey = true;
        }

        private void OnSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                SearchNow();
            }
        }

        private void UpdateHint()
        {
            hintLabel.Visible = searchTextBox.Text.Length == 0 && !searchTextBox.Focused;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            searchTextBox.Focus();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int iconWidth = ClientSize.Height;
            searchIconBox.SetBounds(ClientSize.Width - iconWidth, 0, iconWidth, ClientSize.Height);
            int textLeft = 4;
            int textWidth = Math.Max(0, searchIconBox.Left - textLeft);
            int textTop = Math.Max(0, (ClientSize.Height - searchTextBox.Height) / 2);
            searchTextBox.SetBounds(textLeft, textTop, textWidth, searchTextBox.Height);
            // The hint takes the height its text needs (Mono draws no line that does not fit).
            int hintHeight = Math.Max(searchTextBox.Height, hintLabel.PreferredHeight);
            hintLabel.SetBounds(textLeft, Math.Max(0, (ClientSize.Height - hintHeight) / 2), textWidth, hintHeight);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _typingTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
