using System.Globalization;

namespace RALLETO.NWT
{
    /// <summary>
    /// Request "f" and the generator frequency divided by the variant's divider, in 9 digits; no
    /// reply.
    /// </summary>
    class NwtCommandVFO : NwtCommand
    {
        readonly long _freq;
        readonly int _divider;

        public NwtCommandVFO(long freq, int divider)
        {
            _freq = freq;
            _divider = divider;
        }

        protected override string Request
        {
            get { return string.Format(CultureInfo.InvariantCulture, "f{0:D9}", _freq / _divider); }
        }
    }
}
