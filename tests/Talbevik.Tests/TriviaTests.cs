/*
 * Checks TriviaSet and TriviaImporter. Each importer reads its sample file from the samples folder
 * beside the test assembly and skips entries whose right answer it cannot find. The tests also
 * check that Add skips case-only duplicates, that Save and Load round-trip units, and that
 * NextUnits walks the set cyclically.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Talbevik_Editor;
using Xunit;

namespace Talbevik.Tests
{
    public class TriviaTests
    {
        static string Sample(string name) => Path.Combine(Path.GetDirectoryName(typeof(TriviaTests).Assembly.Location), "samples", name);

        static void AssertUnit(TriviaSet set, string question, string answer, params string[] wrongs)
        {
            // Single needs the question to occur exactly once, so a duplicate import also fails
            // the check.
            var unit = set.Units.Single(u => u.Question == question);
            Assert.Equal(answer, unit.Answer);
            Assert.Equal(wrongs, unit.WrongAnswers);
        }

        [Fact]
        public void QriusityEntriesTakeTheOneBasedAnswerAndSkipABadIndex()
        {
            var set = new TriviaSet();

            // The right answer is chosen by a one-based index into the options; an entry whose
            // index names no option is left out, so two units remain.
            TriviaImporter.AddFromQriusity(set, Sample("qriusity.json"));

            Assert.Equal(2, set.Units.Count);
            AssertUnit(set, "Which sea creature has eight arms?", "Octopus", "Squid", "Starfish", "Jellyfish");
            AssertUnit(set, "What is the largest ocean on Earth?", "Pacific Ocean", "Atlantic Ocean", "Indian Ocean", "Arctic Ocean");
            // The entry's category is stored on the unit.
            Assert.Equal("sea life", set.Units[0].Category);
        }

        [Fact]
        public void OdinoEntriesTakeTheStarredAnswerAndSkipOneWithoutIt()
        {
            var set = new TriviaSet();

            TriviaImporter.AddFromOdinoFile(set, Sample("odino.txt"));

            Assert.Equal(2, set.Units.Count);
            AssertUnit(set, "What do sailors call the left side of a ship when facing the bow?", "Port", "Starboard", "Stern", "Keel");
            AssertUnit(set, "Which instrument measures the angle between the horizon and a star?", "Sextant", "Compass", "Barometer", "Telescope");
        }

        [Fact]
        public void LabmasterEntriesTakeTheNamedAnswerAndSkipOneNamingNoOption()
        {
            var set = new TriviaSet();

            TriviaImporter.AddFromLabmasterFile(set, Sample("labmaster.txt"));

            Assert.Equal(2, set.Units.Count);
            AssertUnit(set, "How many knots make one nautical mile per hour?", "One", "Ten", "Sixty", "One hundred");
            AssertUnit(set, "What is a ship's kitchen called?", "Galley", "Brig", "Bilge", "Crow's nest");
        }

        [Fact]
        public void AddSkipsAQuestionThatDiffersOnlyInCase()
        {
            var set = new TriviaSet();

            set.Add("Who sails?", "Sailors", "Cats", "Dogs", "Fish");
            // The second question differs only in letter case, so it is dropped and the first
            // answer is kept.
            set.Add("WHO SAILS?", "Pirates", "Cats", "Dogs", "Fish");

            Assert.Equal("Sailors", set.Units.Single().Answer);
        }

        [Fact]
        public void SaveThenLoadGivesTheSameUnits()
        {
            var set = new TriviaSet();
            // One unit has a category and one has none, so both cases are saved and read back.
            set.Add("Who sails?", "Sailors", "Cats", "Dogs", "Fish", "crew");
            set.Add("Who digs?", "Moles", "Birds", "Whales", "Crabs");
            var file = Path.GetTempFileName();

            set.Save(file);
            var loaded = TriviaSet.Load(file);

            Assert.Equal(
                set.Units.Select(u => new[] { u.Question, u.Answer, u.Wrong1, u.Wrong2, u.Wrong3, u.Category }),
                loaded.Units.Select(u => new[] { u.Question, u.Answer, u.Wrong1, u.Wrong2, u.Wrong3, u.Category }));
        }

        [Fact]
        public void LoadOfAFileNamingAnotherTypeGivesNull()
        {
            var file = Path.GetTempFileName();
            using (var stream = File.Create(file))
            {
                // A BinaryFormatter stream holding an ArrayList, not a TriviaSet, makes Load
                // answer null.
                new BinaryFormatter().Serialize(stream, new System.Collections.ArrayList { "not a set" });
            }

            Assert.Null(TriviaSet.Load(file));
        }

        [Fact]
        public void NextUnitsWrapsRoundTheEndOfTheSet()
        {
            var set = new TriviaSet();
            foreach (var q in new[] { "a", "b", "c" })
            {
                set.Add(q, "x", "y", "z", "w");
            }

            // With three units, the first call takes a and b; the second takes c, wraps to a, and
            // leaves Index at 1, the position after a.
            Assert.Equal(new[] { "a", "b" }, set.NextUnits(2).Select(u => u.Question));
            Assert.Equal(new[] { "c", "a" }, set.NextUnits(2).Select(u => u.Question));
            Assert.Equal(1, set.Index);
        }
    }
}
