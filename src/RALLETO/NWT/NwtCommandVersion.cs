using System.Collections.Generic;

namespace RALLETO.NWT
{
    /// <summary>
    /// Request "v"; the reply is 1 byte, the firmware version (120 shows as 1.20).
    /// </summary>
    class NwtCommandVersion : NwtCommand
    {
        public byte FirmwareVersion { get; private set; }

        protected override string Request
        {
            get { return "v"; }
        }

        protected override int ReplyLength
        {
            get { return 1; }
        }

        protected override void OnReply(IList<byte> reply)
        {
            FirmwareVersion = reply[0];
        }
    }
}
