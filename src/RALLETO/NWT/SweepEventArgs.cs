using System;

namespace RALLETO.NWT
{
    /// <summary>
    /// One sweep point: its index and its channel A reading.
    /// </summary>
    class SweepEventArgs : EventArgs
    {
        public int Index { get; private set; }

        public ushort ChannelA { get; private set; }

        public SweepEventArgs(int index, ushort channelA)
        {
            Index = index;
            ChannelA = channelA;
        }
    }
}
