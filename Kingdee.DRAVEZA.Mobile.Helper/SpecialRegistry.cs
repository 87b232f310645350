/*
 * Reads a registry value from the 64-bit view, which a 32-bit process does not see through the
 * plain Registry keys.
 */
using Microsoft.Win32;
using System;

namespace Kingdee.DRAVEZA.Mobile.Helper
{
    public class SpecialRegistry
    {
        /// <summary>
        /// hiveName as RegistryKey.ToString gives it (HKEY_LOCAL_MACHINE...); an absent key or value
        /// gives "", a multi-string value its first string.
        /// </summary>
        public static string Get64BitRegistryKey(string hiveName, string keyPath, string valueName)
        {
            RegistryHive hive = (RegistryHive)Enum.Parse(typeof(RegistryHive), hiveName.Replace("HKEY_", "").Replace("_", ""), true);
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
            using (RegistryKey key = baseKey.OpenSubKey(keyPath))
            {
                object value = key == null ? null : key.GetValue(valueName);
                string[] values = value as string[];
                if (values != null)
                    return values.Length > 0 ? values[0] : "";
                return value == null ? "" : value.ToString();
            }
        }
    }
}
