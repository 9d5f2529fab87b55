/*
 * Exposes the values of one registry key as a string-to-string dictionary, with each value name
 * used as a key. Nothing is cached: every read, count and enumeration goes back to the key, and
 * each write stores a REG_SZ value and then flushes the key. Lookups all go through TryGetValue,
 * which passes a sentinel default to GetValue to tell an absent name from a present value, so
 * ContainsKey, Add and the indexer agree on what exists. Both enumerators snapshot the names when
 * they start and read each value only when they reach it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Priberex.Merced.Utilities
{
    public class RegistryBackedDictionary : IDictionary<string, string>
    {
        private readonly RegistryKey _baseRegistryKey;
        /// <summary>
        /// Sentinel passed as GetValue's default; getting this exact instance back, compared by
        /// reference, means the name is absent, since no stored registry value can be this object.
        /// </summary>
        private static readonly object DefaultObject = new object();
        /// <summary>
        /// Non-generic enumerator over a snapshot of the names; Current boxes a KeyValuePair and
        /// reads the value live, so a value deleted or changed after construction shows as null or
        /// as its new text.
        /// </summary>
        private class Enumerator : IEnumerator
        {
            private readonly RegistryKey _baseRegKey;
            private readonly string[] _keys;
            private int _cursor;

            public Enumerator(RegistryKey baseRegKey)
            {
                _baseRegKey = baseRegKey;
                _keys = _baseRegKey.GetValueNames();
                this.Reset();
            }

            #region IEnumerator Members

            public object Current
            {
                get
                {
                    if (_cursor < 0 || _cursor >= _keys.Length)
                        throw new InvalidOperationException();
                    return new KeyValuePair<string, string>(_keys[_cursor], _baseRegKey.GetValue(_keys[_cursor], null) as string);
                }
            }

            public bool MoveNext()
            {
                // Stopping at Length keeps further calls after the end returning false.
                if (_cursor < _keys.Length)
                    _cursor++;
                return (_cursor < _keys.Length) ? true : false;
            }

            public void Reset()
            {
                _cursor = -1;
            }
            #endregion
        }
        #region Constructors

        public RegistryBackedDictionary(RegistryKey baseRegistryKey)
        {
            if (baseRegistryKey == null)
            {
                throw new ArgumentNullException("baseRegistryKey");
            }
            // The key is used as given and never disposed here; the caller owns it and must have
            // opened it writable for Add, Remove or the setter to succeed.
            _baseRegistryKey = baseRegistryKey;
        }

        #endregion Constructors

        #region IDictionary Members

        public void Add(string key, string value)
        {
            ValidateKeyValue(key, value);
            string tmp = null;
            // An existing value of any kind, even a non-string one, makes Add throw.
            if (this.TryGetValue(key, out tmp))
                throw new ArgumentException("The key already exists.", "key");
            SetImpl(key, value);
        }


        public bool ContainsKey(string key)
        {
            string tmp = null;
            return this.TryGetValue(key, out tmp);
        }

        public ICollection<string> Keys
        {
            // Returns a fresh array of names, a snapshot that later writes do not change.
            get { return _baseRegistryKey.GetValueNames(); }
        }

        public bool Remove(string key)
        {
            ValidateKey(key);
            // A missing name returns false instead of throwing.
            if (object.ReferenceEquals(DefaultObject, _baseRegistryKey.GetValue(key, DefaultObject)))
                return false;
            // throwOnMissingValue is false, so a name deleted between the check and this call is
            // not an error.
            _baseRegistryKey.DeleteValue(key, false);
            return true;
        }

        public bool TryGetValue(string key, out string value)
        {
            ValidateKey(key);
            value = null;
            bool retVal = false;
            object returnObject = _baseRegistryKey.GetValue(key, DefaultObject);
            if (!object.ReferenceEquals(DefaultObject, returnObject))
            {
                // A present value of a non-string kind, such as a DWORD, gives true with a null
                // value.
                value = returnObject as string;
                retVal = true;
            }
            return retVal;
        }

        public ICollection<string> Values
        {
            get
            {
                var valueNames = _baseRegistryKey.GetValueNames();
                var retVal = new string[valueNames.Length];
                for (int i = 0; i < valueNames.Length; i++)
                {
                    // Non-string values appear as null; the order matches the names returned by
                    // this GetValueNames call.
                    retVal[i] = _baseRegistryKey.GetValue(valueNames[i], null) as string;
                }
                return retVal;
            }

        }

        public string this[string key]
        {
            get
            {
                string tmp = null;
                // A missing key gives null rather than a KeyNotFoundException.
                TryGetValue(key, out tmp);
                return tmp;
            }
            set
            {
                ValidateKeyValue(key, value);
                // Creates or overwrites, without the existence check Add performs.
                SetImpl(key, value);
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string,string>> Members

        public void Add(KeyValuePair<string, string> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            // Deleting during the loop works because Keys returns an array filled before the loop
            // starts.
            foreach (string key in this.Keys)
                Remove(key);
        }

        public bool Contains(KeyValuePair<string, string> item)
        {
            return ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            string[] names = _baseRegistryKey.GetValueNames();
            for (int i = 0; i < names.Length; i++)
                array[arrayIndex + i] = new KeyValuePair<string, string>(names[i], this[names[i]] as string);
        }

        public int Count
        {
            // Read straight from the key, so it can differ from a later Keys call if the key
            // changes in between.
            get { return _baseRegistryKey.ValueCount; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<string, string> item)
        {
            return Remove(item.Key);
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,string>> Members

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            foreach (string key in this.Keys)
            {
                // Each value is read when it is reached; a name removed after the snapshot yields
                // null.
                yield return new KeyValuePair<string, string>(key, this[key]);
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new RegistryBackedDictionary.Enumerator(_baseRegistryKey);
        }
        #endregion
        #region Helper methods

        private void SetImpl(string key, string value)
        {
            // Stored as REG_SZ, replacing an existing value of another kind; Flush writes the
            // change to the registry before returning.
            _baseRegistryKey.SetValue(key, value, RegistryValueKind.String);
            _baseRegistryKey.Flush();
        }

        private void ValidateKey(string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
        }

        private void ValidateKeyValue(string key, string value)
        {
            ValidateKey(key);
            if (value == null)
                throw new ArgumentNullException("value");
        }
        #endregion Helper methods
    }
}
