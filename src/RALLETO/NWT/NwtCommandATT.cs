namespace RALLETO.NWT
{
    /// <summary>
    /// Request "r" and the attenuator code (0 to 7) in 3 digits; no reply. Bit 0 switches in
    /// 10 dB, bits 1 and 2 switch in 20 dB each.
    /// </summary>
    class NwtCommandATT : NwtCommand
    {
        readonly byte _code;

        public NwtCommandATT(byte code)
        {
            _code = code;
        }

        protected override string Request
        {
            get { return string.Format("r{0:D3}", _code); }
        }
    }
}
