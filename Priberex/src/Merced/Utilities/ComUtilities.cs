using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Priberex.Merced.Utilities
{
    /// <summary>
    /// COM calls that also serve classes which are plain managed objects: Mono has no COM
    /// registry (Type.GetTypeFromProgID throws NotImplementedException) and its
    /// Marshal.ReleaseComObject throws ArgumentException for an object that is not a COM object.
    /// </summary>
    public static class ComUtilities
    {
        /// <summary>
        /// Marshal.ReleaseComObject for a COM object; a managed object holds no COM reference, so 0.
        /// </summary>
        public static int ReleaseComObject(object o)
        {
            return Marshal.IsComObject(o) ? Marshal.ReleaseComObject(o) : 0;
        }

        /// <summary>
        /// Type.GetTypeFromProgID; where the runtime has no COM registry, the class among the
        /// loaded assemblies that carries [ProgId(progId)].
        /// </summary>
        public static Type GetTypeFromProgID(string progId)
        {
            try
            {
                return Type.GetTypeFromProgID(progId);
            }
            catch (NotImplementedException)
            {
                return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(LoadableTypes)
                    .FirstOrDefault(t => t.IsClass && t.GetCustomAttributes(typeof(ProgIdAttribute), false)
                        .Cast<ProgIdAttribute>().Any(a => a.Value == progId));
            }
        }

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
