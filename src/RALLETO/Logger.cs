using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using RALLETO.Services;

namespace RALLETO
{
    static internal class Logger
    {
        // --- Fields ---

        ///@private
        static readonly FileBackupAppender _appender = new FileBackupAppender();

        ///@private
        static readonly ILoggerService _service = new LoggerService();

        // --- Properties ---

        /// Gets log service.
        /// 
        /// @public static
        /// @property Service
        /// @type ILoggerService
        static public ILoggerService Service
        {
            get { return _service; }
        }

        // --- Verbosity accessors ---

        /// Gets verbosity level.
        /// 
        /// @public static
        /// @property Verbosity
        /// @type LoggerLevel
        static public LoggerLevel Verbosity
        {
            get { return _appender.Verbosity; }
            set { _appender.Verbosity = value; }
        }

        // --- Public methods ---

        /// Initializes logger.
        /// 
        /// @public static
        /// @method Initialize
        /// @return void
        static public void Initialize()
        {
            // The log file sits next to the calling assembly and takes its name with a .log
            // extension. For example App.exe gives App.log.
            var assemblyPath = Assembly.GetCallingAssembly().Location;
            var assemblyFolder = Path.GetDirectoryName(assemblyPath);
            var assemblyName = Path.GetFileNameWithoutExtension(assemblyPath);
            var logFileName = Path.Combine(assemblyFolder, assemblyName + ".log");

            // Initialize returns early once the appender is initialized. The constructor already
            // calls it with a default path, so this path only applies if no entry has been written
            // yet.
            _appender.Initialize(logFileName);

            // Register appenders
            _service.AddAppender(_appender);
            // The file appender is registered before the console appender. Whether that order
            // affects output depends on LoggerService.
            _service.AddAppender(new ConsoleAppender());

            _service.Start();
        }

        /// Shutdowns a logger.
        /// 
        /// @public static
        /// @method Shutdown
        /// @return void
        static public void Shutdown()
        {
            // Must come after Initialize.
            _service.Finish();
        }

        // --- Write a Trace message ---

        /// Writes a trace log entry.
        /// 
        /// @public static
        /// @method Trace
        /// @param fmt string
        /// @param args object[]
        /// @return void
        static public void Trace(string fmt, params object[] args)
        {
            _service.WriteLine(LoggerLevel.Trace, null, fmt, args);
        }

        // --- Write a Info message ---

        /// Writes an info log entry.
        /// 
        /// @public static
        /// @method Info
        /// @param fmt string
        /// @param args object[]
        /// @return void
        static public void Info(string fmt, params object[] args)
        {
            _service.WriteLine(LoggerLevel.Info, null, fmt, args);
        }

        // --- Write a Warn message ---

        /// Writes a warning log entry.
        /// 
        /// @public static
        /// @method Warn
        /// @param fmt string
        /// @param args object[]
        /// @return void
        static public void Warn(string fmt, params object[] args)
        {
            _service.WriteLine(LoggerLevel.Warn, null, fmt, args);
        }

        // --- Write an Error message ---

        /// Writes an error log entry.
        /// 
        /// @public static
        /// @method Error
        /// @param fmt string
        /// @param args object[]
        /// @return void
        static public void Error(string fmt, params object[] args)
        {
            _service.WriteLine(LoggerLevel.Error, null, fmt, args);
        }

        /// Writes an error log entry.
        /// 
        /// @public static
        /// @method Error
        /// @param ex Exception
        /// @return void
        static public void Error(Exception ex)
        {
            // The exception travels in place of a format string, so fmt and args are null here.
            _service.WriteLine(LoggerLevel.Error, ex, null, null);
        }

        // --- Write a Fatal message ---

        /// Writes a fatal error log entry.
        /// 
        /// @public static
        /// @method Fatal
        /// @param ex
        /// @return void
        static public void Fatal(Exception ex)
        {
            _service.WriteLine(LoggerLevel.Fatal, ex, null, null);
        }

        /// Executes action and traces its execution time when it exceeds maxTime.
        /// 
        /// @public static
        /// @method AssertTime
        /// @param name string
        /// @param maxTime int
        /// @param action Action
        /// @return void
        static public void AssertTime(string name, int maxTime, Action action)
        {
            // The action runs in try/finally, so the time is still traced when the action throws,
            // and the exception still propagates.
            var stopwatch = Stopwatch.StartNew();
            try
            {
                action();
            }
            finally
            {
                stopwatch.Stop();
                // The trace is written only when the elapsed time is strictly over maxTime, in
                // milliseconds.
                if (stopwatch.ElapsedMilliseconds > maxTime)
                {
                    Trace("{0}: time={1} ms", name, stopwatch.ElapsedMilliseconds);
                }
            }
        }
    }
}
