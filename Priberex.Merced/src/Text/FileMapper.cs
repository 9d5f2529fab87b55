/*
 * Loads a file of 4-byte integers into an in-memory table once, then answers index lookups from
 * it, returning -1 for any index outside the table.
 */
using System.IO;

namespace Priberex.Merced.Text
{
    public sealed class FileMapper : FileBase
    {
        private const int MapSlotSizeBytes = sizeof(int);
        private readonly int[] _map;

        public int Map(int index)
        {
            if (index >= 0 && index < _map.Length)
            {
                return _map[index];
            }
            return -1;
        }

        public FileMapper(string fileName)
        {
            using (Stream stream = new FileStream(CheckFileName(fileName), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Trailing bytes that do not fill a whole slot are dropped, so a 10-byte file
                // gives 2 slots.
                int length = (int)stream.Length / MapSlotSizeBytes;
                var buffer = new byte[MapSlotSizeBytes];
                _map = new int[length];
                for (int i = 0; i < length; i++)
                {
                    stream.Read(buffer, 0, MapSlotSizeBytes);
                    // The bytes are decoded in the machine's byte order.
                    _map[i] = System.BitConverter.ToInt32(buffer, 0);
                }
            }
        }
    }
}
