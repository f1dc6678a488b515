/*
 * Writes levelled, time-stamped lines through one shared instance into a file per day under
 * LoggingRootPath. LoggingStart makes the Define.LOG_DIR folder and turns output on; before it and
 * after LoggingStop every WriteLog call returns without writing. The level, the started flag and
 * each write share one lock, so lines from several threads are appended whole, one after another.
 */
using System;
using System.IO;
using System.Text;

using WX_CX200.Models;

namespace WX_CX200.Modules
{
    /// <summary>
    /// デバッグログ出力
    /// Appends time-stamped lines at or above the set level to a file of the day under
    /// LoggingRootPath\Logs, from any thread, between LoggingStart and LoggingStop.
    /// </summary>
    public class DebugLogger
    {
        /// <summary>ログレベル</summary>
        public enum LogLevel
        {
            DEBUG,
            INFO,
            WARN,
            ERROR
        }

        private static readonly DebugLogger instance = new DebugLogger();
        private readonly object _lock = new object();
        /// <summary>
        /// WARN by default, so DEBUG and INFO lines are dropped until SetLogLevel lowers it.
        /// </summary>
        private LogLevel _level = LogLevel.WARN;
        private bool _started;

        /// <summary>唯一のインスタンス</summary>
        public static DebugLogger Instance
        {
            get { return instance; }
        }

        /// <summary>ログ出力先のルートパス</summary>
        public string LoggingRootPath { get; set; }

        private DebugLogger()
        {
        }

        public void SetLogLevel(LogLevel level)
        {
            lock (_lock)
            {
                _level = level;
            }
        }

        public void LoggingStart()
        {
            lock (_lock)
            {
                // LoggingRootPath must be set first; Path.Combine throws on null, and _started
                // then stays false.
                Directory.CreateDirectory(Path.Combine(LoggingRootPath, Define.LOG_DIR));
                _started = true;
            }
        }

        public void LoggingStop()
        {
            lock (_lock)
            {
                _started = false;
            }
        }

        public void WriteLog(LogLevel level, string origin, string message)
        {
            lock (_lock)
            {
                // Compares enum order DEBUG < INFO < WARN < ERROR: with WARN set, INFO (1 < 2) is
                // dropped and ERROR passes.
                if (!_started || level < _level)
                {
                    return;
                }
                DateTime now = DateTime.Now;
                // The date is taken per write, so a line written after midnight goes to the next
                // day's file.
                string file = Path.Combine(LoggingRootPath, Define.LOG_DIR, now.ToString("yyyyMMdd") + ".log");
                // With an empty origin the level and the message are separated by two spaces, as
                // in "[INFO]  text".
                string line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2} {3}{4}", now, level, origin, message, Environment.NewLine);
                try
                {
                    File.AppendAllText(file, line, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    // A failed append goes only to Trace; the caller never sees the exception.
                    System.Diagnostics.Trace.WriteLine(ex);
                }
            }
        }

        public void WriteDebugLog(string message)
        {
            WriteLog(LogLevel.DEBUG, string.Empty, message);
        }

        public void WriteInfoLog(string message)
        {
            WriteLog(LogLevel.INFO, string.Empty, message);
        }

        public void WriteErrorLog(string message)
        {
            WriteLog(LogLevel.ERROR, string.Empty, message);
        }
    }
}
