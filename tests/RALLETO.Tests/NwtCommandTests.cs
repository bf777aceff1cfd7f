/*
 * Runs each NWT command against a fake port that records the ASCII text after the leading 0x8F
 * byte and every finished result. The test then feeds reply bytes, timer ticks and errors into the
 * command by hand. This checks the exact command strings and how replies are assembled when they
 * are split across OnReceive calls. It also checks that a command reports finished once: true on
 * success, false on a send failure, a timeout or an error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RALLETO.NWT;
using Xunit;

namespace RALLETO.Tests
{
    public class NwtCommandTests
    {
        class FakePort : INwtPort
        {
            /// <summary>
            /// Setting this to false makes Send report failure, which commands without a reply pass
            /// on as an unsuccessful finish.
            /// </summary>
            public bool Accepts = true;
            public readonly List<string> Sent = new List<string>();
            public readonly List<bool> Finished = new List<bool>();

            public bool Send(byte[] data)
            {
                Assert.Equal(0x8F, data[0]);
                Sent.Add(Encoding.ASCII.GetString(data, 1, data.Length - 1));
                return Accepts;
            }

            public void OnFinished(INwtCommand command, bool success)
            {
                Finished.Add(success);
            }
        }

        static FakePort Start(INwtCommand command)
        {
            var port = new FakePort();
            command.Start(port);
            return port;
        }

        [Fact]
        public void Version_and_status_take_replies_split_over_calls()
        {
            var version = new NwtCommandVersion();
            var port = Start(version);
            Assert.Equal(new[] { "v" }, port.Sent);
            Assert.Empty(port.Finished);
            version.OnReceive(new byte[] { 120 });
            Assert.Equal(120, version.FirmwareVersion);

            var status = new NwtCommandStatus();
            port = Start(status);
            Assert.Equal(new[] { "s" }, port.Sent);
            status.OnReceive(new byte[] { 7, 3 });
            Assert.Empty(port.Finished);
            // The status reply completes at four bytes: variant, attenuator and a low-byte-first
            // 16-bit value, so 0x34, 0x12 gives 0x1234.
            status.OnReceive(new byte[] { 0x34, 0x12 });
            Assert.Equal(new[] { true }, port.Finished);
            Assert.Equal(7, status.FirmwareVariant);
            Assert.Equal(3, status.FirmwareAtt);
            Assert.Equal(0x1234, status.FirmwareSav);

            // A late byte or tick after the end changes nothing.
            status.OnReceive(new byte[] { 1 });
            status.OnTimer();
            Assert.Single(port.Finished);
        }

        [Fact]
        public void Commands_without_reply_finish_once_sent_or_fail_when_not_sent()
        {
            var port = Start(new NwtCommandATT(5));
            Assert.Equal(new[] { "r005" }, port.Sent);
            Assert.Equal(new[] { true }, port.Finished);

            port = Start(new NwtCommandVFO(35000000, 10));
            // 35000000 with 10 is sent as 3500000, padded to nine digits, while PLL 1000 with 1
            // below is sent as 1000.
            Assert.Equal(new[] { "f003500000" }, port.Sent);
            Assert.Equal(new[] { true }, port.Finished);

            port = new FakePort { Accepts = false };
            new NwtCommandPLL(1000, 1).Start(port);
            Assert.Equal(new[] { "f000001000" }, port.Sent);
            Assert.Equal(new[] { false }, port.Finished);
        }

        [Fact]
        public void Sweep_sends_every_value_and_raises_each_point_as_it_arrives()
        {
            var sweep = new NwtCommandSweepEx(35000000, 2182500, 3, false, 10, 10);
            var points = new List<SweepEventArgs>();
            sweep.Sweep += (s, e) => points.Add(e);
            var port = Start(sweep);
            Assert.Equal(new[] { "a003500000002182500003010" }, port.Sent);

            // Each sweep point takes four bytes, with channel A first and its low byte first: 10
            // 02 FF FF is point 0 with 0x0210, and three bytes alone raise nothing.
            sweep.OnReceive(new byte[] { 0x10, 0x02, 0xFF });
            Assert.Empty(points);
            sweep.OnReceive(new byte[] { 0xFF, 0x20, 0x03, 0, 0, 0x30 });
            Assert.Equal(new[] { 0x210, 0x320 }, points.Select(p => (int)p.ChannelA));
            Assert.Empty(port.Finished);
            // This completes the third of the three requested points, which finishes the command.
            sweep.OnReceive(new byte[] { 0x00, 0, 0 });
            Assert.Equal(new[] { 0, 1, 2 }, points.Select(p => p.Index));
            Assert.Equal(new[] { true }, port.Finished);

            Assert.Equal(new[] { "x000001000000449990101000" },
                Start(new NwtCommandSweepAD8307(1000, 44999, 101, 0, 1)).Sent);
            // The AD8307 sweep uses the "x" command and the AD8361 sweep the "a" command.
            Assert.StartsWith("a", Start(new NwtCommandSweepAD8361(1000, 44999, 101, 0, 1)).Sent[0]);
        }

        [Fact]
        public void Missing_or_short_reply_fails_after_ticks_without_data_and_an_error_fails_at_once()
        {
            var status = new NwtCommandStatus();
            var port = Start(status);
            // Ticks count only while no data arrives: nine ticks, a byte, then nine more do not
            // fail, but the tenth tick in a row does.
            for (int i = 0; i < 9; i++)
                status.OnTimer();
            status.OnReceive(new byte[] { 7 });
            for (int i = 0; i < 9; i++)
                status.OnTimer();
            Assert.Empty(port.Finished);
            status.OnTimer();
            Assert.Equal(new[] { false }, port.Finished);

            var version = new NwtCommandVersion();
            port = Start(version);
            version.OnError();
            // A second error after the failure is ignored.
            version.OnError();
            Assert.Equal(new[] { false }, port.Finished);
        }

        [Fact]
        public void A_command_on_a_disconnected_device_fails_at_once()
        {
            var results = new List<bool>();
            using (var device = new NwtDevice())
                device.Execute(new NwtCommandVersion(), (c, success) => results.Add(success));
            Assert.Equal(new[] { false }, results);
        }

        [Fact]
        public void CreateSweep_uses_the_variant_offsets_and_divider()
        {
            var sent = new List<string>();
            foreach (var variant in new[] { 7, 10, 3 })
                sent.Add(Start(NwtDeviceHelper.CreateSweep(variant, 35000000, 50000, 2, true)).Sent[0]);
            // Variant 10 sends a start and step ten times smaller than variants 7 and 3, and
            // variant 7 ends in 000 where the others end in 010.
            Assert.Equal(new[] { "x035000000000500000002000", "x003500000000050000002010", "x035000000000500000002010" }, sent);
        }
    }
}
