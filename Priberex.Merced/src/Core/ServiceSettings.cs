/*
 * Empty base type for service settings such as IndexerServiceSettings.
 */
namespace Priberex.Merced.Core
{
    public class ServiceSettings
    {
    }
}
