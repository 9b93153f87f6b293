/*
 * Finds and downloads newer program files from a remote root URI. GetFilesToUpdate fetches the
 * remote versions.txt text; CollapseVersions turns it into one download URL per file name and
 * reports the highest version seen; DownloadUpdate saves each URL into a folder through
 * DownloadFileAsync. All URLs are built from the root given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SharedLibs
{
    public class OnlineLib
    {
        private string TalbevikUri = null;

        public OnlineLib(string talbevikUriRoot)
        {
            // The trailing slash lets later code append "versions.txt" or a version folder by
            // plain concatenation.
            TalbevikUri = System.Web.VirtualPathUtility.AppendTrailingSlash(talbevikUriRoot);
        }

        public IEnumerable<string> CollapseVersions(Double curVer, string verfiletext, out Double latestVer)
        {
            IEnumerable<string> onlineFiles = null;
            latestVer = 0;

            // Blank or null text returns null with latestVer 0, not an empty list.
            if (!string.IsNullOrWhiteSpace(verfiletext))
            {
                onlineFiles = CollapseVersions(curVer, verfiletext.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries), out latestVer);
            }

            return onlineFiles;
        }

        public IEnumerable<string> CollapseVersions(Double curVer, IEnumerable<string> verLines, out Double latestVer)
        {
            // Keys are trimmed, lower-cased file names, so a file listed under several versions
            // yields one URL.
            Dictionary<string, string> d = new Dictionary<string, string>();
            Double minVer = curVer;
            Double maxVer = curVer;

            foreach (string line in verLines)
            {
                string[] p = line.Split(new char[] { '|' });
                Double lineVer;
                // A line must have exactly three '|' fields, with the first parsed as the version;
                // the third field is not read. Only versions above curVer count.
                if (p.Length == 3 && Double.TryParse(p[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out lineVer) && lineVer > minVer)
                {
                    foreach (string filename in p[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        var fname = filename.Trim().ToLowerInvariant();
                        string fullpathOnline = TalbevikUri + lineVer.ToString(CultureInfo.InvariantCulture) + "/" + fname;
                        // A later line replaces an entry only if its version beats every version
                        // seen so far. With curVer 1.0 and lines "1.2|a.dll|" then
                        // "1.1|a.dll,b.dll|", a.dll keeps the 1.2 URL, b.dll gets the 1.1 URL, and
                        // latestVer is 1.2.
                        if (!d.ContainsKey(fname) || lineVer > maxVer)
                        {
                            d[fname] = fullpathOnline;
                        }
                    }
                    // maxVer is raised only after the file loop, so every file on one line is
                    // compared against the previous maximum.
                    if (lineVer > maxVer)
                    {
                        maxVer = lineVer;
                    }
                }

            }

            latestVer = maxVer;

            return d.Values;
        }

        public async Task<string> GetFilesToUpdate(Double curVer)
        {
            string fullpathVersions = TalbevikUri + "versions.txt";

            string versionfile = null;
            using (HttpClient hc = new HttpClient())
            {
                hc.Timeout = TimeSpan.FromSeconds(25);
                // Network errors and timeouts are not caught here and reach the caller.
                versionfile = await hc.GetStringAsync(fullpathVersions).ConfigureAwait(false);
            }

            return versionfile;
        }

        public async Task<bool> DownloadUpdate(IEnumerable<string> onlineFiles, string destPath)
        {
            bool success = true;
            foreach (string fileOnline in onlineFiles)
            {
                // The local name is the last URL segment, so the version folder is dropped.
                string fullpathLocal = Path.Combine(destPath, new Uri(fileOnline).Segments[new Uri(fileOnline).Segments.Length - 1].Trim());

                // Stops at the first failed file, leaving files already written in place; an empty
                // list returns true.
                success = await DownloadFileAsync(fileOnline, fullpathLocal, 30);
                Console.Write(".");
                if (!success)
                {
                    break;
                }
            }

            return success;
        }

        public async Task<bool> DownloadFileAsync(string remote_file, string local_file, int timeout_sec, CancellationTokenSource cts = null)
        {
            bool success = false;

            cts = cts ?? new CancellationTokenSource();

            using (var hc = new HttpClient())
            {
                hc.Timeout = TimeSpan.FromSeconds(timeout_sec);
                try
                {
                    // The whole body is buffered before the copy; non-success status codes throw
                    // and are caught below, so the method returns false instead of throwing.
                    var response = await hc.GetAsync(remote_file, HttpCompletionOption.ResponseContentRead, cts.Token);
                    response.EnsureSuccessStatusCode();

                    using (var fs = new FileStream(local_file, FileMode.Create))
                        await response.Content.CopyToAsync(fs);
                    success = true;
                }
                catch (AggregateException ex)
                {
                    Console.WriteLine($"Could not download file at this time, the following error occurred:\n{ex.InnerException.Message}");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
            return success;
        }
    }
}
