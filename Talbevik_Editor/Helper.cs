/*
 * Small utilities for the editor. Extensions clamps integers and parses strings to numbers with a
 * fallback value. Helper loads cursors through user32, disposes and clears object references,
 * resolves files under GlobalConfig.RunPath, flattens multi-line text and starts hidden child
 * processes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Talbevik_Editor
{
    public static class Extensions
    {
        /// <summary>
        /// Raises the value to lower, then caps it at upper: 15.Cap(0, 10) gives 10 and -3.Cap(0,
        /// 10) gives 0. If lower exceeds upper, the result is always upper.
        /// </summary>
        public static int Cap(this int val, int lower, int upper)
            => Math.Min(Math.Max(val, lower), upper);

        /// <summary>
        /// Parsing follows the current culture, and null or text such as "12abc" yields defnum.
        /// </summary>
        public static int ToInt(this string s, int defnum)
        {
            int ret;

            if (!int.TryParse(s, out ret))
                ret = defnum;

            return ret;
        }

        public static double ToDouble(this string s, double defnum)
        {
            double ret;

            if (!double.TryParse(s, out ret))
                ret = defnum;

            return ret;
        }
    }

    public static class Helper
    {
        [DllImport("user32.dll")]
        private static extern IntPtr LoadCursorFromFile(String fileName);

        public static System.Windows.Forms.Cursor ActuallyLoadCursor(string path)
            => new System.Windows.Forms.Cursor(LoadCursorFromFile(path));

        /// <summary>
        /// Because obj is passed by ref, the caller's variable is cleared too, so it must be typed
        /// object.
        /// </summary>
        public static void DisposeObject(ref object obj)
        {
            if (obj is IDisposable)
                (obj as IDisposable).Dispose();

            obj = null;
        }

        public static string GetFile(string file)
        {
            // If file is an absolute path, Combine drops RunPath.
            file = System.IO.Path.Combine(GlobalConfig.RunPath, file);

            if (!System.IO.File.Exists(file))
                throw new ApplicationException("Can't find " + file);

            return file;
        }

        /// <summary>
        /// With CRLF newlines, "a\r\n  b " becomes "a   b ", then "a b ", then "a b".
        /// </summary>
        public static string Clean(string x)
        {
            x = x.Replace(Environment.NewLine, " ");
            x = System.Text.RegularExpressions.Regex.Replace(x, @"\s{2,}", " ");
            x = x.Trim();

            return x;
        }

        public static System.Diagnostics.Process LaunchProcess(
            string workingpath, string file, string args)
        {
            // CreateNoWindow only takes effect with UseShellExecute off. The caller receives the
            // running process and must dispose it.
            var ret = new System.Diagnostics.Process
            {
                StartInfo =
                {
                    WorkingDirectory = workingpath,
                    CreateNoWindow = true,
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                    FileName = file,
                    Arguments = args,
                    UseShellExecute = false
                }
            };

            ret.Start();
            return ret;
        }
    }
}
