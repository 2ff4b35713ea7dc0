/*
 * Appends timestamped lines to a per-day log file in a Log folder beside the assembly. Add without
 * an exception forwards null to the two-argument form.
 */
using System;
using System.IO;

namespace DorriRo.Log
{
    /// <summary>
    /// 日志：每天一个文件，写在程序集所在目录的Log文件夹下
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();

        public static void Add(string sMessage)
        {
            Add(sMessage, null);
        }

        public static void Add(string sMessage, Exception ex)
        {
            string sDir = Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Log");
            // The line holds a timestamp to milliseconds and the message; a space and
            // ex.ToString() follow only when ex is non-null, so plain messages get no trailing
            // space.
            string sLine = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}{3}", DateTime.Now, sMessage,
                ex == null ? string.Empty : " ", ex == null ? string.Empty : ex.ToString());
            // The lock lets concurrent callers create the folder and append one whole line at a
            // time to the shared file.
            lock (_lock)
            {
                // Recreates the folder if it was removed; CreateDirectory does nothing when the
                // folder already exists.
                Directory.CreateDirectory(sDir);
                File.AppendAllText(Path.Combine(sDir, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), sLine + Environment.NewLine);
            }
        }
    }
}
