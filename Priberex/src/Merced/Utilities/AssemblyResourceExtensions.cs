/*
 * Wraps an assembly so its embedded resources can be opened by name suffix: ResourceExtensions
 * captures the assembly, and GetResourceAsStreamBySuffix returns the stream of the first manifest
 * resource name ending with the suffix.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Priberex.Merced.Utilities
{
    public static class AssemblyResourceExtensions
    {
        public class AssemblyResourceExtensionMethods
        {
            readonly Assembly _this;

            public Stream GetResourceAsStreamBySuffix(string resourceNameSuffix)
            {
                var resource = 
                    _this.GetManifestResourceNames().Where(r => r.EndsWith(resourceNameSuffix)).FirstOrDefault();

                // When no name matches, FirstOrDefault gives null, which is reported as a
                // FileNotFoundException carrying the suffix.
                if (String.IsNullOrEmpty(resource))
                    throw new FileNotFoundException("Resource matching suffix not found", resourceNameSuffix);

                return _this.GetManifestResourceStream(resource);
            }

            internal AssemblyResourceExtensionMethods(Assembly theThis) { _this = theThis; }

        }

        public static AssemblyResourceExtensionMethods ResourceExtensions(this Assembly theAssembly)
        {
            return new AssemblyResourceExtensionMethods(theAssembly);
        }
    }
}
