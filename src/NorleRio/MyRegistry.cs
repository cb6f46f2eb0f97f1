using Microsoft.Win32;

namespace NorleRio {
    /// <summary>
    /// Reads registry values from a chosen view of the registry.
    /// </summary>
    public static class MyRegistry {
        public enum RegistryRoot { HKEY_LOCAL_MACHINE = (int)RegistryHive.LocalMachine }

        public enum SamDesiredFlag { KEY_WOW64_32KEY = (int)RegistryView.Registry32 }

        /// <summary>
        /// Returns the string value, or the empty string when the key or the value is absent.
        /// </summary>
        public static string GetRegistryValue(RegistryRoot root, string key, string valueName, SamDesiredFlag flag) {
            using (RegistryKey rk = RegistryKey.OpenBaseKey((RegistryHive)root, (RegistryView)flag))
            using (RegistryKey sub = rk.OpenSubKey(key)) {
                object v = (sub != null) ? sub.GetValue(valueName) : null;
                return (v != null) ? v.ToString() : string.Empty;
            }
        }
    }
}
