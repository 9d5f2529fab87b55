/*
 * Finds street addresses in two passes. The base set tagger first marks candidate segments of the
 * input. A second finite-state network then matches patterns over a private copy of the input in
 * which every marked span longer than one byte is rewritten as a prefix byte followed by filling
 * bytes. Each second-pass match becomes a tag location whose value is the matched original text,
 * normalized by splitting it into words and replacing known street and state abbreviations. Apply
 * runs lazily, so no work happens until its result is enumerated, and it only reads the shared
 * byte array while writing to its copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priberex.Fsm;
using System.Text.RegularExpressions;

namespace Priberex.Merced.Text.FsmPostpro
{
    public sealed class StreetAddressTagger : SetTagger
    {
        #region Post-Processing SetTagger parameters
        /// <summary>
        /// Written over the first byte of each marked span in the copy that the second pass reads.
        /// </summary>
        private static readonly byte __prefixByte = 126;
        /// <summary>
        /// Written over, or OR'ed into, every byte after the first in a marked span.
        /// </summary>
        private static readonly byte __fillingByte = 65;

        private const int CityStackDepth = 6;
        #endregion

        /// <summary>
        /// The second-pass network, run over the rewritten copy rather than the original bytes.
        /// </summary>
        private readonly FsmNetwork _postproNet;
        private readonly byte[] _bytes;
        private readonly Extent _input;

        
        public StreetAddressTagger(byte[] bytes, Extent input, IEnumerable<Extent> cityBuffer, FsmNetwork postproNet)
            : base(bytes, input, cityBuffer, "", 6)
        {
            _bytes = bytes;
            _input = input;
            _postproNet = postproNet;
        }

        /// <summary>
        /// Lets the iterator in Apply run the base set tagging, whose locations become the spans to
        /// rewrite.
        /// </summary>
        private IEnumerable<TagLocation> ApplyBase(int offset, int length)
        {
            return base.Apply(offset, length);
        }

        /// <summary>
        /// Offsets in the returned locations are relative to the input start, since they index the
        /// copy that begins at the input offset.
        /// </summary>
        public override IEnumerable<TagLocation> Apply(int offset, int length)
        {
            var postproBytes = new byte[length];

            // The copy always starts at the input extent's offset, so copy index 0 is the first
            // input byte, matching the input-relative offsets that TryTagSegment reports.
            Buffer.BlockCopy(_bytes, _input.Offset, postproBytes, 0, length);

            foreach (var location in ApplyBase(offset, length))
            {
                // Single-byte locations are left as they are in the copy.
                if (location.Length > 1)
                {
                    // True when the span's first byte is not already the prefix byte. In that case
                    // the rest of the span is overwritten outright; otherwise the filling bits are
                    // OR'ed in, which keeps the existing bits of those bytes.
                    bool hasPromotedKWordPrefix = postproBytes[location.Offset] != __prefixByte;
                        
                    for (int i = location.Offset; i < location.Offset + location.Length; i++)
                    {
                        if (i == location.Offset)
                        {
                            postproBytes[i] = __prefixByte;
                        }
                        else
                        {
                            if (hasPromotedKWordPrefix)
                            {
                                postproBytes[i] = __fillingByte;
                            }
                            else
                            {
                                postproBytes[i] |= __fillingByte;
                            }
                        }
                    }
                }
            }

            // Matches are found on the rewritten copy, but their offsets and lengths still line up
            // with the original bytes because the rewrite never changes the length.
            foreach (var postproLocation in _postproNet.ApplyAndLocatePatterns(postproBytes))
            {
                // The value is decoded from the original bytes, not the rewritten copy, so the
                // normalized text is the real address.
                var pl = new TagLocation(postproLocation.Offset, postproLocation.Length, NormalizeStreetAddress(Encoding.UTF8.GetString(_bytes, _input.Offset + postproLocation.Offset, postproLocation.Length)), postproLocation.Tag);
                yield return pl;
            }
        }

        /// <summary>
        /// Reports a location only when a segment can be built from the offset and length and the
        /// set holds it. Otherwise it returns false with a null location.
        /// </summary>
        protected override bool TryTagSegment(byte[] inputBytes, int inputOffset, int segmentOffset, int segmentLength, out TagLocation location)
        {
            SegmentingTagger.Segment segment;
            if (SegmentingTagger.Segment.TryCreate(segmentOffset, segmentLength, out segment))
            {
                if (Contains(segment))
                {
                    // The offset is made relative to the input start, and no value is attached
                    // because the second pass supplies values.
                    location = new TagLocation(segmentOffset - inputOffset, segmentLength, null, this.Tag);
                    return true;
                }
            }
            location = null;
            return false;
        }

        /// <summary>
        /// Rebuilds the address word by word with single spaces. The first word is copied verbatim,
        /// and each later word is lowercased, stripped of trailing dots and replaced from the
        /// abbreviation map when it is a key.
        /// </summary>
        static string NormalizeStreetAddress(string extractedAddr)
        {
            string key;
            StringBuilder sb = new StringBuilder();

            // A comma followed by a space yields an empty component, which is skipped below but
            // still counts toward comps.Length.
            string[] comps = Regex.Split(extractedAddr, @"\,|\s+");
            sb.Append(comps[0]);

            for (int i = 1; i < comps.Length; i++)
            {
                comps[i] = comps[i].Trim();
                if (comps[i].Length >= 1)
                {
                    key = comps[i].ToLower();
                    key = key.TrimEnd(new char[] { '.' });
                    if (key.Equals("ct"))
                    {
                        // "ct" means the state only near the end. For "12 Oak Ct, Hartford, Ct."
                        // the split gives 7 components: "Ct" at index 2 has 5 left and becomes
                        // Court, while "Ct." at index 6 has 1 left and becomes CT, giving "12 Oak
                        // Court Hartford CT".
                        if (comps.Length - i <= 3)
                        {
                            sb.Append(" CT");
                        }
                        else
                        {
                            sb.Append(" Court");
                        }
                    }
                    else if (abbreviationMap.ContainsKey(key))
                    {
                        // Street suffixes expand to full words, while state names and
                        // abbreviations shrink to their two-letter codes.
                        sb.Append(" " + abbreviationMap[key]);
                    }
                    else
                    {
                        sb.Append(" " + comps[i]);
                    }
                }
            }
            return sb.ToString();

        }

        /// <summary>
        /// Keys are looked up after lowercasing and after trailing dots are trimmed, so "St." and
        /// "ST" both map to Street.
        /// </summary>
        private static readonly Dictionary<string, string> abbreviationMap = new Dictionary<string, string>()
        {
            //street
            {"ave", "Avenue"},
            {"ct", "Court"},
            {"dr", "Drive"},
            {"ln", "Lane"},
            {"pkwy", "Parkway"},
            {"pl", "Place"},
            {"rd", "Road"},
            {"st", "Street"},
            {"terr", "Terrace"},
            //state
            {"ak", "AK"},
            {"alaska", "AK"},
            {"al", "AL"},
            {"alabama", "AL"},
            {"ala", "AL"},
            {"ar", "AR"},
            {"arkansas", "AR"},
            {"ark", "AR"},
            {"az", "AZ"},
            {"arizona", "AZ"},
            {"ariz", "AZ"},
            {"american Samoa", "American Samoa"},
            {"ca", "CA"},
            {"california", "CA"},
            {"cal", "CA"},
            {"calif", "CA"},
            {"co", "CO"},
            {"colorado", "CO"},
            {"col", "CO"},
            {"colo", "CO"},
            {"connecticut", "CT"},
            {"conn", "CT"},
            {"dc", "DC"},
            {"district of columbia", "DC"},
            {"d.c", "DC"},
            {"de", "DE"},
            {"delaware", "DE"},
            {"del", "DE"},
            {"fl", "FL"},
            {"florida", "FL"},
            {"fla", "FL"},
            {"ga", "GA"},
            {"georgia", "GA"},
            {"geo", "GA"},
            {"guam", "Guam"},
            {"hi", "HI"},
            {"hawaii", "HI"},
            {"ia", "IA"},
            {"iowa", "IA"},
            {"id", "ID"},
            {"idaho", "ID"},
            {"il", "IL"},
            {"illinois", "IL"},
            {"ill", "IL"},
            {"in", "IN"},
            {"indiana", "IN"},
            {"ind", "IN"},
            {"ks", "KS"},
            {"kansas", "KS"},
            {"kan", "KS"},
            {"kans", "KS"},
            {"ky", "KY"},
            {"kentucky", "KY"},
            {"la", "LA"},
            {"louisiana", "LA"},
            {"ma", "MA"},
            {"massachusetts", "MA"},
            {"mass", "MA"},
            {"md", "MD"},
            {"maryland", "MD"},
            {"me", "ME"},
            {"maine", "ME"},
            {"mi", "MI"},
            {"mississippi", "MS"},
            {"miss", "MS"},
            {"mn", "MN"},
            {"michigan", "MI"},
            {"mich", "MI"},
            {"mo", "MO"},
            {"missouri", "MO"},
            {"ms", "MS"},
            {"minnesota", "MN"},
            {"minn", "MN"},
            {"mt", "MT"},
            {"montana", "MT"},
            {"mont", "MT"},
            {"nc", "NC"},
            {"north carolina", "NC"},
            {"n.c", "NC"},
            {"nd", "ND"},
            {"north dakota", "ND"},
            {"n.d", "ND"},
            {"ne", "NE"},
            {"nebraska", "NE"},
            {"neb", "NE"},
            {"nebr", "NE"},
            {"nh", "NH"},
            {"new hampshire", "NH"},
            {"n. hamp", "NH"},
            {"new hamp", "NH"},
            {"nj", "NJ"},
            {"new jersey", "NJ"},
            {"n.j", "NJ"},
            {"nm", "NM"},
            {"new mexico", "NM"},
            {"n. mex", "NM"},
            {"n.m", "NM"},
            {"nv", "NV"},
            {"nevada", "NV"},
            {"nev", "NV"},
            {"ny", "NY"},
            {"new york", "NY"},
            {"n.y", "NY"},
            {"northern marianas islands", "Northern Marianas Islands"},
            {"oh", "OH"},
            {"ohio", "OH"},
            {"ok", "OK"},
            {"oklahoma", "OK"},
            {"okla", "OK"},
            {"or", "OR"},
            {"oregon", "OR"},
            {"ore", "OR"},
            {"pa", "PA"},
            {"pennsylvania", "PA"},
            {"penn", "PA"},
            {"pr", "PR"},
            {"puerto rico", "PR"},
            {"p.r", "PR"},
            {"ri", "RI"},
            {"rhode island", "RI"},
            {"r.i", "RI"},
            {"sc", "SC"},
            {"south carolina", "SC"},
            {"s.c", "SC"},
            {"sd", "SD"},
            {"south dakota", "SD"},
            {"s.d", "SD"},
            {"tn", "TN"},
            {"tennessee", "TN"},
            {"tenn", "TN"},
            {"tx", "TX"},
            {"texas", "TX"},
            {"tex", "TX"},
            {"ut", "UT"},
            {"utah", "UT"},
            {"va", "VA"},
            {"virginia", "VA"},
            {"vi", "VI"},
            {"virgin islands", "VI"},
            {"v.i", "VI"},
            {"vt", "VT"},
            {"vermont", "VT"},
            {"wa", "WA"},
            {"washington", "WA"},
            {"wash", "WA"},
            {"wi", "WI"},
            {"wisconsin", "WI"},
            {"wis", "WI"},
            {"wisc", "WI"},
            {"wv", "WV"},
            {"west virginia", "WV"},
            {"w.v", "WV"},
            {"wy", "WY"},
            {"wyoming", "WY"},
            {"wyo", "WY"}
        };
    }
}
