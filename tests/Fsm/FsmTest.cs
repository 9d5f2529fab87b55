/*
 * Checks the pattern networks in two ways. The first goes through FsmClient, which loads named
 * networks and applies them to a UTF-8 byte buffer. The second uses FsmContext and FsmNetwork
 * directly: networks are built from regex text, united, saved, reloaded and applied. Each located
 * pattern is turned into one string of byte offset, byte length, the bytes covered, the returned
 * match and the tag. A single equality then shows both where a pattern was found and what it was
 * normalized to.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Priberex.Fsm;
using Xunit;

namespace Priberex.Tests.Fsm
{
    public class FsmTest
    {
        /// <summary>
        /// Prefix of the tags that the predefined networks return; the Organization tag adds a
        /// suffix after a '#'.
        /// </summary>
        private const string Class = "http://schema.merced.priberex.com/Core/2009/Class/";

        // "Zoë" takes one byte more than one character, so every offset after it is a byte offset.
        private const string Text = "Zoë wrote to ann.lee@example.com and http://www.example.com/docs. " +
            "Call (425) 555-0100 before 3/14/2011 or March 5, 2012. John Smith met IBM.";

        private static string[] Locate(IEnumerable<PatternLocation> locations, byte[] bytes)
        {
            // Offset and Length count bytes, so the covered text is decoded from the byte array
            // rather than cut from the string.
            return locations
                .Select(l => string.Join("|", l.Offset, l.Length, Encoding.UTF8.GetString(bytes, l.Offset, l.Length), l.Match, l.Tag))
                .ToArray();
        }

        [Fact]
        public void FsmClientLocatesPatternsThroughTheServerProgram()
        {
            var bytes = Encoding.UTF8.GetBytes(Text);

            using (var client = new FsmClient())
            {
                client.LoadDefined("EmailAddress", @"Networks\EmailAddress.net");
                client.LoadDefined("URL", @"Networks\URL.net", new FsmNetworkSettings(UrlMethods.TryPostProcess));
                client.LoadDefined("PhoneNumber", @"Networks\PhoneNumber.net");
                client.LoadDefined("DateTime", @"Networks\DateTime.net", new FsmNetworkSettings(DateTimeMethods.TryPostProcess));

                // Offset 14: the 13 characters before the address take 14 bytes, because ë needs
                // two bytes in UTF-8; the length of 19 matches the address's 19 ASCII bytes.
                Assert.Equal(new[] { "14|19|ann.lee@example.com|ann.lee@example.com|" + Class + "EmailAddress" }, Locate(client.ApplyAndLocatePatterns("EmailAddress", bytes), bytes));
                Assert.Equal(new[] { "38|27|http://www.example.com/docs|http://www.example.com/docs|" + Class + "URL" }, Locate(client.ApplyAndLocatePatterns("URL", bytes), bytes));
                Assert.Equal(new[] { "72|14|(425) 555-0100|(425) 555-0100|" + Class + "PhoneNumber" }, Locate(client.ApplyAndLocatePatterns("PhoneNumber", bytes), bytes));
                // The DateTime network's post-processing puts each date into year-month-day form
                // in Match, while the covered bytes keep the text as written.
                Assert.Equal(new[] { "94|9|3/14/2011|2011-03-14|" + Class + "DateTime", "107|13|March 5, 2012|2012-03-05|" + Class + "DateTime" },
                    Locate(client.ApplyAndLocatePatterns("DateTime", bytes), bytes));

                // Built into the server: word lists first, then a postprocessing network over their marks.
                Assert.Equal(new[] { "122|10|John Smith|John Smith|" + Class + "Person" }, Locate(client.ApplyAndLocatePatterns("Person", bytes), bytes));
                Assert.Equal(new[] { "137|3|IBM|IBM|" + Class + "Organization#http://dbpedia.org/resource/IBM" }, Locate(client.ApplyAndLocatePatterns("Organization", bytes), bytes));

                client.UnionWithPairs("Entities", new[] { new KeyValuePair<string, string>("Mine", "Smith") });
                // Offset 127 is the person match's 122 plus the 5 bytes of the first name and its
                // space; only the added pair matches, with its own tag.
                Assert.Equal(new[] { "127|5|Smith|Smith|Mine" }, Locate(client.ApplyAndLocatePatterns("Entities", bytes), bytes));
                // A shorter text after a longer one: the bytes left over from the longer one are not matched.
                var longer = Encoding.UTF8.GetBytes("met Smith");
                var shorter = Encoding.UTF8.GetBytes("met Smit");
                Assert.Equal(new[] { "4|5|Smith|Smith|Mine" }, Locate(client.ApplyAndLocatePatterns("Entities", longer), longer));
                // After a 9-byte buffer, an 8-byte buffer that ends in a prefix of the word must
                // give nothing, so only the new length is matched.
                Assert.Empty(client.ApplyAndLocatePatterns("Entities", shorter));
                // A network name that was never loaded gives an empty result rather than an error.
                Assert.Empty(client.ApplyAndLocatePatterns("NotLoaded", bytes));
            }
        }

        [Fact]
        public void NetworksUniteSaveLoadAndLocateTheLongestLeftmostMatch()
        {
            var fileName = Path.Combine(Path.GetTempPath(), "FsmTest.net");

            using (var context = new FsmContext())
            {
                // Each line is a tag, a tab and a pattern, optionally followed by a tab and a
                // replacement; Pair's replacement writes its two captured words swapped, joined by
                // a comma.
                using (var network = FsmNetwork.ReadRegex(context, "Word\t[a-z]+\nPair\t([a-z]+) ([a-z]+)\t\\2,\\1"))
                using (var other = FsmNetwork.ReadRegex(context, "Line\tb[[:space:]]+c"))
                {
                    network.Union(other);
                    network.Save(fileName);
                }

                // The rejecting handler drops "Word" matches; a match across a line break comes back
                // as one record without the break.
                var settings = new FsmNetworkSettings((ref string tag, ref string match) => tag != "Word");
                using (var loaded = FsmNetwork.Load(context, fileName, settings))
                {
                    var bytes = Encoding.UTF8.GetBytes("a.b\nc dd ee");
                    // In "a.b\nc dd ee" the Line record starts at byte 2 and covers 3 bytes
                    // including the break, and Pair covers "dd ee" from byte 6 as one 5-byte
                    // match.
                    Assert.Equal(new[] { "2|3|b\nc|bc|Line", "6|5|dd ee|ee,dd|Pair" }, Locate(loaded.ApplyAndLocatePatterns(bytes), bytes));
                }

                // Loading a file that does not exist yields null instead of throwing.
                Assert.Null(FsmNetwork.Load(context, fileName + ".missing"));
            }
            File.Delete(fileName);
        }
    }
}
