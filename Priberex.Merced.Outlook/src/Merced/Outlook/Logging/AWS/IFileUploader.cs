/*
 * Declares a single operation that uploads a given local file.
 */
using System.IO;

namespace Priberex.Merced.Outlook.Logging.AWS
{
    public interface IFileUploader
    {
        void Upload(FileInfo fileInfo);
    }
}
