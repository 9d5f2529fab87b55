/*
 * Tests a dictionary that stores its entries under a registry key. Each test runs inside a fresh,
 * uniquely named subkey of the current user hive, which is deleted afterwards even if the test
 * fails. The cases cover an empty key, adding and reading entries, rejecting null keys or values,
 * and two instances over the same registry key seeing each other's entries.
 */
namespace Priberex.Merced.Utilities.Test
{
    using System;
    using System.Linq;
    using Xunit;
    using Microsoft.Win32;

    public class RegistryBackedDictionaryTest
    {
        [Fact]
        public void EmptyDictionary()
        {
            ManageKeyAndExecute(delegate(string theKeyName, RegistryKey theKey)
            {
                RegistryBackedDictionary dict = new RegistryBackedDictionary(theKey);
                Assert.Empty(dict.Keys);
            });
        }

        [Fact]
        public void AddAndFetchEntries_Basic()
        {
            ManageKeyAndExecute(delegate(string theKeyName, RegistryKey theKey)
            {
                RegistryBackedDictionary dict = new RegistryBackedDictionary(theKey);
                dict["ThisIsKeyOne"] = "ThisIsValueOne";
                dict["ThisIsKeyTwo"] = "This is value 2";

                Assert.Equal(2, dict.Count);
                Assert.True(dict.ContainsKey("ThisIsKeyOne"));
                Assert.True(dict.ContainsKey("ThisIsKeyTwo"));

                Assert.Equal("ThisIsValueOne", dict["ThisIsKeyOne"]);
                Assert.Equal("This is value 2", dict["ThisIsKeyTwo"]);
            });
        }

        [Fact]
        public void AddAndFetchEntries_NullKeysAndValuesNotOk()
        {
            ManageKeyAndExecute(delegate(string theKeyName, RegistryKey theKey)
            {
                RegistryBackedDictionary dict = new RegistryBackedDictionary(theKey);
                Assert.Throws(typeof(ArgumentNullException), () => dict.Add("The key", null));
                Assert.Throws(typeof(ArgumentNullException), () => dict.Add(null, "The value"));
            });
        }

        [Fact]
        public void AddAndFetchEntries_TwoInstancesSameRegistryKey()
        {
            ManageKeyAndExecute(delegate(string theKeyName, RegistryKey theKey)
            {
                // A second, writable handle to the same subkey is opened by name, so the two
                // dictionaries share storage without sharing a RegistryKey object.
                using (RegistryKey theOtherKey = Registry.CurrentUser.OpenSubKey(theKeyName, true))
                {
                    RegistryBackedDictionary dict = new RegistryBackedDictionary(theKey);
                    dict["ThisIsKeyOne"] = "ThisIsValueOne";
                    dict["ThisIsKeyTwo"] = "This is value 2";

                    RegistryBackedDictionary otherDict = new RegistryBackedDictionary(theOtherKey);
                    otherDict["ThisIsKeyThree"] = "This is value 3";

                    // The count of 3 includes the entry written through the other instance, so the
                    // dictionary is expected to read from the registry rather than keep a private
                    // copy.
                    Assert.Equal(3, dict.Count);
                    Assert.Equal(dict.Count, otherDict.Count);

                    foreach (var key in dict.Keys)
                    {
                        Assert.Equal(dict[key], otherDict[key]);
                    }
                }
            });
        }

        /// <summary>
        /// The action receives both the subkey name and an open handle, so a test can open further
        /// handles to the same key by name.
        /// </summary>
        private void ManageKeyAndExecute(Action<string, RegistryKey> theAction)
        {
            // A new GUID as the subkey name keeps each run from colliding with existing keys or
            // with other tests.
            var keyName = Guid.NewGuid().ToString();
            try
            {
                // The handle is disposed before the finally block runs, so it is closed before the
                // subkey tree is deleted.
                using (RegistryKey theKey = Registry.CurrentUser.CreateSubKey(keyName))
                {
                    theAction(keyName, theKey);
                }
            }
            finally
            {
                // DeleteSubKeyTree removes the subkey and anything created beneath it, and sits in
                // finally so cleanup also happens when an assertion throws.
                Registry.CurrentUser.DeleteSubKeyTree(keyName);
            }
        }
    }
}
