/*
 * Writes an RDF/XML document into a store as key/value sets inside one read-write scope. Every
 * descendant element is visited in three passes: resource attributes become identity-valued keys,
 * first-child text becomes typed literal values, and about attributes become type-predicate
 * entries pointing at the element's own type. Each pass groups nodes by property element name,
 * then by key policy, then by subject. As a result, each store call carries one key with one
 * policy and a map from subject identity to its values. Literal text is converted to a CLR type
 * chosen from the element's data type.
 */
namespace Priberex.Merced.Core.Store.Rdf
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Priberex.Merced.Core.Rdf;

    public static class RdfXmlStoreExtensions
    {
        public static void SetXml(this IStore store, XElement rdf)
        {
            SetXml(store, rdf, false);
        }

        public static void SetXml(this IStore store, XElement rdf, bool withSafeKeys)
        {
            using (IScope scope = store.BeginReadWriteScope())
            {
                // Materialised once because each of the three passes enumerates it again.
                XElement[] descendants = rdf.Descendants().ToArray();

                store.SetResources(descendants);
                store.SetValues(descendants, withSafeKeys);
                store.SetTypes(descendants);

                // Reached only when all three passes return without throwing. Value conversion
                // runs while the store consumes the sequences, so a malformed literal also
                // prevents this call.
                scope.SetComplete();
            }
        }

        /// <summary>
        /// Every element with an about attribute contributes, including nested ones. For example,
        /// &lt;Person about="p1"&gt; yields p1 mapped to the type id of Person.
        /// </summary>
        private static void SetTypes(this IStore store, IEnumerable<XElement> descendants)
        {
            store.SetKeyValues(
                RdfTypePredicate.Default.Id,
                RdfCoreKeyPolicyRegistry.GetKeyPolicy(RdfTypePredicate.Default.Id),
                from descendant in descendants
                select descendant.AttributeFromAbout() into about
                where about != null
                select new KeyValuePair<Identity, IEnumerable<Identity>>(
                    Identity.FromString(about.Value),
                    new[] { about.Parent.Name.ToTypeId() }
                    )
                );
        }

        private static void SetResources(this IStore store, IEnumerable<XElement> descendants)
        {
            // The property element is the resource attribute's parent, and the subject is that
            // element's parent. Groups are keyed by the property element name, which becomes the
            // key id.
            foreach (var byTypeAttribute in from descendant in descendants
                                            let resource = descendant.AttributeFromResource()
                                            where resource != null && resource.Parent.Parent != null
                                            group resource by resource.Parent.Name)
            {
                var typeId = byTypeAttribute.Key.ToTypeId();
                foreach (var byKeyPolicy in from resource in byTypeAttribute
                                            group resource by resource.Parent.FromKeyPolicy())
                {
                    store.SetKeyValues(
                        typeId,
                        byKeyPolicy.Key,
                        from resource in byKeyPolicy
                        group resource by resource.Parent.Parent.AttributeFromAbout() into aboutGroup
                        where aboutGroup.Key != null
                        select new KeyValuePair<Identity, IEnumerable<Identity>>(
                            Identity.FromString(aboutGroup.Key.Value),
                            from resource in aboutGroup
                            select Identity.FromString(resource.Value)
                            )
                        );
                }
            }
        }

        private static void SetValues(this IStore store, IEnumerable<XElement> descendants, bool withSafeKeys)
        {
            foreach (var byTypeNode in from descendant in descendants
                                       let text = descendant.FirstNode as XText
                                       where text != null && text.Parent.Parent != null
                                       group text by text.Parent.Name)
            {
                foreach (var byKeyPolicy in from text in byTypeNode
                                            group text by text.Parent.FromKeyPolicy())
                {
                    foreach (var byDataType in from text in byKeyPolicy
                                               group text by text.Parent.FromDataType())
                    {
                        Identity keyId;
                        // With safe keys the key id also carries the data type, using rdfs:Literal
                        // when there is no XSD type, so age typed xsd:int and untyped age go to
                        // two keys. Without safe keys, both data type groups write under the same
                        // element type id in separate calls.
                        if (withSafeKeys)
                        {
                            if (byDataType.Key.XsdType == null)
                            {
                                keyId = byTypeNode.Key.ToTypeId("http://www.w3.org/2000/01/rdf-schema#Literal");
                            }
                            else
                            {
                                keyId = byTypeNode.Key.ToTypeId(byDataType.Key.XsdType.Value);
                            }
                        }
                        else
                        {
                            keyId = byTypeNode.Key.ToTypeId();
                        }

                        SetKeyValues(
                            store,
                            keyId,
                            byKeyPolicy.Key,
                            from text in byDataType
                            group text by text.Parent.Parent.AttributeFromAbout() into aboutGroup
                            where aboutGroup.Key != null
                            select aboutGroup,
                            byDataType.Key
                            );
                    }
                }
            }
        }

        /// <summary>
        /// The handler converts values lazily as the store enumerates each subject's sequence. An
        /// XmlConvert format or overflow error therefore surfaces from inside store.SetKeyValues.
        /// </summary>
        private static void SetKeyValues<T>(this IStore store, Identity keyId, KeyPolicy keyPolicy, IEnumerable<IGrouping<XAttribute, XText>> aboutGroups, ToValueHandler<T> handler)
        {
            store.SetKeyValues(
                keyId,
                keyPolicy,
                from aboutGroup in aboutGroups
                select new KeyValuePair<Identity, IEnumerable<T>>(
                    Identity.FromString(aboutGroup.Key.Value),
                    from value in aboutGroup
                    select handler(value)
                    )
                );
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private static void SetKeyValues(this IStore store, Identity keyId, KeyPolicy keyPolicy, IEnumerable<IGrouping<XAttribute, XText>> aboutGroups, RdfXmlDataType dataType)
        {
            // A language tag wins over any XSD type, and the text is kept as a string.
            if (dataType.Language != null)
            {
                SetKeyValues<string>(store, keyId, keyPolicy, aboutGroups, text => text.Value);
                return;
            }

            if (dataType.XsdType != null)
            {
                switch (dataType.XsdType.Value)
                {
                    case "http://www.w3.org/2001/XMLSchema#boolean":
                        SetKeyValues<bool>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToBoolean(text.Value));
                        return;

                    // xsd:float and xsd:double both map to double.
                    case "http://www.w3.org/2001/XMLSchema#float":
                    case "http://www.w3.org/2001/XMLSchema#double":
                        SetKeyValues<double>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToDouble(text.Value));
                        return;

                    case "http://www.w3.org/2001/XMLSchema#duration":
                        SetKeyValues<TimeSpan>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToTimeSpan(text.Value));
                        return;

                    // The three date and time types all map to DateTime, converted in UTC mode.
                    case "http://www.w3.org/2001/XMLSchema#dateTime":
                    case "http://www.w3.org/2001/XMLSchema#date":
                    case "http://www.w3.org/2001/XMLSchema#time":
                        SetKeyValues<DateTime>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToDateTime(text.Value, XmlDateTimeSerializationMode.Utc));
                        return;

                    case "http://www.w3.org/2001/XMLSchema#decimal":
                        SetKeyValues<decimal>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToDecimal(text.Value));
                        return;

                    case "http://www.w3.org/2001/XMLSchema#int":
                        SetKeyValues<int>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToInt32(text.Value));
                        return;

                    case "http://www.w3.org/2001/XMLSchema#short":
                        SetKeyValues<short>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToInt16(text.Value));
                        return;

                    case "http://www.w3.org/2001/XMLSchema#byte":
                        SetKeyValues<byte>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToByte(text.Value));
                        return;

                    // xsd:integer is unbounded but is stored as long, so a value beyond the long
                    // range throws OverflowException during conversion.
                    case "http://www.w3.org/2001/XMLSchema#integer":
                    case "http://www.w3.org/2001/XMLSchema#long":
                        SetKeyValues<long>(store, keyId, keyPolicy, aboutGroups, text => XmlConvert.ToInt64(text.Value));
                        return;

                    case "http://www.w3.org/2001/XMLSchema#string":
                        SetKeyValues<string>(store, keyId, keyPolicy, aboutGroups, text => text.Value);
                        return;
                }
            }

            // Untyped literals and unlisted XSD types fall through to the plain string value.
            SetKeyValues<string>(store, keyId, keyPolicy, aboutGroups, text => text.Value);
        }

        /// <summary>
        /// Covariant in T. Each case above supplies one conversion from the text node to its value.
        /// </summary>
        private delegate T ToValueHandler<out T>(XText text);
    }
}
