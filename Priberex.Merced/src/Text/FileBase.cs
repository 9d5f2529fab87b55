/*
 * Resolves a file name for derived readers by trying it as given, then relative to the running
 * assembly's directory, and throws when neither exists.
 */
using System.IO;
using System.Reflection;

namespace Priberex.Merced.Text
{
    public abstract class FileBase
    {
        protected FileBase() { }

        protected static string CheckFileName(string fileName)
        {
            fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(fileName))
            {
                // Path.Combine returns a rooted name unchanged, so only relative names get this
                // second try.
                fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName);
            }
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format("File '{0}' not found", fileName), fileName);
            }
            return fileName;
        }
    }
}
