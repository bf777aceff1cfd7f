namespace RALLETO.NWT
{
    /// <summary>
    /// Sets the frequency of the generator's PLL: the VFO request under its own name.
    /// </summary>
    class NwtCommandPLL : NwtCommandVFO
    {
        public NwtCommandPLL(long freq, int divider)
            : base(freq, divider)
        {
        }
    }
}
