/*
 * Checks OnlineLib.DownloadUpdate and the updater program against a local HTTP server that serves
 * the updates folder beside the test assembly. The updater runs from a fresh temp folder holding
 * its exe, its config, SharedLibs.dll and a version.txt of 1.0. Its config is pointed at the
 * server's URL, and the tests then read the files it leaves behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SharedLibs;
using Xunit;

namespace Talbevik.Tests
{
    public class UpdateTests
    {
        static readonly string Here = Path.GetDirectoryName(typeof(UpdateTests).Assembly.Location);
        static readonly string Updates = Path.Combine(Here, "updates");

        /// <summary>
        /// Serves the stand-in update server's files on 127.0.0.1, 404 for any other path.
        /// </summary>
        sealed class FileServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;

            public FileServer()
            {
                // Binding a TcpListener to port 0 gets a free loopback port from the system; it is
                // stopped at once so that HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // Requests are answered one at a time on a pool task, and the URL path, without
                // its leading slash, is looked up under the updates folder.
                Task.Run(() =>
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        var file = Path.Combine(Updates, context.Request.Url.AbsolutePath.TrimStart('/'));
                        if (File.Exists(file))
                        {
                            var bytes = File.ReadAllBytes(file);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        }
                        else
                        {
                            context.Response.StatusCode = 404;
                        }
                        context.Response.Close();
                    }
                });
            }

            /// <summary>
            /// Closing the listener stops it answering; each test makes its own server on its own
            /// port.
            /// </summary>
            public void Dispose() => listener.Close();
        }

        static string NewFolder()
        {
            // A GUID name gives each call a new empty folder, so runs do not see each other's
            // files.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public async Task DownloadUpdateFetchesEachFileAndReportsAMissingOne()
        {
            using (var server = new FileServer())
            {
                var lib = new OnlineLib(server.Url);
                var folder = NewFolder();

                // Each URL's file is saved under its file name alone, without its version folder.
                Assert.True(await lib.DownloadUpdate(new[] { server.Url + "1.1/piratepack.bin", server.Url + "1.2/triviapack.bin" }, folder));
                Assert.Equal(File.ReadAllBytes(Path.Combine(Updates, "1.1", "piratepack.bin")), File.ReadAllBytes(Path.Combine(folder, "piratepack.bin")));
                Assert.Equal(File.ReadAllBytes(Path.Combine(Updates, "1.2", "triviapack.bin")), File.ReadAllBytes(Path.Combine(folder, "triviapack.bin")));

                // One missing file makes the whole call answer false, even when another file is
                // present.
                Assert.False(await lib.DownloadUpdate(new[] { server.Url + "1.2/missing.bin", server.Url + "1.1/piratepack.bin" }, NewFolder()));
            }
        }

        static string UpdaterFolder()
        {
            var folder = NewFolder();
            foreach (var file in new[] { "updater.exe", "updater.exe.config", "SharedLibs.dll" })
            {
                File.Copy(Path.Combine(Here, file), Path.Combine(folder, file));
            }
            File.WriteAllText(Path.Combine(folder, "version.txt"), "1.0");
            return folder;
        }

        /// <summary>
        /// Runs the updater in folder with -incremental against url, under a locale whose decimal
        /// separator is a comma, and answers what it printed.
        /// </summary>
        static string RunUpdater(string folder, string url)
        {
            var config = Path.Combine(folder, "updater.exe.config");
            // Every <value>...</value> in the config is set to url, so the updater asks the test
            // server or a dead port.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "<value>.*</value>", "<value>" + url + "</value>"));
            // LANG asks for the de_DE locale, whose decimal separator is a comma.
            var updater = Process.Start(new ProcessStartInfo(Path.Combine(folder, "updater.exe"), "-incremental")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                EnvironmentVariables = { ["LANG"] = "de_DE.UTF-8" }
            });
            // Output is read to its end before waiting, so a full pipe cannot hold the updater up;
            // it then has 60 seconds to exit.
            var printed = updater.StandardOutput.ReadToEnd();
            Assert.True(updater.WaitForExit(60000));
            return printed;
        }

        [Fact]
        public void TheIncrementalUpdaterLeavesTheNewFilesABakAndTheNewVersion()
        {
            var folder = UpdaterFolder();
            File.WriteAllText(Path.Combine(folder, "triviapack.bin"), "the old pack");

            using (var server = new FileServer())
            {
                RunUpdater(folder, server.Url);
            }

            // The updater takes version 1.2, the newest on the server, replaces triviapack.bin and
            // keeps the old one as triviapack.bin.bak, and it also fetches piratepack.bin from
            // 1.1.
            Assert.Equal("1.2", File.ReadAllText(Path.Combine(folder, "version.txt")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Updates, "1.2", "triviapack.bin")), File.ReadAllBytes(Path.Combine(folder, "triviapack.bin")));
            Assert.Equal("the old pack", File.ReadAllText(Path.Combine(folder, "triviapack.bin.bak")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Updates, "1.1", "piratepack.bin")), File.ReadAllBytes(Path.Combine(folder, "piratepack.bin")));
        }

        [Fact]
        public void AnUpdaterThatCannotReachTheServerSaysSoAndKeepsItsVersion()
        {
            var folder = UpdaterFolder();

            // Nothing listens on this port.
            Assert.Contains("Update failed", RunUpdater(folder, "http://127.0.0.1:9/"));
            // A failed run leaves version.txt at 1.0.
            Assert.Equal("1.0", File.ReadAllText(Path.Combine(folder, "version.txt")));
        }
    }
}
