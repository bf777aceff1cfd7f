/*
 * Asks the device for its status and unpacks the 4-byte reply into three properties, which stay 0
 * until the whole reply has arrived.
 */
using System.Collections.Generic;

namespace RALLETO.NWT
{
    /// <summary>
    /// Request "s"; the reply is 4 bytes: variant, attenuator code and the saved word
    /// (little-endian).
    /// </summary>
    class NwtCommandStatus : NwtCommand
    {
        public byte FirmwareVariant { get; private set; }

        public byte FirmwareAtt { get; private set; }

        public ushort FirmwareSav { get; private set; }

        protected override string Request
        {
            get { return "s"; }
        }

        protected override int ReplyLength
        {
            get { return 4; }
        }

        protected override void OnReply(IList<byte> reply)
        {
            // OnReply runs on every partial chunk, so the fields are read only once all four bytes
            // are present.
            if (reply.Count < ReplyLength)
                return;

            FirmwareVariant = reply[0];
            FirmwareAtt = reply[1];
            // The low byte comes first: bytes 0x34 then 0x12 give 0x1234.
            FirmwareSav = (ushort)(reply[2] | (reply[3] << 8));
        }
    }
}
