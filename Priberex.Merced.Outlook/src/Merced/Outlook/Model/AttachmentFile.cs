using System.Collections.Generic;
using System.IO;
using Priberex.Merced.Core.Indexer;

namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// The content of one attachment as the indexer reads it. The bytes are saved from the
    /// attachment once, on the first read, and kept until ClearCache.
    /// </summary>
    public class AttachmentFile : IFile
    {
        private readonly string _name;
        private readonly AttachmentItem _attachmentItem;
        private byte[] _content;

        public AttachmentFile(string name, AttachmentItem attachmentItem)
        {
            _name = name;
            _attachmentItem = attachmentItem;
        }

        public string Name
        {
            get { return _name; }
        }

        public int Size
        {
            get { return Content.Length; }
        }

        public int EstimatedSize
        {
            get { return _attachmentItem.EstimateSize(); }
        }

        public bool TrySave(string fileName, out CompleteSaveHandler completeSaveHandler)
        {
            return _attachmentItem.TrySave(fileName, out completeSaveHandler);
        }

        public Stream GetStream()
        {
            return new MemoryStream(Content, false);
        }

        public void ClearCache()
        {
            _content = null;
        }

        public IEnumerable<KeyValuePair<string, string>> TraceProperties
        {
            get { yield return new KeyValuePair<string, string>("Name", _name); }
        }

        /// <summary>
        /// The file node carries no attributes of its own; the attachment's are on the attachment.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> SourceAttributes
        {
            get { yield break; }
        }

        /// <summary>
        /// An attachment that cannot be saved reads as empty.
        /// </summary>
        private byte[] Content
        {
            get
            {
                if (_content == null)
                {
                    string path = Path.GetTempFileName();
                    try
                    {
                        CompleteSaveHandler completeSaveHandler;
                        _content = _attachmentItem.TrySave(path, out completeSaveHandler) ? File.ReadAllBytes(path) : new byte[0];
                    }
                    finally
                    {
                        File.Delete(path);
                    }
                }
                return _content;
            }
        }
    }
}
