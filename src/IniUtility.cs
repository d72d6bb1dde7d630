using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Ixmebex.EnterpriseLibrary.Common
{
    /// <summary>
    /// Thin wrappers over the Win32 private-profile (INI) API. No return value is checked, so write
    /// and read failures pass silently.
    /// </summary>
    public static class IniUtility
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string value, string path);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string path);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defVal, Byte[] retVal, int size, string path);

        /// <summary>
        /// 写INI文件
        /// </summary>
        public static void Write(string path, string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, path);
        }
        /// <summary>
        /// 读INI文件
        /// </summary>
        public static string ReadToString(string path, string section, string key)
        {
            StringBuilder temp = new StringBuilder(255);
            // Values longer than 254 characters are truncated, and a missing key or file gives an
            // empty string.
            GetPrivateProfileString(section, key, "", temp, temp.Capacity, path);
            return temp.ToString();
        }
        /// <summary>
        /// 读INI文件
        /// </summary>
        public static Byte[] ReadToByte(string path, string section, string key)
        {
            // Always returns the full 255-byte buffer; the bytes past the value's end are zero and
            // the returned count is not used to trim them.
            Byte[] temp = new Byte[255];
            GetPrivateProfileString(section, key, "", temp, temp.Length, path);
            return temp;
        }
    }
}
