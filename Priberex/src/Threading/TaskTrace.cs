/*
 * A string-to-string dictionary that also carries a name fixed at construction.
 */
using System.Collections.Generic;

namespace Priberex.Threading
{
    public sealed class TaskTrace : Dictionary<string, string>
    {
        public TaskTrace(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
