// Part of the program that plays Outlook: there is no COM registry here, so a class is found by
// its ProgId among the loaded assemblies and the assemblies beside the program.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OutlookStandIn
{
    public static class ComClassFinder
    {
        /// <summary>
        /// The class whose ProgId is progId: its [ProgId] attribute, or for a class without one its
        /// full name, as COM registration gives it. Assemblies beside the program are read
        /// reflection-only while searching, so only the one that holds the class gets loaded.
        /// </summary>
        public static Type Find(string progId, string directory)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.ReflectionOnly && !a.IsDynamic))
            {
                var type = LoadableTypes(assembly).FirstOrDefault(t => ProgIdOf(t) == progId);
                if (type != null)
                    return type;
            }

            ResolveEventHandler resolve = (sender, args) =>
            {
                string path = Path.Combine(directory, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.ReflectionOnlyLoadFrom(path) : Assembly.ReflectionOnlyLoad(args.Name);
            };
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += resolve;
            try
            {
                foreach (string path in Directory.GetFiles(directory, "*.dll").OrderBy(p => p, StringComparer.Ordinal))
                {
                    Assembly candidate;
                    try
                    {
                        candidate = Assembly.ReflectionOnlyLoadFrom(path);
                    }
                    catch (BadImageFormatException)
                    {
                        continue; // a native library
                    }
                    catch (FileLoadException)
                    {
                        continue;
                    }

                    var type = LoadableTypes(candidate).FirstOrDefault(t => ProgIdOf(t) == progId);
                    if (type != null)
                        return Assembly.LoadFrom(path).GetType(type.FullName, true);
                }
            }
            finally
            {
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= resolve;
            }
            return null;
        }

        public static object Create(string progId, string directory)
        {
            var type = Find(progId, directory);
            if (type == null)
                throw new COMException("Class not registered: " + progId, unchecked((int)0x80040154));
            return Activator.CreateInstance(type);
        }

        private static string ProgIdOf(Type type)
        {
            if (!type.IsClass || type.IsAbstract || !type.IsPublic)
                return null;
            var attribute = CustomAttributeData.GetCustomAttributes(type)
                .FirstOrDefault(a => a.AttributeType.FullName == typeof(ProgIdAttribute).FullName);
            return attribute != null ? (string)attribute.ConstructorArguments[0].Value : type.FullName;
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
            catch (Exception)
            {
                return new Type[0];
            }
        }
    }
}
