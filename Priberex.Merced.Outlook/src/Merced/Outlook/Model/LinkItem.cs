using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Controls.Cloud;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Model
{
    public class LinkItem : Item
    {
        private readonly string _link;
        private bool _messageBoxUp;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node">item node</param>
        /// <param name="link">link of this link item</param>
        public LinkItem(INode node, string link) : base(node)
        {
            _link = link;
        }
    
        /// <summary>
        /// Creates the link item from node
        /// </summary>
        /// <param name="node">node to create link item from</param>
        public static LinkItem CreateFromNode(INode node)
        {
            LinkItem item = null;
            var linkProperty = node.Get<INamedProperty>();
            if (linkProperty != null)
            {
                var name = linkProperty.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    item = new LinkItem(node, name);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns the link of this link item
        /// </summary>
        /// <returns>link of this link item</returns>
        public string GetLink()
        {
            return _link;
        }

        /// <summary>
        /// Returns the string representation of the link item
        /// </summary>
        /// <returns>string representing the link</returns>
        public override string ToString()
        {
            return GetLink();
        }

        /// <summary>
        /// Launches the link item
        /// </summary>
        public void Launch()
        {
            var url = GetLink();

            if (url.StartsWith("file"))
            {
                // A flag stops a second "not found" dialog from opening while one is already up; a
                // repeat launch of a file link is ignored until the dialog is closed.
                if (_messageBoxUp)
                    return;
                url = url.Remove(0, 7);
                if (url.Length > 2 && url[0] == '/' && url[2] == ':')
                    url = url.Substring(1);
                if (File.Exists(url) || Directory.Exists(url))
                {
                    // Forward slashes are turned into backslashes and the path is quoted, so
                    // Explorer opens paths that contain spaces as one argument.
                    Process.Start("explorer.exe", "\"" + url.Replace("/", "\\") + "\"");
                }
                else
                {
                    _messageBoxUp = true;
                    var result =
                        MessageBox.Show(
                            string.Format(Properties.Resources.FileActionsPanel_FileNotFoundText, url),
                            Properties.Resources.FileActionsPanel_FileNotFound_Caption, MessageBoxButtons.OK);
                    if (result == DialogResult.OK)
                    {
                        _messageBoxUp = false;
                    }
                }

            }
            else
            {
                WebUtilities.LaunchUrl(url);
            }

            // The launched notification is raised for missing files too, but not when an earlier
            // dialog is still open, since that case returns early.
            Context.EventDispatcher.NotifyItemLaunched(new ItemLaunchedEventArgs(this));
        }

        /// <summary>
        /// Displays the preview for the link item
        /// </summary>
        public override bool CanShowPreview()
        {
            return true;
        }

        /// <summary>
        /// Whether the item can be launched
        /// </summary>
        /// <returns>true if the item can be launched, false otherwise</returns>
        public override bool CanLaunch()
        {
            return true;
        }

        /// <summary>
        /// Whether the item can be navigated to by the controller
        /// </summary>
        /// <returns>true if the item can be navigated to, false otherwise</returns>
        public override bool CanNavigate()
        {
            return false;
        }

        /// <summary>
        /// Displays the link item preview control
        /// </summary>
        /// <param name="controller">sideebar controller to host the preview</param>
        /// <param name="arguments">arguments for the preview</param>
        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {
            controller.ShowLinkPreview(this, arguments);
        }

        /// <summary>
        /// Launches the item
        /// </summary>
        /// <param name="controller">controller class to handle navigation/channging UI</param>
        /// <param name="arguments">arguments passed to the controller from the UI</param>
        public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            Navigate(controller, arguments);
        }

        /// <summary>
        /// Navigates the associated to link item
        /// </summary>
        /// <param name="controller">navigation controller</param>
        /// <param name="arguments">arbitrary arguments given by the caller</param>
        public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            Launch();
        }

        public override System.Drawing.Image Icon
        {
            get
            {
                // GetLinkImage may return null while the image is fetched; the default URL icon is
                // shown until the callback raises ItemUpdated and the icon is read again.
                var image = ItemImageUtilities.GetLinkImage(this, ImageRequestCallback)
                            ?? WebUtilities.GetDefaultUrlIcon();
                return image;
            }
        }

        private void ImageRequestCallback(LinkItem linkItem, System.Drawing.Image linkImage)
        {
            // Nothing is cached here; the redraw relies on GetLinkImage returning the fetched
            // image on the next read.
            if (linkImage != null && linkItem == this)
            {
                RaiseItemUpdated();
            }
        }

        public override System.Drawing.Image Preview
        {
            get { return Icon; }
        }
    }
}
