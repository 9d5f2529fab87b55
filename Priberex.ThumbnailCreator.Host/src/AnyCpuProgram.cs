/*
 * Process entry point that passes its command-line arguments straight to
 * ThumbnailCreatorServer.Main.
 */
using Priberex.Merced.Utilities;

namespace Priberex.ThumbnailCreator.Host
{
    internal class AnyCpuProgram
    {
        private static void Main(string[] args)
        {
            ThumbnailCreatorServer.Main(args);
        }

    }
}
