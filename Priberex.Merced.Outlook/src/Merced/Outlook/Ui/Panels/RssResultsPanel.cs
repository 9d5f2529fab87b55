/*
 * Lists web (RSS) results under an "On the Web" header, in two-line rows with source and date
 * columns. Sorting starts on the date column. GetItemImage returns a default link icon immediately
 * and starts a favicon lookup. A favicon already held by the block service replaces the icon at
 * once. Otherwise an asynchronous web fetch runs, and its callback swaps in a cached favicon
 * through UiUtilities.Invoke.
 */
using Priberex.Merced.Core;
using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Core.Block;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class RssResultsPanel : ListItemsPanel
    {
        private const string HEADER_PREFIX = "On the Web";
        private System.ComponentModel.IContainer components;

        public RssResultsPanel()
        {
            EnableItemIcons = true;
            Icon = Assets.Assets.ListLinks;
            ScaleImageSize = false;

            HeaderPrefix = HEADER_PREFIX;

            NodeKind = NodeKind.NewsMessage;

            RowSize = ItemSize.DoubleLine;

            // Source and date share the style's SubItemColor and fall back to the default text
            // color when the style does not define it.
            ItemPropertyDisplay sourcePropDisplay = new ItemPropertyDisplay(ItemPropertyUtilities.RssSourcePropertyName);
            sourcePropDisplay.TextAlign = HorizontalAlignment.Left;
            sourcePropDisplay.Width = 150;
            sourcePropDisplay.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);

            ItemPropertyDisplay datePropDisplay = new ItemPropertyDisplay(ItemPropertyUtilities.DateTimePropertyName);
            // Ascending is false, so the default date sort lists newest items first.
            datePropDisplay.Ascending = false;
            datePropDisplay.TextAlign = HorizontalAlignment.Right;
            datePropDisplay.Width = 100;
            datePropDisplay.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);

            // Columns are added source-first, while the sortable and perspective lists add date
            // first.
            AddProperty(sourcePropDisplay);
            AddProperty(datePropDisplay);

            AddSortableProperty(datePropDisplay);
            AddSortableProperty(sourcePropDisplay);

            AddPerspective(datePropDisplay);
            AddPerspective(sourcePropDisplay);

            ListView.ItemLayout = Merced.Outlook.Ui.Controls.ListViewItemLayout.HorizontalDoubleLine;
            SortedByProperty = datePropDisplay;
        }

        /// <summary>
        /// Returns the default icon at once so the row can draw without waiting. Any favicon found
        /// later is applied through UpdateItemImage.
        /// </summary>
        protected override Image GetItemImage( Item item )
        {
            Image defaultImage = WebUtilities.GetDefaultUrlIcon();

            BeginGetFaviconForUrl( item );

            return defaultImage;
        }

        private void BeginGetFaviconForUrl(Item item)
        {
            RssItem rssItem = item as RssItem;

            // The item's link becomes the Identity key used to look up a stored image in the block
            // service.
            Identity link = Identity.FromString(rssItem.GetLink());

            Image favicon = null;
            // HasBlock gates the more expensive TryGetImage call, so links with no block skip it.
            if (Context.BlockService.HasBlock(link))
            {
                // These calls are somewhat expensive...
                Priberex.Merced.Core.Block.BlockMetadata metadata;
                Context.BlockService.TryGetImage(link, out favicon, out metadata);
            }

            // if null, get favicon from site
            if (favicon !=  null)
            {
                UpdateItemImage(item, favicon);
            }
            else
            {
                // The item travels as the async state so the callback can recover which row to
                // update.
                WebUtilities.BeginGetFaviconForUrl(rssItem, GetFaviconForUrlCallback, item);
            }


        }

        private void GetFaviconForUrlCallback(IAsyncResult ar)
        {
            // The URL and the item both come back out of the async result, since the callback
            // receives nothing else.
            string url = WebUtilities.GetUrlFromAsyncResult(ar);

            Image favicon;

            Item item = WebUtilities.GetItemFromAsyncResult(ar);

            // If nothing is cached for the URL, no update happens and the row keeps its default
            // icon.
            if (WebUtilities.TryGetCachedFaviconFromUrl(url, out favicon))
            {
                Action updateItemImage = delegate
                {
                    UpdateItemImage(item, favicon);
                };

                // The update is handed to UiUtilities.Invoke instead of being called directly,
                // because this callback may arrive off the UI thread.
                UiUtilities.Invoke(updateItemImage);
            }
        }

        #region IContainer Members
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RssResultsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RssResultsPanel";
            this.ResumeLayout(false);
        }
    }
}
