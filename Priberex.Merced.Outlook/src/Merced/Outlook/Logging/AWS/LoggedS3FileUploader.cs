/*
 * Wraps an S3FileUploader, built from the given credentials and bucket name, and adds method-scope
 * logging around construction and each upload. Upload logs the file length and hands the file to
 * the inner uploader. Any exception it throws is logged with message and stack trace, not
 * rethrown, so callers get no failure signal.
 */
using System.IO;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Logging.AWS
{
    public class LoggedS3FileUploader : IFileUploader
    {
        private readonly IFileUploader _fileUploader;
        public LoggedS3FileUploader(string awsAccessKeyId, string awsSecretAccessKey, string bucketName)
        {
            using(LogMethodInfoScope.Create())
            {
                _fileUploader = new S3FileUploader(awsAccessKeyId, awsSecretAccessKey, bucketName);
            }
        }

        #region IFileUplaoder Members

        public void Upload(FileInfo fileInfo)
        {
            // fileInfo.Length is read before the try block, so a null argument or a missing file
            // throws to the caller instead of being logged.
            using (LogMethodInfoScope.Create(string.Format("FileInfo.Length = {0}", fileInfo.Length.ToString())))
            {
                try
                {
                    _fileUploader.Upload(fileInfo);
                }
                catch (System.Exception ex)
                {
                    LogUtilities.LogError(string.Format("Error: {0}\r\nStack Trace:\r\n{1}", ex.Message, ex.StackTrace));
                }
            }
        }

        #endregion
    }
}
