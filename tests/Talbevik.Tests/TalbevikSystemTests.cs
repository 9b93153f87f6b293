/*
 * Checks TalbevikSystem.InjectIntoTalbevikML on the bundled script and pack and on a small built
 * script: it writes trivia units into the game's script bytes and keeps their length. It also
 * checks MLManager's list of byte arrays. Helpers split the result into CRLF lines and take the
 * quoted text of a line through BreakQuotedLine.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Talbevik_Editor;
using Xunit;

namespace Talbevik.Tests
{
    public class TalbevikSystemTests
    {
        static TriviaUnit[] PackUnits() => TriviaSet.Load(GlobalConfig.TriviaPackFile).Units.ToArray();

        static string[] Lines(byte[] ml) => Encoding.ASCII.GetString(ml).Split(new[] { "\r\n" }, System.StringSplitOptions.None);

        static string Middle(string line)
        {
            TalbevikSystem.BreakQuotedLine(line, out _, out var middle, out _);
            return middle;
        }

        [Fact]
        public void InjectingThePackPutsAQuestionAndItsAnswerAtTheSetV20Slot()
        {
            var units = PackUnits();

            var ml = TalbevikSystem.InjectIntoTalbevikML(GlobalConfig.MLBytes, units);

            Assert.Equal(GlobalConfig.ML_SIZE, ml.Length);
            var lines = Lines(ml).ToList();
            var top = lines.IndexOf(":RED1");
            // The question sits in the run of quoted lines starting two lines below :RED1; their
            // inner texts, trimmed and joined with spaces, must give the first unit's question.
            var question = lines.Skip(top + 2).TakeWhile(l => l.StartsWith("\"")).Select(l => Middle(l).Trim());
            Assert.Equal(units[0].Question, string.Join(" ", question).Trim());
            var set = lines.FindIndex(top, l => l.StartsWith("SET V20"));
            // The last digit of the SET V20 line is the answer's offset below it, so for "SET V20
            // = 3" the answer is read three lines further down.
            var slot = int.Parse(Regex.Match(lines[set], @"\d$").Value);
            Assert.Equal(units[0].Answer, Middle(lines[set + slot]));
        }

        [Fact]
        public void AnEventLineIsReplacedAndALineWhoseFlagIsFalseIsKept()
        {
            var original = Lines(GlobalConfig.MLBytes);

            var lines = Lines(TalbevikSystem.InjectIntoTalbevikML(GlobalConfig.MLBytes, PackUnits()));

            Assert.Contains("\"CAPTAIN'S HAT BLOWS OVERBOARD!\"", original);
            Assert.DoesNotContain("\"CAPTAIN'S HAT BLOWS OVERBOARD!\"", lines);
            // WET DECK! is four lines whose second one has a false flag.
            var wetDeck = original.ToList().IndexOf("\"WET DECK!\"");
            // The false-flag line is found again by its text, and the line after it must have
            // changed.
            var kept = lines.ToList().IndexOf(original[wetDeck + 1]);
            Assert.NotEqual(-1, kept);
            Assert.NotEqual(original[wetDeck + 2], lines[kept + 1]);
        }

        [Fact]
        public void ADeficitTooSmallForAQuotedLineFillsTheEmptyLineOfAWrongSection()
        {
            var script = string.Join("\r\n", ":RED1", "\"\"", "\"Old question\"", "", "SET V20 = 1",
                "\"Slot\"", "\"Slot\"", "\"Slot\"", "\"Slot\"", "\"Slot\"",
                "\"WRONG! The answer was:\"", "\"    \"", "\"\"", "GOTO NEXT1", "");
            // The answers take two bytes less than their slots, whichever slot is blanked.
            var unit = new TriviaUnit("New question", "Ansr", "Wrg1", "Wrg2", "W3", "");

            // The script is padded with NULs so that the input has the full ML_SIZE length.
            var ml = TalbevikSystem.InjectIntoTalbevikML(Encoding.ASCII.GetBytes(script.PadRight(GlobalConfig.ML_SIZE, '\0')), new[] { unit });

            Assert.Equal(GlobalConfig.ML_SIZE, ml.Length);
            // Index 12 is the empty quoted line after the spaces line of the WRONG section; its
            // two added spaces take up the two spare bytes and keep the length.
            Assert.Equal("\"  \"", Lines(ml)[12]);
        }

        [Fact]
        public void TheFileOverloadWritesTheOutputOnlyWhenTheLengthHolds()
        {
            var input = Path.GetTempFileName();
            var output = Path.GetTempFileName();
            File.WriteAllBytes(input, GlobalConfig.MLBytes);
            File.Delete(output);

            TalbevikSystem.InjectIntoTalbevikML(input, output, PackUnits());

            var injected = File.ReadAllBytes(output);
            Assert.Equal(GlobalConfig.ML_SIZE, injected.Length);
            Assert.NotEqual(GlobalConfig.MLBytes, injected);

            // A too-short input leaves the existing output as it was; once the output is deleted,
            // the same input is written out unchanged.
            File.WriteAllText(input, "\"too short\"\r\n");
            TalbevikSystem.InjectIntoTalbevikML(input, output, PackUnits());
            Assert.Equal(injected, File.ReadAllBytes(output));

            File.Delete(output);
            TalbevikSystem.InjectIntoTalbevikML(input, output, PackUnits());
            Assert.Equal(File.ReadAllBytes(input), File.ReadAllBytes(output));
        }

        [Fact]
        public void MLManagerPopsFirstInFirstOutThenNull()
        {
            var manager = new MLManager();
            manager.MLFileConfigs.Add(new byte[] { 1 });
            manager.MLFileConfigs.Add(new byte[] { 2 });

            // Pop hands back the arrays in the order they were added and removes each one; once
            // the list is empty it answers null.
            Assert.Equal(new byte[] { 1 }, manager.Pop());
            Assert.Equal(new byte[] { 2 }, manager.Pop());
            Assert.Null(manager.Pop());
            Assert.Empty(manager.MLFileConfigs);
        }
    }
}
