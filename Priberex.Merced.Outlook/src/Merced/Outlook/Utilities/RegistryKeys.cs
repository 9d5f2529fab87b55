/*
 * Defines the "Indexing.DatabaseCorrupted" key name as a constant that callers share.
 */
namespace Priberex.Merced.Outlook.Utilities
{
    public class RegistryKeys
    {
        public const string DatabaseCorrupted = "Indexing.DatabaseCorrupted";
    }
}
