using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NAudio.Wave;
using Talbevik_Editor;
using Xunit;

namespace Talbevik.Tests
{
    public class WndMainTests : IDisposable
    {
        /// <summary>
        /// Closes a launcher that a failed test left open, so that the next one can run.
        /// </summary>
        public void Dispose()
        {
            foreach (var form in Application.OpenForms.OfType<WndMain>().ToArray())
                form.Invoke((Action)form.Close);
        }

        /// <summary>
        /// Mono's WinForms posts every BackgroundWorker's completion to the thread that made the
        /// process's first control, so every launcher runs on this one UI thread.
        /// </summary>
        static readonly BlockingCollection<Action> UiThread = StartUiThread();

        static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var ui = new Thread(() => {
                foreach (var run in work.GetConsumingEnumerable())
                    run();
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            return work;
        }

        /// <summary>
        /// Runs the launcher as Program.Main does, in the given culture if any, until its main
        /// window shows; closed is set once Main returns.
        /// </summary>
        static WndMain StartLauncher(out ManualResetEventSlim closed, CultureInfo culture = null)
        {
            var main = typeof(WndMain).Assembly.GetType("Talbevik_Editor.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var done = closed = new ManualResetEventSlim();
            UiThread.Add(() => {
                var before = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = culture ?? before;
                main.Invoke(null, null);
                CultureInfo.CurrentCulture = before;
                done.Set();
            });

            // The main window shows once the worker has made the first script.
            WndMain form = null;
            WaitFor(() => (form = Application.OpenForms.OfType<WndMain>().FirstOrDefault(f => f.Visible)) != null);
            return form;
        }

        static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 600 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        static T OnUi<T>(WndMain form, Func<T> read) => (T)form.Invoke(read);

        static T Field<T>(WndMain form, string name) =>
            (T)typeof(WndMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        static void AssertTheScriptHoldsAQuestionOf(string pack)
        {
            var ml = File.ReadAllBytes(GlobalConfig.MLOutFile);
            Assert.Equal(GlobalConfig.ML_SIZE, ml.Length);
            var text = Encoding.ASCII.GetString(ml);
            Assert.Contains(TriviaSet.Load(pack).Units, u => text.Contains("\"" + u.Question.Substring(0, 20)));
        }

        /// <summary>
        /// Under Mono the DOSBox stand-in runs as mono-sgen, so it is found by the exe in its
        /// command line. Answers its id and the arguments after the exe, or 0.
        /// </summary>
        static int FindDosBox(out string[] args)
        {
            args = null;
            foreach (var dir in Directory.GetDirectories("/proc")) {
                string[] command;
                try {
                    command = File.ReadAllText(Path.Combine(dir, "cmdline")).TrimEnd('\0').Split('\0');
                } catch (Exception) {
                    continue;
                }
                var exe = Array.IndexOf(command, GlobalConfig.DosBoxExe);
                if (exe >= 0 && int.TryParse(Path.GetFileName(dir), out var pid)) {
                    args = command.Skip(exe + 1).ToArray();
                    return pid;
                }
            }
            return 0;
        }

        [Fact]
        public void TheLauncherMakesItsFirstScriptLoopsItsMusicAndWritesTheScriptOnClosing()
        {
            File.Delete(GlobalConfig.MLOutFile);
            var form = StartLauncher(out var closed);

            var player = Field<IWavePlayer>(form, "WavePlayer");
            Assert.Equal(PlaybackState.Playing, OnUi(form, () => player.PlaybackState));
            // The launcher's own handler runs first: after it, at talbevik.wav's end, the music
            // plays on.
            PlaybackState? afterEnd = null;
            player.PlaybackStopped += (sender, e) => afterEnd = player.PlaybackState;
            WaitFor(() => afterEnd != null);
            Assert.Equal(PlaybackState.Playing, afterEnd);

            form.Invoke((Action)form.Close);
            Assert.True(closed.Wait(30000));

            AssertTheScriptHoldsAQuestionOf(GlobalConfig.TriviaPackFile);
        }

        [Fact]
        public void APickedPackIsTheOneTheGameIsLaunchedWith()
        {
            var second = Path.Combine(GlobalConfig.RunPath, "piratepack.bin");
            File.Copy(Path.Combine(GlobalConfig.RunPath, "updates", "1.1", "piratepack.bin"), second, true);
            try {
                File.Delete(GlobalConfig.MLOutFile);
                var form = StartLauncher(out var closed);

                var packs = OnUi(form, () => Field<ToolStripMenuItem>(form, "MenuItemTriviaPacks")
                    .DropDownItems.Cast<ToolStripMenuItem>().ToArray());
                Assert.Equal(new[] { "piratepack", "triviapack" }, packs.Select(p => p.Text).OrderBy(t => t));
                Assert.Single(packs, p => p.Checked);
                var picked = packs.Single(p => !p.Checked);
                form.Invoke((Action)picked.PerformClick);
                Assert.Equal(new[] { picked }, OnUi(form, () => packs.Where(p => p.Checked).ToArray()));

                form.Invoke((Action)(() => {
                    Field<ToolStripMenuItem>(form, "MenuFullscreen").PerformClick();
                    Field<Button>(form, "BtnLaunch").PerformClick();
                }));
                string[] args = null;
                var pid = 0;
                WaitFor(() => (pid = FindDosBox(out args)) != 0);
                try {
                    Assert.Equal(new[] { "-noconsole", "-fullscreen", "-conf", GlobalConfig.DosBoxConf }, args);
                    Assert.False(OnUi(form, () => form.Visible));
                    AssertTheScriptHoldsAQuestionOf((string)picked.Tag);
                } finally {
                    Process.GetProcessById(pid).Kill();
                }

                // The next script is made during play; the launcher closes once that is done.
                WaitFor(() => !OnUi(form, () => Field<BackgroundWorker>(form, "WorkerGenerateML").IsBusy));
                form.Invoke((Action)form.Close);
                Assert.True(closed.Wait(30000));
            } finally {
                File.Delete(second);
            }
        }

        [Fact]
        public void UnderACommaLocaleTheVersionFileReadsAsTheSavedVersion()
        {
            // Read as 10, version.txt's 1.0 would differ from the saved version 1, and the
            // launcher would stop at an "updated" message before its window shows.
            var form = StartLauncher(out var closed, new CultureInfo("de-DE"));

            form.Invoke((Action)form.Close);
            Assert.True(closed.Wait(30000));
        }

        [Fact]
        public void APackThatCannotMakeAScriptIsReportedAtLaunchAndNothingStarts()
        {
            var empty = Path.Combine(GlobalConfig.RunPath, "emptypack.bin");
            new TriviaSet().Save(empty);
            try {
                File.WriteAllBytes(GlobalConfig.MLOutFile, GlobalConfig.MLBytes);
                var form = StartLauncher(out var closed);

                var packs = OnUi(form, () => Field<ToolStripMenuItem>(form, "MenuItemTriviaPacks")
                    .DropDownItems.Cast<ToolStripMenuItem>().ToArray());
                // The other pack is clicked first, so the empty one is a new pick whichever starts
                // checked, and the script queued at start is dropped.
                form.Invoke((Action)(() => {
                    packs.Single(p => (string)p.Tag != empty).PerformClick();
                    packs.Single(p => (string)p.Tag == empty).PerformClick();
                    Field<Button>(form, "BtnLaunch").PerformClick();
                }));
                Form message = null;
                WaitFor(() => (message = OnUi(form, () => Application.OpenForms.Cast<Form>().FirstOrDefault(
                    f => f.Text == "Talbevik's Revenge II" && !(f is WndMain) && !(f is WndSplashScreen)))) != null);
                form.Invoke((Action)message.Close);

                WaitFor(() => OnUi(form, () => Field<Button>(form, "BtnLaunch").Enabled));
                Assert.False(OnUi(form, () => Field<WndSplashScreen>(form, "SplashScreen").Visible));
                Assert.Equal(0, FindDosBox(out _));
                form.Invoke((Action)form.Close);
                Assert.True(closed.Wait(30000));
            } finally {
                File.Delete(empty);
            }
        }
    }
}
