/*
 * Builds a LoggerService with a file appender and a console appender and writes both through the
 * service and straight to Console. It then checks what reached the log file, the backup folder and
 * the captured console output. Console.Out is swapped for a StringWriter before the service
 * starts, so both the console lines the service picks up and the entries it echoes can be checked.
 * Console.Out is restored at the end together with the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using RALLETO.Services;
using Xunit;

namespace RALLETO.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void Service_writes_the_log_with_console_lines_and_moves_the_old_log_to_backups()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var logFile = Path.Combine(folder, "App.log");
            // An existing log must end up in LogBackups once the appender is initialized on the
            // same path.
            File.WriteAllText(logFile, "old run");
            var console = Console.Out;
            var screen = new StringWriter();
            try
            {
                Console.SetOut(screen);
                var appender = new FileBackupAppender { Verbosity = LoggerLevel.Info };
                appender.Initialize(logFile);
                var service = new LoggerService();
                service.AddAppender(appender);
                service.AddAppender(new ConsoleAppender());
                service.Start();

                service.WriteLine(LoggerLevel.Warn, null, "value {0}", 42);
                service.WriteLine(LoggerLevel.Trace, null, "too verbose for the file");
                // A line written straight to the console is logged as INFO; its braces show that
                // it is not used as a format string.
                Console.WriteLine("from {elsewhere}");
                service.Finish();
                // This line is written after Finish, so it reaches the console but not the file.
                Console.WriteLine("after finish");

                var log = File.ReadAllText(logFile);
                Assert.Contains("[ WARN] value 42", log);
                Assert.Contains("[ INFO] from {elsewhere}", log);
                Assert.DoesNotContain("too verbose", log);
                Assert.DoesNotContain("after finish", log);

                var backup = Directory.GetFiles(Path.Combine(folder, "LogBackups")).Single();
                Assert.Equal("old run", File.ReadAllText(backup));

                // The console shows each entry once, and a console line is not logged again.
                var lines = screen.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                // The console appender shows the Trace entry that the Info-level file appender
                // drops.
                Assert.Equal(new[] { "[ WARN] value 42", "[TRACE] too verbose for the file", "from {elsewhere}", "[ INFO] from {elsewhere}", "after finish" }, lines);
            }
            finally
            {
                Console.SetOut(console);
                Directory.Delete(folder, true);
            }
        }
    }
}
