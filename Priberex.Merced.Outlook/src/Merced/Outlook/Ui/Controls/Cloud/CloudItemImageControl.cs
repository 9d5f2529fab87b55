using System;
using System.Drawing;
using Telerik.WinControls.UI;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using System.Drawing.Drawing2D;


namespace Priberex.Merced.Outlook.Ui.Controls.Cloud
{
    /// <summary>
    /// Shows an item as a picture scaled to fit IdealSize, greyed when inactive, with the item text
    /// as fallback while no picture is set or pictures are disabled.
    /// </summary>
    public abstract class CloudItemImageControl : CloudItemControl
    {
        /// <summary>
        /// Read once in the static constructor, so style changes made later do not affect
        /// IdealSize.
        /// </summary>
        static readonly string StyleName;
        static readonly Size IdealSize;

        public event ImageRetrievedHandler ImageRetrieved;
        
        public delegate void ImageRetrievedHandler(CloudItemImageControl item);

        static CloudItemImageControl()
        {
            StyleName = "CloudItem";
            int width = StyleManager.GetInt(StyleName, "IdealWidth", 100);
            int height = StyleManager.GetInt(StyleName, "IdealHeight", 50);
            IdealSize = new Size(width, height);
        }

        public CloudItemImageControl(ICloudItem item)
            : base(item, true)
        {
            // Set placeholder text
            Text = item.Text;

            // Bypass image retrieval if images are disabled for the entity cloud
            if (Context.OptionsManager.EnableEntityCloudImages)
            {
                // Retrieve preview image
                RetrieveImage();

                // Set tooltip
                ToolTip = item.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_activatedImage != null)
                {
                    _activatedImage.Dispose();
                    _activatedImage = null;
                }

                if (_deactivatedImage != null)
                {
                    _deactivatedImage.Dispose();
                    _deactivatedImage = null;
                }
            }

            base.Dispose(disposing);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            if (_activatedImage == null)
            {
                return base.GetPreferredSize(proposedSize);
            }

            // Cached from the first image seen; a later ActivatedImage assignment keeps the old
            // size, because _preferredSize is never reset.
            if (_preferredSize.IsEmpty)
            {
                System.Windows.Forms.Padding padding = StyleManager.GetPadding(StyleName, "ImagePadding");
                _preferredSize = new Size(_activatedImage.Width + padding.Horizontal, _activatedImage.Height + padding.Vertical);
            }

            return _preferredSize;
        }

        public override void Activate(bool activate)
        {
            base.Activate(activate);

            if (activate)
            {
                UpdateControl(ActivatedImage);
            }
            else
            {
                UpdateControl(DeactivatedImage);
            }
        }

        private void UpdateControl(Image image)
        {
            // Skip activation if image retrieval has been disabled
            if (Context.OptionsManager.EnableEntityCloudImages)
            {
                Image = image;
                Text = image != null ? string.Empty : _item.Text;
            }
        }

        protected Image ActivatedImage
        {
            get
            {
                return _activatedImage;
            }
            set
            {
                // Only images larger than IdealSize are scaled; the control keeps the scaled
                // result, not the caller's image.
                _activatedImage = (value != null) ? value.Scale(GetTargetSize(value.Size)) : null;
                UpdateControl(_activatedImage);

                // Raised only when a non-null image arrives, so clearing the image notifies no
                // one.
                if (_activatedImage != null && ImageRetrieved != null)
                {
                    ImageRetrieved(this);
                }
            }
        }

        protected abstract void RetrieveImage();

        protected Image DeactivatedImage
        {
            get
            {
                // The grey copy is built at most once, on the first read; if no image existed at
                // that read, later reads keep returning null even after an image arrives.
                if (_firstDeactivation)
                {
                    if (_deactivatedImage == null && ActivatedImage != null)
                    {
                        _deactivatedImage = ActivatedImage.ToGrayscale();
                    }
                    _firstDeactivation = false;
                }
                return _deactivatedImage;
            }
        }

        private static Size GetTargetSize(Size imageSize)
        {
            // Calculate scaling factor to scale it down, depending on how far it exceeds our ideal size in width and height
            double scalingFactor = CalculateScalingFactor(IdealSize, imageSize);

            // Use the scaling factor to calculate the size of the scaled image
            int width = (int)Math.Floor(scalingFactor * imageSize.Width);
            // Floor keeps the result within IdealSize, e.g. 300x100 against 100x50 gives factor
            // 100/300 and 100x33.
            int height = (int)Math.Floor(scalingFactor * imageSize.Height);

            // Create new size using size scaled to fit the ideal size
            return new Size(width, height);
        }

        private static double CalculateScalingFactor(Size ideal, Size image)
        {
            // Calculate diff between ideal size and image size
            int widthDiff = image.Width - ideal.Width;
            int heightDiff = image.Height - ideal.Height;

            // If the image fits within the ideal size, return a scaling factor of one
            if (widthDiff <= 0 && heightDiff <= 0)
            {
                return 1.0;
            }

            // Get diff value
            int widthDiffAbsolute = Math.Abs(widthDiff);
            // The check below can never be reached, because any case where both differences are
            // negative has already returned above.
            int heightDiffAbsolute = Math.Abs(heightDiff);

            // If the image is smaller than the ideal size, return a scaling factor of one
            bool smallerThanIdeal = (widthDiff < 0 && heightDiff < 0);
            if (smallerThanIdeal)
            {
                return 1.0;
            }

            // Else, scale it proportionally on the side where the image is furthest away from the ideal size
            return CalculateScalingFactor2(ideal, image, ((double)image.Width / ideal.Width > (double)image.Height / ideal.Height));
        }

        private static double CalculateScalingFactor2(Size ideal, Size image, bool condition)
        {
            double factor = 1.0;
            if (condition)
            {
                // A zero image width or height divides to infinity here.
                factor = ((double)ideal.Width) / ((double)image.Width);
            }
            else
            {
                factor = ((double)ideal.Height) / ((double)image.Height);
            }
            return factor;
        }

        Image _activatedImage;
        Image _deactivatedImage;
        Size _preferredSize;
        bool _firstDeactivation = true;
    }
}
