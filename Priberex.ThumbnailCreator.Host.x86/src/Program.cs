/*
 * Process entry point that passes its command-line arguments unchanged to
 * ThumbnailCreatorServer.Main.
 */
namespace Priberex.ThumbnailCreator.Host.x86
{
    class X86Program
    {
        static void Main(string[] args)
        {
            Priberex.Merced.Utilities.ThumbnailCreatorServer.Main(args);
        }
    }
}
