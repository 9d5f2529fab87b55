/*
 * Checks thumbnail creation across a process boundary. One test asks ThumbnailCreatorClient for a
 * scaled image of a generated picture; the other sends a raw XML request through Client to the
 * host executable for a file that is not a picture. Each test writes its input to the temp folder
 * and deletes it in finally.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Linq;
using Priberex.Host;
using Priberex.Merced.Utilities;
using Xunit;

namespace Priberex.Tests.Thumbnails
{
    public class ThumbnailTest
    {
        [Fact]
        public void ClientGetsAScaledThumbnailOfAPictureFromTheHost()
        {
            string picture = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            // A solid red 1024x512 picture; the expected 256x128 thumbnail keeps its 2:1 ratio,
            // and an inner pixel such as (100, 60) must stay red.
            using (var bitmap = new Bitmap(1024, 512))
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Red);
                bitmap.Save(picture, ImageFormat.Png);
            }
            try
            {
                using (var client = new ThumbnailCreatorClient { TimeOut = TimeSpan.FromSeconds(60) })
                using (var thumbnail = client.GetThumbnail(picture))
                {
                    Assert.Equal(new Size(256, 128), thumbnail.Size);
                    Assert.Equal(Color.Red.ToArgb(), thumbnail.GetPixel(100, 60).ToArgb());
                }
            }
            finally
            {
                File.Delete(picture);
            }
        }

        [Fact]
        public void HostAnswersWithTheErrorForAFileItCannotPreview()
        {
            string document = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            // The host is told where to write its result; the test expects an error naming the
            // document and no result file.
            string result = document + ".png";
            File.WriteAllText(document, "not a picture");
            try
            {
                using (var client = new Client("Priberex.ThumbnailCreator.Host.AnyCpu.exe"))
                {
                    XElement response = client.Execute(new XElement("ThumbnailCreatorRequest",
                        new XElement("DocumentPath", document), new XElement("ThumbnailResultPath", result)));
                    Assert.StartsWith("No thumbnail can be made of [" + document + "].", response.Value);
                    Assert.False(File.Exists(result));
                }
            }
            finally
            {
                File.Delete(document);
            }
        }
    }
}
