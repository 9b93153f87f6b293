/*
 * Builds the default table of random sea events and holds the shared settings the editor reads.
 * CreateDefaultEventSet passes each key, a bool format array and its text variants to
 * EventSet.Add, which groups variants under a lowercased key in one PlayerEvent. Once every Add is
 * done it shuffles each event's variants; callers then look an event up by key and draw text with
 * PlayerEvent.Pop, which cycles through the shuffled list. GlobalConfig's static constructor fills
 * its path fields and resource bytes once, before any of its static non-const members is first
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talbevik_Editor
{
    public class EventSystem
    {
        /// <summary>
        /// Returns a new EventSet on every call, so callers can change or reshuffle it without
        /// touching another caller's copy.
        /// </summary>
        public static EventSet CreateDefaultEventSet() {
            // Keys are lowercased inside Add, so an entry whose key differs only in letter case
            // from an earlier one would add its variants to that earlier event.
            EventSet d = new EventSet();

            // The bool array is stored unchanged as the event's ReplaceFormat; arrays differ in
            // length from one entry to the next, and nothing here checks them against the number
            // of variants.
            d.Add(new bool[] { true, true, true }, "Yer coxswain gets drunk and",
                "Your phone battery died and now you have no GPS.",
                "You left your favorite hat back at port.",
                "Sirens lure you off course, later you remember you're deaf.",
                "A peppery dinner causes violent sneezing knocking you off course.");

            d.Add(new bool[] { true }, "YE RUN AMUCK ON A REEF OFF MULLIGAN'S ISLAND!",
                "YE RUN AMUCK ON A REEF OFF MULLIGAN'S ISLAND!",
                "Your first mate wanted a glass-bottomed boat.");

            d.Add(new bool[] { true, false, false, false, false, true }, "      HIT BY AN ICEBERG!",
                "You hit a buoy!",
                "Hit by a meteorite!",
                "Hit and run by a Miata!",
                "Spilled grog dissolves the deck. What's in that stuff anyways?");

            d.Add(new bool[] { true, true, true, true }, "The great-great-grandfather of",
                "Mary Poppins requires rum punch.",
                "Why is the rum gone?",
                "It's cinco de mayo but you're all out of tequila. How are you going to make margaritas?",
                "Volstead throws your rum overboard, boldly striking a blow for the temperance movement. Thppth.",
                "Volstead throws your Bud Lite overboard. The whole crew agrees it was the right thing to do.");

            d.Add(new bool[] { true }, "HURRICANE SHREADS YOUR MAINSAIL!",
                "Pelicans shred your mainsail!",
                "Bob Dole shreds your mainsail!",
                "Baby ducks shred yer MAINSAIL!",
                "Tinkerbell shreds yer MAINSAIL!",
                "Ross Perot shreds yer MAINSAIL!",
                "Nickelback shreds yer MAINSAIL!",
                "Lobsters shred yer MAINSAIL!",
                "Van Halen shreds yer MAINSAIL!",
                "Shredder shreds yer MAINSAIL!");

            d.Add(new bool[] { true, true, true }, "A hurricane blows a flock of",
                "You come across huge lemon flavored icebergs. Wait a minute...",
                "Hurricane blows a flock of migrating children into your foremast",
                "You've found a new use for expendable crewmen.");

            d.Add(new bool[] { true }, "CAPTAIN'S HAT BLOWS OVERBOARD!",
                "Captain blows overboard!",
                "Flag falls off the mast!");

            d.Add(new bool[] { true, true, true }, "A fair wind and celeritous currents",
                "You bought a fastpass putting you ahead of the lines!",
                "You turn just at the right moment causing the blue sparks.");

            d.Add(new bool[] { true, false, true, true }, "WET DECK!",
                "Decals! Add sweet decals to your boat for speed.",
                "Rock, paper, scissors, hook! You win again!",
                "WET DECK! OSHA lodges an official complaint.");

            // Add does not trim keys, so the leading spaces here and the trailing spaces on the
            // next entry keep the two keys apart, giving two events with separate variant lists.
            d.Add(new bool[] { true }, "     LOOT A SPANISH GALLEON!",
                "LOOT A BUNCH OF ORPHANS!",
                "LOOT A FREIGHTER!",
                "LOOT THE QUEEN'S TUGBOAT!");

            d.Add(new bool[] { true }, "LOOT A SPANISH GALLEON!     ",
                "STEAL FROM PRINCE JOHN!",
                "BLACK FRIDAY SALES!",
                "LOOT AN ORPHANAGE!",
                "LOOT A FREIGHTER!",
                "LOOT THE QUEEN'S TUGBOAT!");

            d.Add(new bool[] { true }, "YER HUNG UP ON A SANDBAR IN DEAD MEN'S SHOALS!",
                "Yer hook's stuck in a treasure chest.",
                "Yer mired in a bloated whale carcass.",
                "Yer anchor snagged on the transatlantic cable.");

            d.Add(new bool[] { true }, "It's rainin' double hard!",
                "Chocolate rain!",
                "It's rainin' men!",
                "Its rainin magic blood!");

            d.Add(new bool[] { true }, "It's pouring rain . . .",
                "Chocolate rain!",
                "It's rainin' men!");

            d.Add(new bool[] { true, true, true }, "A fair breeze and fast currents",
                "Smee installed nitro in your ship!");

            d.Add(new bool[] { true }, "HELMSMAN FALLS ASLEEP AT THE WHEEL!",
                "Your helsman's head exploded.",
                "Oops, had the ship in reverse.");

            d.Add(new bool[] { true, false, true }, "Ride the trade winds . . .",
                "Raft a river of lava!");

            d.Add(new bool[] { true, false, true, true, true }, "  DRINKING WATER POISONED!",
                "A fat man broke the plank. Spend your next turn at HOME DEPOT.",
                "Spend the turn arguing with the helmsman about which side is port and which side is starboard.",
                "Your crew has an odd number of paddles causing the ship to drift in large circles.",
                "You bought limes instead of lemons and now everybody's got scurvy again. Ye cheap bastard.",
                "When life gives you lemons you exchange them for limes. Scurvy returns with a vengeance.",
                "You have a torid love affair with a mermaid who smells like starbucks. Pay child support.");

            d.Add(new bool[] { true, true, false, true }, "Gunnersmate drops a cannonball",
                "Gunnersmate gets a really bad splinter. It's like THIS BIG.",
                "The coxswain has a sunburn due to really sensitive skin.",
                "A sailor would like to renegotiate his salary.");

            d.Add(new bool[] { true }, "YE FOUND A TREASURE MAP!",
                "YE FOUND A MAGIC SMAP!");
                
            d.Add(new bool[] { true, true, false, true, true }, "THE CAPTAIN FINDS YOUR LAUGH",
                "Your crew sings a sea shanty which is so bad it actually kills your parrot.",
                "A seagull is stuck in your beard making you look awfully stupid.",
                "Your parrot takes a giant shit on the poop deck. Cleanup on aisle 10.",
                "You accidentally poke out your other eye while shaving. Way to go Captain Hook.",
                "Accidentally put your contact in with the wrong hand, save a fortune from Acuvue.");

            d.Add(new bool[] { true }, "      Ye ran out of limes!",
                "You are out of sprite!",
                "You are out of seven-up!");

            d.Add(new bool[] { true }, "YOU ARE OUT OF LIMES!",
                "OUT OF SPRITE",
                "OUT OF SEVEN-UP");

            d.Add(new bool[] { true, false, true, true }, " TERMITES EAT YOUR PEG LEG!",
                "Termites eat your parrot. Whittle a new one from scrimshaw.",
                "Termites eat your peg leg, go go gadget LOSE A TURN.");

            d.Add(new bool[] { true }, "YOU ARE CAUGHT IN A DENSE FOG!",
                "STUCK IN A CORN MAZE",
                "GPS SIGNAL LOST",
                "SUDDEN CASE OF VERTIGO",
                "A DARKNESS COVERS THE LAND",
                "IS IT LONGITUDE OR LATITUDE?");

            d.Add(new bool[] { true }, "    CAPTURE A GANG OF PETTY PIRATES.",
                "CAPTURED THE FRITO BANDITO.",
                "CAPTURED THE FLAG.");

            d.Add(new bool[] { true, false, true, true }, "Hurricane breaks yer mizzenmast.",
                "Your crew tries to play jenga on the deck. It just makes everybody angry.",
                "You see an albatross, a sign of good luck. Your crew tries to hit it with a cannon ball.",
                "The shadow of a massive shark is seen under the belly of the ship.");

            d.Add(new bool[] { true, false, true, true, true }, "CAPTURE A SPANISH TREASURE FLEET!",
                "You've found the legendary sunken treasure ship... of Coeur du Mer!",
                "Find a Lincoln penny stuck to your shoe.",
                "Found the legendary philosopher's stone.",
                "Find the secret decoder ring in a box of cracker jacks which leads to treasure!",
                "After taking out life insurance policies on several crewmates that you've never liked, they suddenly die under mysterious circumstances!");

            d.Add(new bool[] { true, false, true, true, true, true, true, true }, "FIND A HATBAND MADE OF PEARLS!",
                "FIND AN EARL MADE OF PEARL!",
                "FIND A SOLID GOLD HUBCAP!",
                "FIND A GOOSE THAT LAYS A GOLDEN CRAP!",
                "FORCIBLY EXTRACT ALL THE GOLD TEETH FROM YOUR CREW'S HEADS! This couldn't possibly lead to a mutiny later down the line!",
                "TAKE OUT A SECOND MORTGAGE ON YOUR GALLEON!",
                "RENT OUT THE SPARE BEDROOM IN YOUR SHIP!");

            // Must run after the last Add, because each event's Shuffle reorders only the variants
            // already present and resets its draw position to zero.
            d.Shuffle();
            return d;
        }
    }

    /// <summary>
    /// One event: its lookup key, its format flags and the text variants that Pop hands out in
    /// turn.
    /// </summary>
    [Serializable]
    public class PlayerEvent {
        public List<bool> ReplaceFormat;
        public List<string> Descs;
        public string Key;
        /// <summary>
        /// Position of the next variant Pop will return; it is always reduced modulo the variant
        /// count and reset by Shuffle.
        /// </summary>
        private int index;

        /// <summary>
        /// Leaves Key null and both lists empty, for code that builds an event and fills its
        /// members afterwards.
        /// </summary>
        public PlayerEvent() {
            this.ReplaceFormat = new List<bool>();
            this.Descs = new List<string>();
        }
        /// <summary>
        /// Copies the array into a new list, so later changes to the caller's array do not reach
        /// ReplaceFormat.
        /// </summary>
        public PlayerEvent(bool[] replaceFormat, string key) {
            this.Key = key;
            this.ReplaceFormat = replaceFormat.ToList();
            this.Descs = new List<string>();
        }

        public void Shuffle() {
            // OrderBy evaluates the key once per element and caches it, so each variant gets one
            // random sort key and the order stays consistent for the whole sort.
            this.Descs = (from d in this.Descs orderby Randomizer.Next() select d).ToList();
            // Restarts drawing at the first variant of the new order.
            this.index = 0;
        }

        /// <summary>
        /// Hands out variants round-robin without removing them; with three variants the index goes
        /// 0, 1, 2 and back to 0. If Descs is empty, reading element 0 throws before the modulo is
        /// reached.
        /// </summary>
        public string Pop() {
            string ret = this.Descs[this.index];
            // The modulo wraps the index back to zero once the last variant has been returned.
            this.index = (this.index + 1) % this.Descs.Count;
            return ret;
        }

    }

    /// <summary>
    /// Maps lowercased keys to their events; every public member lowercases its key argument, so
    /// lookups ignore letter case.
    /// </summary>
    [Serializable]
    public class EventSet {
        public Dictionary<string, PlayerEvent> DictEvents;

        public EventSet() {
            this.DictEvents = new Dictionary<string, PlayerEvent>();
        }

        /// <summary>
        /// Merges into any event already stored under the same key: the new variants are appended,
        /// while the first ReplaceFormat stored for that key is kept.
        /// </summary>
        public void Add(bool[] replaceFormat, string key, params string[] descs) {
            // The stored key, and the Key field of the new PlayerEvent, are both the lowercased
            // form.
            key = key.ToLowerInvariant();
            if(!this.Contains(key))
                this.DictEvents[key] = new PlayerEvent(replaceFormat, key);

            this.DictEvents[key].Descs.AddRange(descs);
        }

        public bool Contains(string key) {
            return this.DictEvents.ContainsKey(key.ToLowerInvariant());
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key; call Contains first when the key may be
        /// absent.
        /// </summary>
        public PlayerEvent Get(string key) {
            return this.DictEvents[key.ToLowerInvariant()];
        }

        /// <summary>
        /// Shuffles the variants of each event on its own; the order of the events in the
        /// dictionary is not changed.
        /// </summary>
        public void Shuffle() {
            foreach (PlayerEvent ev in this.DictEvents.Values) {
                ev.Shuffle();
            }
        }
    }

    /// <summary>
    /// Paths and data resolved once per process; the install directory comes from the location of
    /// the running assembly.
    /// </summary>
    public static class GlobalConfig {
        /// <summary>
        /// A compile-time constant, so reading it or UpdaterExe does not run the static
        /// constructor.
        /// </summary>
        public const int ML_SIZE = 306502;
        public const string UpdaterExe = "updater.exe";
        public static string DosBoxPath, TalbevikPath, DosBoxExe, DosBoxConf, RunPath, TriviaPackFile, MLOutFile, VersionFile;
        public static byte[] MLBytes;

        static GlobalConfig() {
            // Sets the protocol for the whole process, which affects every later web request that
            // uses ServicePointManager.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            bool testMode = Properties.Settings.Default.TestMode;
            GlobalConfig.RunPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            GlobalConfig.TriviaPackFile = System.IO.Path.Combine(GlobalConfig.RunPath, "triviapack.bin");
            // In test mode the DOSBox files come from a fixed absolute directory; otherwise they
            // sit beside the executable, and TalbevikPath, DosBoxExe, DosBoxConf and MLOutFile all
            // follow that choice.
            GlobalConfig.DosBoxPath = testMode ? @"D:\Data\Creations\Programming\Visual Studio 2015\Talbevik Editor\Dosbox" : GlobalConfig.RunPath;
            GlobalConfig.TalbevikPath = System.IO.Path.Combine(DosBoxPath, "talbevik");
            GlobalConfig.DosBoxExe = System.IO.Path.Combine(DosBoxPath, "dosbox.exe");
            GlobalConfig.DosBoxConf = System.IO.Path.Combine(DosBoxPath, "dosbox-0.74.conf");
            GlobalConfig.MLOutFile = System.IO.Path.Combine(TalbevikPath, "talbevik.ml");
            // Reads the embedded resource through the generated Resources class into a byte array.
            GlobalConfig.MLBytes = Properties.Resources.MLDATA;
            GlobalConfig.VersionFile = System.IO.Path.Combine(RunPath, "version.txt");
        }
    }
}
