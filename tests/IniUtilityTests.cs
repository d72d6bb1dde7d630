/*
 * Round-trips values through IniUtility on a temporary file, and checks that FolderString follows
 * the SystemRoot environment variable.
 */
using System;
using System.IO;
using System.Text;
using Ixmebex.EnterpriseLibrary.Common.StringUtility;
using Xunit;

namespace Ixmebex.EnterpriseLibrary.Common.Tests
{
    public class IniUtilityTests
    {
        [Fact]
        public void WriteThenReadKeysInTwoSections()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                IniUtility.Write(path, "db", "server", "old");
                IniUtility.Write(path, "app", "title", "中文标题");
                IniUtility.Write(path, "db", "user", "sa");
                IniUtility.Write(path, "db", "server", "127.0.0.1");

                // Sections keep the order they were first written in. Rewriting a key replaces its
                // value in place, a new key joins the end of its section, and lines end in \n.
                Assert.Equal("[db]\nserver=127.0.0.1\nuser=sa\n[app]\ntitle=中文标题\n", File.ReadAllText(path));
                // Section and key names match in any case; a missing key or a missing file reads
                // as an empty string.
                Assert.Equal("127.0.0.1", IniUtility.ReadToString(path, "DB", "Server"));
                Assert.Equal("中文标题", IniUtility.ReadToString(path, "app", "title"));
                Assert.Equal("", IniUtility.ReadToString(path, "app", "missing"));
                Assert.Equal("", IniUtility.ReadToString(path + ".none", "db", "user"));

                // ReadToByte returns a 255-byte buffer with the UTF-8 value at its start, and all
                // zeros for a missing key.
                byte[] bytes = IniUtility.ReadToByte(path, "db", "user");
                Assert.Equal(255, bytes.Length);
                Assert.Equal("sa", Encoding.UTF8.GetString(bytes, 0, 2));
                Assert.All(IniUtility.ReadToByte(path, "db", "missing"), b => Assert.Equal(0, b));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FolderStringReadsSystemRoot()
        {
            // The variable is set for the whole process; SystemDirectory is WindowsDirectory plus
            // /system32.
            Environment.SetEnvironmentVariable("SystemRoot", "/srv/Windows");
            Assert.Equal("/srv/Windows", FolderString.WindowsDirectory);
            Assert.Equal("/srv/Windows/system32", FolderString.SystemDirectory);
        }
    }
}
