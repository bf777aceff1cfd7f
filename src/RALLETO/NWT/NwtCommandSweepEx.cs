using System;
using System.Collections.Generic;
using System.Globalization;

namespace RALLETO.NWT
{
    /// <summary>
    /// Request "x" (log detector) or "a" (linear detector), then start / divider in 9 digits,
    /// step / divider in 8 digits, the number of points in 4 digits and xb_fixed in 3 digits. The
    /// reply is 4 bytes a point: the channel A word, then the channel B word, little-endian. Sweep
    /// is raised for each point as soon as its bytes have arrived.
    /// </summary>
    class NwtCommandSweepEx : NwtCommand
    {
        const int POINT_SIZE = 4;

        readonly long _startFreq;
        readonly long _stepFreq;
        readonly int _numberOfPoints;
        readonly bool _isLog;
        readonly int _xbFixed;
        readonly int _divider;
        int _pointsRaised;

        public event EventHandler<SweepEventArgs> Sweep;

        public NwtCommandSweepEx(long startFreq, long stepFreq, int numberOfPoints, bool isLog, int xbFixed, int divider)
        {
            _startFreq = startFreq;
            _stepFreq = stepFreq;
            _numberOfPoints = numberOfPoints;
            _isLog = isLog;
            _xbFixed = xbFixed;
            _divider = divider;
        }

        protected override string Request
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}{1:D9}{2:D8}{3:D4}{4:D3}",
                    _isLog ? 'x' : 'a', _startFreq / _divider, _stepFreq / _divider, _numberOfPoints, _xbFixed);
            }
        }

        protected override int ReplyLength
        {
            get { return _numberOfPoints * POINT_SIZE; }
        }

        protected override void OnReply(IList<byte> reply)
        {
            while (_pointsRaised < _numberOfPoints && (_pointsRaised + 1) * POINT_SIZE <= reply.Count)
            {
                var offset = _pointsRaised * POINT_SIZE;
                var channelA = (ushort)(reply[offset] | (reply[offset + 1] << 8));

                var handler = Sweep;
                if (handler != null)
                    handler(this, new SweepEventArgs(_pointsRaised, channelA));

                _pointsRaised++;
            }
        }
    }
}
