/*
 * Uploads a local file to an S3 bucket through the ThreeSharp wrapper, using credentials and a
 * bucket name fixed at construction. Upload rejects a missing file first, creates the bucket if it
 * does not exist, and then stores the file.
 */
using System.IO;

using Affirma.ThreeSharp.Wrapper;

namespace Priberex.Merced.Outlook.Logging.AWS
{
    public class S3FileUploader : IFileUploader
    {
        private const string ErrorMessageFormat = "Error: {0}\r\n\r\nError message: {1}\r\n\r\nStack trace: {2}";

        private string _bucketName;
        private ThreeSharpWrapper _wrapper;

        public S3FileUploader(string awsAccessKeyId, string awsSecretAccessKey, string bucketName)
        {
            _bucketName = bucketName;
            _wrapper    = new ThreeSharpWrapper(awsAccessKeyId, awsSecretAccessKey);
        }

        public void Upload(FileInfo fileInfo)
        {
            // Checking here makes a missing file fail with FileNotFoundException before any call
            // to the service.
            if(!fileInfo.Exists)
            {
                throw new FileNotFoundException(string.Format("{0} cannot be found.", fileInfo.FullName), fileInfo.FullName);
            }

            try
            {
                if(! _wrapper.BucketExists(_bucketName))
                {
                    _wrapper.AddBucket(_bucketName);
                }

                // The object key is the file's name without its directory, so two files with the
                // same name go to the same key.
                _wrapper.AddFileObject(_bucketName, fileInfo.Name, fileInfo.FullName);
            }
            catch
            {
                throw;
            }
        }
    }
}
