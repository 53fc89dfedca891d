using System.Collections;
using Microsoft.Win32;

namespace GarveVia.Auxiliary
{
    /// <summary>
    /// Values under HKEY_CURRENT_USER. A list is stored as LISP text, e.g. (0 2 1 0 0), and read back
    /// as List&lt;object&gt;; a string[] is a multi-string value.
    /// </summary>
    public class RegistryUtil
    {
        /// <summary>
        /// With a null name, the value names of the key, or null when the key does not exist.
        /// </summary>
        public static object GetReg(string path, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key == null)
                    return null;
                if (name == null)
                    return key.GetValueNames();

                object value = key.GetValue(name);
                if (value is string text && text.StartsWith("("))
                    return ToolKit.ParseStringToList(text);
                return value;
            }
        }

        /// <summary>
        /// Returns the value stored.
        /// </summary>
        public static object SetReg(string path, string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                if (value is string[] lines)
                    key.SetValue(name, lines, RegistryValueKind.MultiString);
                else if (value is IEnumerable list && !(value is string))
                    key.SetValue(name, ToolKit.ToLispString(list));
                else
                    key.SetValue(name, value.ToString());
            }
            return value;
        }

        public static void DelReg(string path, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path, true))
            {
                key?.DeleteValue(name, false);
            }
        }
    }
}
