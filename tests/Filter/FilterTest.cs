/*
 * Tests the filtering client and host: text comes back from a plain-text stream both in-process
 * and through the host, a type with no filter gives null text and leaves no temp file, a host
 * asked for a missing file answers with its exception, and a stream reader deletes its temp file
 * on dispose.
 */
using System.IO;
using System.Text;
using System.Xml.Linq;
using EPocalipse.IFilter;
using Priberex.Filter;
using Priberex.Host;
using Xunit;

namespace Priberex.Tests.Filter
{
    public class FilterTest
    {
        /// <summary>
        /// A line break and an accented letter are included, so the equality check also covers them
        /// surviving UTF-8 encoding and filtering.
        /// </summary>
        private const string Text = "Plain text\nof an attachment, café.";

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ClientGetsTheTextOfATextFileInProcessAndFromTheHost(bool forceInProcess)
        {
            using (var client = new FilterClient())
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Text)))
            {
                bool hasIFilter;
                // Any error passed to the callback fails the test.
                string text = client.Filter(stream, "TXT", out hasIFilter, error => Assert.Fail(error), forceInProcess);
                Assert.True(hasIFilter);
                Assert.Equal(Text, text);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ClientGetsNoTextForATypeWithNoFilter(bool forceInProcess)
        {
            using (var client = new FilterClient())
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(Text)))
            {
                bool hasIFilter;
                // Counting first lets the later check ignore .doc files already in the temp
                // folder.
                int tempFiles = Directory.GetFiles(Path.GetTempPath(), "*.doc").Length;
                Assert.Null(client.Filter(stream, ".doc", out hasIFilter, error => Assert.Fail(error), forceInProcess));
                Assert.False(hasIFilter);
                // The temp file written for the file filters' try is gone.
                Assert.Equal(tempFiles, Directory.GetFiles(Path.GetTempPath(), "*.doc").Length);
            }
        }

        [Fact]
        public void HostAnswersWithTheExceptionForAFileItCannotRead()
        {
            using (var client = new Client("Priberex.Filter.Host.x86.exe"))
            {
                // The host reports the failure in its reply, with an Exception element and empty
                // FilteredText, instead of throwing.
                XElement response = client.Execute(new XElement("IFilter", new XElement("DocPath", "/nonexistent/missing.txt")));
                Assert.StartsWith("[IFilter handling OutOfProcess]", (string)response.Element("Exception"));
                Assert.Equal(string.Empty, (string)response.Element("FilteredText"));
            }
        }

        /// <summary>
        /// Lets the test build a reader over a given temp file path through the base constructor.
        /// </summary>
        private class TempFileReader : FilterStreamReader
        {
            public TempFileReader(IFilter filter, string tempFile) : base(filter, tempFile) { }
        }

        [Fact]
        public void StreamReaderDeletesItsTempFileWhenDisposed()
        {
            // GetTempFileName creates the file on disk, so its absence after Dispose shows the
            // reader deleted it.
            string tempFile = Path.GetTempFileName();
            var reader = new TempFileReader(FilterLoader.LoadIFilter(".txt"), tempFile);
            Assert.True(reader.HasImplicitTempFile);
            reader.Dispose();
            Assert.False(File.Exists(tempFile));
        }
    }
}
