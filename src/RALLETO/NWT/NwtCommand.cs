using System.Collections.Generic;
using System.Text;

namespace RALLETO.NWT
{
    /// <summary>
    /// The exchange every device command shares. A request is the byte 0x8F, one ASCII letter and
    /// fixed-width ASCII decimal fields, with no terminator; the reply is ReplyLength raw bytes,
    /// which may arrive split over several OnReceive calls. A command without a reply finishes once
    /// it is sent. A reply that is missing or short after TIMEOUT_TICKS timer ticks with no new
    /// bytes (OnTimer, every 100 ms) finishes the command failed, as does a port error. A command
    /// finishes only once.
    /// </summary>
    abstract class NwtCommand : INwtCommand
    {
        const byte PREFIX = 0x8F;
        const int TIMEOUT_TICKS = 10;

        readonly object _sync = new object();
        readonly List<byte> _reply = new List<byte>();
        INwtPort _port;
        int _ticks;
        bool _finished;

        /// <summary>
        /// The letter and the fields after the 0x8F prefix, such as "r003".
        /// </summary>
        protected abstract string Request { get; }

        protected virtual int ReplyLength
        {
            get { return 0; }
        }

        /// <summary>
        /// Called with all bytes received so far each time more arrive.
        /// </summary>
        protected virtual void OnReply(IList<byte> reply)
        {
        }

        public void Start(INwtPort port)
        {
            _port = port;
            var request = new List<byte> { PREFIX };
            request.AddRange(Encoding.ASCII.GetBytes(Request));

            if (!port.Send(request.ToArray()))
                Finish(false);
            else if (ReplyLength == 0)
                Finish(true);
        }

        public void OnReceive(byte[] data)
        {
            lock (_sync)
            {
                if (_finished)
                    return;

                _reply.AddRange(data);
                _ticks = 0;
                OnReply(_reply);

                if (_reply.Count < ReplyLength)
                    return;
            }
            Finish(true);
        }

        public void OnError()
        {
            Finish(false);
        }

        public void OnTimer()
        {
            lock (_sync)
            {
                if (++_ticks < TIMEOUT_TICKS)
                    return;
            }
            Finish(false);
        }

        void Finish(bool success)
        {
            lock (_sync)
            {
                if (_finished || _port == null)
                    return;

                _finished = true;
            }
            _port.OnFinished(this, success);
        }
    }
}
