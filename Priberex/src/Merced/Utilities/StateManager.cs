/*
 * Mirrors the values under one registry key in an in-memory Hashtable. The constructor reads every
 * value name from the key through SetPropertyValue, so loading also writes each value straight
 * back. Each setter updates the table and the key at once, and Dispose calls Save, which writes
 * every entry again. Booleans are kept as 1 or 0 ints, and the typed getters return the caller's
 * default when an entry is missing or holds another type.
 */
namespace Priberex.Merced.Utilities
{
	using System;
	using System.Collections;
	using Microsoft.Win32;

	public class StateManager: IDisposable
	{
		#region Fields

		private Hashtable _states;
		private RegistryKey _rootKey;

		#endregion

		#region Constructors + Destructor

		public StateManager() : this(RegistryUtilities.CurrentUserSettingsKey)
		{
		}

		public StateManager(RegistryKey rootKey)
		{
			// Must be assigned before Load, which reads and writes through RootKey.
			_rootKey = rootKey;

			Load();
		}

		#endregion

		#region IDisposable methods

		public void Dispose()
		{
			Save();
		}

		#endregion

		#region Public methods

		public void SetPropertyValue(string property, object value)
		{
			// The Hashtable indexer adds a new key or replaces the old value, so setting a
			// property twice keeps only the last value.
			States[property] = value;

			// Save the key into the registry
			SaveKey(property, value);
		}

		public void SetPropertyValue(string property, bool boolValue)
		{
			// Stored as an int, so GetPropertyValueAsBool later reads any nonzero int as true.
			int intValue = (boolValue ? 1 : 0);

			SetPropertyValue(property, intValue);
		}

		public object GetPropertyValue(string property)
		{
			object val = null;

			// An unknown property yields null, which the typed getters treat as "use the default".
			if (States.ContainsKey(property))
			{
				val = States[property];
			}

			return val;
		}

		// type helpers
		public string GetPropertyValueAsString(string property, string defaultValue)
		{
			string val = defaultValue;
			object o = GetPropertyValue(property);
			if (o != null && o is string)
			{
				val = (string)o;
			}
			return val;
		}

		public bool GetPropertyValueAsBool(string property, bool defaultValue)
		{
			bool val = defaultValue;
			object o = GetPropertyValue(property);
			// Only a boxed int counts; a stored string such as "1" falls back to defaultValue.
			if (o != null && o is int)
			{
				int intVal = (int)o;
				val = (intVal != 0);
			}
			return val;
		}

		public int GetPropertyValueAsInt(string property, int defaultValue)
		{
			int val = defaultValue;
			object o = GetPropertyValue(property);
			if (o != null && o is int)
			{
				val = (int)o;
			}
			return val;
		}

		public void Save()
		{
            using (LogMethodInfoScope.Create())
			{
				// SaveKey does not change the table, so iterating its keys here is not disturbed.
				foreach (string key in States.Keys)
				{
					object value = States[key];

					SaveKey(key, value);
				}
			}
		}

		#endregion

		#region Private methods

		private void SaveKey(string key, object value)
		{
			// RegistryKey.SetValue picks the registry value kind from the object's type, for
			// example int to DWORD and string to String.
			RootKey.SetValue(key, value);
			LogUtilities.LogMethodInfo(string.Format("Saved state: key = {0}; value = {1}", key, value.ToString()));
		}

		private void Load()
		{
			using (LogMethodInfoScope.Create())
			{
				string[] keys = RootKey.GetValueNames();

				foreach (string key in keys)
				{
					// Going through SetPropertyValue fills the table and also rewrites this same
					// value to the key.
					object value = RootKey.GetValue(key);
					// Set the state property
					SetPropertyValue(key, value);
					
					LogUtilities.LogMethodInfo(string.Format("Loaded state: key = {0}; value = {1}", key, value.ToString()));
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>Gets the state hashtable.</summary>
		private Hashtable States
		{
			get
			{
				// Created on first access, so the table exists even before Load adds anything.
				if (_states == null)
				{
					_states = new Hashtable();
				}
				return _states;
			}
		}

		/// <summary>Gets the root registry key.</summary>
		private RegistryKey RootKey
		{
			get
			{
				return _rootKey;
			}
		}

		#endregion
	}
}
