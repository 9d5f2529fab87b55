/*
 * Image helpers for the add-in: they fingerprint an image by hashing its PNG encoding, check that
 * an image can be used, build a black-and-white mask, convert to the COM IPictureDisp type through
 * an AxHost subclass, and make grayscale or resized copies. The Image overloads of ToGrayscale and
 * Scale copy the input into a temporary Bitmap, pass it to the Bitmap overload, and dispose the
 * copy once the new bitmap exists. Every transform returns a new image that the caller owns.
 * ToIdentity, IsValid and ToPictureDisp swallow exceptions and fall back to Identity.Empty, false
 * or null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Priberex.Merced.Core;
using stdole;

namespace Priberex.Merced.Outlook.Utilities
{
    public static class ImageExtensions
    {
        public static Identity ToIdentity(this Image image)
        {
            // Stays Identity.Empty if saving or hashing throws, so callers must treat an empty
            // identity as a failure.
            var id = Identity.Empty;
            try
            {
                using (var stream = new MemoryStream())
                {
                    // Encoding to PNG in memory gives a byte form to hash that does not depend on
                    // the image's original format.
                    image.Save(stream, ImageFormat.Png);
                    id = Identity.Hash(stream.GetBuffer());
                }
            }
            catch (Exception)
            {
            }

            return id;
        }

        public static bool IsValid(this Image image)
        {
            var success = false;
            try
            {
                if (image != null)
                {
                    // Reading the size of a disposed image throws, and the catch below turns that
                    // into false instead of an error.
                    var w = image.Width;
                    var h = image.Height;
                    if (w >= 1 && h >= 1)
                    {
                        success = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return success;

        }

        //creates a 16x16 black and white mask:
        //transparent pixels become white, all others become black
        public static Image ToMask(this Image image)
        {
            // Works on a clone, so the source is untouched. Only the top-left 16x16 pixels are
            // rewritten. The image must be at least 16 pixels in each direction or GetPixel
            // throws, and pixels outside that area keep their colours.
            var newBitmap = (Bitmap)image.Clone();
            for (var column = 0; column < 16; column++)
            {
                for (var row = 0; row < 16; row++)
                {
                    // A pixel read back with all-zero ARGB has the Name "0", so fully transparent
                    // black also counts as transparent here.
                    var c = newBitmap.GetPixel(column, row) == System.Drawing.Color.Transparent || newBitmap.GetPixel(column, row).Name == "0"
                                ? System.Drawing.Color.White
                                : System.Drawing.Color.Black;
                    newBitmap.SetPixel(column, row, c);
                }
            }

            return newBitmap;
        }

        public static IPictureDisp ToPictureDisp(this Image image)
        {
            IPictureDisp picture = null;

            try
            {
                // Any conversion failure leaves picture null, which is what the caller gets back.
                picture = ConvertImage.Convert(image);
            }
            catch (Exception)
            {
            }

            return picture;
        }

        public static Image ToGrayscale(this Image original)
        {
            using (var bitmap = new Bitmap(original))
            {
                return bitmap.ToGrayscale();
            }
        }

        public static Bitmap ToGrayscale(this Bitmap original)
        {
            var bitmap = new Bitmap(original.Width, original.Height);
            for (var column = 0; column < original.Width; column++)
            {
                for (var row = 0; row < original.Height; row++)
                {
                    var pixel = original.GetPixel(column, row);

                    // These luma-style weights sum to 1.0, so the result stays within 0..255. For
                    // example, (200, 100, 50) gives 60 + 59 + 5.5 = 124.5, which is truncated to
                    // 124.
                    var average = (int)(pixel.R * 0.3 +
                                     pixel.G * 0.59 +
                                     pixel.B * 0.11);

                    // Alpha is copied unchanged, so transparent areas stay transparent.
                    var grayscale = System.Drawing.Color.FromArgb(pixel.A, average, average, average);
                    bitmap.SetPixel(column, row, grayscale);
                }
            }

            return bitmap;
        }

        public static Image Scale(this Image image, Size targetSize)
        {
            using (var bitmap = new Bitmap(image))
            {
                return bitmap.Scale(targetSize);
            }
        }

        public static Bitmap Scale(this Bitmap bitmap, Size targetSize)
        {
            // The source is stretched to exactly targetSize and its aspect ratio is not kept, so
            // callers that want proportional sizing must compute the size first.
            var newBitmap = new Bitmap(targetSize.Width, targetSize.Height);
            using (var g = Graphics.FromImage(newBitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.DrawImage(bitmap, new Rectangle(0, 0, targetSize.Width, targetSize.Height));
            }

            return newBitmap;
        }
    }

    /// <summary>
    /// Exists only to reach AxHost's protected static GetIPictureDispFromPicture. The private
    /// constructor passes a null class id, and Convert needs no instance.
    /// </summary>
    internal sealed class ConvertImage : AxHost
    {
        private ConvertImage()
            : base(null)
        {
        }

        public static IPictureDisp Convert(Image image)
        {
            return (IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}
