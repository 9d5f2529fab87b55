/*
 * Caches a map from node kinds to numbers, read once from a store through an embedded SQL
 * statement, and answers kind lookups from it. InitializeTypeNumbers must run before GetTypeNumber
 * or GetTypeNumbers, because those read the map without a null check.
 */
using Priberex.Merced.Core.Rdf;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Priberex.Merced.Core.Store.Rdf
{
    public static class RdfNodeKindCache
    {
        /// <summary>
        /// Builds the SQL types kernel for a set of kind numbers
        /// </summary>
        /// <param name="numbers">The numbers.</param>
        public static string BuildTypeNumbersKernel(long[] numbers)
        {
            // Example: numbers {3, 7} give "select 3 as num union select 7 as num". An empty array
            // gives an empty string.
            var buffer = new StringBuilder();
            foreach (var n in numbers) {
                if (buffer.Length != 0)
                    buffer.Append(" union ");
                buffer.AppendFormat("select {0} as num", n);
            }
            return buffer.ToString();
        }

        private static Dictionary<NodeKind, long>
            __kindNumberMap;

        public static long GetTypeNumber(NodeKind kind)
        {
            // Returns 0 when none of the kind's components has a number.
            return 
                GetTypeNumbers(kind)
                    .FirstOrDefault();
        }

        public static IEnumerable<long> GetTypeNumbers(NodeKind kind)
        {
            // Components with no entry in the map are skipped, so the result can be shorter than
            // the component list, or empty.
            var components = kind.GetComponentKinds();
            foreach (var c in components) {
                long number;
                if (__kindNumberMap.TryGetValue(c, out number))
                    yield return number;
            }
        }

        public static void InitializeTypeNumbers(IRelationalStore store)
        {
            // Only the first call loads the map. It is assigned only after it is fully built, so
            // readers never see a partial map.
            if (__kindNumberMap != null)
                return;
            var map = new Dictionary<NodeKind, long>();
            var statement = store.WithResourceStatement(FormatResourceName("NodeKind_filter_init"));
            foreach (var r in store.SelectRelations(statement)) {
                // Column 1 holds the kind's identity and column 0 its number. Rows for
                // NodeKind.None are skipped, and a repeated kind makes Add throw.
                var kind = r.Get<Identity>(1).ToKind();
                if (kind != NodeKind.None) 
                    map.Add(kind, r.Get<long>(0));
            }
            __kindNumberMap = map;
        }

        private static string FormatResourceName(string name)
        {
            return string.Format("Priberex.Merced.Core.Priberex.Merced.Core.Store.Rdf.Statements.{0}.sql", name);
        }
    }
}
