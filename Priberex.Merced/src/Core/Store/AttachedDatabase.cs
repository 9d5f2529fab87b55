/*
 * Immutable pair of a database name and its file name, plus a shared empty list for callers with
 * no attached databases.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Store
{
    public struct AttachedDatabase
    {
        public static readonly IEnumerable<AttachedDatabase> EmptyList = new AttachedDatabase[0];

        private readonly string _name;
        private readonly string _fileName;

        public AttachedDatabase(string name, string fileName)
        {
            _name = name;
            _fileName = fileName;
        }

        public string Name
        {
            get { return _name; }
        }

        public string FileName
        {
            get { return _fileName; }
        }
    }
}
