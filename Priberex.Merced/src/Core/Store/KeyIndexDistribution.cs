/*
 * Wraps a space-separated string of up to three integers and parses it on demand into cardinality,
 * index selectivity and unique selectivity, with missing trailing values left at 0. Equality and
 * hashing compare the raw string, so "5 2" and "5  2" are different values even though they parse
 * to the same numbers.
 */
namespace Priberex.Merced.Core.Store
{
    using System;
    using System.Globalization;

    public sealed class KeyIndexDistribution : IEquatable<KeyIndexDistribution>
    {
        private const String RatioPrefix = "*";
        private const String CountPrefix = "+";

        private readonly String _distribution;

        public KeyIndexDistribution(String distribution)
        {
            _distribution = distribution;
        }

        public void GetIndexDistribution(out Int32 cardinality, out Int32 ixSelectivity, out Int32 uqSelectivity)
        {
            cardinality = 0;
            ixSelectivity = 0;
            uqSelectivity = 0;

            // A null or empty distribution leaves all three outputs at 0.
            if (!String.IsNullOrEmpty(_distribution))
            {
                // Repeated spaces produce no empty entries. Example: "1000 50 1" gives 1000, 50,
                // 1, and "1000" gives 1000, 0, 0. Tokens after the third are ignored. A
                // non-numeric token makes Int32.Parse throw.
                String[] array = _distribution.Split
                (
                    new []{' '},
                    StringSplitOptions.RemoveEmptyEntries
                );

                if (array.Length >= 1)
                {
                    cardinality = Int32.Parse(array[0], CultureInfo.InvariantCulture.NumberFormat);

                    if (array.Length >= 2)
                    {
                        ixSelectivity = Int32.Parse(array[1], CultureInfo.InvariantCulture.NumberFormat);

                        if (array.Length >= 3)
                        {
                            uqSelectivity = Int32.Parse(array[2], CultureInfo.InvariantCulture.NumberFormat);
                        }
                    }
                }
            }
        }

        public override String ToString()
        {
            // A null distribution is shown as the empty string.
            return !String.IsNullOrEmpty(_distribution) ? _distribution : String.Empty;
        }

        public override Boolean Equals(Object o)
        {
            var policy = o as KeyIndexDistribution;
            return (policy != null) && Equals(policy);
        }

        public override Int32 GetHashCode()
        {
            // Null and empty distributions both hash to 0.
            return !String.IsNullOrEmpty(_distribution) ? _distribution.GetHashCode() : default(Int32);
        }

        public Boolean Equals(KeyIndexDistribution policy)
        {
            // Uses ordinal string equality, so a null distribution equals only another null one.
            return (policy != null) && (policy._distribution == _distribution);
        }
    }
}
