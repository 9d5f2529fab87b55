/*
 * Loads an extent's bytes and its segment lengths from two files that share a base name: ".data"
 * holds the raw bytes and ".lens" holds a run of 4-byte integer lengths. Initialize fills the
 * caller's buffer from the data file, reads every length, and aligns the extent to those lengths.
 * It then hands the resulting segments to the callback supplied at construction. Length reports
 * the size of the data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Priberex.Fsm;

namespace Priberex.Merced.Text
{
    public sealed class FileSegmentsExtentAllocation : FileBase, IExtentAllocation
    {
        private const int LengthSlotSizeBytes = sizeof (int);
        private readonly FileInfo _dataFileInfo;
        private readonly FileInfo _lengthFileInfo;
        /// <summary>
        /// Receives the segments built in Initialize. This class does not keep them.
        /// </summary>
        private readonly Action<IEnumerable<Extent>> _initialize;

        public FileSegmentsExtentAllocation(string fileNameBase, Action<IEnumerable<Extent>> initialize)
        {
            _dataFileInfo = new FileInfo(CheckFileName(string.Format("{0}.data", fileNameBase)));
            _lengthFileInfo = new FileInfo(CheckFileName(string.Format("{0}.lens", fileNameBase)));
            _initialize = initialize;
        }

        public int Length
        {
            get { return (int)_dataFileInfo.Length; }
        }

        public void Initialize(byte[] bytes, Extent extent)
        {
            // read the data
            using (Stream stream = new FileStream(_dataFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The new stream starts at position zero, so the first extent.Length bytes of the
                // data file go into the buffer starting at extent.Offset.
                stream.Read(bytes, extent.Offset, extent.Length);
            }
            // read the length
            int[] lengths;
            using (Stream stream = new FileStream(_lengthFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Integer division sets the slot count. For example, a 12-byte lens file gives 3
                // lengths, and a 14-byte file also gives 3 because the 2 leftover bytes fill no
                // slot.
                int lengthCount = (int)_lengthFileInfo.Length / LengthSlotSizeBytes;
                byte[] lengthByteArray = new byte[LengthSlotSizeBytes];

                lengths = new int[lengthCount];

                for (int i = 0; i < lengthCount; i++)
                {
                    stream.Read(lengthByteArray, 0, LengthSlotSizeBytes);
                    // BitConverter decodes using the machine's byte order, so the lens file has to
                    // have been written with that same order.
                    lengths[i] = BitConverter.ToInt32(lengthByteArray, 0);
                }
            }
            // build the segments
            _initialize.Invoke(extent.Align(lengths));
        }
    }
}
