/*
 * Runs the main form with logging set up first: the static constructor initializes the logger and
 * hooks both unhandled-exception events before Main runs. UI-thread exceptions are logged and
 * shown to the user; other unhandled exceptions are only logged. Main shuts the logger down
 * whether Run returns or throws.
 */
using System;
using System.Windows.Forms;
using RALLETO.Services;

namespace RALLETO
{
    static class Program
    {
        static Program()
        {
            Logger.Initialize();
            AppDomain.CurrentDomain.UnhandledException += AppDomain_OnUnhandledException;
            Application.ThreadException += Application_OnThreadException;
        }
        
        static void Application_OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Logger.Error(e.Exception);
            MessageBox.Show(string.Format("{0}: {1}", e.Exception.GetType().Name, e.Exception.Message), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        static void AppDomain_OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // A terminating exception is logged as Fatal and any other as Error; a thrown object
            // that is not an Exception is passed on as null.
            if (e.IsTerminating)
            {
                Logger.Fatal(e.ExceptionObject as Exception);
            }
            else
            {
                Logger.Error(e.ExceptionObject as Exception);
            }
        }
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FormMain());
            }
            catch (Exception ex)
            {
                Logger.Fatal(ex);
            }
            finally
            {
                // This runs even after a fatal exception, so the logger is still shut down.
                Logger.Shutdown();
            }
        }
    }
}
