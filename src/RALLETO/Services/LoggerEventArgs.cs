/*
 * Event data for a log entry: a level and one message string built at construction from an
 * optional format with arguments and an optional exception. When both are present, the formatted
 * text comes first, then Environment.NewLine, then the exception type, message and stack trace.
 * When both are null, the message is empty.
 */
using System;
using System.Globalization;

namespace RALLETO.Services
{
    class LoggerEventArgs : EventArgs
    {
        public LoggerLevel Level { get; private set; }
        public string Message { get; private set; }

        public LoggerEventArgs(LoggerLevel level, string fmt, params object[] args)
            : this(level, null, fmt, args)
        { }

        public LoggerEventArgs(LoggerLevel level, Exception exception, string fmt, params object[] args)
        {
            Level = level;

            var exceptionText = GetExceptionText(exception);
            var messageText = GetFormattedText(fmt, args);

            var text = messageText ?? string.Empty;
            if (exceptionText != null)
            {
                if (messageText != null)
                    text += Environment.NewLine;

                text += exceptionText;
            }

            Message = text;
        }

        public override string ToString()
        {
            return Message;
        }

        static string GetFormattedText(string fmt, object[] args)
        {
            if (fmt == null)
                return null;

            // With no arguments the format string is returned as is, so its braces are not parsed:
            // "{0}" stays literal.
            if (args.Length < 1)
                return fmt;

            return string.Format(CultureInfo.InvariantCulture, fmt, args);
        }

        static string GetExceptionText(Exception ex)
        {
            if (ex == null)
                return null;

            // Splits the exception text with a plain LF rather than Environment.NewLine.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}: {1}\n{2}",
                ex.GetType().Name, ex.Message, ex.StackTrace);
        }
    }
}
