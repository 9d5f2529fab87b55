/*
 * Central table of item properties: each property name string is the key that links an
 * ItemProperty instance, a display name shown to the user and, for sortable properties, an ordered
 * list of OrderBySettings. The static constructor fills the two private lookup dictionaries once,
 * after all field initializers have run. The public helpers only read these dictionaries, and
 * return null or an empty string for names they don't know. CreateComparer turns a property into
 * an ItemComparer using the property's own Ascending flag. The nested ConversationPropertyValue
 * sorts values whose conversation id equals their base id ahead of the rest.
 */
using System;
using System.Collections.Generic;

using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Model {
    public static class ItemPropertyUtilities {
        #region Ordering settings

        /// <summary>
        /// Each ordering list is read front to back: the first setting is the main sort key and
        /// later ones break ties, so items with equal dates here fall back to name order.
        /// </summary>
        public static readonly IEnumerable<OrderBySettings> OrderByDateTime = new [] {
                                                                                         OrderBySettings.DateTime,
                                                                                         OrderBySettings.Name // fall back criterion
                                                                                     };

        public static readonly IEnumerable<OrderBySettings> OrderByName = new [] { OrderBySettings.Name };

        public static readonly IEnumerable<OrderBySettings> OrderBySenderName = new [] { OrderBySettings.SenderName, 
                                                                                         OrderBySettings.Name };

        public static readonly IEnumerable<OrderBySettings> OrderByOrganizationName = new [] { OrderBySettings.OrganizationName, 
                                                                                         OrderBySettings.Name 
                                                                                     };

        public static readonly IEnumerable<OrderBySettings> OrderByRelevance = new [] { OrderBySettings.Rank, 
                                                                                       OrderBySettings.Name // fall back criterion
                                                                                     };

        /// <summary>
        /// Ties on ExchangedFlags are broken by date before name.
        /// </summary>
        public static readonly IEnumerable<OrderBySettings> OrderByRole = new [] {
                                                                                     OrderBySettings.ExchangedFlags,
                                                                                     OrderBySettings.DateTime,
                                                                                     OrderBySettings.Name // fall back criterion
                                                                                 };
        public static readonly IEnumerable<OrderBySettings> OrderByItemType = new [] { OrderBySettings.Name }; 
        #endregion

        #region Property names

        /// <summary>
        /// These strings are the keys of both private dictionaries and the names given to the
        /// ItemProperty instances below. They must stay distinct, because the static constructor
        /// uses Dictionary.Add, which throws on a duplicate key and would make the whole type fail
        /// to initialize.
        /// </summary>
        public static readonly string NamePropertyName = "Name";
        public static readonly string DateTimePropertyName = "Date";
        public static readonly string DocumentTypePropertyName = "DocumentType";
        public static readonly string ItemTypePropertyName = "ItemType";
        public static readonly string SenderPropertyName = "Sender";
        public static readonly string ConversationPropertyName = "Conversation";
        public static readonly string RssSourcePropertyName = "Source";
        /// <summary>
        /// EntryID is registered in neither dictionary, so DisplayName returns string.Empty and
        /// PropertyToOrderBySetting returns null for a property with this name.
        /// </summary>
        public static readonly string EntryIDPropertyName = "EntryID";
        public static readonly string OrganizationPropertyName = "Organization";
        public static readonly string OrganizationInfoPropertyName = "OrganizationInfo";
        public static readonly string PersonDetailsPropertyName = "PersonDetails";
        public static readonly string PersonRolePropertyName = "PersonRole";
        public static readonly string PreviewPropertyName = "Preview";
        public static readonly string RelevancePropertyName = "Relevance";

        #endregion

        #region Properties

        /// <summary>
        /// Static fields initialize in textual order, so each name string above is already set when
        /// these constructors run; moving a name field below its property would pass null here.
        /// </summary>
        public static readonly ItemProperty NameProperty = new ItemProperty(NamePropertyName);
        public static readonly ItemProperty DateTimeProperty = new ItemProperty(DateTimePropertyName);
        public static readonly ItemProperty DocumentTypeProperty = new ItemProperty(DocumentTypePropertyName);
        public static readonly ItemProperty ItemTypeProperty = new ItemProperty(ItemTypePropertyName);
        public static readonly ItemProperty SenderProperty = new ItemProperty(SenderPropertyName);
        public static readonly ItemProperty ConversationProperty = new ItemProperty(ConversationPropertyName);
        public static readonly ItemProperty RssSourceProperty = new ItemProperty(RssSourcePropertyName);
        public static readonly ItemProperty OrganizationProperty = new ItemProperty(OrganizationPropertyName);
        public static readonly ItemProperty OrganizationInfoProperty = new ItemProperty(OrganizationInfoPropertyName);
        public static readonly ItemProperty PersonDetailsProperty = new ItemProperty(PersonDetailsPropertyName);
        public static readonly ItemProperty PersonRoleProperty = new ItemProperty(PersonRolePropertyName);
        public static readonly ItemProperty PreviewProperty = new ItemProperty(PreviewPropertyName);
        public static readonly ItemProperty RelevanceProperty = new ItemProperty(RelevancePropertyName);

        #endregion

        #region Display names

        /// <summary>
        /// A display name can differ from its key, as with PersonRole, which is shown as Direction.
        /// </summary>
        private static readonly string NameDisplayName = "Name";
        private static readonly string DateTimeDisplayName = "Date";
        private static readonly string DocumentTypeDisplayName = "Document Type";
        private static readonly string ItemTypeDisplayName = "Item Type";
        private static readonly string SenderDisplayName = "Sender";
        private static readonly string ConversationDisplayName = "Conversation";
        private static readonly string RssSourceDisplayName = "Source";
        private static readonly string OrganizationDisplayName = "Organization";
        private static readonly string OrganizationInfoDisplayName = "Organization Info";
        private static readonly string PersonDetailsDisplayName = "Person Details";
        private static readonly string PersonRoleDisplayName = "Direction";
        private static readonly string PreviewDisplayName = "Preview";
        private static readonly string RelevanceDisplayName = "Relevance";

        /// <summary>
        /// Maps property name to display name; it is filled only by the static constructor and read
        /// by DisplayName, with the default case-sensitive string comparison.
        /// </summary>
        private static Dictionary<string, string> __displayNames = new Dictionary<string, string>();

        #endregion

        #region Order By Settings

        /// <summary>
        /// Maps property name to its ordering list. Only Name, Date, ItemType, Sender, PersonRole,
        /// Organization and Relevance are registered; every other property gets no ordering.
        /// </summary>
        private static Dictionary<string, IEnumerable<OrderBySettings>> __orderBySettings =
            new Dictionary<string, IEnumerable<OrderBySettings>>();

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once, before the type is first used and after all static field initializers, so
        /// every key and value added here is already assigned.
        /// </summary>
        static ItemPropertyUtilities() {
            __displayNames.Add(NamePropertyName, NameDisplayName);
            __displayNames.Add(DateTimePropertyName, DateTimeDisplayName);
            __displayNames.Add(DocumentTypePropertyName, DocumentTypeDisplayName);
            __displayNames.Add(ItemTypePropertyName, ItemTypeDisplayName);
            __displayNames.Add(SenderPropertyName, SenderDisplayName);
            __displayNames.Add(ConversationPropertyName, ConversationDisplayName);
            __displayNames.Add(RssSourcePropertyName, RssSourceDisplayName);
            __displayNames.Add(OrganizationPropertyName, OrganizationDisplayName);
            __displayNames.Add(OrganizationInfoPropertyName, OrganizationInfoDisplayName);
            __displayNames.Add(PersonDetailsPropertyName, PersonDetailsDisplayName);
            __displayNames.Add(PersonRolePropertyName, PersonRoleDisplayName);
            __displayNames.Add(PreviewPropertyName, PreviewDisplayName);
            __displayNames.Add(RelevancePropertyName, RelevanceDisplayName);

            __orderBySettings.Add(NamePropertyName, OrderByName);
            __orderBySettings.Add(DateTimePropertyName, OrderByDateTime);
            __orderBySettings.Add(ItemTypePropertyName, OrderByItemType);
            __orderBySettings.Add(SenderPropertyName, OrderBySenderName);
            __orderBySettings.Add(PersonRolePropertyName, OrderByRole);
            __orderBySettings.Add(OrganizationPropertyName, OrderByOrganizationName);
            __orderBySettings.Add(RelevancePropertyName, OrderByRelevance);
        }

        #endregion

        /// <summary>
        /// Throws ArgumentNullException for null; otherwise returns the sort direction stored on
        /// the property itself, which CreateComparer passes on.
        /// </summary>
        public static bool IsAscending(ItemProperty property) {
            if (property == null) {
                throw new ArgumentNullException("property");
            }

            bool ascending = property.Ascending;

            return ascending;
        }

        /// <summary>
        /// Returns the registered ordering list, or null when ItemProperty.IsNullOrEmpty is true
        /// for the property or its name is not registered. Example: a property named "Date" yields
        /// OrderByDateTime (DateTime, then Name), while "Preview" yields null, so callers must
        /// handle null.
        /// </summary>
        public static IEnumerable<OrderBySettings> PropertyToOrderBySetting(ItemProperty property) {
            IEnumerable<OrderBySettings> result = null;

            if (!ItemProperty.IsNullOrEmpty(property) && __orderBySettings.ContainsKey(property.Name)) {
                __orderBySettings.TryGetValue(property.Name, out result);
            }

            return result;
        }

        /// <summary>
        /// Returns null when ItemProperty.IsNullOrEmpty is true for the property. Otherwise it
        /// builds an ItemComparer from the property and its Ascending flag, so a descending
        /// property gives a descending comparer.
        /// </summary>
        public static ItemComparer CreateComparer(ItemProperty property) {
            ItemComparer comparer = null;

            if (!ItemProperty.IsNullOrEmpty(property)) {
                bool ascending = IsAscending(property);
                comparer = new ItemComparer(ascending, property);
            }

            return comparer;
        }

        /// <summary>
        /// Extension method that returns the registered display name, or string.Empty when
        /// IsNullOrEmpty rejects the property or its name has no entry.
        /// </summary>
        public static string DisplayName(this ItemProperty property) {
            string displayName = string.Empty;

            if (!ItemProperty.IsNullOrEmpty(property) && __displayNames.ContainsKey(property.Name)) {
                __displayNames.TryGetValue(property.Name, out displayName);
            }

            return displayName;
        }

        #region ConversationPropertyValue

        /// <summary>
        /// The ordering depends only on whether the conversation id equals the base id; the id text
        /// itself plays no part in the comparison.
        /// </summary>
        public class ConversationPropertyValue : IComparable {
            public string ConversationId { get; set; }
            public string BaseConversationId { get; set; }

            public ConversationPropertyValue(string conversationId, string baseConversationId) {
                ConversationId = conversationId;
                BaseConversationId = baseConversationId;
            }



            /// <summary>
            /// Returns -1 when only this value has ConversationId equal to BaseConversationId, 1
            /// when only the other one does, and 0 when both or neither do. Example: ("a","a")
            /// compared with ("b","c") gives -1, and the reverse gives 1. Null, an object of
            /// another type or the same instance also gives 0 rather than throwing.
            /// </summary>
            public Int32 CompareTo(Object obj) {
                ConversationPropertyValue val = obj as ConversationPropertyValue;

                Int32 result = 0;
                if (this != val && val != null) {
                    // String == compares contents ordinally and treats two nulls as equal, so a
                    // value whose ids are both null ranks like a matching pair.
                    if ((ConversationId == BaseConversationId) == (val.ConversationId == val.BaseConversationId)) {
                        result = 0;
                    }
                    else {
                        result = ConversationId == BaseConversationId ? -1 : 1;
                    }
                }

                return result;
            }
        }
        #endregion
    }
}
