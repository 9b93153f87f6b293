/*
 * Main starts the WinForms editor window. Test shuffles the trivia pack and injects 120 units into
 * the base bytes. It writes the result and runs DOSBox on it. It then listens to the default
 * playback device for five seconds, and it tries new shuffles until a run is silent.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using NAudio.CoreAudioApi;

namespace Talbevik_Editor
{
    static class Program
    {
        private static void Test()
        {
            Randomizer.SetSeed(1);
            var set = TriviaSet.Load(GlobalConfig.TriviaPackFile);

            while (true)
            {
                set.Shuffle();
                var units = set.NextUnits(120).ToList();
                byte[] ml = TalbevikSystem.InjectIntoTalbevikML(GlobalConfig.MLBytes, units);

                System.IO.File.WriteAllBytes(GlobalConfig.MLOutFile, ml);
                var proc = Helper.LaunchProcess(
                    GlobalConfig.DosBoxPath, GlobalConfig.DosBoxExe,
                    $"-noconsole -conf \"{GlobalConfig.DosBoxConf}\"");

                // The enumerator is disposed at once, and only the endpoint it returned is used
                // afterwards.
                MMDevice endpoint = null;

                using (var enumerator = new MMDeviceEnumerator())
                {
                    endpoint = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Console);
                }

                var sw = System.Diagnostics.Stopwatch.StartNew();
                float max_volume = 0;

                // Sampling every 500 ms gives about ten peak readings on a 0 to 1 scale, so sound
                // between readings goes unseen.
                while (sw.Elapsed.TotalSeconds < 5)
                {
                    max_volume = Math.Max(max_volume, endpoint.AudioMeterInformation.MasterPeakValue);
                    System.Threading.Thread.Sleep(500);
                }

                // The emulator is asked to close and given up to five seconds before its handle is
                // released.
                proc.CloseMainWindow();
                proc.WaitForExit(5000);
                proc.Dispose();

                // A silent run ends the loop, leaving its script in place.
                if (max_volume > 0) continue;
                break;
            }
        }

        /// <summary>
        /// WinForms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new WndMain());
        }
    }
}
