/*
 * Turns rows of an IRelation into INode objects whose properties depend on which columns the row
 * set carries. Column names are lowercased and mapped to positions once. "id" and "kind" give the
 * node identity. Every other name is looked up in the static __metas registry, whose Meta entries
 * bind to that column map and yield per-row Factory delegates. Nested nodes such as a sender, a
 * conversation or contact parts come from child factories that see only the columns under a
 * prefix, with the prefix stripped, while still reading positions in the same row. Each resulting
 * Node stores its properties keyed by interface type and groups several of one type in a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
namespace Priberex.Merced.Core.Query.Rdf {
/// <summary>
/// An instance is bound to one column layout: construction resolves column positions and property
/// factories once, so CreateNode can then be called for every row sharing that layout.
/// </summary>
internal sealed class RdfNodeFactory {
    /// <summary>
    /// Builds no search snippet; same as passing an empty search string.
    /// </summary>
    public RdfNodeFactory(IRelation relation)
        : this(relation, string.Empty) {
    }

    /// <summary>
    /// A non-empty searchString adds a snippet property built from the name or subject column and
    /// content_text; the empty prefix keeps every column of the relation.
    /// </summary>
    public RdfNodeFactory(IRelation relation, string searchString)
        : this(MapRelation(relation), searchString, string.Empty) {
    }

    /// <summary>
    /// Returns false exactly when CreateNode returns null, that is when the id or kind column is
    /// absent from the layout or null in this row.
    /// </summary>
    public bool TryCreateNode(IRelation relation, out INode node) {
        node = CreateNode(relation);
        return node != null;
    }

    /// <summary>
    /// Reads the row at the positions the constructor resolved. A position of -1 means the layout
    /// has no such column, so no row can yield a node. Factories that return null, such as
    /// NamedProperty.Create for an empty name, are dropped before Node stores the rest.
    /// </summary>
    public INode CreateNode(IRelation relation) {
        if (_idIndex == -1 || relation.IsNull(_idIndex))
            return null;

        if (_kindIndex == -1 || relation.IsNull(_kindIndex))
            return null;
        // The property sequence is lazy; Node's constructor enumerates it once, so each factory
        // runs once per CreateNode call.
        return new Node(
            relation.Get<Identity>(_idIndex),
            relation.Get<Identity>(_kindIndex).ToKind(),
            _factories.Select(f => f(relation)).Where(p => p != null)
        );
    }

    /// <summary>
    /// Builds name-to-position from the relation header. Names are lowercased so they match the
    /// lowercase registry keys, prefixes and the "id" and "kind" cases; if two names differ only in
    /// case, the later position overwrites the earlier one.
    /// </summary>
    private static Dictionary<string, int> MapRelation(IRelation relation) {
        var map = new Dictionary<string, int>();

        for (int i = 0, I = relation.Length; i < I; i++)
            map[relation.GetName(i).ToLowerInvariant()] = i;

        return map;
    }

    /// <summary>
    /// Keeps only names that start with prefix and strips it, leaving positions untouched. With
    /// prefix "sr_sender_", "sr_sender_id" at 7 becomes "id" at 7, "sr_sender_name" at 8 becomes
    /// "name" at 8, and "rank" is dropped.
    /// </summary>
    private static Dictionary<string, int> MapPrefix(IEnumerable<KeyValuePair<string, int>> pairs, string prefix) {
        var map = new Dictionary<string, int>();

        foreach (var pair in pairs) {
            if (pair.Key.StartsWith(prefix))
                map[pair.Key.Substring(prefix.Length)] = pair.Value;
        }
        return map;
    }

    /// <summary>
    /// Shared constructor for top-level and nested factories. With an empty prefix the map is used
    /// as given; otherwise only prefixed columns remain, renamed without the prefix, so a child
    /// factory finds its own id, kind and property columns under the ordinary names.
    /// </summary>
    private RdfNodeFactory(Dictionary<string, int> map, string searchString, string prefix) {
        map = string.IsNullOrEmpty(prefix) ? map : MapPrefix(map, prefix);
        _searchString = searchString;
        // -1 marks a missing id or kind column; CreateNode then returns null for every row.
        _idIndex = -1;
        _kindIndex = -1;

        var metas = new List<Meta>();
        // Each column name either fixes the id or kind position or, if it is a registry key,
        // selects the Meta that builds that property; names in neither place are ignored.
        foreach (var pair in map) {
            switch (pair.Key) {
                case "kind":
                    _kindIndex = pair.Value;
                    break;

                case "id":
                    _idIndex = pair.Value;
                    break;

                default:
                    Meta meta;
                    if (__metas.TryGetValue(pair.Key, out meta))
                        metas.Add(meta);
                    break;
            }
        }
        // The snippet meta reads the first of name or subject found in the map, plus content_text;
        // when a column is missing or null, null reaches SearchSnippetProperty.CreateSummary.
        // Child factories always get an empty search string, so only the outermost node gets a
        // snippet.
        if(!String.IsNullOrEmpty(_searchString)) {
            metas.Add(CreateMeta<string, string>(new[] {"name", "subject"}, new[] {"content_text"}
                                                 , (nameText, contentText) => SearchSnippetProperty.CreateSummary(_searchString, nameText, contentText)));
        }
        // Distinct removes a Meta registered under several keys: a row set with contact_phone_id,
        // contact_email_id and contact_org_id selects the same contactMeta three times, and
        // without Distinct the node would get three ContactProperty values. Each Meta then binds
        // to this factory's map here, once, rather than per row.
        _factories = metas.Distinct().Select(m => m(map)).ToArray();
    }


    /// <summary>
    /// Builds a property from one nested node read from the columns under nodePrefix. The child
    /// factory is made when the Meta binds to a map; per row, ctor receives null when the row has
    /// no id or kind under that prefix.
    /// </summary>
    private static Meta CreateMeta(string nodePrefix, Func<INode, IProperty> ctor) {
        return map => {
                          var nf = new RdfNodeFactory(map, string.Empty, nodePrefix);
            return relation => ctor(nf.CreateNode(relation));
        };
    }

    /// <summary>
    /// Like the single-prefix form, with two child factories each reading its own prefix from the
    /// same row.
    /// </summary>
    private static Meta CreateMeta(string nodePrefix0, string nodePrefix1, Func<INode, INode, IProperty> ctor) {
        return map => {
            var nf0 = new RdfNodeFactory(map, string.Empty, nodePrefix0);
            var nf1 = new RdfNodeFactory(map, string.Empty, nodePrefix1);
            return relation => ctor(nf0.CreateNode(relation), nf1.CreateNode(relation));
        };
    }

    /// <summary>
    /// Three child factories; the contact meta uses this form, and ctor gets null for each prefix
    /// whose node is missing in the row.
    /// </summary>
    private static Meta CreateMeta(string nodePrefix0, string nodePrefix1, string nodePrefix2, Func<INode, INode, INode, IProperty> ctor) {
        return map => {
            var nf0 = new RdfNodeFactory(map, string.Empty, nodePrefix0);
            var nf1 = new RdfNodeFactory(map, string.Empty, nodePrefix1);
            var nf2 = new RdfNodeFactory(map, string.Empty, nodePrefix2);
            return relation => ctor(nf0.CreateNode(relation), nf1.CreateNode(relation), nf2.CreateNode(relation));
        };
    }

    /// <summary>
    /// Binds to a required column: its position is looked up when the Meta binds, so a map without
    /// columnName makes the dictionary indexer throw KeyNotFoundException during construction. A
    /// null cell passes default(T), e.g. 0.0 for a null rank giving RankedProperty(0), or null for
    /// a string, which the Create methods turn into no property.
    /// </summary>
    private static Meta CreateMeta<T>(string columnName, Func<T, IProperty> ctor) {
        return map => {
            var i = map[columnName];
            return relation => ctor(relation.IsNull(i) ? default(T) : relation.Get<T>(i));
        };
    }

    /// <summary>
    /// Both columns are required and resolved at bind time; for the attribute metas the key column
    /// selects the meta, but the matching value column must also be present.
    /// </summary>
    private static Meta CreateMeta<T0, T1>(string columnName0, string columnName1, Func<T0, T1, IProperty> ctor) {
        return map => {
            var i0 = map[columnName0];
            var i1 = map[columnName1];
            return relation => ctor(
                relation.IsNull(i0) ? default(T0) : relation.Get<T0>(i0),
                relation.IsNull(i1) ? default(T1) : relation.Get<T1>(i1)
            );
        };
    }

    private static Meta CreateMeta<T0, T1, T2>(string columnName0, string columnName1, string columnName2, Func<T0, T1, T2, IProperty> ctor) {
        return map => {
            var i0 = map[columnName0];
            var i1 = map[columnName1];
            var i2 = map[columnName2];
            return relation => ctor(
                relation.IsNull(i0) ? default(T0) : relation.Get<T0>(i0),
                relation.IsNull(i1) ? default(T1) : relation.Get<T1>(i1),
                relation.IsNull(i2) ? default(T2) : relation.Get<T2>(i2)
            );
        };
    }

    /// <summary>
    /// Used for the extended property: ext_abstract_text selects it, and ext_homepage_id,
    /// ext_wiki_id and ext_image_ids must exist too; each null cell yields null for its argument.
    /// </summary>
    private static Meta CreateMeta<T0, T1, T2, T3>(string columnName0, string columnName1, string columnName2, string columnName3, Func<T0, T1, T2, T3, IProperty> ctor) {
        return map => {
            var i0 = map[columnName0];
            var i1 = map[columnName1];
            var i2 = map[columnName2];
            var i3 = map[columnName3];
            return relation => ctor(
                relation.IsNull(i0) ? default(T0) : relation.Get<T0>(i0),
                relation.IsNull(i1) ? default(T1) : relation.Get<T1>(i1),
                relation.IsNull(i2) ? default(T2) : relation.Get<T2>(i2),
                relation.IsNull(i3) ? default(T3) : relation.Get<T3>(i3)
            );
        };
    }

    /// <summary>
    /// Combines one required scalar column with a nested node under nodePrefix. The registry key is
    /// the nested node's id column, so sr_sender_id selects a meta that also needs
    /// sr_date_received.
    /// </summary>
    private static Meta CreateMeta<T>(string columnName, string nodePrefix, Func<T, INode, IProperty> ctor) {
        return map => {
            var i = map[columnName];
            var nf = new RdfNodeFactory(map, string.Empty, nodePrefix);
            return relation => ctor(
                relation.IsNull(i) ? default(T) : relation.Get<T>(i),
                nf.CreateNode(relation)
            );
        };
    }

    /// <summary>
    /// One scalar column plus two nested nodes; the message bag meta passes the count and the nodes
    /// under mb_emf_ and mb_eml_.
    /// </summary>
    private static Meta CreateMeta<T>(string columnName, string nodePrefix0, string nodePrefix1, Func<T, INode, INode, IProperty> ctor) {
        return map => {
            var i = map[columnName];
            var nf0 = new RdfNodeFactory(map, string.Empty, nodePrefix0);
            var nf1 = new RdfNodeFactory(map, string.Empty, nodePrefix1);
            return relation => ctor(
                relation.IsNull(i) ? default(T)   : relation.Get<T>(i),
                nf0.CreateNode(relation),
                nf1.CreateNode(relation)
            );
        };
    }

    /// <summary>
    /// Unlike the single-name forms, the candidate names are searched on every row rather than at
    /// bind time, and a map with none of them gives default(T) instead of throwing.
    /// </summary>
    private static Meta CreateMeta<T>(string[] columnNames, Func<T, IProperty> ctor) {
        return map => {
            int i;
            return relation => ctor(
                TryFindFirstIndex(map, columnNames, out i) && !relation.IsNull(i) ? relation.Get<T>(i) : default(T)
            );
        };
    }

    /// <summary>
    /// Two lists of alternative names, each resolved per row; used by the search snippet, where
    /// name wins over subject when both columns exist.
    /// </summary>
    private static Meta CreateMeta<T0, T1>(string[] columnNames0, string[] columnNames1, Func<T0, T1, IProperty> ctor) {
        return map => {
            int i0, i1;
            return relation => ctor(
                TryFindFirstIndex(map, columnNames0, out i0) && !relation.IsNull(i0) ? relation.Get<T0>(i0) : default(T0),
                TryFindFirstIndex(map, columnNames1, out i1) && !relation.IsNull(i1) ? relation.Get<T1>(i1) : default(T1)
            );
        };
    }

    /// <summary>
    /// Returns the position of the first name in columnNames that map contains, so array order sets
    /// priority. On failure index is 0 only to satisfy the out parameter; callers test the result,
    /// and &amp;&amp; stops before that index is read.
    /// </summary>
    private static bool TryFindFirstIndex(Dictionary<string, int> map, string[] columnNames, out int index) {
        for (int i = 0, I = columnNames.Length; i < I; i++) {
            if (map.TryGetValue(columnNames[i], out index))
                return true;
        }
        index = 0;
        return false;
    }

    /// <summary>
    /// Fills the registry once per process. Each key is the lowercase column whose presence selects
    /// a property; the Meta behind it may read other columns as well.
    /// </summary>
    static RdfNodeFactory() {
        __metas = new Dictionary<string, Meta>();

        /* IRankedProperty */
        __metas["rank"] = CreateMeta<double>("rank", rankValue => new RankedProperty(rankValue));
        /* IFeedbackProperty */
        __metas["feedback"] = CreateMeta<double>("feedback", feedbackValue => new FeedbackProperty(feedbackValue));
        /* INamedProperty */
        __metas["subject"] = CreateMeta<string>("subject", name => NamedProperty.Create(name));
        // Both subject and name produce an INamedProperty, so a row with both non-empty gives the
        // node two of them, stored together as a list.
        __metas["name"] = CreateMeta<string>("name", name => NamedProperty.Create(name));
        /* IBagProperty: IParticipantBagProperty */
        __metas["part_count"] = CreateMeta<long>("part_count", count => new ParticipantBagProperty(count));
        /* IBagProperty: IConversationBagProperty */
        __metas["conv_count"] = CreateMeta<long>("conv_count", count => new ConversationBagProperty(count));
        /* IBagProperty: IAttachmentBagProperty */
        __metas["ab_count"] = CreateMeta<long>("ab_count", count => new AttachmentBagProperty(count));
        /* IPreviewTextProperty */
        __metas["preview_text"] = CreateMeta<string>("preview_text", previewText => PreviewTextProperty.Create(previewText));
        /* IFlagsProperty<ExchangedFlags> */
        __metas["exchanged_flags"] = CreateMeta<long>("exchanged_flags", flags => new FlagsProperty<ExchangedFlags>((ExchangedFlags)flags));
        /* IFlagsProperty<EntitySourceFlags> */
        __metas["entity_sources"] = CreateMeta<string>("entity_sources", entitySources => new FlagsProperty<EntitySourceFlags>(entitySources.ToEntitySource()));
        /* IFlagsProperty<ExchangedWithOrReferencingFlags> */
        __metas["exchref_flags"] = CreateMeta<long>("exchref_flags", flags => new FlagsProperty<ExchangedWithOrReferencingFlags>((ExchangedWithOrReferencingFlags)flags));
        /* IAttributeProperty */
        for (var index = 0; index < 4; index++) {
            // Registers attribute_key0 through attribute_key3; each key and value pair gives at
            // most one AttributeProperty, since AttributeProperty.Create returns null if either
            // cell is null or empty.
            var key_name = string.Format("attribute_key{0}", index);
            var value_name = string.Format("attribute_value{0}", index);
            __metas[key_name] = CreateMeta<string, string>(key_name, value_name, (k, v) => AttributeProperty.Create(k, v));
        }
        /* IExtendedProperty */
        __metas["ext_abstract_text"] = CreateMeta<string, Uri, Uri, IEnumerable<Uri>>("ext_abstract_text", "ext_homepage_id", "ext_wiki_id", "ext_image_ids", (abstractText, homepageUrl, wikiUrl, imageUrls) => new ExtendedProperty(abstractText, homepageUrl, wikiUrl, imageUrls));
        /* ISentReceivedProperty */
        __metas["sr_sender_id"] = CreateMeta<DateTime>("sr_date_received", "sr_sender_", (dateTime, sender) => SentReceivedProperty.Create(dateTime, sender));
        /* IAttachmentProperty */
        __metas["att_source_email_id"] = CreateMeta<long>("att_sizebytes", "att_source_email_", (sizeBytes, sourceEmailMessage) => AttachmentProperty.Create(sizeBytes, sourceEmailMessage));
        /* IConversationProperty */
        __metas["conv_id"] = CreateMeta("conv_", conversation => ConversationProperty.Create(conversation));
        /* IContactProperty */
        var contactMeta = CreateMeta("contact_phone_", "contact_email_", "contact_org_", (phoneNumber, emailAddress, organization) => ContactProperty.Create(phoneNumber, emailAddress, organization));
        // One shared instance under all three node id columns, so the Distinct in the constructor
        // leaves a single ContactProperty however many of the three columns exist.
        __metas["contact_phone_id"] = contactMeta;
        __metas["contact_email_id"] = contactMeta;
        __metas["contact_org_id"] = contactMeta;
        /* IMessageBagProperty */
        __metas["mb_count"] = CreateMeta<long>("mb_count", "mb_emf_", "mb_eml_", (count, firstMessage, lastMessage) => MessageBagProperty.Create(count, firstMessage, lastMessage));
        /* IEntityWeightProperty */
        var entityWeightMeta = CreateMeta<double, double>("em_msg_weight", "em_conv_weight", (emMsgWeight, emConvWeight) => new EntityWeightProperty(emMsgWeight, emConvWeight));
        // Same sharing as the contact meta: either weight column selects it, but both columns must
        // exist, and a null weight arrives as 0.0.
        __metas["em_msg_weight"] = entityWeightMeta;
        __metas["em_conv_weight"] = entityWeightMeta;

    }

    /// <summary>
    /// Stores properties keyed by interface type. A value is a single IProperty until a second
    /// property with the same key arrives; from then on it is a List&lt;IProperty&gt; holding them
    /// in arrival order.
    /// </summary>
    private class Node : Dictionary<Type, object>, INode {

        public NodeKind Kind {
            get {
                return _kind;
            }
        }

        public Identity Id {
            get {
                return _id;
            }
        }

        /// <summary>
        /// True only for the exact key type; asking for a base interface of the stored key returns
        /// false.
        /// </summary>
        public bool Has<T>() where T : IProperty {
            return ContainsKey(typeof(T));
        }

        /// <summary>
        /// With several values under the key, returns the first stored; returns default(T), null
        /// for an interface, when nothing is stored.
        /// </summary>
        public T Get<T>() where T : IProperty {
            object value;
            if (TryGetValue(typeof(T), out value)) {
                var v0 = value as IProperty;
                if (v0 != null)
                    return (T)v0;

                var v1 = value as List<IProperty>;
                if (v1 != null)
                    return (T)v1[0];
            }
            return default(T);
        }

        /// <summary>
        /// Yields nothing, one value, or every stored value for the key in arrival order.
        /// </summary>
        public IEnumerable<T> GetAll<T>() where T : IProperty {
            object value;
            if (TryGetValue(typeof(T), out value)) {
                var v0 = value as IProperty;
                var v1 = value as List<IProperty>;
                if (v0 != null)
                    yield return (T)v0;
                else if (v1 != null)
                    foreach (var v in v1)
                        yield return (T)v;
            }
        }

        /// <summary>
        /// Flattens single values and lists; order across keys follows the dictionary's
        /// enumeration.
        /// </summary>
        public IEnumerable<IProperty> Properties {
            get {
                foreach (var value in Values) {
                    var v0 = value as IProperty;
                    if (v0 != null) {
                        yield return v0;
                    } else {
                        var v1 = value as List<IProperty>;
                        if (v1 != null)
                            foreach (var v in v1)
                                yield return v;
                    }
                }
            }
        }

        public Node(Identity id, NodeKind kind, IEnumerable<IProperty> properties) {
            _id = id;
            _kind = kind;

            Type[] types;
            object exist;
            IProperty prop;
            List<IProperty> props;

            foreach (var p in properties) {
                // Properties are keyed by the most derived interface of their class (Mono reports
                // the interfaces in no fixed order, so the first one may be IProperty). Has, Get
                // and GetAll look up typeof(T), so T must be that same interface or nothing is
                // found.
                types = p.GetType().GetInterfaces().OrderByDescending(i => i.GetInterfaces().Length).ToArray();
                // A first property under a key is stored directly; a second replaces it with a
                // list of both, and later ones are appended to that list. Two AttributeProperty
                // values thus end as one list under their shared key.
                if (TryGetValue(types[0], out exist)) {
                    prop = exist as IProperty;
                    if (prop != null) {
                        props = new List<IProperty>();
                        props.Add(prop);
                        props.Add(p);

                        this[types[0]] = props;
                    } else {
                        props = exist as List<IProperty>;
                        props.Add(p);
                    }
                } else {
                    this.Add(types[0], p);
                }
            }

        }

        private readonly NodeKind _kind;

        private readonly Identity _id;
    }

    /// <summary>
    /// Produces one property, or null, from one row, using positions fixed when the factory was
    /// made.
    /// </summary>
    private delegate IProperty Factory(IRelation relation);

    /// <summary>
    /// Binds a property recipe to a column map and returns the per-row Factory; the map may be a
    /// prefixed, stripped one belonging to a child factory.
    /// </summary>
    private delegate Factory Meta(Dictionary<string, int> map);
    #region Helper Types, Kind of Property: Machine-Actionable Metadata

    private class RankedProperty : IRankedProperty {

        public RankedProperty(double rankValue) {
            _rankValue = rankValue;
        }

        public double RankValue {
            get {
                return _rankValue;
            }
        }

        private readonly double _rankValue;
    }

    /// <summary>
    /// Holds both weights; either is 0.0 when its cell was null.
    /// </summary>
    private class EntityWeightProperty : IEntityWeightProperty {

        public EntityWeightProperty(double emailMsgEntityWeight, double emailConvEntityWeight) {
            _emailMsgEntityWeight = emailMsgEntityWeight;
            _emailConvEntityWeight = emailConvEntityWeight;
        }

        public double EmailMessageEntityWeight {
            get {
                return _emailMsgEntityWeight;
            }
        }

        public double EmailConversationEntityWeight {
            get {
                return _emailConvEntityWeight;
            }
        }

        private readonly double _emailMsgEntityWeight;
        private readonly double _emailConvEntityWeight;
    }

    private class FeedbackProperty : IFeedbackProperty {

        public FeedbackProperty(double feedbackValue) {
            _feedbackValue = feedbackValue;
        }

        public double FeedbackValue {
            get {
                return _feedbackValue;
            }
        }

        private readonly double _feedbackValue;
    }

    /// <summary>
    /// Create returns null for a null or empty name, so the node gets no INamedProperty from that
    /// column.
    /// </summary>
    private class NamedProperty : INamedProperty {

        public static NamedProperty Create(string name) {
            return string.IsNullOrEmpty(name) ? null : new NamedProperty(name);
        }

        private NamedProperty(string name) {
            _name = name;
        }

        public string Name {
            get {
                return _name;
            }
        }

        private readonly string _name;
    }

    /// <summary>
    /// Create returns null for null or empty text, so CreateNode drops it.
    /// </summary>
    private class PreviewTextProperty : IPreviewTextProperty {

        public static PreviewTextProperty Create(string previewText) {
            return string.IsNullOrEmpty(previewText) ? null : new PreviewTextProperty(previewText);
        }

        private PreviewTextProperty(string previewText) {
            _previewText = previewText;
        }

        public string PreviewText {
            get {
                return _previewText;
            }
        }

        private readonly string _previewText;
    }

    private class AttachmentBagProperty : IAttachmentBagProperty {

        public AttachmentBagProperty(long count) {
            _count = count;
        }

        public long Count {
            get {
                return _count;
            }
        }

        private readonly long _count;
    }

    private class ConversationBagProperty : IConversationBagProperty {

        public ConversationBagProperty(long count) {
            _count = count;
        }

        public long Count {
            get {
                return _count;
            }
        }

        private readonly long _count;
    }

    private class ParticipantBagProperty : IParticipantBagProperty {

        public ParticipantBagProperty(long count) {
            _count = count;
        }

        public long Count {
            get {
                return _count;
            }
        }

        private readonly long _count;
    }

    /// <summary>
    /// T is an enum in every registration; long columns are cast to it, while entity_sources is
    /// converted from a string.
    /// </summary>
    private class FlagsProperty<T> : IFlagsProperty<T> where T : struct {

        public FlagsProperty(T flags) {
            _flags = flags;
        }

        public T Flags {
            get {
                return _flags;
            }
        }

        private readonly T _flags;
    }

    /// <summary>
    /// Holds a single pair; several attributes on one node are separate AttributeProperty values
    /// under one key.
    /// </summary>
    private class AttributeProperty : IAttributeProperty {

        public static AttributeProperty Create(string key, string value) {
            return string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value) ? null : new AttributeProperty(key, value);
        }

        private AttributeProperty(string key, string value) {
            _attributes = new[] { new KeyValuePair<string, string>(key, value) };
        }

        public IEnumerable<KeyValuePair<string, string>> Attributes {
            get {
                return _attributes;
            }
        }

        private readonly IEnumerable<KeyValuePair<string, string>> _attributes;
    }

    /// <summary>
    /// Stores the values as read from the row; any of them may be null.
    /// </summary>
    private class ExtendedProperty : IExtendedProperty {

        public ExtendedProperty(string abstractText, Uri homepageUrl, Uri wikiUrl, IEnumerable<Uri> imageUrls) {
            _abstractText = abstractText;
            _imageUrls = imageUrls;
            _homepageUrl = homepageUrl;
            _wikiUrl = wikiUrl;
        }

        public string AbstractText {
            get {
                return _abstractText;
            }
        }

        public Uri HomepageUrl {
            get {
                return _homepageUrl;
            }
        }

        public Uri WikiUrl {
            get {
                return _wikiUrl;
            }
        }

        public IEnumerable<Uri> ImageUrls {
            get {
                return _imageUrls;
            }
        }

        private readonly string _abstractText;
        private readonly Uri _homepageUrl;
        private readonly Uri _wikiUrl;
        private readonly IEnumerable<Uri> _imageUrls;
    }

    /// <summary>
    /// Create returns null when the sender node is missing, so a row without a sender id and kind
    /// gets no ISentReceivedProperty even when its date is present.
    /// </summary>
    private class SentReceivedProperty : ISentReceivedProperty {

        public static SentReceivedProperty Create(DateTime dateSent, INode sender) {
            return sender == null ? null : new SentReceivedProperty(dateSent, sender);
        }

        private SentReceivedProperty(DateTime dateSent, INode sender) {
            _sender = sender;
            _dateTime = dateSent;
        }

        public INode Sender {
            get {
                return _sender;
            }
        }

        public DateTime DateTime {
            get {
                return _dateTime;
            }
        }

        private readonly INode _sender;
        private readonly DateTime _dateTime;
    }

    /// <summary>
    /// Create returns null without a source message node; a null size cell arrives as 0.
    /// </summary>
    private class AttachmentProperty : IAttachmentProperty {

        public static AttachmentProperty Create(long sizeBytes, INode sourceEmailMessage) {
            return sourceEmailMessage == null ? null : new AttachmentProperty(sizeBytes, sourceEmailMessage);
        }

        private AttachmentProperty(long sizeBytes, INode sourceEmailMessage) {
            _sizeBytes = sizeBytes;
            _sourceEmailMessage = sourceEmailMessage;
        }

        public long SizeBytes {
            get {
                return _sizeBytes;
            }
        }

        public INode SourceEmailMessage {
            get {
                return _sourceEmailMessage;
            }
        }

        private readonly long _sizeBytes;
        private INode _sourceEmailMessage;
    }

    /// <summary>
    /// Create returns null when the row has no conversation node under conv_.
    /// </summary>
    private class ConversationProperty : IConversationProperty {

        public static ConversationProperty Create(INode conversation) {
            return conversation == null ? null : new ConversationProperty(conversation);
        }

        private ConversationProperty(INode conversation) {
            _conversation = conversation;
        }

        public INode Conversation {
            get {
                return _conversation;
            }
        }

        private readonly INode _conversation;
    }

    /// <summary>
    /// Create never returns null, so the property exists whenever mb_count is a column, even with a
    /// null count, read as 0, and no first or last message.
    /// </summary>
    private class MessageBagProperty : IMessageBagProperty {

        public static MessageBagProperty Create(long count, INode firstMessage, INode lastMessage) {
            return new MessageBagProperty(count, firstMessage, lastMessage);
        }

        private MessageBagProperty(long count, INode firstMessage, INode lastMessage) {
            _count = count;
            _firstMessage = firstMessage;
            _lastMessage = lastMessage;
        }

        public long Count {
            get {
                return _count;
            }
        }

        public INode FirstMessage {
            get {
                return _firstMessage;
            }
        }

        public INode LastMessage {
            get {
                return _lastMessage;
            }
        }

        private readonly INode _firstMessage;
        private readonly INode _lastMessage;
        private long _count;
    }

    /// <summary>
    /// Create returns null only when all three nodes are missing; otherwise the absent parts stay
    /// null.
    /// </summary>
    private class ContactProperty : IContactProperty {

        public static ContactProperty Create(INode phoneNumber, INode emailAddress, INode organization) {
            return (phoneNumber == null && emailAddress == null && organization == null) ? null : new ContactProperty(phoneNumber, emailAddress, organization);
        }

        private ContactProperty(INode phoneNumber, INode emailAddress, INode organization) {
            _phoneNumber = phoneNumber;
            _emailAddress = emailAddress;
            _organization = organization;
        }

        public INode EmailAddress {
            get {
                return _emailAddress;
            }
        }

        public INode PhoneNumber {
            get {
                return _phoneNumber;
            }
        }

        public INode Organization {
            get {
                return _organization;
            }
        }

        private readonly INode _emailAddress;
        private readonly INode _phoneNumber;
        private readonly INode _organization;
    }

    #endregion

    /// <summary>
    /// Positions in the relation row, -1 when the layout has no such column.
    /// </summary>
    private readonly int _idIndex, _kindIndex;

    /// <summary>
    /// Built once in the constructor and run for every row by CreateNode.
    /// </summary>
    private readonly IEnumerable<Factory> _factories;

    /// <summary>
    /// Read by the snippet factory on each row.
    /// </summary>
    private readonly string _searchString;

    /// <summary>
    /// Maps a column name to its Meta; filled by the static constructor and only read afterwards.
    /// </summary>
    private static readonly Dictionary<string, Meta> __metas;
}
}
