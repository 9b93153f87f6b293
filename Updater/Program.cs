/*
 * Brings the program folder up to the latest online version. With the single argument -incremental
 * it starts from the version in version.txt; otherwise it starts from 0 and fetches everything.
 * The online list is collapsed into the files to fetch and the new version. The files are
 * downloaded to a downloads folder and moved over the installed ones, and talbeviker.exe is
 * restarted. Any exception ends the run with a failure message.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using SharedLibs;
using Updater.Properties;

namespace Updater
{
    internal class Program
    {
        static void Main(string[] args)
        {
            try
            {
                string rh_path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string versionPath = Path.Combine(rh_path, "version.txt");

                double current = 0;
                if (args.Length == 1 && args[0].Equals("-incremental", StringComparison.OrdinalIgnoreCase) && File.Exists(versionPath))
                {
                    // Invariant culture reads "1.0" as 1 under a comma locale. A failed parse
                    // leaves current at 0, so a garbled file leads to a full update.
                    double.TryParse(File.ReadAllText(versionPath).Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out current);
                }

                var online = new OnlineLib(Settings.Default.OnlineLocation);

                var all_filelist = online.GetFilesToUpdate(current).Result;
                double new_version = 0;
                // Trimming each entry strips the carriage return left by CRLF line ends.
                var updates = online.CollapseVersions(current, all_filelist.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()), out new_version);

                var folder = Path.Combine(rh_path, "downloads");
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                if (updates.Any())
                {
                    // Stale files from an earlier run are cleared so that only this download gets
                    // moved.
                    Directory.GetFiles(folder, "*.*").ToList().ForEach(f => File.Delete(f));

                    if (online.DownloadUpdate(updates, folder).Result)
                    {
                        foreach (var f in Directory.GetFiles(folder, "*.*"))
                        {
                            var targetPath = Path.Combine(rh_path, Path.GetFileName(f));
                            if (File.Exists(targetPath))
                            {
                                // File.Copy does not overwrite, so the previous backup is deleted
                                // first. Deleting a missing file does not throw.
                                File.Delete(targetPath + ".bak");
                                File.Copy(targetPath, targetPath + ".bak");
                                File.Delete(targetPath);
                            }
                            File.Move(f, targetPath);
                        }
                        // The version is written only after every file is moved, so a failed move
                        // keeps the old version for the next run.
                        File.WriteAllText(versionPath, new_version.ToString(CultureInfo.InvariantCulture));
                        Console.WriteLine("\nUpdate complete\n");

                        Process.Start(Path.Combine(rh_path, "talbeviker.exe"));
                    }
                    else
                    {
                        Console.WriteLine("\nUpdate failed, please try again later.\n");
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"\nUpdate failed, please try again later.\n{e.GetBaseException().Message}\n");
            }
        }
    }
}
