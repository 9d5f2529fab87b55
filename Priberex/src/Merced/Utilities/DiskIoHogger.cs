using System;
using System.IO;
using System.Threading;
namespace Priberex.Merced.Utilities {
    /// <summary>
    /// Loads a disk by running one reader thread and one writer thread doing random seeks and block
    /// transfers on two files until Stop is called.
    /// </summary>
    public class DiskIoHogger : IDisposable {
        public DiskIoHogger() {
            //Set default values
            ReadFilePath = null;
            WriteFilePath = null;
            FileSizeBytes = DefaultFileSize;
            MinNumReadsPerIteration = 10;
            MaxNumReadsPerIteration = 30;
            MinNumWritesPerIteration = 3;
            MaxNumWritesPerIteration = 10;
            MinPause = TimeSpan.Zero;
            MaxPause = TimeSpan.FromMilliseconds(100);
        }
        private string _rfp;
        private string _wfp;
        /// <summary>
        /// Gets/sets the path to the file to use for read operations.  Set to null to generate a random path in the temp folder.
        /// </summary>
        public string  ReadFilePath  {
            get { return _rfp; }
            // Only a generated temp file is deleted on Dispose; a caller-supplied path is left in
            // place.
            set {
                _deleteReadFileOnDispose = value == null;
                _rfp = value == null ? Path.GetTempFileName() : value;
            }
        }
        /// <summary>
        /// Gets/sets the path to the file to use for write operations.  Set to null to generate a random path in the temp folder.
        /// </summary>
        public string  WriteFilePath {
            get { return _wfp; }
            set {
                _deleteWriteFileOnDispose = value == null;
                _wfp = value == null ? Path.GetTempFileName() : value;
            }
        }
        public int FileSizeBytes { get; set; }
        public int MinNumReadsPerIteration  { get; set; }
        public int MaxNumReadsPerIteration  { get; set; }
        public int MinNumWritesPerIteration { get; set; }
        public int MaxNumWritesPerIteration { get; set; }
        private TimeSpan _minPause;
        public TimeSpan MinPause {
            get { return _minPause; }
            set {
                _minPause = value;
                // Raising the minimum above the maximum drags the maximum up with it, so Min <=
                // Max always holds after a set.
                if (value > MaxPause) {
                    //If the value passed is bigger than the current Max Pause value, then bump up the Max Pause value to the 
                    //incoming value.
                    MaxPause = value;
                }
            }
        }
        private TimeSpan _maxPause;
        public TimeSpan MaxPause {
            get { return _maxPause; }
            set {
                _maxPause = value;
                // Lowering the maximum below the minimum drags the minimum down, keeping the range
                // valid for Random.Next in DoPause.
                if (value < MinPause) {
                    //If the value passed is smaller than the current Min Delay value, then lower the Min Pause value to the 
                    //incoming value.
                    MinPause = value;
                }
            }
        }
        /// <summary>
        /// Files are filled before the workers start, so the first reads see at least FileSizeBytes
        /// of data.
        /// </summary>
        public void Start() {
            PrepareFiles();
            LaunchWorkers();
        }
        public void Stop() {
            // Clearing the flag makes both worker loops exit after their current iteration; Join
            // waits for that.
            if (IsRunning) {
                IsRunning = false;
                foreach (var thread in _threads) {
                    if (thread != null) {
                        thread.Join();
                    }
                }
            }
        }
        private Thread[] _threads = new Thread[2];
        private volatile bool _deleteReadFileOnDispose = true;
        private volatile bool _deleteWriteFileOnDispose = true;
        public void Dispose() {
            // Workers are stopped first so neither still holds a handle on a file being deleted.
            Stop();
            if (_deleteReadFileOnDispose && File.Exists(ReadFilePath)) {
                File.Delete(ReadFilePath);
                LogUtilities.LogMethodInfo(string.Format("Deleted {0}", ReadFilePath));
            }
            if (_deleteWriteFileOnDispose && File.Exists(WriteFilePath) ) {
                File.Delete(WriteFilePath);
                LogUtilities.LogMethodInfo(string.Format("Deleted {0}", WriteFilePath));
            }
        }
        private const int DefaultFileSize = 524288000; //500MB
        private const int RandomBlockSize = 1234567;
        /// <summary>
        /// The running flag is static, so it is shared by every instance; stopping one stops the
        /// workers of all.
        /// </summary>
        private static volatile bool _isRunning = false;
        public static bool IsRunning {
            get { return _isRunning; }
            private set { _isRunning = value; }
        }
        private static readonly byte[] __randomBlock = new byte[RandomBlockSize];
        /// <summary>
        /// Each worker thread gets its own read buffer, so concurrent reads never share a
        /// destination array.
        /// </summary>
        [ThreadStatic] private static byte[] __readBuffer;
        private static byte[] ReadBuffer {
            get {
                if (null == __readBuffer) {
                    __readBuffer = new byte[RandomBlockSize];
                }
                return __readBuffer;
            }
        }
        /// <summary>
        /// The source block is filled once per process and reused for both file preparation and
        /// writes.
        /// </summary>
        static DiskIoHogger() {
            Priberex.Threading.ThreadSafeRandom.Rnd.NextBytes(__randomBlock);
        }
        private void LaunchWorkers() {
            IsRunning = true;
            _threads[0] = new Thread(() => {
                DoReadWork();
            });
            _threads[1] = new Thread(() => {
                DoWriteWork();
            });
            foreach (var worker in _threads) {
                worker.Start();
            }
        }
        private void DoReadWork() {
            while (IsRunning) {
                DoRead();
                DoPause();
            }
        }
        private void DoPause() {
            if (IsRunning) {
                // .Next(int, int) is [inclusive, exclusive), so we need to add 1 to the max value so
                // that it is also inclusive and the interval is '[inclusive, inclusive]'
                var numMillis = Priberex.Threading.ThreadSafeRandom.Rnd.Next( 
                                                    (int)MinPause.TotalMilliseconds, 
                                                    (int)MaxPause.TotalMilliseconds + 1);
                Thread.Sleep( numMillis );
            }
        }
        private void DoWriteWork() {
            while (IsRunning) {
                DoWrite();
                DoPause();
            }
        }
        private void DoWrite() {
            try {
                //Generate num bytes to write
                int numBytesToRead = 0;
                //Generate num writes to attempt.
                int numOperations = Priberex.Threading.ThreadSafeRandom.Rnd.Next(MinNumWritesPerIteration, MaxNumWritesPerIteration+ 1);
                int position = 0;
                //Open the file to use for writes.
                using (var fs = File.OpenWrite(WriteFilePath)) {
                    //randomly seek an offset.
                    for (int i = 0; i < numOperations; i++) {
                        // Each write copies between 617283 and 1234567 bytes, half the block up to
                        // the whole block.
                        numBytesToRead = Priberex.Threading.ThreadSafeRandom.Rnd.Next((RandomBlockSize/2), RandomBlockSize+ 1);
                        // A write near the end can run past FileSizeBytes, and the file grows by
                        // that much.
                        position = Priberex.Threading.ThreadSafeRandom.Rnd.Next(0, (FileSizeBytes - numOperations));
                        //Seek and write.
                        fs.Seek(position, SeekOrigin.Begin);
                        fs.Write(__randomBlock, 0, numBytesToRead);
                    }
                }
            } catch (Exception) {}
        }
        private void DoRead() {
            try {
                //Generate num bytes to read
                int numBytesToRead = 0;
                //Generate num reads to attempt.
                int numOperations = Priberex.Threading.ThreadSafeRandom.Rnd.Next(MinNumReadsPerIteration, MaxNumReadsPerIteration + 1);
                int position = 0;
                //Open the file to use for reads.
                using (var fs = File.OpenRead(ReadFilePath)) {
                    //randomly seek an offset.
                    for (int i = 0; i < numOperations; i++) {
                        numBytesToRead = Priberex.Threading.ThreadSafeRandom.Rnd.Next((RandomBlockSize / 2), RandomBlockSize+ 1);
                        position = Priberex.Threading.ThreadSafeRandom.Rnd.Next(0, (FileSizeBytes - numOperations));
                        //Seek and read.
                        fs.Seek(position, SeekOrigin.Begin);
                        fs.Read(ReadBuffer, 0, numBytesToRead);
                    }
                }
            } catch (Exception) { }
        }
        private void PrepareFiles() {
            //Create files if needed.
            PrepareFile(ReadFilePath);
            PrepareFile(WriteFilePath);
        }
        private void PrepareFile(string filePath) {
            Console.WriteLine("Preparing file [{0}] of size [{1}] bytes", filePath, FileSizeBytes);
            FileInfo fileInfo = new FileInfo(filePath);
            // A file that exists and is already large enough is reused without being rewritten.
            if (!fileInfo.Exists || fileInfo.Length < FileSizeBytes) {
                //Create a file of X bytes - prepopulate it with 'random' data - write the random block of data into it 
                //until it's length is X bytes.
                int numChunks = FileSizeBytes / __randomBlock.Length;
                int remainder = FileSizeBytes % __randomBlock.Length;
                // OpenWrite does not truncate, so an existing shorter file is overwritten from the
                // start and extended.
                using (var fs = File.OpenWrite(filePath)) {
                    for (int i = 0; i < numChunks; i++) {
                        fs.Write(__randomBlock, 0, __randomBlock.Length);
                    }
                    if (remainder > 0) {
                        fs.Write(__randomBlock, 0, remainder);
                    }
                }
                Console.WriteLine("File [{0}] created.", filePath);
            } else {
                Console.WriteLine("File already exists and is at least [{0}] bytes...  Using this file as is.", FileSizeBytes);
            }
        }
    }
}
