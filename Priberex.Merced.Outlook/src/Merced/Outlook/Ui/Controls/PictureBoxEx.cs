/*
 * Picture box with its own scale-to-fit drawing mode, an optional border around the drawn image,
 * style-driven border settings and an optional rich tooltip shown while the pointer is over it. In
 * ScaleImage mode OnPaint draws the image itself when it can and then skips the base painting. In
 * the other modes it maps its enum onto the Windows Forms size mode and lets the base class paint.
 * The border follows the rectangle the image was drawn into, and resizing repaints so that scaling
 * follows the control size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Utilities;
using Rectangle=System.Drawing.Rectangle;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class PictureBoxEx : PictureBox
    {
        private IContainer components;
        /// <summary>
        /// ScaleImage is the default and is the only mode this class draws itself.
        /// </summary>
        private SizeModeEx _sizeMode = SizeModeEx.ScaleImage;
        private bool _centerVertically = true;
        private bool _centerHorizontally = true;
        private int _borderWidth = 1;
        private Color _borderColor;
        private string _styleName;

        #region Constructors
        public PictureBoxEx()
        {
        }
        #endregion
        #region Disposing
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                if (RichToolTip != null)
                {
                    RichToolTip.Dispose();
                    RichToolTip = null;
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Designer/Component code
        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion

        #region Properties

        public string StyleName
        {
            get { return _styleName; }
            // Setting the style name reapplies the style right away, which can overwrite border
            // values set earlier.
            set { _styleName = value; ApplyStyle(); }
        }

        public bool EnableBorder
        {
            // A zero or negative width turns the border off.
            get { return (BorderWidth > 0); }
        }
        public int BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = value; Invalidate(); }
        }
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }
        [Description("Controls how the image is drawn within the control.")]
        [DefaultValue(SizeModeEx.ScaleImage)]
        [Category("Behavior")]
        public SizeModeEx SizeMode
        {
            get
            {
                return _sizeMode;
            }
            set
            {
                _sizeMode = value;
                Invalidate();
            }
        }
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Controls how the image is aligned vertically within the control.")]
        public bool CenterVertically
        {
            get { return _centerVertically; }
            set
            {
                _centerVertically = value;
                Invalidate();
            }
        }
        [Category("Behavior")]
        [Description("Controls how the image is aligned vertically within the control.")]
        [DefaultValue(false)]
        public bool CenterHorizontally
        {
            get { return _centerHorizontally; }
            set
            {
                _centerHorizontally = value;
                Invalidate();
            }
        }
        public RichToolTip RichToolTip { get; set; }
        #endregion

        private void ActivateTooltip()
        {
            if (RichToolTip != null)
            {
                // The tooltip is given the control's top-left corner in screen coordinates, its
                // size and its window handle.
                RichToolTip.Show(this.PointToScreen(Point.Empty), Size, Handle);
            }
        }

        private void DeactivateTooltip()
        {
            if (RichToolTip != null)
            {
                RichToolTip.Dismiss();
            }
        }

        private void ApplyStyle()
        {
            if (StyleManager.HasStyle(StyleName))
            {
                // Applied only when the named style exists; the current border values are passed
                // along with each key.
                BorderWidth = StyleManager.GetInt(StyleName, "BorderWidth", BorderWidth);
                BorderColor = StyleManager.GetColor(StyleName, "BorderColor", BorderColor);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The tooltip is shown before MouseEnter handlers run and dismissed after MouseLeave
            // handlers run.
            ActivateTooltip();

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            DeactivateTooltip();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (SizeMode == SizeModeEx.ScaleImage)
            {
                // The base class is set to Normal in ScaleImage mode so that, if it paints, it
                // does not rescale the image itself.
                base.SizeMode = PictureBoxSizeMode.Normal;
            }
            else
            { // Map our enum value to the Winforms enum value
                // The cast relies on matching order: Normal, StretchImage, AutoSize and
                // CenterImage have the values 0 to 3 in both enums.
                base.SizeMode = (PictureBoxSizeMode)_sizeMode;
            }

            // A control with zero width or height paints nothing at all, not even through the base
            // class.
            if (Width > 0 && Height > 0)
            {
                bool haveBitmapImage = false;

                // Defaults to the whole control, which is what the border follows when the base
                // class paints the image.
                Rectangle actualImageSize = new Rectangle(0, 0, Width, Height);

                if (SizeMode == SizeModeEx.ScaleImage && Image != null)
                {
                    // The image is scaled only when it is larger than the control in either
                    // direction; otherwise it is placed in the rectangle returned by Center.
                    try
                    {
                        // Handle the Scale mode ourselves
                        if (Image.Width > Width || Image.Height > Height)
                        {
                            actualImageSize = ItemImageUtilities.ScaleToFit(ClientRectangle, Image);
                            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            e.Graphics.DrawImage(Image, actualImageSize);
                        }
                        else
                        {
                            actualImageSize = ItemImageUtilities.Center(ClientRectangle, Image);
                            e.Graphics.DrawImage(Image, actualImageSize);
                        }
                        // Set only after a successful draw; if a helper or DrawImage throws
                        // ArgumentException, the flag stays false and the base class paints
                        // instead.
                        haveBitmapImage = true;
                    }
                    catch (ArgumentException)
                    {
                    }
                }

                if (EnableBorder && Image != null)
                {
                    using (Pen borderPen = new Pen(BorderColor, BorderWidth))
                    {
                        // Clamping to one less than the control size keeps the one-pixel pen's
                        // right and bottom lines inside the control; for a 100 by 50 control and a
                        // 100 by 40 image rectangle, the border is 99 by 40.
                        int width = Math.Min(actualImageSize.Width, Width - 1);
                        int height = Math.Min(actualImageSize.Height, Height - 1);

                        if (width > 0 &&
                            height > 0)
                        {
                            Rectangle borderRect = new Rectangle(actualImageSize.X, actualImageSize.Y, width, height);
                            e.Graphics.DrawRectangle(borderPen, borderRect);
                        }
                    }
                }

                // Hackish way to paint the image in the custom modes
                if (false == haveBitmapImage)
                {
                    // Runs for every non-scaling mode, and in ScaleImage mode for a missing image
                    // or a failed draw.
                    base.OnPaint(e);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // If we're scaling the image, then on Resize we need to redraw and rescale the image
            if (SizeMode == SizeModeEx.ScaleImage)
            {
                // Only ScaleImage drawing depends on the control size, so only that mode forces a
                // repaint here.
                Invalidate();
            }

            base.OnResize(e);
        }

        public enum SizeModeEx
        {
            Normal, StretchImage, AutoSize, CenterImage, ScaleImage
        }
    }
}
