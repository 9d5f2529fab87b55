using System;
using System.Drawing;

namespace Priberex.Merced.Utilities
{
    /// <summary>
    /// Makes the thumbnail ThumbnailCreatorServer writes: a picture file scaled to fit within
    /// ThumbnailSize, keeping its proportions. A file that is not a picture throws, and the server
    /// sends the message back to the client.
    /// </summary>
    public class ThumbnailCreator2 : IDisposable
    {
        private const int ThumbnailSize = 256;

        public Bitmap GetThumbnail(string documentPath)
        {
            Image image;
            try
            {
                image = Image.FromFile(documentPath);
            }
            catch (OutOfMemoryException e)
            {
                throw new NotSupportedException(String.Format("No thumbnail can be made of [{0}].", documentPath), e);
            }
            catch (ArgumentException e)
            {
                throw new NotSupportedException(String.Format("No thumbnail can be made of [{0}].", documentPath), e);
            }

            using (image)
            {
                // Smaller pictures keep their size; larger ones shrink to fit ThumbnailSize.
                double scale = Math.Min(1.0, (double)ThumbnailSize / Math.Max(image.Width, image.Height));
                var size = new Size(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
                return new Bitmap(image, size);
            }
        }

        public void Dispose()
        {
            // Holds nothing between requests.
        }
    }
}
