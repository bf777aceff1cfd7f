using System;

namespace RALLETO.Services
{
    /// <summary>
    /// Verbosity levels for the loggings.
    /// </summary>
    enum LoggerLevel
    {
        /// <summary>
        /// No logging at all.
        /// </summary>
        None = -1,
        /// <summary>
        /// Log only fatal messages (unexpected termination).
        /// </summary>
        Fatal = 0,
        /// <summary>
        /// Log only fatal and error messages.
        /// </summary>
        Error,
        /// <summary>
        /// Log only fatal, error and warning messages.
        /// </summary>
        Warn,
        /// <summary>
        /// Log only minor information, such as startup parameters
        /// </summary>
        Info,
        /// <summary>
        /// Log every message.
        /// </summary>
        Trace
    }

    /// <summary>
    /// Interface for the logger service.
    /// </summary>
    interface ILoggerService
    {
        /// <summary>
        /// Adds an appender to the provider.
        /// </summary>
        /// <param name="appender">Target appender.</param>
        void AddAppender(ILoggerAppender appender);

        /// <summary>
        /// Removes an appender from the provider.
        /// </summary>
        /// <param name="appender">Target appender.</param>
        void RemoveAppender(ILoggerAppender appender);

        /// <summary>
        /// Notifies the provider to start logging process.
        /// </summary>
        void Start();

        /// <summary>
        /// Notifies the provider to close the logging process.
        /// </summary>
        void Finish();

        /// <summary>
        /// Generic log provider interface.
        /// </summary>
        /// <param name="level">Verbosity level.</param>
        /// <param name="ex">Exception, if applies.</param>
        /// <param name="fmt">Message format string.</param>
        /// <param name="args">Format arguments.</param>
        void WriteLine(LoggerLevel level, Exception ex, string fmt, params object[] args);
    }
}
