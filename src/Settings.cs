/*
 * Keeps application settings as named values under one per-user registry key. Each property reads
 * with a built-in default when the value is absent and writes straight through. All access goes
 * through the RegistryKey property. Flags are stored as "1"/"0", the timeout as text, and the
 * printer list as a string array serialized with CompactJson. Port and HttpRequestTimeout catch
 * errors and fall back to defaults; the other properties let registry or cast errors reach the
 * caller.
 */
using System;
using Microsoft.Win32;
using CompactJson;

namespace DradeZa
{
    public static class Settings
    {
        private const String subKey = "SOFTWARE\\KT";

        /// <summary>
        /// Creates the subkey under HKEY_CURRENT_USER if it is missing, then opens it writable. A
        /// new key object is opened on every property access.
        /// </summary>
        private static RegistryKey RegistryKey { get { if (Registry.CurrentUser.OpenSubKey(subKey) == null) { Registry.CurrentUser.CreateSubKey(subKey); } return Registry.CurrentUser.OpenSubKey(subKey, true); } }
        /// <summary>
        /// True unless the stored Server value is empty or reading it throws. An absent value
        /// yields the non-empty default, so this is true until an empty string is stored.
        /// </summary>
        public static bool ServerInitialized { get { try { return !string.IsNullOrEmpty(Server); } catch { return false; } } }
        /// <summary>
        /// Both defaults are non-empty, so this stays false until an empty UserId or Password is
        /// stored.
        /// </summary>
        public static bool NeedCredentials { get { return string.IsNullOrEmpty(UserId) || string.IsNullOrEmpty(Password); } }

        public static String Server { get { return (String)RegistryKey.GetValue("Server", "192.168.0.20"); } set { RegistryKey.SetValue("Server", value); } }
        public static String Port
        {
            get
            {
                // The String cast throws if the value is stored as a non-string type. That error
                // is caught here and the default is returned.
                try { return (String)RegistryKey.GetValue("Port", "11015"); }
                catch (Exception) { return "11015"; }
            }
            set
            {
                // If writing fails, the default is written instead, and that second write is not
                // guarded.
                try { RegistryKey.SetValue("Port", value); }
                catch (Exception) { RegistryKey.SetValue("Port", "11015"); }
            }
        }
        public static int HttpRequestTimeout
        {
            get
            {
                // 300000 ms (5 minutes) where the value is absent or not a number.
                try { return int.Parse((String)RegistryKey.GetValue("HttpRequestTimeout", "300000")); }
                catch (Exception) { return 300000; }
            }
            set
            {
                // Stored as decimal text; for example, 60000 is saved as "60000".
                try { RegistryKey.SetValue("HttpRequestTimeout", value.ToString()); }
                catch (Exception) { RegistryKey.SetValue("HttpRequestTimeout", "300000"); }
            }
        }
        public static String UserId { get { return (String)RegistryKey.GetValue("UserId", "operator"); } set { RegistryKey.SetValue("UserId", value); } }
        public static String Password { get { return (String)RegistryKey.GetValue("Password", "<PASSWORD>"); } set { RegistryKey.SetValue("Password", value); } }
        /// <summary>
        /// Reads as true when the value is absent. Any stored value other than exactly "1" reads as
        /// false.
        /// </summary>
        public static bool SaveLogin { get { return "1" == (String)RegistryKey.GetValue("SaveLogin", "1"); } set { RegistryKey.SetValue("SaveLogin", value ? "1" : "0"); } }
        public static bool SavePassword { get { return "1" == (String)RegistryKey.GetValue("SavePassword", "1"); } set { RegistryKey.SetValue("SavePassword", value ? "1" : "0"); } }
        /// <summary>
        /// Returns the raw stored text, without the character swap that Printers applies.
        /// </summary>
        public static String PrintersStr { get { var printersStr = (String)RegistryKey.GetValue("Printers", ""); printersStr = printersStr.Replace('\\', '’'); if (!String.IsNullOrEmpty(printersStr)) { var printers = Converter.Deserialize<String[]>(printersStr); } return (String)RegistryKey.GetValue("Printers", ""); } }
        public static String[] Printers
        {
            get
            {
                var printersStr = (String)RegistryKey.GetValue("Printers", "");
                // Every backslash is swapped for ’ before deserializing, and each ’ is turned back
                // into a backslash afterwards. As a result, the JSON reader never sees a
                // backslash.
                printersStr = printersStr.Replace("\\", "’");
                // Empty or absent text yields an empty array rather than a parse.
                String[] printers = (String.IsNullOrEmpty(printersStr)) ? new String[] { } : Converter.Deserialize<String[]>(printersStr);
                String[] printers_ = new String[printers.Length];
                for (int i = 0; i < printers.Length; i++) { printers_[i] = printers[i].Replace("’", "\\"); }
                return printers_;
            }
            // An empty array is stored as "", which the getter reads back as an empty array.
            set { RegistryKey.SetValue("Printers", value.Length > 0 ? Converter.Serialize(value) : ""); }
        }
        public static String DefaultPrinter { get { return (String)RegistryKey.GetValue("DefaultPrinter", ""); } set { RegistryKey.SetValue("DefaultPrinter", value); } }
        public static String SelectedPrinter { get { return (String)RegistryKey.GetValue("SelectedPrinter", ""); } set { RegistryKey.SetValue("SelectedPrinter", value); } }
        /// <summary>
        /// Option for Warehouse Runner 2
        /// </summary>
        public static bool EW_ScanWithAdd { get { return "1" == (String)RegistryKey.GetValue("EW_ScanWithAdd", "0"); } set { RegistryKey.SetValue("EW_ScanWithAdd", value ? "1" : "0"); } }
    }
}
