/*
 * Drives a serial-port device through a queue of commands that run one at a time. Execute queues a
 * command with an optional callback, and ProcessQueue starts the next one only when none is
 * current. Serial data and errors go to the current command, which reports back through
 * INwtPort.OnFinished; that clears it so the next command can start. A 100 ms timer ticks the
 * current command and queues a version query whenever the queue is empty. A new firmware version
 * triggers a status query, whose success moves Status to Online, and any port failure calls
 * Disconnect.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using RALLETO.Services;
using ALBEMEX.Direct2D;
using ALBEMEX.DirectWrite;

namespace RALLETO.NWT
{
    class NwtDevice : IDisposable, INwtPort
    {
        /// <summary>
        /// Opened by Connect and closed by Disconnect or Dispose. The data and error handlers are
        /// attached only while it is open.
        /// </summary>
        readonly SerialPort _serialPort = new SerialPort();
        /// <summary>
        /// Runs only while connected. Its Enabled flag is what Connect and Disconnect check to
        /// ignore repeat calls.
        /// </summary>
        readonly System.Timers.Timer _timer = new System.Timers.Timer();
        readonly object _syncStatus = new object();

        /// <summary>
        /// Holds the command now running, or null. It is set and cleared together with _nwtCallback
        /// under the _queue lock, so at most one command runs at a time.
        /// </summary>
        INwtCommand _nwtCommand;
        Action<INwtCommand, bool> _nwtCallback;
        Queue<CommandTask> _queue = new Queue<CommandTask>();
        /// <summary>
        /// Firmware data from the last version and status replies. Connect clears all four, and a
        /// new version clears the last three until a status reply fills them again.
        /// </summary>
        byte? _fwVersion;
        byte? _fwVariant;
        byte? _fwAtt;
        ushort? _fwSav;

        public NwtStatus _status;

        public event EventHandler<EventArgs> StatusChanged;
        public NwtStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                lock (_syncStatus)
                {
                    // Setting the same value does nothing, so StatusChanged fires only on a real
                    // change.
                    if (_status == value)
                        return;

                    _status = value;
                }

                // Raised after the lock is released, on whichever thread set the status: the
                // timer, a serial port event, or the caller of Connect or Disconnect.
                var handler = StatusChanged;
                if (handler != null)
                    handler.Invoke(this, EventArgs.Empty);
            }
        }

        public byte? FwVersion
        {
            get { return _fwVersion; }
        }

        public byte? FwVariant
        {
            get { return _fwVariant; }
        }

        public byte? FwAtt
        {
            get { return _fwAtt; }
        }

        public NwtDevice()
        {
            // Elapsed runs on a thread-pool thread, so OnTimer can run alongside the serial port
            // handlers.
            _timer.Elapsed += (sa, ea) => OnTimer();
            _timer.Interval = 100;
            _status = NwtStatus.Disconnected;
        }

        public void Dispose()
        {
            if (_timer.Enabled)
                _timer.Stop();

            _serialPort.DataReceived -= SerialPort_OnDataReceived;
            _serialPort.ErrorReceived -= SerialPort_OnErrorReceived;

            if (_serialPort.IsOpen)
            {
                _serialPort.Close();
                Logger.Trace("SerialPort.Close: {0}", _serialPort.PortName);
            }
        }

        public void Connect(string portName)
        {
            // A running timer means the device is already connected, so a second Connect is
            // ignored, even with another port name.
            if (_timer.Enabled)
                return;

            try
            {
                _serialPort.PortName = portName;
                _serialPort.BaudRate = 57600;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.Handshake = Handshake.None;
                _serialPort.ReceivedBytesThreshold = 1;
                _serialPort.Parity = Parity.None;
                _serialPort.DtrEnable = true;
                _serialPort.RtsEnable = true;
                _serialPort.ReadBufferSize = 65536;
                _serialPort.WriteBufferSize = 65536;

                _serialPort.Open();
                // Drops any bytes left in the port buffers before the handlers are attached.
                _serialPort.DiscardInBuffer();
                _serialPort.DiscardOutBuffer();

                _serialPort.DataReceived += SerialPort_OnDataReceived;
                _serialPort.ErrorReceived += SerialPort_OnErrorReceived;

                Logger.Trace("SerialPort.Open: {0}", _serialPort.PortName);
            }
            catch (Exception ex)
            {
                // On failure the timer stays stopped and Status is unchanged, so the device
                // remains disconnected and Connect can be tried again.
                Logger.Error(ex);
                return;
            }

            // Clearing these makes the first version reply count as new in ProcessCommandFinished,
            // which then queues the status query.
            _fwVersion = null;
            _fwVariant = null;
            _fwAtt = null;
            _fwSav = null;

            // Starts the timer before setting Status, so a StatusChanged handler already sees
            // Enabled set.
            _timer.Start();
            Status = NwtStatus.Connected;
        }

        public void Disconnect()
        {
            // Returns at once when the timer is stopped, so after the first call, repeat calls
            // from the several failure paths do nothing.
            if (!_timer.Enabled)
                return;

            _timer.Stop();
            _serialPort.DataReceived -= SerialPort_OnDataReceived;
            _serialPort.ErrorReceived -= SerialPort_OnErrorReceived;

            if (_serialPort.IsOpen)
            {
                _serialPort.Close();
                Logger.Trace("SerialPort.Close: {0}", _serialPort.PortName);
            }

            // handle _queue & _nwtCommand
            while (_queue.Count > 0)
            {
                // Each pass starts the next queued command if none is current, then ticks the
                // current one. The loop exits only when the queue is empty, which needs every
                // started command to report finished through OnFinished.
                ProcessQueue();

                var cmd = _nwtCommand;
                if (cmd != null)
                    cmd.OnTimer();
            }

            Status = NwtStatus.Disconnected;
        }

        public void Execute(INwtCommand command, Action<INwtCommand, bool> callback)
        {
            lock (_queue)
            {
                // The callback may be null, in which case OnFinished skips it.
                _queue.Enqueue(new CommandTask { Command = command, Callback = callback });
            }
            // Starts the command at once if none is current; otherwise it waits for a later
            // ProcessQueue call from Execute, a timer tick or Disconnect.
            ProcessQueue();
        }

        static void Timer_OnCallback(object state)
        {
            var nwt = state as NwtDevice;
            if (nwt == null)
                return;

            lock (nwt)
                nwt.OnTimer();
        }

        /// <summary>
        /// Counts threads inside OnTimer. A tick that finds another tick already running backs out
        /// at once instead of waiting.
        /// </summary>
        int _timerEnterRef;
        void OnTimer()
        {
            if (Interlocked.Increment(ref _timerEnterRef) > 1)
            {
                Interlocked.Decrement(ref _timerEnterRef);
                return;
            }

            try
            {
                // check serial port
                if (!_serialPort.IsOpen)
                {
                    Logger.Trace("SerialPort: disconnected");
                    Disconnect();
                }

                ProcessQueue();

                var cmd = _nwtCommand;
                if (cmd != null)
                    cmd.OnTimer();

                // Queues a version query when nothing is waiting, so the device is polled about
                // every 100 ms. A command may still be running, and the query then waits behind
                // it.
                if (_queue.Count == 0)
                    Execute(new NwtCommandVersion(), null);
            }
            finally
            {
                Interlocked.Decrement(ref _timerEnterRef);
            }
        }

        void ProcessQueue()
        {
            // Exits early without taking the lock. The same test is repeated under the lock
            // because Execute, the timer and Disconnect can call this from different threads.
            if (_queue.Count == 0 || _nwtCommand != null)
                return;

            CommandTask item = null;
            lock (_queue)
            {
                if (_queue.Count == 0 || _nwtCommand != null)
                    return;

                // Command and callback become current together under the lock, so OnFinished
                // always takes the callback queued with that command.
                item = _queue.Dequeue();
                _nwtCommand = item.Command;
                _nwtCallback = item.Callback;
            }

            // Start runs after the lock is released, and the command receives this device as its
            // INwtPort.
            if (item != null)
                item.Command.Start(this);
        }

        void SerialPort_OnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var bytesToRead = _serialPort.BytesToRead;
            if (bytesToRead == 0)
                return;

            // Sizes the buffer by reading BytesToRead a second time, so it may be bigger than the
            // count checked above. It is cut to the count that Read returns.
            var bytes = new byte[_serialPort.BytesToRead];
            try
            {
                Array.Resize(ref bytes, _serialPort.Read(bytes, 0, bytes.Length));
            }
            catch (Exception ex)
            {
                // A failed read is treated as a lost connection.
                Logger.Error(ex);
                Disconnect();
                return;
            }

            INwtCommand cmd = null;
            lock (_queue)
                cmd = _nwtCommand;

            // Bytes that arrive while no command is current are dropped.
            if (cmd != null)
                cmd.OnReceive(bytes);
        }

        void SerialPort_OnErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            Logger.Error("SerialPort: error {0}", e.EventType);

            INwtCommand cmd = null;
            lock (_queue)
                cmd = _nwtCommand;

            // Tells the current command about the error before Disconnect drains the queue.
            if (cmd != null)
                cmd.OnError();

            Disconnect();
        }

        bool INwtPort.Send(byte[] data)
        {
            // A closed port makes Send disconnect and return false, so the command sees a failed
            // send rather than an exception.
            if (!_serialPort.IsOpen)
            {
                Logger.Trace("SerialPort: disconnected");
                Disconnect();
                return false;
            }

            try
            {
                _serialPort.Write(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);

                if (!_serialPort.IsOpen)
                {
                    Logger.Trace("SerialPort: disconnected");
                }

                Disconnect();
                return false;
            }
            return true;
        }

        void INwtPort.OnFinished(INwtCommand command, bool success)
        {
            Action<INwtCommand, bool> callback = null;
            lock (_queue)
            {
                callback = _nwtCallback;
                // Clearing the current command lets the next ProcessQueue call start the following
                // task; nothing is started here directly.
                _nwtCommand = null;
                _nwtCallback = null;
            }

            // Firmware bookkeeping runs before the caller's callback, so the callback sees the
            // updated fields and Status. It may also queue and start a status query first.
            if (success)
                ProcessCommandFinished(command);

            if (callback != null)
                callback(command, success);
        }

        void ProcessCommandFinished(INwtCommand command)
        {
            var versionCommand = command as NwtCommandVersion;
            if (versionCommand != null)
            {
                // True on the first reply after Connect, when _fwVersion is still null, and
                // whenever the reported version differs. A repeated equal version changes nothing.
                if (_fwVersion != versionCommand.FirmwareVersion || !_fwVersion.HasValue)
                {
                    _fwVersion = versionCommand.FirmwareVersion;
                    _fwVariant = null;
                    _fwAtt = null;
                    _fwSav = null;
                    Logger.Trace("FirmwareVersion: {0:x2}", _fwVersion);
                    // A new version drops Status back to Connected until the status query below
                    // succeeds.
                    Status = NwtStatus.Connected;

                    Execute(new NwtCommandStatus(), null);
                }
            }

            var statusCommand = command as NwtCommandStatus;
            if (statusCommand != null)
            {
                _fwVariant = statusCommand.FirmwareVariant;
                _fwAtt = statusCommand.FirmwareAtt;
                _fwSav = statusCommand.FirmwareSav;

                Logger.Trace("FirmwareVariant: {0:x2}", _fwVariant);
                Logger.Trace("FirmwareAtt:     {0:x2}", _fwAtt);
                Logger.Trace("FirmwareSav:     {0:x4}", _fwSav);
                // Only a successful status reply makes the device Online.
                Status = NwtStatus.Online;
            }
        }

        /// <summary>
        /// One queued unit of work: a command and the callback that OnFinished calls for it, which
        /// may be null.
        /// </summary>
        private class CommandTask
        {
            public INwtCommand Command;
            public Action<INwtCommand, bool> Callback;
        }
    }
}
