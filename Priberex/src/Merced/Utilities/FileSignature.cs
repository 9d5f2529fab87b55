/*
 * Hashes a file's bytes and renders the digest as lowercase hex. Compute opens the file for
 * reading and hashes the whole stream with the supplied algorithm or, when none was given, with a
 * SHA-512 instance created on first use. It logs and then rethrows any failure. Dispose clears and
 * drops whichever algorithm is held, including the caller's, so a later Compute falls back to a
 * new SHA-512.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace Priberex.Merced.Utilities
{
    public class FileSignature : IDisposable
    {
        private const string HexadecimalPrecisionFormat = "x2";

        private FileInfo _fileInfo;
        private HashAlgorithm _algorithm;

        public FileSignature(FileInfo fileInfo) : this(fileInfo, null) { }

        public FileSignature(FileInfo fileInfo, HashAlgorithm algorithm)
        {
            _fileInfo = fileInfo;
            _algorithm = algorithm;
        }

        public string Compute()
        {
            StringBuilder hexidecimalStringBuilder = new StringBuilder();

            try
            {
                byte[] hashBytes;
                using (var stream = new FileStream(_fileInfo.FullName, FileMode.Open, FileAccess.Read))
                {
                    hashBytes = Algorithm.ComputeHash(stream);
                }
                
                foreach (byte bytes in hashBytes)
                {
                    // The x2 format gives two digits per byte, so 0x0A becomes "0a" and a 64-byte
                    // SHA-512 digest becomes 128 characters.
                    hexidecimalStringBuilder.Append(bytes.ToString(HexadecimalPrecisionFormat));
                }
            }
            catch (Exception e)
            {
                string errMsg = "Error location: " + "FileSignature::Compute" + "\r\n\r\nError message: " + e.Message + "\r\n\r\nStack trace: " + e.StackTrace;
                LogUtilities.LogError(errMsg);
                throw;
            }

            return hexidecimalStringBuilder.ToString();
        }

        public void Dispose()
        {
            if (_algorithm != null)
            {
                _algorithm.Clear();
                _algorithm = null;
            }
        }

        private HashAlgorithm Algorithm
        {
            get
            {
                if (_algorithm == null)
                    _algorithm = SHA512.Create();
                return _algorithm;
            }
        }
    }
}
