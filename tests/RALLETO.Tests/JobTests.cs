/*
 * Drives the running application end to end through a shared DeviceApp fixture. Each test clicks
 * buttons and sets text and combo boxes on the UI thread, then checks the device log, the device
 * state and private fields of the main form and chart renderer, which it reads by reflection.
 * Every test uses the same form and device, so a test that changes a setting (offset, attenuator,
 * detector, tab) puts it back before it ends. That way the next test starts from the defaults.
 * Most tests connect first; the chart tests do not.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RALLETO.Chart;
using RALLETO.NWT;
using Xunit;

namespace RALLETO.Tests
{
    /// <summary>
    /// Turning off parallel runs keeps the tests in this collection from driving the single shared
    /// window and device at the same time.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection : ICollectionFixture<DeviceApp>
    {
    }

    [Collection("Device")]
    public class JobTests
    {
        /// <summary>
        /// One application and device instance for the whole collection, created once by xunit and
        /// passed to each test class instance.
        /// </summary>
        readonly DeviceApp _app;

        public JobTests(DeviceApp app)
        {
            _app = app;
        }

        /// <summary>
        /// Read through reflection on every access, so it returns whatever chart window the form's
        /// field holds at that moment.
        /// </summary>
        ChartForm Chart
        {
            get { return DeviceApp.Field<ChartForm>(_app.Form, "_formChart"); }
        }

        float[] ChartData()
        {
            // Only the first series of the renderer's magnitude data is returned; the tests
            // compare it by reference with the form's own arrays.
            return DeviceApp.Field<float[][]>(Chart.Renderer, "_sync_magData")[0];
        }

        void SelectAtt(string text)
        {
            _app.Ui(() =>
            {
                var box = _app.Find<ComboBox>("cbxAtt");
                // Single throws unless exactly one item has this text, so a renamed or duplicated
                // attenuator entry fails the test here.
                box.SelectedItem = box.Items.Cast<AttItem>().Single(item => item.Text == text);
            });
        }

        [Fact]
        public void Start_shows_the_main_window_and_the_chart_paints_through_Direct2D()
        {
            Assert.True(_app.Ui(() => _app.Form.Visible && Chart.Visible));
            _app.Ui(() => Chart.Refresh());
            // The render target exists only after a paint, so the Refresh above must come first.
            Assert.NotNull(DeviceApp.Field<object>(Chart.Renderer, "_renderTarget"));
            // More series than colours.
            _app.Ui(() => Chart.Renderer.SetData(-1, Enumerable.Repeat(new[] { 0f, 1f }, 5).ToArray()));
            // Painting these five series must add nothing to the app's error list.
            _app.Ui(() => Chart.Refresh());
            Assert.Empty(_app.Errors);
        }

        [Fact]
        public void Connect_reaches_online_with_the_firmware_in_the_title()
        {
            Assert.True(_app.Connect());
            Assert.Equal(NwtStatus.Online, _app.Device.Status);
            Assert.EndsWith("FW:1.20:V7", _app.Ui(() => _app.Form.Text));
            // After connecting, the stop frequency box holds 90000000, the value that later sweep
            // steps are computed from.
            Assert.Equal("90000000", _app.Find<TextBox>("txtStopFreq").Text);
        }

        [Fact]
        public void Single_sweep_fills_the_chart_from_the_device_readings_with_the_offset()
        {
            Assert.True(_app.Connect());
            SelectAtt("0 dB");
            // 101 samples give 100 steps: (90000000 - 1000) / 100 = 899990 Hz, the step checked in
            // the log and in txtStepFreq below.
            _app.SetText("txtSamples", "101");
            _app.SetText("txtOffset", "10");
            try
            {
                Assert.True(_app.RunJob("btnSingle"));
            }
            finally
            {
                // The offset is reset even when the sweep fails, because other tests read chart
                // values without it.
                _app.SetText("txtOffset", "0");
            }

            Assert.True(_app.DeviceLogged("x: sweep from 1000 Hz, step 899990 Hz, 101 points"));
            Assert.Equal("899990", _app.Find<TextBox>("txtStepFreq").Text);
            var data = ChartData();
            // 1000 Hz passes the emulator's filter at 0 dB (reading 536); 90 MHz is 47.7 dB down.
            Assert.Equal(536f, DeviceApp.Field<float[]>(_app.Form, "_dataRaw")[0]);
            // With the 10 dB offset, 1000 Hz shows about 0.04 + 10 dB and 90 MHz shows -47.7 + 10
            // = -37.7 dB; the precisions of 1 and 0 decimals absorb small rounding.
            Assert.Equal(10.04f, data[0], 1);
            Assert.Equal(-37.7f, data[100], 0);
            Assert.Equal(-85m, DeviceApp.Field<decimal>(Chart.Renderer, "_minY"));

            // A negative sample count is rejected with an error and must leave the Single button
            // enabled for the next run.
            _app.SetText("txtSamples", "-5");
            Assert.True(_app.ShowsError("btnSingle"));
            Assert.True(_app.Ui(() => _app.Find<Button>("btnSingle").Enabled));
        }

        [Fact]
        public void Data_and_detector_boxes_choose_what_the_chart_shows()
        {
            Assert.True(_app.Connect());
            _app.SetText("txtSamples", "11");
            Assert.True(_app.RunJob("btnSingle"));
            // Data index 0 shows the raw readings array itself, on a scale topped at 1024.
            _app.Ui(() => _app.Find<ComboBox>("cbxData").SelectedIndex = 0);
            Assert.Same(DeviceApp.Field<float[]>(_app.Form, "_dataRaw"), ChartData());
            Assert.Equal(1024m, DeviceApp.Field<decimal>(Chart.Renderer, "_maxY"));

            _app.Ui(() => _app.Find<ComboBox>("cbxData").SelectedIndex = 1);
            // Choosing data index 1 and detector index 1 moves the axis floor to -18 before any
            // sweep, and the next sweep is sent as an "a" command instead of "x".
            _app.Ui(() => _app.Find<ComboBox>("cbxDetector").SelectedIndex = 1);
            Assert.Equal(-18m, DeviceApp.Field<decimal>(Chart.Renderer, "_minY"));
            Assert.True(_app.RunJob("btnSingle"));
            // The detector goes back to index 0 before the asserts, so a failure below cannot
            // leave later tests sweeping on the other detector.
            _app.Ui(() => _app.Find<ComboBox>("cbxDetector").SelectedIndex = 0);

            Assert.True(_app.DeviceLogged("a: sweep from 1000 Hz"));
            Assert.Same(DeviceApp.Field<float[]>(_app.Form, "_dataVal"), ChartData());
            // The first calibrated value is near 0 dB at 1000 Hz.
            Assert.Equal(0f, ChartData()[0], 0);
        }

        [Fact]
        public void Stop_ends_a_continuous_sweep()
        {
            Assert.True(_app.Connect());
            _app.SetText("txtSamples", "501");
            // Counting earlier sweeps first lets the wait below look only for the new ones from
            // this continuous run.
            var before = _app.DeviceLogCount("x: sweep");
            _app.Click("btnSweep");
            // Two new sweeps show that the run repeats rather than stopping after one.
            Assert.True(DeviceApp.WaitFor(() => _app.DeviceLogCount("x: sweep") >= before + 2));
            _app.Click("btnStop");
            // The Sweep button becoming enabled again marks the end of the job.
            Assert.True(DeviceApp.WaitFor(() => _app.Ui(() => _app.Find<Button>("btnSweep").Enabled)));

            var after = _app.DeviceLogCount("x: sweep");
            // A full second with no new sweep entries shows that nothing was started after Stop.
            Thread.Sleep(1000);
            Assert.Equal(after, _app.DeviceLogCount("x: sweep"));
        }

        [Fact]
        public void Attenuator_box_sets_the_device_and_follows_it()
        {
            Assert.True(_app.Connect());
            // The "20 dB (2)" item carries attenuator code 4, which is sent as an r command and
            // then read back into FwAtt.
            SelectAtt("20 dB (2)");
            Assert.True(_app.DeviceLogged("r: attenuator code 4"));
            Assert.True(DeviceApp.WaitFor(() => _app.Device.FwAtt == 4));
            Assert.Equal(4, _app.Ui(() => ((AttItem)_app.Find<ComboBox>("cbxAtt").SelectedItem).Code));
            SelectAtt("0 dB");
            // Back to 0 dB for the later tests, waiting until the device reports it.
            Assert.True(DeviceApp.WaitFor(() => _app.Device.FwAtt == 0));
        }

        [Fact]
        public void Calibration_computes_the_reference_and_a_saved_one_loads_on_connect()
        {
            Assert.True(_app.Connect());
            // Three samples between 1000 Hz and 90 MHz put the middle point at 1000 + (90000000 -
            // 1000) / 2 = 45000500 Hz, the 45 MHz in the comment below.
            _app.SetText("txtSamples", "3");
            _app.SetText("txtStopFreq", "90000000");
            _app.SetText("txtRef0", "");
            // With no first reference level, the calibration refuses to run.
            Assert.True(_app.ShowsError("btnCalibrate"));
            _app.SetText("txtRef0", "10");
            Assert.True(_app.RunJob("btnCalibrate"));

            // The calibration switches the attenuator to codes 1 and 6 to measure at its two
            // levels.
            Assert.True(_app.DeviceLogged("r: attenuator code 1"));
            Assert.True(_app.DeviceLogged("r: attenuator code 6"));
            var reference = DeviceApp.Field<NwtReference>(_app.Form, "_refLogA");
            // 10 dB and 40 dB at 1000 Hz, 45 MHz (17.7 dB down) and 90 MHz (47.7 dB down).
            Assert.Equal(new ushort[] { 460, 326, 99 }, DeviceApp.Field<ushort[]>(reference, "_cal00"));
            Assert.Equal(new ushort[] { 233, 99, 0 }, DeviceApp.Field<ushort[]>(reference, "_calXX"));

            // What the Yes answer to the save prompt does, then a new connection.
            var file = (string)typeof(FormMain).GetMethod("GetCalFileName", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(_app.Form, new object[] { "LogA" });
            Assert.Equal("_refLogA-7807.xml", file);
            reference.Save(file);
            // Disconnecting and then swapping in an empty reference means any calibration seen
            // after reconnecting can only come from the saved file.
            _app.ToggleConnection();
            Assert.True(DeviceApp.WaitFor(() => _app.Device.Status == NwtStatus.Disconnected));
            var fresh = new NwtReference();
            typeof(FormMain).GetField("_refLogA", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(_app.Form, fresh);

            try
            {
                Assert.True(_app.Connect());
                // The saved reference loads some time after the connection, so the test waits for
                // the arrays to appear.
                Assert.True(DeviceApp.WaitFor(() => DeviceApp.Field<ushort[]>(fresh, "_cal00") != null));
                Assert.Equal(new ushort[] { 233, 99, 0 }, DeviceApp.Field<ushort[]>(fresh, "_calXX"));
            }
            finally
            {
                // Cleanup removes the file and the loaded calibration and returns the attenuator
                // to 0 dB, so later sweeps match their expected readings.
                System.IO.File.Delete(file);
                fresh.Clear();
                SelectAtt("0 dB");
            }
        }

        [Fact]
        public void Vfo_set_sends_the_frequency_to_the_device()
        {
            Assert.True(_app.Connect());
            // The VFO controls are on the second tab, so that tab is selected before typing, and
            // the first tab is restored afterwards for the other tests.
            _app.Ui(() => _app.Find<TabControl>("tabControl").SelectedIndex = 1);
            _app.SetText("txtVfoFreq", "12345678");
            _app.Click("btnVfoSet");
            _app.Ui(() => _app.Find<TabControl>("tabControl").SelectedIndex = 0);
            Assert.True(_app.DeviceLogged("f: VFO 12345678 Hz"));
        }

        [Fact]
        public void Chart_zooms_with_the_wheel_tracks_the_mouse_and_closing_only_hides_it()
        {
            var renderer = Chart.Renderer;
            // The handlers are not public, so the test calls them through reflection on the UI
            // thread instead of sending real mouse messages.
            var wheel = typeof(ChartForm).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var zoom = renderer.ZoomFactor;
            _app.Ui(() => wheel.Invoke(Chart, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120) }));
            // One wheel notch forward (delta 120) lowers the zoom factor by 0.2, and one notch
            // back (-120) restores it.
            Assert.Equal(Math.Round(zoom - 0.2f, 2), renderer.ZoomFactor, 3);
            _app.Ui(() => wheel.Invoke(Chart, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120) }));
            Assert.Equal(zoom, renderer.ZoomFactor, 3);

            var move = typeof(ChartForm).GetMethod("OnMouseMove", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            _app.Ui(() => move.Invoke(Chart, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0) }));
            // Moving the mouse over the chart sets a tracking position, which the following
            // repaint draws.
            Assert.NotNull(renderer.TrackPos);
            _app.Ui(() => Chart.Refresh());

            _app.Ui(() => Chart.Close());
            // Closing hides the chart instead of disposing it, so the shared fixture can keep
            // using it in later tests.
            Assert.False(Chart.IsDisposed);
            Assert.Empty(_app.Errors);
        }
    }
}
