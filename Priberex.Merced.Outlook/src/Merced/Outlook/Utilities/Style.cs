/*
 * Holds one style's properties as a string-to-string map. StyleManager fills it while parsing the
 * style sheet and reads it for every lookup.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Outlook.Utilities
{
    public class Style
    {
        private readonly Dictionary<string, string> _properties;

        public Style()
        {
            _properties = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Properties
        {
            get { return _properties; }
        }

        public bool ContainsKey(string key)
        {
            return _properties.ContainsKey(key);
        }
        public string this[string key]
        {
            get
            {
                return _properties[key];
            }
            set
            {
                _properties[key] = value;
            }
        }

        public void Add(string key, string value)
        {
            // Strips one pair of enclosing double quotes, so "Sans" is stored as Sans. A value
            // quoted at only one end is kept as written.
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                value = value.Substring(1, value.Length - 2);
            }
            // Dictionary.Add throws ArgumentException when the key is already present, unlike the
            // indexer setter, which overwrites.
            _properties.Add(key, value);
        }
    }
}
