// Stand-in for the network-analyser device, for running RALLETO without the hardware.
// It reads requests on stdin and answers on stdout by the protocol the NwtCommand classes define;
// socat puts it on a pseudo-terminal (see the README). Usage: mono NwtEmulator.exe [version [variant]]
// (defaults 120 and 7). Each sweep point's reading comes from the point's frequency through a
// simulated 30 MHz low-pass filter and the attenuator's dB, turned into ADC counts by the inverse
// of NwtReference's default log or linear line and clipped to the variant's ADC range. Every
// command but the idle version poll is written to stderr.
using System;
using System.IO;
using System.Text;

static class NwtEmulator
{
    static Stream _input;
    static Stream _output;

    static void Main(string[] args)
    {
        var version = args.Length > 0 ? byte.Parse(args[0]) : (byte)120;
        var variant = args.Length > 1 ? byte.Parse(args[1]) : (byte)7;
        var divider = variant == 0x0A ? 10 : 1;
        var maxAdc = variant == 0x07 ? 1024 : 4096;
        byte att = 0;
        _input = Console.OpenStandardInput();
        _output = Console.OpenStandardOutput();

        for (int b = _input.ReadByte(); b >= 0; b = _input.ReadByte())
        {
            if (b != 0x8F)
                continue;

            var letter = (char)_input.ReadByte();
            switch (letter)
            {
                case 'v':
                    Reply(version);
                    break;
                case 's':
                    Console.Error.WriteLine("s: status");
                    Reply(variant, att, 0, 0);
                    break;
                case 'r':
                    att = (byte)ReadNumber(3);
                    Console.Error.WriteLine("r: attenuator code {0}", att);
                    break;
                case 'f':
                    Console.Error.WriteLine("f: VFO {0} Hz", ReadNumber(9) * divider);
                    break;
                case 'x':
                case 'a':
                    var start = ReadNumber(9) * divider;
                    var step = ReadNumber(8) * divider;
                    var points = (int)ReadNumber(4);
                    var xbFixed = ReadNumber(3);
                    Console.Error.WriteLine("{0}: sweep from {1} Hz, step {2} Hz, {3} points, xb_fixed {4}",
                        letter, start, step, points, xbFixed);
                    Sweep(letter == 'x', start, step, points, AttenuatorDb(att), maxAdc);
                    break;
                default:
                    Console.Error.WriteLine("unknown request {0}", letter);
                    break;
            }
        }
    }

    static long ReadNumber(int digits)
    {
        var text = new StringBuilder();
        for (int i = 0; i < digits; i++)
            text.Append((char)_input.ReadByte());
        return long.Parse(text.ToString());
    }

    static void Reply(params byte[] bytes)
    {
        _output.Write(bytes, 0, bytes.Length);
        _output.Flush();
    }

    /// <summary>
    /// Bit 0 is 10 dB, bits 1 and 2 are 20 dB each.
    /// </summary>
    static double AttenuatorDb(byte code)
    {
        return ((code & 1) != 0 ? 10 : 0) + ((code & 2) != 0 ? 20 : 0) + ((code & 4) != 0 ? 20 : 0);
    }

    /// <summary>
    /// Fifth-order Butterworth low-pass at 30 MHz, with a floor at -90 dB.
    /// </summary>
    static double FilterDb(double freq)
    {
        return Math.Max(-90, -10 * Math.Log10(1 + Math.Pow(freq / 30e6, 10)));
    }

    static void Sweep(bool isLog, long start, long step, int points, double attDb, int maxAdc)
    {
        var reply = new byte[4];
        for (int i = 0; i < points; i++)
        {
            var db = FilterDb(start + i * step) - attDb;
            var reading = isLog
                ? 460 + (db + 10) * 227 / 30.0
                : 897 * Math.Pow(10, db / (20 * 1.03618187883935));
            var value = (ushort)Math.Max(0, Math.Min(maxAdc - 1, Math.Round(reading)));

            reply[0] = (byte)value;
            reply[1] = (byte)(value >> 8);
            _output.Write(reply, 0, reply.Length);
            if (i % 50 == 49)
            {
                _output.Flush();
                System.Threading.Thread.Sleep(10);
            }
        }
        _output.Flush();
    }
}
