using System;
using System.Threading.Tasks;
using Priberex.Merced.Core.Query;
using Xunit;

namespace Priberex.Tests.Query
{
    public class SnippetTest
    {
        [Fact]
        public void SnippetsOfSearchesWithoutUsableWordsAreMade()
        {
            // A blank search has no keys; a quoted one whose words are symbols, or end in one, has
            // keys that come to nothing once the symbols are taken out.
            foreach (var search in new[] { " ", "\"- +\"", "\"foo -\"" })
            {
                var prepared = SnippetUtility.PrepareSearch(search);
                var detail = Task.Run(() => SnippetUtility.CreateDetail("x foo", prepared));
                Assert.True(detail.Wait(TimeSpan.FromSeconds(5)), search);
                Assert.Equal("x foo", detail.Result.Text);
            }
        }
    }
}
