using System;

namespace RALLETO.Services
{
    /// <summary>
    /// Logger appender interface.
    /// </summary>
    interface ILoggerAppender : IDisposable
    {
        /// <summary>
        /// Event that notifies about internal errors (such as file in use, or disk full).
        /// </summary>
        event EventHandler<LoggerEventArgs> Error;

        /// <summary>
        /// Gets name that uniquely identifies this appender.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets or sets verbosity level.
        /// </summary>
        LoggerLevel Verbosity { get; set; }

        /// <summary>
        /// Appends a new message to the current stream.
        /// </summary>
        /// <param name="e">Message arguments.</param>
        void Append(LoggerEventArgs e);

        /// <summary>
        /// Closes the current stream.
        /// </summary>
        void Close();

        /// <summary>
        /// Writes any buffered messages to the stream without closing it.
        /// </summary>
        void Flush();
    }

}
