/*
 * Holds an AWS access key ID and secret access key as compile-time constants for the logging code.
 */
namespace Priberex.Merced.Outlook.Logging.AWS
{
    internal class AwsConfiguration
    {
        internal const string AwsAccessKeyId = "<AWS_ACCESS_KEY_ID>";
        internal const string AwsSecretAccessKey = "<AWS_SECRET_ACCESS_KEY>";
    }
}
