/*
 * Runs the whole program against the device emulator for end-to-end tests. socat links a
 * pseudo-terminal at PortName to NwtEmulator.exe, a thread of its own collects the emulator's
 * stderr lines, and FormMain runs on a separate STA thread. Tests drive the form only through
 * Invoke and by control name, and they wait by polling with WaitFor. Files matching _ref*.xml in
 * the working folder are deleted before and after, so each run starts without them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RALLETO.NWT;

namespace RALLETO.Tests
{
    /// <summary>
    /// The program as a user meets it: FormMain on its own UI thread and the device emulator on a
    /// pseudo-terminal that the port box lists.
    /// </summary>
    public sealed class DeviceApp : IDisposable
    {
        /// <summary>
        /// The path lies under /dev/ttyUSB, which the serial-port class used off Windows lists in
        /// GetPortNames, so the port box offers it.
        /// </summary>
        public const string PortName = "/dev/ttyUSB-nwt-test";
        readonly Process _socat;
        readonly List<string> _deviceLog = new List<string>();
        public readonly List<Exception> Errors = new List<Exception>();
        internal FormMain Form;

        public DeviceApp()
        {
            DeleteCalibrations();
            File.Delete(PortName);
            var folder = Path.GetDirectoryName(typeof(DeviceApp).Assembly.Location);
            _socat = Process.Start(new ProcessStartInfo("socat",
                string.Format("PTY,link={0},raw,echo=0 EXEC:\"mono {1}\"", PortName, Path.Combine(folder, "NwtEmulator.exe")))
            { UseShellExecute = false, RedirectStandardError = true });
            // The device log is read on a thread of its own: Mono's thread pool is slow to grow, and
            // a pool thread held here would hold back NwtDevice's timer ticks, which then run in a
            // burst and time a command out before its reply arrives.
            new Thread(() =>
            {
                for (string line; (line = _socat.StandardError.ReadLine()) != null;)
                    lock (_deviceLog) _deviceLog.Add(line);
            }) { IsBackground = true }.Start();
            // The form is built only after socat has created the link, so the port exists when the
            // port list is filled.
            WaitFor(() => File.Exists(PortName));

            var shown = new ManualResetEvent(false);
            Exception failure = null;
            var ui = new Thread(() =>
            {
                try
                {
                    // With a ThreadException handler attached, exceptions from the form's event
                    // handlers go into Errors instead of a dialog, and tests can check the list.
                    Application.ThreadException += (s, e) => { lock (Errors) Errors.Add(e.Exception); };
                    Form = new FormMain();
                    Form.Shown += (s, e) => shown.Set();
                    Application.Run(Form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    shown.Set();
                }
            }) { IsBackground = true };
            // Windows Forms requires its UI thread to be a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Waits up to 30 s for Shown; an exception while creating or running the form is
            // rethrown on the test thread.
            shown.WaitOne(30000);
            if (failure != null)
                throw failure;
        }

        public void Dispose()
        {
            // Closing the form on its own thread ends Application.Run there.
            Ui(() => Form.Close());
            _socat.Kill();
            File.Delete(PortName);
            DeleteCalibrations();
        }

        static void DeleteCalibrations()
        {
            foreach (var file in Directory.GetFiles(".", "_ref*.xml"))
                File.Delete(file);
        }

        /// <summary>
        /// Polls every 50 ms and returns false once the limit passes, without throwing, so callers
        /// assert on the result.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public T Ui<T>(Func<T> func)
        {
            // Invoke runs func on the UI thread, waits for it and hands back its result as object.
            return (T)Form.Invoke(func);
        }

        public void Ui(Action action)
        {
            Form.Invoke(action);
        }

        public T Find<T>(string name) where T : Control
        {
            // Single throws unless exactly one control anywhere in the form's tree has this name.
            return Ui(() => (T)Form.Controls.Find(name, true).Single());
        }

        public static T Field<T>(object owner, string name)
        {
            // Reads a field by name through reflection, public or not, on the object's runtime
            // type.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public void Click(string name)
        {
            Ui(() => Find<Button>(name).PerformClick());
        }

        public void SetText(string name, string text)
        {
            Ui(() => Find<Control>(name).Text = text);
        }

        /// <summary>
        /// Clicks a button and waits until the job it starts has given the buttons back.
        /// </summary>
        public bool RunJob(string button)
        {
            Click(button);
            // The job counts as finished once btnSingle is enabled again; the wait lasts up to 20
            // s.
            return WaitFor(() => Ui(() => Find<Button>("btnSingle").Enabled));
        }

        /// <summary>
        /// Clicks a button and closes the error box that it shows; false if none shows.
        /// </summary>
        public bool ShowsError(string button)
        {
            // BeginInvoke, not Invoke: the click opens a modal error box, and Invoke would not
            // return until that box closed.
            Form.BeginInvoke(new Action(() => Find<Button>(button).PerformClick()));
            Form box = null;
            // The error box is found among the application's open forms by its caption "ERROR".
            if (!WaitFor(() => (box = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Text == "ERROR"))) != null))
                return false;
            Ui(() => box.Close());
            return true;
        }

        internal NwtDevice Device
        {
            get { return Field<NwtDevice>(Form, "_nwt"); }
        }

        public bool DeviceLogged(string text)
        {
            // Waits up to 20 s for an emulator stderr line that contains the text.
            return WaitFor(() => { lock (_deviceLog) return _deviceLog.Any(line => line.Contains(text)); });
        }

        public int DeviceLogCount(string text)
        {
            lock (_deviceLog)
                return _deviceLog.Count(line => line.Contains(text));
        }

        ToolStripItem ToolItem(string name)
        {
            return Find<ToolStrip>("toolStrip").Items.Find(name, true).Single();
        }

        public void ToggleConnection()
        {
            Ui(() =>
            {
                var ports = (ToolStripComboBox)ToolItem("toolCbxSerialPort");
                // The same toolbar button connects and disconnects, so Connect uses it only when
                // the device is not online.
                ports.SelectedItem = PortName;
                ToolItem("toolBtnConnect").PerformClick();
            });
        }

        public bool Connect()
        {
            if (Device.Status != NwtStatus.Online)
                ToggleConnection();
            // The title shows "FW:" once the firmware version has been read, and that is taken as
            // connected.
            return WaitFor(() => Ui(() => Form.Text).Contains("FW:"));
        }
    }
}
