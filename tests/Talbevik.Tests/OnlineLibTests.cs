/*
 * Checks how OnlineLib.CollapseVersions turns a version list, one "version|files|note" line per
 * release, into the download URLs of files newer than the current version, and gives back the
 * newest version seen through its out parameter.
 */
using System.Globalization;
using System.Linq;
using SharedLibs;
using Xunit;

namespace Talbevik.Tests
{
    public class OnlineLibTests
    {
        /// <summary>
        /// In the first case Pack.bin from 1.1 and pack.bin from 1.2 count as one file, so only the
        /// 1.2 copy is fetched; a line that does not parse, and versions at or below 1.0, add
        /// nothing.
        /// </summary>
        [Theory]
        [InlineData("1.1|Pack.bin,version.txt|first\nnot a version line\n1.2|pack.bin|second\n0.9|old.txt|older\n1|same.txt|current")]
        [InlineData("1.2|pack.bin|second\n1.1|pack.bin,version.txt|first\n1.0|x|y|z")]
        public void CollapseVersionsKeepsTheNewestCopyOfEachFile(string versions)
        {
            var lib = new OnlineLib("http://127.0.0.1:1/updates");

            var files = lib.CollapseVersions(1.0, versions, out double latest);

            Assert.Equal(1.2, latest);
            Assert.Equal(
                new[] { "http://127.0.0.1:1/updates/1.1/version.txt", "http://127.0.0.1:1/updates/1.2/pack.bin" },
                files.OrderBy(f => f));
        }

        [Fact]
        public void CollapseVersionsReadsAndWritesDottedVersionsUnderACommaLocale()
        {
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE the comma is the decimal separator, so this checks that "1.2" is neither
            // read as 12 nor written into the URL as "1,2".
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var files = new OnlineLib("http://127.0.0.1:1/updates").CollapseVersions(1.0, "1.2|pack.bin|newer", out double latest);

                Assert.Equal(1.2, latest);
                Assert.Equal(new[] { "http://127.0.0.1:1/updates/1.2/pack.bin" }, files);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CollapseVersionsOfNoTextGivesNull()
        {
            var lib = new OnlineLib("http://127.0.0.1:1/updates/");

            // Whitespace-only text gives null rather than an empty list, and latest stays 0.
            Assert.Null(lib.CollapseVersions(1.0, " ", out double latest));
            Assert.Equal(0, latest);
        }

        [Fact]
        public void CollapseVersionsWithNothingNewerReportsTheCurrentVersion()
        {
            var lib = new OnlineLib("http://127.0.0.1:1/updates");

            var files = lib.CollapseVersions(1.5, "1.2|pack.bin|older", out double latest);

            Assert.Empty(files);
            Assert.Equal(1.5, latest);
        }
    }
}
