/*
 * A launcher window for a DOSBox game that swaps a freshly generated ML file in before each
 * launch. It loads a trivia pack chosen from the .bin files beside the program. A BackgroundWorker
 * turns the next 60 trivia units into ML bytes and queues them in MLMgr. Launch writes one queued
 * config to disk, starts DOSBox and queues the next one during play. A one-second timer moves
 * State through LauncherState as the game window appears and disappears, and brings the form back
 * afterwards. Music loops with fades when the setting enables it, and CreateHandle runs an update
 * check before anything else.
 */
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using Newtonsoft.Json;
using SharedLibs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Talbevik_Editor
{
    public partial class WndMain : Form
    {
        /// <summary>
        /// Idle is the only state in which the launch button acts; the other states mark startup
        /// generation, a launch waiting for a config, a launched game not yet seen, and a game in
        /// progress.
        /// </summary>
        enum LauncherState { Idle, ShowingSplash, PrepareToLaunch, LaunchingTalbevik, Playing }

        const string MainCaption = "Talbevik's Revenge II";
        /// <summary>
        /// Milliseconds, passed to FadeInOutSampleProvider's fade calls.
        /// </summary>
        const int FADE_OUT_DURATION = 2000;
        const int FADE_IN_DURATION = 5000;

        //
        //Private Fields
        //

        LauncherState State;

        /// <summary>
        /// Set is replaced on the UI thread and read on the worker thread, so both sides take
        /// SetLock; MLMgr's queue is shared the same way under MLMgrLock.
        /// </summary>
        TriviaSet Set;
        MLManager MLMgr;
        WndSplashScreen SplashScreen;

        BackgroundWorker WorkerGenerateML;
        IWavePlayer WavePlayer;
        AudioFileReader AudioFile;
        FadeInOutSampleProvider FadeProvider;

        Cursor CursorSword;

        private object SetLock = new object();
        private object MLMgrLock = new object();

        /// <summary>
        /// Read once at startup; when false the audio fields stay null, and every use of them is
        /// guarded by this flag.
        /// </summary>
        bool MusicEnabled; 

        public WndMain()
        {
            // InitializeComponent must come first, because Initialization fills
            // MenuItemTriviaPacks and sets the cursor on the built form.
            InitializeComponent();
            Initialization();
            // CreateHandle and the worker's completion handler use the splash screen, so it must
            // exist before the form is first shown.
            SplashScreen = new WndSplashScreen();
        }

        /// <summary>
        /// Suppoer initialization for the constructor et be-all.
        /// </summary>
        public void Initialization()
        {
            MusicEnabled = Properties.Settings.Default.MusicEnabled;
            ReadSourcePacks();

            MLMgr = new MLManager();

            State = LauncherState.Idle;

            #region Audio

            // WaveOutEvent plays the file through the fade provider, so fades act on the whole
            // output.
            if (MusicEnabled) {
                WavePlayer = new WaveOutEvent();
                string waveFile = Helper.GetFile("talbevik.wav");
                AudioFile = new AudioFileReader(waveFile);


                // The false argument starts playback audible; ShowToUser still begins a fade-in
                // before the first Play.
                FadeProvider = new FadeInOutSampleProvider(AudioFile, false);

                WavePlayer.Init(FadeProvider);
                // Stopping at the end of the file restarts it, so the music loops.
                WavePlayer.PlaybackStopped += WavePlayer_PlaybackStopped;
            }

            #endregion

            CursorSword = Helper.ActuallyLoadCursor(Helper.GetFile("swordcursor.cur"));
            this.Cursor = CursorSword;            
        }

        /// <summary>
        /// Each top-level *.bin in RunPath becomes a menu item showing the file name without
        /// extension and holding the full path in Tag; the first item listed is loaded at once.
        /// </summary>
        void ReadSourcePacks()
        {
            //Interpret a list of files.
            var Packs = Directory.GetFiles(GlobalConfig.RunPath, "*.bin", SearchOption.TopDirectoryOnly);

            var Dropdowns = MenuItemTriviaPacks.DropDownItems;

            MenuItemTriviaPacks.DropDownItemClicked += MenuItemTriviaPacks_DropDownItemClicked;

            foreach (var v in Packs) {
                var item = new ToolStripMenuItem(Path.GetFileNameWithoutExtension(v)) 
                {
                    Tag = v
                };
                Dropdowns.Add(item);
            }

            var toPick = Dropdowns
                .Cast<ToolStripMenuItem>()
                .FirstOrDefault();

            PickTriviaSet(toPick);
        }

        /// <summary>
        /// The first pass here hides the form. In the splash path it stays hidden until ShowToUser.
        /// In the cached path, ShowToUser's nested Show inside CreateHandle uses up that hidden
        /// pass, so this outer call keeps the requested value.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            if (value && !this.IsHandleCreated) {
                CreateHandle();
            }
            if (!hasHiddenInitially)
                value = false;
            base.SetVisibleCore(value);
            hasHiddenInitially = true;
        }

        /// <summary>
        /// Loading and shuffling happen under SetLock, so the worker never draws units from a set
        /// still being loaded.
        /// </summary>
        void PickTriviaSet(ToolStripMenuItem clickedItem, bool reload = false)
        {
            lock (SetLock) {
                clickedItem.Checked = true;
                Set = TriviaSet.Load((string)clickedItem.Tag);
                Set.Shuffle();
            }

            // A pack change discards queued configs because they were built from the previous
            // pack's trivia.
            if (reload) {
                lock (MLMgrLock) {
                    MLMgr.MLFileConfigs.Clear();
                }
            }
        }

        private void MenuItemTriviaPacks_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var curItem = e.ClickedItem as ToolStripMenuItem;

            if (curItem != null) {
                // Clicking the pack already checked does nothing; otherwise all items are
                // unchecked and PickTriviaSet checks the new one.
                if (curItem.Checked == false) {
                    MenuItemTriviaPacks.DropDownItems
                        .Cast<ToolStripMenuItem>()
                        .ToList()
                        .ForEach((i) => i.Checked = false);

                    PickTriviaSet(curItem, true);
                }
            }
        }

        /// <summary>
        /// Replays the audio.
        /// </summary>
        private void WavePlayer_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Rewinding to the start before Play makes the track repeat.
            AudioFile.Position = 0;
            WavePlayer.Play();
        }

        private void HideSplashScreen()
        {
            if (SplashScreen.Visible) {
                SplashScreen.Hide();
            }
        }

        private void ShowSplashScreen()
        {
            if (!SplashScreen.Visible) {
                SplashScreen.Show();
            }
        }

        private void HideMain()
        {
            if (this.Visible) {
                this.Hide();
            }
        }

        private void ShowMain()
        {
            if (!this.Visible) {
                this.Show();
            }
        }

        private bool CheckUpdateAndQuit()
        {
            // The local version file is parsed with the invariant culture, so "1.5" reads the same
            // under any locale; a read or parse failure here is outside the try below.
            double NewVersion = Double.Parse(File.ReadAllText(GlobalConfig.VersionFile), System.Globalization.CultureInfo.InvariantCulture);
            double OldVersion = Properties.Settings.Default.CurVersion;

            void ShowUpdatedMessage()
            {
                Properties.Settings.Default.CurVersion = NewVersion;
                Properties.Settings.Default.Save();
                MessageBox.Show(this, $"Talbevik's Revenge II has been updated to {NewVersion}",
                    MainCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // A differing stored version is taken as an update already applied: it is saved and
            // the user is told once.
            if (NewVersion != OldVersion) {
                ShowUpdatedMessage();
            }

            double curVersion = Properties.Settings.Default.CurVersion;

            try {
                OnlineLib ol = new OnlineLib(Properties.Settings.Default.OnlineLocation);
                // Result blocks the UI thread until the online query ends; any exception it
                // raises, wrapped or not, is swallowed by the empty catch and the method returns
                // false.
                string status = ol.GetFilesToUpdate(curVersion).Result;
                // CollapseVersions overwrites NewVersion through out, so the comparison below uses
                // the online version.
                var files = ol.CollapseVersions(curVersion, status, out NewVersion);

                if (files?.Any() == true && NewVersion > curVersion) {
                    if (MessageBox.Show(this, $@"An update from version {curVersion} to {NewVersion} is available for {MainCaption}. Would you like to update now?",
                         MainCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) 
                    {


                        // The updater runs with -incremental, and true tells CreateHandle to stop
                        // setting up the launcher.
                        Process.Start(Path.Combine(GlobalConfig.RunPath, GlobalConfig.UpdaterExe),
                            "-incremental");
                        Application.Exit();
                        return true;
                    }
                } 
            } catch { }

            return false;
        }

        protected override void CreateHandle()
        {
            base.CreateHandle();

            if (CheckUpdateAndQuit()) return;

            #region WorkerSetup

            WorkerGenerateML = new BackgroundWorker();
            WorkerGenerateML.DoWork += WorkerGenerateML_DoWork;
            WorkerGenerateML.WorkerReportsProgress = false;
            WorkerGenerateML.WorkerSupportsCancellation = false;
            WorkerGenerateML.RunWorkerCompleted += WorkerGenerateML_RunWorkerCompleted;          
            
            #endregion

            // A missing ML file, or one whose length differs from ML_SIZE, is regenerated behind
            // the splash screen; otherwise the file's bytes become the first queued config and the
            // form is shown directly.
            if (!File.Exists(GlobalConfig.MLOutFile) ||
                new FileInfo(GlobalConfig.MLOutFile).Length != GlobalConfig.ML_SIZE) {

                State = LauncherState.ShowingSplash;

                WorkerGenerateML.RunWorkerAsync();
                SplashScreen.Show(this);
            } else {
                MLMgr.MLFileConfigs.Add(File.ReadAllBytes(GlobalConfig.MLOutFile));
                ShowToUser();
            }

        }

        private void WorkerGenerateML_DoWork(object sender, DoWorkEventArgs e)
        {
            IEnumerable<TriviaUnit> dat = null;
            lock (SetLock) {
                // Takes the next 60 units of the shuffled set; the result is injected into the ML
                // template and queued for Launch.
                dat = Set.NextUnits(60);
            }

            var toWrite = TalbevikSystem.InjectIntoTalbevikML(GlobalConfig.MLBytes, dat);

            lock (MLMgrLock) {
                MLMgr.MLFileConfigs.Add(toWrite);
            }
        }

        private void WorkerGenerateML_RunWorkerCompleted(
            object sender,
            RunWorkerCompletedEventArgs e)
        {
            // LaunchingTalbevik falls to the default branch: that run only queues the next config,
            // and the timer drives the state from there. PrepareToLaunch goes back to Idle before
            // calling Launch, which sets its own state; a failed run queued no config, so its error
            // is shown instead.
            switch (State) {
            case LauncherState.Playing:
                break;
            case LauncherState.ShowingSplash:
                {
                    State = LauncherState.Idle;
                    this.Invoke((Action)(() => {
                        ShowToUser();
                    }));
                    break;
                }
            case LauncherState.PrepareToLaunch:
                {
                    State = LauncherState.Idle;
                    this.Invoke((Action)(() => {
                        if (e.Error == null) {
                            Launch();
                        } else {
                            HideSplashScreen();
                            MessageBox.Show(this, $"The trivia could not be prepared: {e.Error.Message}",
                                MainCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }));
                    break;
                }
            default: break;
            }

            // Runs after every completion, Playing and LaunchingTalbevik included, so the button
            // comes back once the next config is ready.
            EnableLaunchButton();

        }

        /// <summary>
        /// The music starts only when not already playing, so showing the form again after a game
        /// does not restart the track.
        /// </summary>
        private void ShowToUser()
        {
            SplashScreen.Hide();

            base.Show();

            if (MusicEnabled) {
                if (WavePlayer?.PlaybackState != PlaybackState.Playing) {
                    FadeProvider.BeginFadeIn(FADE_IN_DURATION);
                    WavePlayer.Play();
                }
            }
        }

        /// <summary>
        /// A game window is a "dosbox" process whose title contains TALBEVIK, ignoring case. Any
        /// error while querying counts as not running.
        /// </summary>
        private bool IsTalbevikRunning()
        {
            bool running = false;
            try {
                running = Process.GetProcessesByName("dosbox")
                    .Any(p => p.MainWindowTitle
                    .IndexOf("TALBEVIK",
                        StringComparison.OrdinalIgnoreCase) > -1);
            } catch { }

            return running;
        }

        /// <summary>
        /// The Where filter is deferred, so window titles are read each time the result is
        /// enumerated; Launch enumerates it once to test and again to close.
        /// </summary>
        private IEnumerable<Process> FindTalbevikProcesses()
        {
            IEnumerable<Process> running = new Process[] { };
            try {
                running = Process.GetProcessesByName("dosbox")
                    .Where(x => x.MainWindowTitle
                    .IndexOf("TALBEVIK",
                        StringComparison.OrdinalIgnoreCase) > -1);
            } catch (System.ComponentModel.Win32Exception) {
            } catch (Exception) {

            }
            return running;
        }

        private void CloseTalbevikProcesses()
        {
            // CloseMainWindow asks each game window to close, and an error on one process does not
            // stop the rest.
            foreach (var proc in FindTalbevikProcesses()) {
                try { proc.CloseMainWindow(); } catch { }
            }
        }

        private void CloseProcesses(string name)
        {
            IEnumerable<Process> exists = new Process[] { };
            try {
                exists = Process.GetProcessesByName(name);
                try {
                    // One failing CloseMainWindow ends this loop, and the outer catches swallow
                    // lookup failures.
                    foreach (var proc in exists) {
                        proc.CloseMainWindow();
                    }
                } catch { }
            } catch (System.ComponentModel.Win32Exception) {
            } catch (Exception) {

            }
        }

        private void EnableLaunchButton()
        {
            // Invoke runs the change on the form's thread whichever thread calls this.
            this.Invoke((Action)(() => {
                BtnLaunch.Enabled = true;
            }));
        }

        /// <summary>
        /// Returns early while the worker runs, because the worker is started again below. With a
        /// config queued, one is written to disk and the next is generated during play. With none
        /// queued, the splash is shown and completion calls Launch again, or shows the run's error.
        /// </summary>
        private void Launch()
        {
            if (WorkerGenerateML.IsBusy) {
                return;
            }

            var running = FindTalbevikProcesses();
            if (running.Any()) {
                try {
                    if (MessageBox.Show(this,
                    "Talbevik's Revenge still appears to be running, if you continue, it will be restarted with a new set of trivia. Proceed?",
                    MainCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) ==
                    DialogResult.OK) {
                        // OK closes every matching window and goes on to the launch below; Cancel
                        // re-enables the button and stops.
                        running.ToList().ForEach((p) => p.CloseMainWindow());
                    } else {
                        if (!WorkerGenerateML.IsBusy) {
                            EnableLaunchButton();
                        }
                        return;
                    }
                } catch { }
            }

            // The timer is started by the first launch and stays running from then on.
            if (!TimerTalbevik.Enabled)
                TimerTalbevik.Start();

            if (MLMgr.MLFileConfigs.Any()) {
                State = LauncherState.LaunchingTalbevik;
                lock (MLMgrLock) {
                    // The config is popped and written under MLMgrLock so the worker cannot add to
                    // the queue at the same moment.
                    WriteMLFile();
                }
                // The next config is generated while the game runs, so the following launch need
                // not wait.
                WorkerGenerateML.RunWorkerAsync();
                if (MusicEnabled)
                    FadeProvider.BeginFadeOut(FADE_OUT_DURATION);

                HideSplashScreen();
                HideMain();

                // With Fullscreen Mode checked this yields -noconsole -fullscreen -conf
                // "<DosBoxConf>"; unchecked, the -fullscreen part is left out.
                string launchParams = "-noconsole "
                    + (MenuFullscreen.Checked ? "-fullscreen " : String.Empty)
                    + "-conf \"" + GlobalConfig.DosBoxConf + "\"";

                Helper.LaunchProcess
                    (GlobalConfig.DosBoxPath, 
                    GlobalConfig.DosBoxExe,
                    launchParams);
                
            } else {
                State = LauncherState.PrepareToLaunch;

                ShowSplashScreen();
                WorkerGenerateML.RunWorkerAsync();
            }
        }

        private void WriteMLFile()
        {
            // When Pop returns null, the ML file already on disk is left unchanged.
            var popped = MLMgr.Pop();
            if (popped != null) {
                File.WriteAllBytes(GlobalConfig.MLOutFile, popped);
            }
        }

        private void BtnLaunch_Click(object sender, EventArgs e)
        {
            // Disabling the button makes further clicks do nothing until EnableLaunchButton runs.
            if (State == LauncherState.Idle) {
                BtnLaunch.Enabled = false;
                Launch();
            }
        }

        /// <summary>
        /// Set by SetVisibleCore after its first pass, which is the only pass that forces the form
        /// hidden.
        /// </summary>
        bool hasHiddenInitially = false;

        private void TimerTalbevik_Tick(object sender, EventArgs e)
        {
            // Ticks every 1000 ms. A launch becomes Playing only once a DOSBox window titled
            // TALBEVIK is seen, and it stays LaunchingTalbevik until then.
            if (State == LauncherState.LaunchingTalbevik) {
                if (IsTalbevikRunning()) {
                    State = LauncherState.Playing;
                }
            } else if (!Visible &&
                State == LauncherState.Playing &&
                !IsTalbevikRunning())
            {
                CloseProcesses("dosbox");
                State = LauncherState.Idle;
                
                ShowMain();
                if (MusicEnabled)
                    FadeProvider.BeginFadeIn(FADE_IN_DURATION);
            }
        }

        private void WndMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Game windows are closed and one queued config is written to disk, leaving a file for
            // CreateHandle's size check at the next start.
            CloseTalbevikProcesses();
            WriteMLFile();
        }

        private void WndMain_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void MenuItemAbout_Click(object sender, EventArgs e)
        {
            // The About dialog is modal to this form and is disposed when it closes.
            using (WndAbout about = new WndAbout()) {
                about.ShowDialog(this);
            }
        }
    }
}
