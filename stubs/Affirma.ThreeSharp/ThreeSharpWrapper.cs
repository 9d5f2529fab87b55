// Stand-in for Affirma.ThreeSharp.Wrapper.ThreeSharpWrapper, the S3 client the add-in's
// S3FileUploader uses. No S3 service is reachable here: a bucket is a folder under the folder that
// the environment variable THREESHARP_FOLDER names (default: <local application data>/ThreeSharp),
// and an object is a file in its bucket's folder, named by its key. The keys are not checked.
using System;
using System.IO;

namespace Affirma.ThreeSharp.Wrapper
{
    public class ThreeSharpWrapper
    {
        public ThreeSharpWrapper(string awsAccessKeyId, string awsSecretAccessKey)
        {
        }

        private static string StorageFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("THREESHARP_FOLDER");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ThreeSharp")
                    : folder;
            }
        }

        public bool BucketExists(string bucketName)
        {
            return Directory.Exists(Path.Combine(StorageFolder, bucketName));
        }

        public void AddBucket(string bucketName)
        {
            Directory.CreateDirectory(Path.Combine(StorageFolder, bucketName));
        }

        /// <summary>
        /// Stores the file as the object keyName of the bucket; an object of that key is replaced.
        /// </summary>
        public void AddFileObject(string bucketName, string keyName, string localfile)
        {
            string bucket = Path.Combine(StorageFolder, bucketName);
            if (!Directory.Exists(bucket))
            {
                throw new InvalidOperationException(string.Format("The bucket {0} does not exist.", bucketName));
            }
            File.Copy(localfile, Path.Combine(bucket, keyName), true);
        }
    }
}
