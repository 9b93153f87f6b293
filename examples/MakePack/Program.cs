/*
 * Builds one trivia pack from several source files, each in a named layout, and saves it to the
 * path given first.
 */
using System;
using Talbevik_Editor;

namespace MakePack
{
    /// <summary>
    /// Makes a trivia pack: MakePack pack.bin (-qriusity|-odino|-labmaster) file ...
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // The pack path must be followed by layout and file pairs, so the count must be odd
            // and at least 3. For example, 5 arguments make the path plus two pairs.
            if (args.Length < 3 || args.Length % 2 == 0)
            {
                Console.WriteLine("Usage: MakePack <pack.bin> (-qriusity|-odino|-labmaster) <file> ...");
                return 1;
            }

            var set = new TriviaSet();

            for (var i = 1; i < args.Length; i += 2)
            {
                switch (args[i].ToLowerInvariant())
                {
                case "-qriusity": TriviaImporter.AddFromQriusity(set, args[i + 1]); break;
                case "-odino": TriviaImporter.AddFromOdinoFile(set, args[i + 1]); break;
                case "-labmaster": TriviaImporter.AddFromLabmasterFile(set, args[i + 1]); break;
                default:
                    Console.WriteLine("Unknown layout " + args[i]);
                    return 1;
                }
            }

            // The pack is saved only when every layout was recognised.
            set.Save(args[0]);
            Console.WriteLine($"{set.Units.Count} questions in {args[0]}");
            return 0;
        }
    }
}
