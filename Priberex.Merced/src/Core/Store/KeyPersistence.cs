/*
 * Key persistence choice; Normal is zero, so it is the enum's default value.
 */
namespace Priberex.Merced.Core.Store
{
    public enum KeyPersistence
    {
        Normal = 0,
        Ephemeral = 1,
    }
}
