/*
 * Checks that values written through one IniFile are read back by a fresh instance on the same
 * path, both one key at a time and as a list of sections. xUnit calls Dispose after the test, and
 * Dispose deletes this instance's temporary folder if it exists.
 */
using BRADEZA.SolviMex.Core.Serialisation.Ini;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace XTool.Tests.Core
{
    public class IniFileTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "xtool-ini-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void WrittenKeysAreReadBackFromANewInstance()
        {
            string path = Path.Combine(folder, "Provider.ini");
            using (var ini = new IniFile(path))
            {
                ini.WriteToIni("User", "u1", "ProvA");
                ini.WriteToIni("Password", "p1", "ProvA");
                ini.WriteToIni("User", "u2", "ProvB");
            }

            using var reread = new IniFile(path);
            Assert.Equal("u2", reread.ReadIniKey("User", "ProvB"));
            // Each section comes back as its name followed by its values in write order, so ProvA
            // yields ProvA, u1, p1.
            var sections = reread.ReadAllKeysInSections().Select(s => s.Cast<string>().ToArray()).ToList();
            Assert.Equal(new[] { "ProvA", "u1", "p1" }, sections[0]);
            Assert.Equal(new[] { "ProvB", "u2" }, sections[1]);
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
