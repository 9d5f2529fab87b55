/*
 * Shows one RSS item inside an embedded web browser that fills the panel. ShowRssDetails stores
 * the item, clears the browser, and then either navigates to the item's link or writes HTML built
 * from its description. The stored item also gates the search and link handlers. OnSizeChanged and
 * SetSize keep the browser the same size as the panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Panels
{
	public class RssInfoPanel : InfoPanel
	{
		//
		// Constructs the panel.
		//
		#region Constructors

		public RssInfoPanel()
		{
			InitializeComponent();
		}
		#endregion


        #region Methods

        public override void ClearControl()
        {
            base.ClearControl();
            // Emptying the document text keeps the previous item's page from staying on screen.
            webBrowser.DocumentText = string.Empty;
		}

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // A size change can be raised before InitializeComponent has created the browser, so a
            // null browser is skipped.
            if (webBrowser == null)
            {
                return;
            }

            webBrowser.Width = Width;
            webBrowser.Height = Height;
        }

        public override int CalculateMinimumHeight()
        {
            // Always returns the fixed 100-pixel minimum, whatever the content.
            return MinimumHeight;
        }

        public void SetSize(Size size)
        {
            Size = size;
            webBrowser.Size = size;
        }

        public void ShowRssDetails(RssItem rss)
        {
            // The item is stored before clearing, and a null item leaves the browser empty.
            _currentRss = rss;

            ClearControl();

            if (_currentRss != null)
            {
                // When the description itself begins with http, the browser navigates to the
                // item's Link instead of showing the description.
                if (_currentRss.Description.StartsWith("http"))
                {
                    webBrowser.Url = new Uri(_currentRss.Link);
                }
                else
                {
                    // Items from these two sources are wrapped in a table. In it, {0} is the
                    // HTML-encoded GetLink value used for both anchors, {1} is the encoded title,
                    // and {2} is the description inserted as raw HTML.
                    if (_currentRss.Source == RssSource.GoogleNewsAtom || _currentRss.Source == RssSource.YahooNewsRss)
                    {
                        const string htmlFormat = "<table border=\"0\" cellpadding=\"2\" cellspacing=\"7\" " + "style=\"vertical-align:top;\"><tr><td valign=\"top\" class=\"j\">" +
                                                  "<font style=\"font-size:85%;font-family:arial,sans-serif\"><div class=\"lh\">" +
                                                  "<a href=\"{0}\" target=\"_\"><b>{1}</b></a><br /><br />" +
                                                  "<font size=\"-1\">{2}<br/><br/>" +
                                                  "<a href=\"{0}\" target=\"_\">Read full article<a/></div></font></td></tr></table>";

                        string htmlText = string.Format(htmlFormat, WebUtility.HtmlEncode(_currentRss.GetLink()), WebUtility.HtmlEncode(_currentRss.ItemTitle), _currentRss.Description);
                        webBrowser.DocumentText = htmlText;
                    }
                    else
                    {
                        // Items from all other sources have their description written as the
                        // document unchanged.
                        webBrowser.DocumentText = _currentRss.Description;
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

		private void OnGoogleSearch(object sender, EventArgs e)
		{
			// Each handler does nothing until an item has been shown, and the two link handlers
			// also need a non-empty stored link.
			if (_currentRss != null)
			{
                WebUtilities.LaunchGoogleSearch(_currentRss.Description);
			}
		}

		private void OnOpenWikipediaArticle(object sender, EventArgs e)
		{
            if (_currentRss != null && !string.IsNullOrEmpty(_wikipediaLink))
            {
                WebUtilities.LaunchUrl(_wikipediaLink);
			}
		}

		private void OnOpenHomePage(object sender, EventArgs e)
		{
			if (_currentRss != null && !string.IsNullOrEmpty(_homePageLink))
			{
				WebUtilities.LaunchUrl(_homePageLink);
			}
		}

		#endregion

        #region Private Data Members

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.webBrowser.Location = new System.Drawing.Point(2, 2);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.webBrowser.Size = new System.Drawing.Size(646, 421);
            this.webBrowser.TabIndex = 28;
            // 
            // RssInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.webBrowser);
            this.Name = "RssInfoPanel";
            this.Size = new System.Drawing.Size(650, 425);
            this.StyleName = "InfoPanel";
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components;
        private System.Windows.Forms.WebBrowser webBrowser;
        private string _wikipediaLink = string.Empty;
        private string _homePageLink = string.Empty;
        private ToolTip _tooltip = new ToolTip();
        private RssItem _currentRss = null;

        #endregion

        private const int MinimumHeight = 100;
	}
}
