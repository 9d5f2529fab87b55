/*
 * Reads and writes values under one settings key in the current-user and local-machine registry
 * hives. The two key properties open that key for reading and writing, creating it when absent,
 * and return the open key. The caller owns that key and must dispose it. The typed get and set
 * helpers build on these properties, except the machine getter, which opens the key read-only.
 */
using Microsoft.Win32;

namespace Priberex.Merced.Utilities
{
    public class RegistryUtilities
    {
        public const string SettingsKey = @"Software\PRIBEREX\Prilator\Settings";

        public static RegistryKey CurrentUserSettingsKey
        {
            get
            {
                RegistryKey installKey = Registry.CurrentUser.OpenSubKey(SettingsKey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (installKey == null)
                {
                    installKey = Registry.CurrentUser.CreateSubKey(SettingsKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                return installKey;
            }
        }

        public static RegistryKey LocalMachineSettingsKey
        {
            get
            {
                RegistryKey installKey = Registry.LocalMachine.OpenSubKey(SettingsKey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (installKey == null)
                {
                    installKey = Registry.LocalMachine.CreateSubKey(SettingsKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                return installKey;
            }
        }

        public static T GetUserSettingsValue<T>(RegistryKey SettingsKey, string keyName, T defaultValue)
        {
            // The stored object is cast to T, so T must match what the registry returns, for
            // example int for a DWORD. A mismatched type throws InvalidCastException, and a
            // missing value yields defaultValue.
            T retVal = (T)SettingsKey.GetValue(keyName, defaultValue);

            return retVal;
        }

        public static void SetUserSettingsValue<T>(RegistryKey SettingsKey, string keyName, T value)
        {
            SettingsKey.SetValue(keyName, value);
        }

        public static T GetUserSettingsValue<T>(string keyName, T defaultValue)
        {
            return GetUserSettingsValue(CurrentUserSettingsKey, keyName, defaultValue);
        }

        public static void SetUserSettingsValue<T>(string keyName, T value)
        {
            SetUserSettingsValue(CurrentUserSettingsKey, keyName, value);
        }

        public static T GetMachineSettingsValue<T>(string keyName, T defaultValue)
        {
            using (RegistryKey machineKey = Registry.LocalMachine.OpenSubKey(SettingsKey, RegistryKeyPermissionCheck.ReadSubTree))
            {
                // Opens the key read-only and does not create it; if the key is absent,
                // defaultValue is returned.
                return machineKey == null ? defaultValue : GetUserSettingsValue(machineKey, keyName, defaultValue);
            }
        }

        public static void SetMachineSettingsValue<T>(string keyName, T value)
        {
            // Goes through LocalMachineSettingsKey, which creates the key if it does not exist.
            SetUserSettingsValue(LocalMachineSettingsKey, keyName, value);
        }
    }
}
