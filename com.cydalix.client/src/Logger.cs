using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace com.cydalix.client
{
    /// <summary>
    /// Writes agent messages to a log file in <see cref="SwivelSettings.CommonDataPath"/>.
    /// </summary>
    public class Logger
    {
        private const string LOG_FILE = "AuthControl.log";

        private static readonly object fileLock = new object();

        private readonly LogLevel level;

        /// <summary>
        /// Creates a logger that writes messages at the given level and below.
        /// </summary>
        /// <param name="level">The most detailed level written.</param>
        public Logger(LogLevel level)
        {
            this.level = level;
        }

        public void LogError(string message, [CallerMemberName] string method = "", [CallerFilePath] string file = "")
        {
            Log(LogLevel.Error, message, method, file);
        }

        public void LogWarning(string message, [CallerMemberName] string method = "", [CallerFilePath] string file = "")
        {
            Log(LogLevel.Warning, message, method, file);
        }

        public void LogInfo(string message, [CallerMemberName] string method = "", [CallerFilePath] string file = "")
        {
            Log(LogLevel.Info, message, method, file);
        }

        /// <summary>
        /// Trace messages are written at the Debug level.
        /// </summary>
        public void LogTrace(string message, [CallerMemberName] string method = "", [CallerFilePath] string file = "")
        {
            Log(LogLevel.Debug, message, method, file);
        }

        /// <summary>
        /// Writes the message whatever the logging level.
        /// </summary>
        public static void ForceLog(string message)
        {
            Write("FORCE", message, null, null);
        }

        private void Log(LogLevel messageLevel, string message, string method, string file)
        {
            if (messageLevel == LogLevel.Off || messageLevel > level)
            {
                return;
            }
            Write(messageLevel.ToString().ToUpperInvariant(), message, method, file);
        }

        /// <summary>
        /// A failure to write the log never reaches the caller.
        /// </summary>
        private static void Write(string label, string message, string method, string file)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + label + " " + message;
            if (!string.IsNullOrEmpty(method))
            {
                line += " [" + method + (string.IsNullOrEmpty(file) ? "" : " in " + file) + "]";
            }
            try
            {
                lock (fileLock)
                {
                    Directory.CreateDirectory(SwivelSettings.CommonDataPath);
                    File.AppendAllText(SwivelSettings.CommonDataPath + LOG_FILE, line + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
