using System;
using System.Collections.Generic;
using System.IO;

namespace RALLETO.Services
{
    /// <summary>
    /// Hands every entry to every appender as it is written, so nothing is held back. Between
    /// Start and Finish, lines that other code writes to Console.Out are logged too, as Info.
    /// </summary>
    sealed internal class LoggerService : ILoggerService
    {
        readonly List<ILoggerAppender> _appenders = new List<ILoggerAppender>();
        TextWriter _originalOut;

        public void AddAppender(ILoggerAppender appender)
        {
            lock (_appenders)
                _appenders.Add(appender);
        }

        public void RemoveAppender(ILoggerAppender appender)
        {
            lock (_appenders)
                _appenders.Remove(appender);
        }

        /// <summary>
        /// Console appenders write to the writer they found when they were created, not to the
        /// hook, so a console line never comes round again.
        /// </summary>
        public void Start()
        {
            lock (_appenders)
            {
                if (_originalOut != null)
                    return;

                _originalOut = Console.Out;
                Console.SetOut(new ConsoleWriterHook(_originalOut, line => WriteLine(LoggerLevel.Info, null, line)));
            }
        }

        /// <summary>
        /// Restores Console.Out, then flushes and closes every appender.
        /// </summary>
        public void Finish()
        {
            lock (_appenders)
            {
                if (_originalOut != null)
                {
                    Console.Out.Flush();
                    Console.SetOut(_originalOut);
                    _originalOut = null;
                }

                foreach (var appender in _appenders)
                {
                    appender.Flush();
                    appender.Close();
                }
            }
        }

        public void WriteLine(LoggerLevel level, Exception ex, string fmt, params object[] args)
        {
            var e = new LoggerEventArgs(level, ex, fmt, args);
            lock (_appenders)
            {
                foreach (var appender in _appenders)
                    appender.Append(e);
            }
        }
    }
}
