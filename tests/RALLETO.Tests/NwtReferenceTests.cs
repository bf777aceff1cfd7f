/*
 * Checks how NwtReference turns raw readings into dB. Without a calibration it uses a built-in
 * line and built-in constants. After SetReference it interpolates between the two calibrated
 * readings at the nearest frequency step. The test also checks that Save and Load round-trip, and
 * that loading a bad file throws while keeping the reference loaded before.
 */
using System;
using System.IO;
using RALLETO.NWT;
using Xunit;

namespace RALLETO.Tests
{
    public class NwtReferenceTests
    {
        static NwtReference Calibrated()
        {
            var reference = new NwtReference();
            // Two steps: 1000 Hz reads 500 at -10 dB and 300 at -40 dB; 2000 Hz reads 400 and 100.
            reference.SetReference(1000, 1000, -10, -40, new ushort[] { 500, 400 }, new ushort[] { 300, 100 });
            return reference;
        }

        [Fact]
        public void Log_value_uses_the_default_line_or_the_reference_at_the_nearest_step()
        {
            var reference = new NwtReference();
            Assert.Equal(-10f, reference.GetLogValue(1000, 460), 3);
            Assert.Equal(-40f, reference.GetLogValue(1000, 233), 3);

            reference = Calibrated();
            // 400 lies halfway between 500 and 300, so the result is halfway between -10 and -40.
            Assert.Equal(-25f, reference.GetLogValue(1000, 400), 3);
            // At 2000 Hz, 250 is halfway between 400 and 100.
            Assert.Equal(-25f, reference.GetLogValue(2000, 250), 3);
            // Frequencies outside the sweep take the first or last step.
            Assert.Equal(-10f, reference.GetLogValue(0, 500), 3);
            Assert.Equal(-40f, reference.GetLogValue(99000, 100), 3);

            reference.Clear();
            Assert.Equal(-10f, reference.GetLogValue(1000, 460), 3);

            // A calibration at one frequency has step 0.
            reference.SetReference(1000, 0, -10, -40, new ushort[] { 500 }, new ushort[] { 300 });
            Assert.Equal(-25f, reference.GetLogValue(1000, 400), 3);
        }

        [Fact]
        public void Linear_value_uses_the_default_constants_or_the_reference()
        {
            var reference = new NwtReference();
            // Uncalibrated, a reading of 897 is 0 dB, and other readings scale by 20 log10 of
            // their ratio to 897, times a fixed factor.
            Assert.Equal(0f, reference.GetLinValue(1000, 897), 3);
            Assert.Equal(20 * Math.Log10(448 / 897.0) * 1.03618187883935, reference.GetLinValue(1000, 448), 3);

            reference = Calibrated();
            // Calibrated linear values return the reference levels at the reference readings.
            Assert.Equal(-10f, reference.GetLinValue(1000, 500), 3);
            Assert.Equal(-40f, reference.GetLinValue(2000, 100), 3);
        }

        [Fact]
        public void Save_and_Load_round_trip_and_a_bad_file_leaves_the_old_reference()
        {
            var file = Path.GetTempFileName();
            try
            {
                Calibrated().Save(file);
                var loaded = new NwtReference();
                loaded.Load(file);
                Assert.Equal(-25f, loaded.GetLogValue(2000, 250), 3);

                // Removing the first ref_xx value leaves that list one entry short; a file without
                // the expected elements throws KeyNotFoundException instead.
                File.WriteAllText(file, File.ReadAllText(file).Replace("<ref_xx>012c,", "<ref_xx>"));
                Assert.Throws<ArgumentOutOfRangeException>(() => loaded.Load(file));
                File.WriteAllText(file, "<other />");
                Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => loaded.Load(file));
                // After both failed loads, the earlier calibration still gives the same answer.
                Assert.Equal(-25f, loaded.GetLogValue(2000, 250), 3);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
