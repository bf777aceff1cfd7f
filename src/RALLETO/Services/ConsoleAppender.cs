/*
 * Writes each log entry whose level passes Verbosity to the console as one line: the level,
 * upper-cased and right-aligned in five characters, then the message. A write that throws is
 * reported through the Error event and is not rethrown.
 */
using System;
using System.Globalization;
using System.IO;

namespace RALLETO.Services
{
    /// <summary>
    /// Writes each entry to the console in the line form of FileBackupAppender. The console writer
    /// is taken when the appender is created.
    /// </summary>
    sealed internal class ConsoleAppender : ILoggerAppender
    {
        readonly TextWriter _writer = Console.Out;

        public event EventHandler<LoggerEventArgs> Error;

        public string Name
        {
            get { return "ConsoleAppender"; }
        }

        public LoggerLevel Verbosity { get; set; }

        public ConsoleAppender()
        {
            Verbosity = LoggerLevel.Trace;
        }

        public void Append(LoggerEventArgs e)
        {
            if (e.Level > Verbosity)
                return;

            try
            {
                // {0,5} pads the level name to five characters, so Info gives "[ INFO] text" and
                // Error gives "[ERROR] text".
                _writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,5}] {1}",
                    e.Level.ToString().ToUpperInvariant(), e.Message));
            }
            catch (Exception ex)
            {
                var handler = Error;
                if (handler != null)
                    handler(this, new LoggerEventArgs(LoggerLevel.Error, ex, null, new object[0]));
            }
        }

        public void Close()
        {
            Flush();
        }

        public void Flush()
        {
            _writer.Flush();
        }

        /// <summary>
        /// Disposing only flushes: the console writer taken at creation is never closed here.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
