/*
 * Writes formatted log entries to a file that is opened lazily on the first accepted entry, after
 * any existing log has been moved into a LogBackups folder beside it. Until that first entry,
 * Initialize can repoint the file, because its guard flag is set only in Append. Once an open or a
 * write fails, IsFailed stays set and entries go to System.Diagnostics.Trace instead. Caught
 * errors are reported through the Error event.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace RALLETO.Services
{
    /// Appends log entries to a file, moving the previous file to a backup folder first.
    sealed internal class FileBackupAppender : ILoggerAppender, IDisposable
    {
        // --- Fields ---

        ///@private
        private bool _isInitialized;

        ///@private
        private Stream _fileStream;

        // --- Events ---

        public event EventHandler<LoggerEventArgs> Error;

        // --- Properties ---

        public bool IsFailed { get; private set; }

        /// <summary>
        /// UTF-8 by default, it turns every line into bytes before the write.
        /// </summary>
        public Encoding Encoding { get; private set; }

        /// <summary>
        /// Written once, when the file opens before the first entry. The constructor fills it with
        /// blank lines around a timestamp taken at construction.
        /// </summary>
        public string Header { get; set; }

        public string Name { get; private set; }

        /// <summary>
        /// Append drops entries whose Level compares greater than this value.
        /// </summary>
        public LoggerLevel Verbosity { get; set; }

        public FileInfo FileInfo { get; private set; }

        public DirectoryInfo BackupFolder { get; private set; }

        // --- Public methods ---

        public FileBackupAppender()
        {
            Name = "FileAppender";
            Verbosity = LoggerLevel.Trace;
            Encoding = Encoding.UTF8;
            // The sortable "s" format and the invariant culture make the timestamp read the same
            // in every locale.
            Header = Environment.NewLine + Environment.NewLine +
                     string.Format(CultureInfo.InvariantCulture, "=== {0} ===",
                         DateTime.Now.ToString("s", CultureInfo.InvariantCulture)) +
                     Environment.NewLine + Environment.NewLine;

            // Gives a default file named after the executing assembly, in the current directory. A
            // later Initialize call made before the first entry replaces it.
            var assemblyPath = Assembly.GetExecutingAssembly().Location;
            var logFileName = Path.Combine(Directory.GetCurrentDirectory(),
                Path.GetFileNameWithoutExtension(assemblyPath) + ".log");
            Initialize(logFileName);
        }

        public void Initialize(string fileName)
        {
            // The flag is set only when the first entry is appended, so this guard stops changes
            // only after the file has been opened.
            if (_isInitialized)
                return;

            FileInfo = new FileInfo(fileName);
            var backupFolder = Path.Combine(Path.GetDirectoryName(fileName), "LogBackups");
            BackupFolder = new DirectoryInfo(backupFolder);
        }

        public void Dispose()
        {
            Close();
        }

        public void Close()
        {
            try
            {
                if (_fileStream != null)
                {
                    _fileStream.Flush();
                    _fileStream.Dispose();
                    _fileStream = null;
                }
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        public void Append(LoggerEventArgs e)
        {
            if (e.Level > Verbosity)
                return;

            if (!_isInitialized)
            {
                // The flag is set before opening, so a failed open is not retried on later
                // entries.
                _isInitialized = true;
                _fileStream = TryOpenFile();

                var header = Header;
                // The header is written only when the file opened.
                if (!IsFailed && !string.IsNullOrEmpty(header))
                {
                    TryAppend(Header);
                }
            }

            if (!IsFailed)
            {
                TryAppend(e);
            }

            // This is checked again rather than placed in an else, so an entry whose own write has
            // just failed still reaches Trace.
            if (IsFailed)
            {
                TryTrace(e);
            }
        }

        public void Flush()
        {
            try
            {
                if (!IsFailed && _fileStream != null)
                {
                    _fileStream.Flush();
                }
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        // --- Private methods ---

        private Stream TryOpenFile()
        {
            Stream stream = null;
            try
            {
                TryBackup();
                // Append mode with shared reading lets other programs read the log while it is
                // written.
                stream = FileInfo.Open(FileMode.Append, FileAccess.Write, FileShare.Read);
            }
            catch (IOException ex)
            {
                IsFailed = true;
                OnError(string.Format("{0}: {1}", ex.GetType().Name, ex.Message));
                if (stream != null)
                    stream.Close();
                stream = null;
            }
            catch (Exception ex)
            {
                IsFailed = true;
                OnError(ex);
                if (stream != null)
                    stream.Close();
                stream = null;
            }
            return stream;
        }

        private void TryBackup()
        {
            try
            {
                if (!FileInfo.Exists)
                    return;

                // A separate FileInfo is moved because MoveTo changes the path of the instance it
                // is called on, and FileInfo must keep pointing at the log path that is opened
                // next.
                var file = new FileInfo(FileInfo.ToString());
                if (!BackupFolder.Exists)
                {
                    BackupFolder.Create();
                }

                // Example: App.log becomes App-<last write time as yyyy-MM-dd'T'HH-mm-ss-fff>.log,
                // with hyphens in place of colons so the name is valid.
                var backupName = string.Format(CultureInfo.InvariantCulture, "{0}-{1}{2}",
                    Path.GetFileNameWithoutExtension(file.FullName),
                    file.LastWriteTime.ToString("yyyy-MM-dd'T'HH-mm-ss-fff", CultureInfo.InvariantCulture),
                    file.Extension);
                file.MoveTo(Path.Combine(BackupFolder.ToString(), backupName));
            }
            catch (IOException ex)
            {
                // Backup failures are only reported; TryOpenFile still goes on to open and append
                // to the existing file.
                OnError(string.Format("{0}: {1}", ex.GetType().Name, ex.Message));
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        private void TryAppend(LoggerEventArgs e)
        {
            try
            {
                // Right-aligns the level in five characters, so INFO gives "[ INFO] text" and
                // ERROR fills the whole field.
                var line = string.Format(CultureInfo.InvariantCulture, "[{0,5}] {1}",
                    e.Level.ToString().ToUpperInvariant(), e.Message);
                var bytes = Encoding.GetBytes(line + Environment.NewLine);
                _fileStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                // Any write error turns the file off for good: the stream is closed and later
                // entries go to Trace.
                IsFailed = true;
                OnError(ex);
                _fileStream.Close();
                _fileStream = null;
            }
        }

        private void TryAppend(string text)
        {
            try
            {
                var bytes = Encoding.GetBytes(text + Environment.NewLine);
                _fileStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                IsFailed = true;
                OnError(ex);
                _fileStream.Close();
                _fileStream = null;
            }
        }

        private void TryTrace(LoggerEventArgs e)
        {
            try
            {
                var line = string.Format(CultureInfo.InvariantCulture, "[{0,5}] {1}",
                    e.Level.ToString().ToUpperInvariant(), e.Message);
                System.Diagnostics.Trace.WriteLine(line);
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
        }

        private void OnError(Exception ex)
        {
            // Copying the delegate first means an unsubscribe between the check and the call
            // cannot lead to a null invocation.
            var handler = Error;
            if (handler != null)
            {
                handler(this, new LoggerEventArgs(LoggerLevel.Error, ex, null, new object[0]));
            }
        }

        private void OnError(string message)
        {
            var handler = Error;
            if (handler != null)
            {
                // IOExceptions arrive here as the type name plus the message, without the
                // exception object.
                handler(this, new LoggerEventArgs(LoggerLevel.Error, null, message, new object[0]));
            }
        }
    }
}
