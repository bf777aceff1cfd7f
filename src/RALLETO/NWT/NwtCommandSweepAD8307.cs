namespace RALLETO.NWT
{
    /// <summary>
    /// A sweep fixed to the logarithmic detector.
    /// </summary>
    class NwtCommandSweepAD8307 : NwtCommandSweepEx
    {
        public NwtCommandSweepAD8307(long startFreq, long stepFreq, int numberOfPoints, int xbFixed, int divider)
            : base(startFreq, stepFreq, numberOfPoints, true, xbFixed, divider)
        {
        }
    }
}
