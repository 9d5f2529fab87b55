/*
 * Tests a stream wrapper that is expected to report end of stream once a set number of bytes has
 * been read. Each test wraps a MemoryStream over a buffer of random bytes, reads through the
 * wrapper, and then checks the inner stream directly. They expect the wrapper to consume exactly
 * the limit from the inner stream, leaving it open and positioned just past that point. They also
 * expect Length to be the smaller of the limit and the inner length, and reads to behave normally
 * when the limit exceeds the data.
 */
using System.Linq;

namespace Priberex.IO.Test
{
    using System;
    using System.IO;
    using Xunit;

    public class EofAfterNumBytesReadStreamWrapperTest
    {
        private const int CopyBlockSize = 5*1024;
        /// <summary>
        /// 5*1024 + 123 = 5243 bytes, so a third of it is 1747 in integer division and twice it is
        /// 10486.
        /// </summary>
        private const int StreamSize = 5*1024 + 123;
        private readonly byte[] _randomBytes;

        public EofAfterNumBytesReadStreamWrapperTest()
        {
            _randomBytes = new byte[StreamSize];
            // The Random is static, so every test instance draws fresh bytes from the one
            // generator.
            _random.NextBytes(_randomBytes);
        }

        [Fact]
        public void WrapperDoesNotDisposeWrappedStream()
        {

            int maxBytes = _randomBytes.Length / 3;
            using (var inputStream = new MemoryStream(_randomBytes))
            {
                using (new EofAfterNumBytesReadStreamWrapper(inputStream, maxBytes))
                {
                    //empty
                }
                //if this succeeds, the inner stream wasn't closed.
                inputStream.Seek(0, SeekOrigin.Begin);
            }
        }

        [Fact]
        public void ReadStopsAtMax()
        {
            var maxBytes = _randomBytes.Length/3;
            // The buffer is one byte longer than the limit (1748 for a limit of 1747), so a
            // wrapper that ignored the limit would fill it completely.
            var returned = new byte[maxBytes + 1];
            using (var inputStream = new MemoryStream(_randomBytes))
            {
                using (var eofStream = new EofAfterNumBytesReadStreamWrapper(inputStream, maxBytes))
                {
                    int readBytes = eofStream.Read(returned, 0, returned.Length);
                    Assert.NotEqual(returned.Length, readBytes);
                    Assert.Equal(maxBytes, readBytes);
                }

                //read from underlying stream to continue to the rest of the bytes.
                int next = inputStream.ReadByte();
                // The inner stream must still have data here, and its next byte is stored at index
                // maxBytes, so the comparison below only passes if the wrapper consumed exactly
                // maxBytes bytes and no more.
                Assert.NotEqual(-1, next);
                returned[maxBytes] = (byte)next;

                // Only the first maxBytes + 1 source bytes are compared, matching what was read
                // through the wrapper plus the one byte read directly.
                byte[] expected = _randomBytes.Take(returned.Length).ToArray();
                Assert.Equal(expected, returned);
            }            
        }

        [Fact]
        public void ReadByteStopsAtMax()
        {
            var maxBytes = _randomBytes.Length / 3;
            var returned = new byte[maxBytes + 1];
            using (var inputStream = new MemoryStream(_randomBytes))
            {
                using (var eofStream = new EofAfterNumBytesReadStreamWrapper(inputStream, maxBytes))
                {
                    int nextByte = -1;
                    for (int i = 0; i < maxBytes; i++)
                    {
                        nextByte = eofStream.ReadByte();
                        Assert.NotEqual(-1, nextByte);
                        returned[i] = (byte)nextByte;
                    }
                    // Once the limit is reached, ReadByte must signal end of stream with -1, even
                    // though the inner stream still holds 5243 - 1747 = 3496 bytes.
                    Assert.Equal(-1, eofStream.ReadByte());
                }

                //read from underlying stream to continue to the rest of the bytes.
                int next = inputStream.ReadByte();
                Assert.NotEqual(-1, next);
                returned[maxBytes] = (byte)next;

                byte[] expected = _randomBytes.Take(returned.Length).ToArray();
                Assert.Equal(expected, returned);
            }
        }

        [Fact]
        public void LengthDoesNotExceedMax()
        {
            var maxBytes = _randomBytes.Length / 3;
            using (var inputStream = new MemoryStream(_randomBytes))
            {
                using (var eofStream = new EofAfterNumBytesReadStreamWrapper(inputStream, maxBytes))
                {
                    // With a limit of 1747 and an inner length of 5243, the reported Length is
                    // expected to be the limit.
                    Assert.Equal(maxBytes, eofStream.Length);
                    Assert.Equal(_randomBytes.Length, inputStream.Length);
                    Assert.NotEqual(inputStream.Length, eofStream.Length);
                }
            }
        }

        [Fact]
        public void LenghIsRegularLengthIfMaxLarger()
        {
            // The limit of 10486 exceeds the 5243 available bytes, so the inner length should win.
            var maxBytes = _randomBytes.Length * 2;
            using (var inputStream = new MemoryStream(_randomBytes))
            {
                using (var eofStream = new EofAfterNumBytesReadStreamWrapper(inputStream, maxBytes))
                {
                    Assert.NotEqual(maxBytes, eofStream.Length);
                    Assert.Equal(_randomBytes.Length, inputStream.Length);
                    Assert.Equal(inputStream.Length, eofStream.Length);
                }
            }
        }


        [Fact]
        public void NormalBehaviorIfMaxLargerThanAvailableBytes()
        {
            var returned = new byte[_randomBytes.Length + 1];
            var maxBytes = _randomBytes.Length*2;
            using (var inputStream = new MemoryStream(_randomBytes))
            {
                using (var eofStream = new EofAfterNumBytesReadStreamWrapper(inputStream, maxBytes))
                {
                    // Asking for 5244 bytes should return only the 5243 that exist, showing the
                    // larger limit does not pad or alter the read.
                    int retLength = eofStream.Read(returned, 0, returned.Length);
                    Assert.NotEqual(retLength, returned.Length);
                    Assert.Equal(retLength, _randomBytes.Length);
                }
                // After that single read, the inner stream is expected to be exhausted.
                Assert.Equal(-1, inputStream.ReadByte());
            }
        }

        private static Random _random = new Random();
    }
}
