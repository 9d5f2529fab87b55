/*
 * Holds an item property's name and a sort direction, and compares instances by name alone.
 * ToString turns a null or empty name into the empty string. GetHashCode, both Equals overloads
 * and the == and != operators all compare that string, so Ascending never affects equality, and a
 * property built from null equals Empty.
 */
namespace Priberex.Merced.Outlook.Model {
    public class ItemProperty {
        private readonly string _name = string.Empty;
        private bool _ascending = true;

        public ItemProperty(string name) {
            _name = name;
        }

        public string Name {
            get { return _name; }
        }

        public bool Ascending {
            get { return _ascending; }
            set { _ascending = value; }
        }

        public override string ToString() {
            if (!string.IsNullOrEmpty(_name))
                return _name;
            return string.Empty;
        }

        public bool IsEmpty { get { return ToString() == string.Empty; } }

		public static readonly ItemProperty Empty = new ItemProperty(string.Empty);

        /// <summary>
        /// Because == compares names, any instance with a null or empty name passes this check, not
        /// only the shared Empty object.
        /// </summary>
        public static bool IsNullOrEmpty(ItemProperty property) {
            return property == null || property == Empty;
        }

        public static ItemProperty FromString(string name) {
            return new ItemProperty(name);
        }

        /// <summary>
        /// The hash uses the same string as equality, so two properties that differ only in
        /// Ascending give the same hash.
        /// </summary>
        public override int GetHashCode() {
            return ToString().GetHashCode();
        }

        public bool Equals(ItemProperty property) {
            return ToString() == property.ToString();
        }

        public override bool Equals(object o) {
            return o is ItemProperty && Equals(o as ItemProperty);
        }
        
        public static bool Equals(ItemProperty a, ItemProperty b) {
            return ReferenceEquals(a, b) || 
                (!ReferenceEquals(a, null) && 
                 !ReferenceEquals(b, null) && 
                 a.ToString() == b.ToString());
        }

        public static bool operator ==(ItemProperty a, ItemProperty b) {
            return Equals(a, b);
        }

        public static bool operator !=(ItemProperty a, ItemProperty b) {
            return !Equals(a, b);
        }
    }
}
