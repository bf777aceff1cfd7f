/*
 * Looks up settings for each firmware variant: two extra sweep-command arguments, the ADC
 * full-scale count, the frequency limits and a frequency divisor. Variants 0x07 and 0x0A have
 * their own values, and every other variant takes the default branch. The default matches 0x0A for
 * the ADC count and the upper frequency limit, but uses a lower limit of 1, a divisor of 1 and
 * sweep arguments 0x0A and 0x01.
 */
using System;
using System.IO.Ports;
using System.Timers;
using System.Windows.Forms;
using ALBEMEX;
using ALBEMEX.Direct2D;
using ALBEMEX.DirectWrite;

namespace RALLETO.NWT
{
    class NwtDeviceHelper
    {
        public static NwtCommandSweepEx CreateSweep(int variant, long startFreq, long stepFreq, int numberOfPoints, bool isLog)
        {
            switch (variant)
            {
                case 0x07:
                    // variant 0x07 xb_fixed = 0 and ADR_FREQ_OFFSET = 1
                    return new NwtCommandSweepEx(startFreq, stepFreq, numberOfPoints, isLog, 0x00, 0x01);

                case 0x0A:
                    // variant 0x0A xb_fixed = 10 and ADR_FREQ_OFFSET = 10
                    return new NwtCommandSweepEx(startFreq, stepFreq, numberOfPoints, isLog, 0x0A, 0x0A);

                default:
                    // other variants xb_fixed = 10 and ADR_FREQ_OFFSET = 1
                    return new NwtCommandSweepEx(startFreq, stepFreq, numberOfPoints, isLog, 0x0A, 0x01);
            }
        }

        public static long GetMaxADC(int variant)
        {
            switch (variant)
            {
                case 0x07:
                    // Gives 2^10 = 1024 for variant 0x07 and 2^12 = 4096 for all others, computed
                    // as double and cast to long.
                    return (long)Math.Pow(2, 10);

                case 0x0A:
                    return (long)Math.Pow(2, 12);

                default:
                    return (long)Math.Pow(2, 12);
            }
        }

        public static Tuple<long, long> GetFreqRange(int variant)
        {
            switch (variant)
            {
                case 0x07:
                    // Item1 is the lower limit and Item2 the upper. The upper limit 4400000000 is
                    // above the Int32 range, so the tuple holds long values.
                    return new Tuple<long, long>(1000, 90000000);

                case 0x0A:
                    return new Tuple<long, long>(35000000, 4400000000);

                default:
                    return new Tuple<long, long>(1, 4400000000);
            }
        }

        public static int GetFreqDiv(int variant)
        {
            switch (variant)
            {
                // Only variant 0x0A returns 10; all others return 1.
                case 0x07:
                    return 1;

                case 0x0A:
                    return 10;

                default:
                    return 1;
            }
        }
    }
}
