using System.Collections.Generic;
using Priberex.Merced.Utilities;
using Xunit;

namespace Priberex.Tests.Chain
{
    public class ComScopeTest
    {
        /// <summary>
        /// The stand-ins' Outlook and Redemption objects are managed objects; the scopes that
        /// release COM references must let them go (Mono's Marshal.ReleaseComObject throws for them).
        /// </summary>
        [Fact]
        public void ScopesReleaseManagedStandInObjectsWithoutError()
        {
            using (ComObjectScope.Create(new object()))
            {
            }
            using (EnumerableOfComObjectsScope<object>.Create(new List<object> { new object(), new object() }))
            {
            }
        }
    }
}
