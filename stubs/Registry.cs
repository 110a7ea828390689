// Stands in for the Registry library: reads values through Microsoft.Win32.Registry
// under a chosen root key (hive).
namespace Registry
{
    public class Registry
    {
        private Microsoft.Win32.RegistryKey root;

        // hive is a HKEY_* constant, e.g. 0x80000002 for HKEY_LOCAL_MACHINE.
        public void RootKey(uint hive)
        {
            root = Microsoft.Win32.RegistryKey.OpenBaseKey((Microsoft.Win32.RegistryHive)(int)hive, Microsoft.Win32.RegistryView.Default);
        }

        // The value, or null when the subkey or the value is missing.
        public object GetValue(string key, string name)
        {
            using (Microsoft.Win32.RegistryKey sub = root.OpenSubKey(key))
            {
                return sub == null ? null : sub.GetValue(name);
            }
        }
    }
}
