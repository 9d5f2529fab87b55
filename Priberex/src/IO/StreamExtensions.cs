/*
 * Stream helpers: one copies at most a given number of bytes in buffer-sized chunks, and the other
 * repeats reads until a byte range is filled or the stream ends.
 */
using System;
using System.IO;

namespace Priberex.IO
{
    public static class StreamExtensions
    {
        public static void CopyTo(this Stream theThis, Stream targetStream, int bufferSize)
        {
            CopyTo(theThis, targetStream, bufferSize, Int32.MaxValue);
        }

        public static void CopyTo(this Stream theThis, Stream targetStream, int bufferSize, int maxBytesToCopy)
        {
            // A non-positive bufferSize falls back to a 10 KiB buffer.
            var buffer = new byte[bufferSize > 0 ? bufferSize : 1024 * 10];
            int totalBytesRead = 0;
            int bytesRead = 0;
            int bytesToRead = Math.Min(buffer.Length, maxBytesToCopy);
            while (bytesToRead > 0 && (bytesRead = theThis.Read(buffer, 0, bytesToRead)) > 0)
            {
                targetStream.Write(buffer, 0, bytesRead);
                totalBytesRead += bytesRead;
                // Example: bufferSize 4096 and max 10000 read 4096, 4096, then 1808, after which
                // bytesToRead is 0 and the loop stops without another Read; the target is flushed
                // even when nothing was copied.
                int bytesRemainingAfterRead = maxBytesToCopy - totalBytesRead;

                bytesToRead = bytesRemainingAfterRead < buffer.Length
                                ? bytesRemainingAfterRead
                                : buffer.Length;
            }

            targetStream.Flush();
        }

        /// <summary>
        /// Returns how many bytes were stored, which is less than count only when the stream ends
        /// early. Example: count 10 with reads of 6 and 4 fills offset+0 and then offset+6.
        /// </summary>
        public static int ReadAllCount(this Stream theThis, byte[] buffer, int offset, int count)
        {
            int remainingCount = count;
            int readCount = 0;
            while (remainingCount > 0)
            {
                readCount = theThis.Read(buffer, offset + count - remainingCount, remainingCount);
                if (readCount == 0 && remainingCount > 0)
                {
                    // reached eof before requested
                    break;
                }
                remainingCount -= readCount;
            }

            return (count - remainingCount);
        }
    }
}
