/*
 * Turns key policy URIs in RDF schema and instance XML into KeyPolicy objects. Schema properties
 * carry SchemaKeyPolicy, SchemaFtsSegmentName and SchemaIndexDistribution attributes in the store
 * namespace, and InitializeKeyPoliciesFromSchema parses them and records the result in
 * RdfCoreKeyPolicyRegistry. Instance elements may override these with KeyPolicy, FtsSegmentName
 * and IndexDistribution attributes. Otherwise they fall back to the registry entry for their
 * element name, so schemas must be registered first. Both paths share one parser backed by two
 * static lookup tables.
 */
namespace Priberex.Merced.Core.Store.Rdf
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Priberex.Merced.Core.Rdf;

    public static class RdfXmlKeyPolicyExtensions
    {
        private const string IgnoreKeyPolicy = "http://schema.merced.priberex.com/Store/2009/KeyPolicy/Ephemeral";

        /// <summary>
        /// Lookup tables filled once by the static constructor and only read afterwards. This one
        /// maps URIs to uniqueness modes and the next maps URIs to value modes.
        /// </summary>
        private static readonly Dictionary<string, KeyUniqueMode> __keyUniqueModes = new Dictionary<string, KeyUniqueMode>();
        private static readonly Dictionary<string, KeyValueMode> __keyIndexModes = new Dictionary<string, KeyValueMode>();
        private static readonly XNamespace Store = XNamespace.Get("http://schema.merced.priberex.com/Store/2009/");

        static RdfXmlKeyPolicyExtensions()
        {
            __keyUniqueModes["http://schema.merced.priberex.com/Store/2009/KeyPolicy/Multiple"] = KeyUniqueMode.Multiple;
            __keyUniqueModes["http://schema.merced.priberex.com/Store/2009/KeyPolicy/SingleFirst"] = KeyUniqueMode.SingleFirst;
            __keyUniqueModes["http://schema.merced.priberex.com/Store/2009/KeyPolicy/SingleLast"] = KeyUniqueMode.SingleLast;
            __keyIndexModes["http://schema.merced.priberex.com/Store/2009/KeyPolicy/ValueIndex"] = KeyValueMode.Index;
            __keyIndexModes["http://schema.merced.priberex.com/Store/2009/KeyPolicy/ValueOnly"] = KeyValueMode.ValueOnly;
            __keyIndexModes["http://schema.merced.priberex.com/Store/2009/KeyPolicy/ValueEphemeral"] = KeyValueMode.ValueEphemeral;
        }

        public static void InitializeKeyPoliciesFromSchema(this XElement rdfs)
        {
            foreach (var property in rdfs.SchemaProperties())
            {
                // Each schema property gets one registry entry keyed by the value FromAbout
                // returns. A property with none of the schema attributes is still registered, with
                // a KeyPolicy on which nothing has been set.
                RdfCoreKeyPolicyRegistry.RegisterKeyPolicy(property.FromAbout(), property.FromSchemaKeyPolicy());
            }
        }

        /// <summary>
        /// Lazy, so nothing is read until the caller enumerates. Names are yielded in property
        /// order and repeats are not removed, so two properties sharing a segment yield that name
        /// twice.
        /// </summary>
        public static IEnumerable<string> GetFtsSegmentNamesFromSchema(this XElement rdfs)
        {
            foreach (var property in rdfs.SchemaProperties())
            {
                var ftsSegmentName = property.Attribute(Store + "SchemaFtsSegmentName");
                if (ftsSegmentName != null)
                {
                    yield return ftsSegmentName.Value;
                }
            }
        }

        public static KeyPolicy FromSchemaKeyPolicy(this XElement property)
        {
            var schemaKeyPolicyAttribute = property.Attribute(Store + "SchemaKeyPolicy");
            var ftsSegmentNameAttribute = property.Attribute(Store + "SchemaFtsSegmentName");
            var indexDistributionAttribute = property.Attribute(Store + "SchemaIndexDistribution");

            // Absent attributes become empty strings, which the parser treats as not given.
            return ParseKeyPolicyName(schemaKeyPolicyAttribute != null ? schemaKeyPolicyAttribute.Value : string.Empty, ftsSegmentNameAttribute != null ? ftsSegmentNameAttribute.Value : string.Empty, indexDistributionAttribute != null ? indexDistributionAttribute.Value : string.Empty);
        }

        public static KeyPolicy FromKeyPolicy(this XElement property)
        {
            var keyPolicyAttribute = property.Attribute(Store + "KeyPolicy");
            // FtsSegmentName and IndexDistribution are read only when KeyPolicy is present.
            // Without it they are ignored and the registered policy for the element's name
            // applies.
            if (keyPolicyAttribute != null)
            {
                var ftsSegmentNameAttribute = property.Attribute(Store + "FtsSegmentName");
                var indexDistributionAttribute = property.Attribute(Store + "IndexDistribution");
                return ParseKeyPolicyName(keyPolicyAttribute.Value, ftsSegmentNameAttribute != null ? ftsSegmentNameAttribute.Value : string.Empty, indexDistributionAttribute != null ? indexDistributionAttribute.Value : string.Empty);
            }

            return property.Name.FromKeyPolicy();
        }

        public static KeyPolicy FromKeyPolicy(this XName name)
        {
            return RdfCoreKeyPolicyRegistry.GetKeyPolicy(name.ToTypeId());
        }

        /// <summary>
        /// Builds the policy in this order: full-text segment, then index distribution, then each
        /// space-separated URI. For example, names ".../SingleLast .../ValueIndex" with no other
        /// input sets SingleLast and then Index. Splitting is on the space character only, so URIs
        /// separated by tabs or newlines form one unknown token.
        /// </summary>
        private static KeyPolicy ParseKeyPolicyName(string names, string ftsSegmentName, string indexDistribution)
        {
            var keyPolicy = new KeyPolicy();
            if (!string.IsNullOrEmpty(ftsSegmentName))
            {
                keyPolicy.Set(new KeyFullTextSearchPolicy(ftsSegmentName));
            }

            if (!string.IsNullOrEmpty(indexDistribution))
            {
                keyPolicy.Set(new KeyIndexDistribution(indexDistribution));
            }

            if (!string.IsNullOrEmpty(names))
            {
                foreach (var keyPolicyName in names.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    KeyUniqueMode keyPolicyModel;
                    if (__keyUniqueModes.TryGetValue(keyPolicyName, out keyPolicyModel))
                    {
                        keyPolicy.Set(keyPolicyModel);
                        continue;
                    }

                    KeyValueMode keyIndexModel;
                    if (__keyIndexModes.TryGetValue(keyPolicyName, out keyIndexModel))
                    {
                        keyPolicy.Set(keyIndexModel);
                        continue;
                    }

                    if (keyPolicyName == IgnoreKeyPolicy)
                    {
                        keyPolicy.Set(KeyPersistence.Ephemeral);
                        continue;
                    }

                    // Any token that is not in either table and is not the ephemeral URI stops
                    // parsing with an exception. Registrations that
                    // InitializeKeyPoliciesFromSchema already made for earlier properties stay in
                    // place.
                    throw new InvalidOperationException("Unknown key policy specified");
                }
            }

            return keyPolicy;
        }
    }
}
