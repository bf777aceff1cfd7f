// Stand-in for System.IO.Ports.SerialPort, compiled into RALLETO.exe when not building on Windows.
// Mono's SerialPort does not do what NwtDevice needs (ReceivedBytesThreshold throws, DataReceived
// is never raised, opening a pseudo-terminal fails on the RTS/DTR ioctl). This one opens the
// port's device file through libc, sets it raw at BaudRate, reads it on a background thread and
// raises DataReceived for what arrives, or ErrorReceived (and IsOpen false) when reading fails.
// DtrEnable, RtsEnable, ReceivedBytesThreshold and the buffer sizes are only kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.IO.Ports
{
    /// <summary>
    /// Unlike the .NET class, these event args have no EventType, so a handler cannot tell Chars
    /// from Eof.
    /// </summary>
    class SerialDataReceivedEventArgs : EventArgs
    {
    }

    class SerialErrorReceivedEventArgs : EventArgs
    {
        public SerialError EventType { get; private set; }

        public SerialErrorReceivedEventArgs(SerialError eventType)
        {
            EventType = eventType;
        }
    }

    class SerialPort
    {
        const int EINTR = 4, O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1, TCIFLUSH = 0, TCOFLUSH = 1;

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int poll(ref PollFd fd, uint count, int timeout);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int cfsetspeed(byte[] termios, uint speed);
        [DllImport("libc")] static extern int tcflush(int fd, int queue);

        static readonly Dictionary<int, uint> Speeds = new Dictionary<int, uint>
        {
            { 9600, 13 }, { 19200, 14 }, { 38400, 15 }, { 57600, 0x1001 }, { 115200, 0x1002 },
        };

        readonly Queue<byte> _input = new Queue<byte>();
        int _fd = -1;
        Thread _reader;

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        /// <summary>
        /// DataBits, StopBits, Parity and Handshake are only stored and never applied. The .NET
        /// class sets the port to them on Open, while here cfmakeraw leaves 8 data bits without
        /// parity.
        /// </summary>
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Parity Parity { get; set; }
        public Handshake Handshake { get; set; }
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public int ReceivedBytesThreshold { get; set; }
        public int ReadBufferSize { get; set; }
        public int WriteBufferSize { get; set; }

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;
        public event EventHandler<SerialErrorReceivedEventArgs> ErrorReceived;

        public bool IsOpen
        {
            get { return _fd >= 0; }
        }

        public int BytesToRead
        {
            get { lock (_input) return _input.Count; }
        }

        public static string[] GetPortNames()
        {
            return new[] { "ttyS*", "ttyUSB*", "ttyACM*" }
                .SelectMany(pattern => Directory.GetFiles("/dev", pattern)).OrderBy(name => name).ToArray();
        }

        public void Open()
        {
            if (IsOpen)
                throw new InvalidOperationException("The port is already open.");

            var fd = open(PortName, O_RDWR | O_NOCTTY);
            if (fd < 0)
                throw new IOException(string.Format("{0}: open failed, errno {1}", PortName, Marshal.GetLastWin32Error()));

            var termios = new byte[256];
            uint speed;
            if (tcgetattr(fd, termios) == 0)
            {
                cfmakeraw(termios);
                if (Speeds.TryGetValue(BaudRate, out speed))
                    cfsetspeed(termios, speed);
                tcsetattr(fd, 0, termios);
            }

            _fd = fd;
            _reader = new Thread(() => ReadLoop(fd)) { IsBackground = true, Name = "SerialPort " + PortName };
            _reader.Start();
        }

        public void Close()
        {
            var fd = _fd;
            if (fd < 0)
                return;

            _fd = -1;
            if (_reader != Thread.CurrentThread)
                _reader.Join();
            close(fd);
        }

        /// <summary>
        /// The .NET class throws InvalidOperationException on a closed port; this one calls tcflush
        /// with fd -1 and clears the queue.
        /// </summary>
        public void DiscardInBuffer()
        {
            tcflush(_fd, TCIFLUSH);
            lock (_input)
                _input.Clear();
        }

        public void DiscardOutBuffer()
        {
            tcflush(_fd, TCOFLUSH);
        }

        /// <summary>
        /// This returns at once with 0 when nothing is queued. The .NET Read blocks until at least
        /// one byte arrives or ReadTimeout passes, then throws TimeoutException.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            lock (_input)
            {
                var n = Math.Min(count, _input.Count);
                for (int i = 0; i < n; i++)
                    buffer[offset + i] = _input.Dequeue();
                return n;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
                throw new InvalidOperationException("The port is closed.");

            for (int done = 0; done < count;)
            {
                var rest = buffer.Skip(offset + done).Take(count - done).ToArray();
                var n = (int)write(_fd, rest, (IntPtr)rest.Length);
                if (n < 0 && Marshal.GetLastWin32Error() != EINTR)
                    throw new IOException(PortName + ": write failed");
                done += Math.Max(0, n);
            }
        }

        /// <summary>
        /// Polls every 100 ms so that Close ends the loop. A hang-up or a failed read closes the
        /// port and raises ErrorReceived.
        /// </summary>
        void ReadLoop(int fd)
        {
            var buffer = new byte[4096];
            while (_fd == fd)
            {
                var pollFd = new PollFd { Fd = fd, Events = POLLIN };
                // A signal (Mono's garbage collector sends them) interrupts poll and read with EINTR.
                if (poll(ref pollFd, 1, 100) <= 0 || _fd != fd)
                    continue;

                var n = (pollFd.Revents & POLLIN) == 0 ? 0 : (int)read(fd, buffer, (IntPtr)buffer.Length);
                if (n < 0 && Marshal.GetLastWin32Error() == EINTR)
                    continue;

                if (n <= 0)
                {
                    _fd = -1;
                    close(fd);
                    var errorHandler = ErrorReceived;
                    if (errorHandler != null)
                        errorHandler(this, new SerialErrorReceivedEventArgs(SerialError.Frame));
                    return;
                }

                lock (_input)
                {
                    for (int i = 0; i < n; i++)
                        _input.Enqueue(buffer[i]);
                }

                var handler = DataReceived;
                if (handler != null)
                    handler(this, new SerialDataReceivedEventArgs());
            }
        }
    }
}
