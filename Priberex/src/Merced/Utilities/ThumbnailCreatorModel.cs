/*
 * Element names of the XML exchanged with the thumbnail host process.
 */
using System.Xml.Linq;

namespace Priberex.Merced.Utilities
{
    internal static class ThumbnailCreatorModel
    {
        public static readonly XName RequestElement = "ThumbnailCreatorRequest";
        
        public static readonly XName DocumentPathElement = "DocumentPath";

        public static readonly XName ThumbnailResultPathElement = "ThumbnailResultPath";

        public static readonly XName ResponseElement = "ThumbnailCreatorResponse";
    }
}
