/*
 * Copies incoming data into a fixed input extent of a shared buffer, from a byte array, a stream
 * or a UTF-8 encoded string. Every read writes at the extent's start and overwrites earlier input.
 * Each Read rejects data longer than the extent and returns the number of bytes written.
 */
using System;
using System.IO;
using System.Text;

namespace Priberex.Merced.Text
{
    public sealed class InputReader
    {
        //
        // private variables
        //
        private readonly Extent _input;
        private readonly byte[] _bytes;

        //
        // public methods
        //
        public InputReader(byte[] bytes, Extent input)
        {
            if (bytes == null || bytes.Length == 0)
            {
                throw new ArgumentException("Bytes cannot be null or zero length");
            }
            if (input == null || input.Length == 0)
            {
                throw new ArgumentException("Input extent cannot be null or zero length");
            }

            _bytes = bytes;
            _input = input;
        }

        public int Read(byte[] bytes, int offset, int length)
        {
            if (length > _input.Length)
            {
                throw new ArgumentException("Reading bytes length are larger than input");
            }

            // Copies from the caller's array at offset into the shared buffer at the extent's
            // start; bytes from earlier, longer reads stay in place past length.
            Buffer.BlockCopy(bytes, offset, _bytes, _input.Offset, length);
            return length;
        }

        public int Read(Stream stream, int length)
        {
            if (length > _input.Length)
            {
                throw new ArgumentException("Reading bytes length are larger than input");
            }

            // Reads until length bytes arrived or the stream ends; a pipe may deliver fewer bytes
            // per call, and bytes left unread would corrupt the next request.
            int total = 0;
            while (total < length)
            {
                int read = stream.Read(_bytes, _input.Offset + total, length - total);
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            return total;
        }

        public int Read(string input)
        {
            // The check uses the encoded byte count rather than the character count, since one
            // character can take several UTF-8 bytes; "é" counts as 2.
            int length = Encoding.UTF8.GetByteCount(input);
            if (length > _input.Length)
            {
                throw new ArgumentException("Reading bytes length are larger than input");
            }

            Encoding.UTF8.GetBytes(input, 0, input.Length, _bytes, _input.Offset);
            return length;
        }
    }
}
