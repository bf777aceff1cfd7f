namespace RALLETO.NWT
{
    /// <summary>
    /// A sweep fixed to the linear detector.
    /// </summary>
    class NwtCommandSweepAD8361 : NwtCommandSweepEx
    {
        public NwtCommandSweepAD8361(long startFreq, long stepFreq, int numberOfPoints, int xbFixed, int divider)
            : base(startFreq, stepFreq, numberOfPoints, false, xbFixed, divider)
        {
        }
    }
}
