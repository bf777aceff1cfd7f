/*
 * Runs a serial-port measuring device from a WinForms window and shows its sweep results in a
 * separate chart window. The user picks a port and connects, sets sweep limits, and then runs one
 * sweep, repeated sweeps, or a two-step calibration. Device status changes arrive through an event
 * and are moved onto the UI thread. There they set which controls are enabled, the default
 * frequency range, and which stored calibration references are loaded. Sweeps run on a thread-pool
 * worker started by ExecuteAsyncBusy. Each sweep hands a command to the device with a completion
 * callback and blocks on an event until that callback fires. Per-point callbacks fill the raw and
 * calibrated arrays and push them to the chart renderer, and the data selector decides which array
 * and which axis range are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using RALLETO.Chart;
using RALLETO.NWT;

namespace RALLETO
{
    internal class FormMain : Form
    {
        /// <summary>
        /// These are the standard Win32 MessageBox values used with Win32MessageBox: the Yes/No
        /// button style, the question icon style, and the result returned when Yes is pressed.
        /// </summary>
        private const uint MsgBoxYesNo = 0x04;
        private const uint MsgBoxQuestion = 0x20;
        private const int MsgBoxYes = 6;

        /// <summary>
        /// Both flags are set from the firmware variant on each status change. ExecuteAsyncBusy
        /// uses them to decide whether the attenuator and detector boxes are enabled again after a
        /// job.
        /// </summary>
        private bool _hasAtt;
        private bool _hasLin;

        /// <summary>
        /// The two arrays are always the same length and are swapped as a pair under _dataSync. Raw
        /// holds the detector readings; val holds the reference-corrected dB values, which stay NaN
        /// until that point is measured.
        /// </summary>
        private float[] _dataRaw;
        private float[] _dataVal;
        /// <summary>
        /// These are the axis bounds passed to the renderer by UpdateChartRange. The Y pair is used
        /// only in the magnitude view; the raw view uses a fixed ADC range.
        /// </summary>
        private decimal _dataMinY;
        private decimal _dataMaxY;
        private decimal _dataMinX;
        private decimal _dataMaxX;
        private decimal _dataStpX;
        /// <summary>
        /// Holds the index selected in cbxData. 0 plots _dataRaw against an axis from 0 to the
        /// maximum ADC value in lsb; any other index plots _dataVal in dB.
        /// </summary>
        private int _dataSrc;

        /// <summary>
        /// Each entry holds display text, a dB value and the code sent to the device. Two entries
        /// share 20 dB and two share 30 dB. Because SetAttValue takes the first match by dB value,
        /// 20 resolves to code 2 and 30 to code 3.
        /// </summary>
        private static AttItem[] _attItems = new[]
        {
            new AttItem("0 dB", 0m, 0),
            new AttItem("10 dB", 10m, 1),
            new AttItem("20 dB (1)", 20m, 2),
            new AttItem("20 dB (2)", 20m, 4),
            new AttItem("30 dB (1)", 30m, 3),
            new AttItem("30 dB (2)", 30m, 5),
            new AttItem("40 dB", 40m, 6),
            new AttItem("50 dB", 50m, 7),
        };
        /// <summary>
        /// Set by the Stop button and cleared by ExecuteAsyncBusy before each job. The continuous
        /// loop and calibration check it only between sweeps, so a sweep that has started still
        /// runs to its end.
        /// </summary>
        private bool _isStopRequested;
        private NwtDevice _nwt = new NwtDevice();
        private ChartForm _formChart = new ChartForm();

        /// <summary>
        /// Hold the calibration references for the logarithmic and linear detectors. They are
        /// loaded from files on connect and replaced in memory by a finished calibration.
        /// </summary>
        private NwtReference _refLogA = new NwtReference();
        private NwtReference _refLinA = new NwtReference();
        /// <summary>
        /// Holds the firmware variant, or -1 when it is unknown. It is handed to NwtDeviceHelper to
        /// choose the frequency range, the ADC maximum, the frequency divider and the sweep
        /// command.
        /// </summary>
        private int _variant = -1;

        private readonly object _dataSync = new object();
        /// <summary>
        /// Holds the index of the most recently measured point, passed to the renderer. It is -1
        /// when no point is current.
        /// </summary>
        private int _dataPos = -1;

        private IContainer components;
        private RALLETO.Controls.ToolStripEx toolStrip;
        private TabControl tabControl;
        private TabPage tabSweep;
        private Button btnSweep;
        private GroupBox grpMode;
        private GroupBox grpAtt;
        private ComboBox cbxAtt;
        private Label lblAtt;
        private GroupBox grpSweep;
        private Button btnStop;
        private Button btnSingle;
        private MainMenu mainMenu;
        private MenuItem menuItemFile;
        private TextBox txtSamples;
        private Label lblSamples;
        private TextBox txtStepFreq;
        private Label lblStepFreq;
        private TextBox txtStopFreq;
        private Label lblStopFreq;
        private TextBox txtStartFreq;
        private Label lblStartFreq;
        private ToolStripButton toolBtnConnect;
        private Button btnCalibrate;
        private ToolStripComboBox toolCbxSerialPort;
        private Label lblDetector;
        private ComboBox cbxDetector;
        private Label lblOffset;
        private TextBox txtOffset;
        private Label lblData;
        private ComboBox cbxData;
        private Label lblRef0;
        private TextBox txtRef1;
        private TextBox txtRef0;
        private Label lblRef1;
        private TabPage tabVfo;
        private TextBox txtVfoFreq;
        private Button btnVfoSet;
        private Button btnAbout;

        /// <summary>
        /// Selecting detector index 0 and data index 1 raises the handlers wired in
        /// InitializeComponent, so _dataSrc is already 1 (magnitude) when the form loads.
        /// </summary>
        public FormMain()
        {
            this.InitializeComponent();

            // The device may raise this event off the UI thread; the handler re-posts itself to
            // the UI thread when needed.
            _nwt.StatusChanged += this.NwtDevice_OnStatusChanged;

            cbxAtt.Items.Clear();
            cbxAtt.Items.AddRange(_attItems);


            cbxDetector.Items.Clear();
            cbxDetector.Items.Add("Logarithmic");
            cbxDetector.Items.Add("Linear");
            cbxDetector.SelectedIndex = 0;

            cbxData.Items.Clear();
            cbxData.Items.Add("ADC");
            cbxData.Items.Add("Magnitude");
            cbxData.SelectedIndex = 1;
        }

        /// <summary>
        /// Creates the chart window once and keeps it for the life of the main form. It then fills
        /// the port list and runs the status handler once, so the controls start in the
        /// disconnected state.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _formChart.Renderer = new SweepRenderer();
            _formChart.WindowState = FormWindowState.Maximized;
            _formChart.FormClosing += (sa, ea) =>
            {
                // Only closes started by the user are cancelled; instead the main window is
                // restored and brought to the front. Closes for any other reason go ahead.
                if (ea.CloseReason == CloseReason.UserClosing)
                {
                    ea.Cancel = true;

                    if (WindowState == FormWindowState.Minimized)
                    {
                        WindowState = FormWindowState.Normal;
                    }
                    BringToFront();
                }
            };
            _formChart.Text = "NWT-LTDZ# ";
            _formChart.Show();

            // Fills the port list up front so a port can be chosen without opening the drop-down
            // first.
            toolCbxSerialPort_DropDown(this, EventArgs.Empty);

            NwtDevice_OnStatusChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs on the UI thread, using BeginInvoke when it is raised elsewhere. The firmware text
        /// splits the version into hundreds and remainder, so version 123 with variant 7 gives
        /// "FW:1.23:V7". When either value is missing, the title shows no firmware part.
        /// </summary>
        void NwtDevice_OnStatusChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => NwtDevice_OnStatusChanged(sender, e)));
                return;
            }

            Logger.Trace("StatusChanged: {0}", _nwt.Status);

            var connected = _nwt.Status != NwtStatus.Disconnected;
            toolBtnConnect.Text = connected ? "Disconnect" : "Connect";
            toolBtnConnect.Checked = connected;
            toolCbxSerialPort.Enabled = !connected;

            string textFw = string.Empty;

            if (connected)
            {
                var fwVer = _nwt.FwVersion;
                var fwVariant = _nwt.FwVariant;

                if (fwVer.HasValue && fwVariant.HasValue)
                {
                    textFw = string.Format(
                        "{0}.{1}",
                        fwVer.Value / 100,
                        fwVer.Value % 100
                        );

                    if (fwVariant.HasValue)
                    {
                        textFw += string.Format(":V{0}", fwVariant.Value);
                    }

                    textFw = "FW:" + textFw;
                }

                // Both features depend only on variant 7. Any other or unknown variant disables
                // the attenuator and the detector choice, and forces the logarithmic detector.
                _hasAtt = fwVariant.HasValue && (fwVariant.Value == 7);
                _hasLin = fwVariant.HasValue && (fwVariant.Value == 7);
                _variant = fwVariant.HasValue ? fwVariant.Value : -1;

                cbxDetector.Enabled = _hasLin;
                if (!_hasLin) cbxDetector.SelectedIndex = 0;

                if (_hasAtt)
                {
                    var fwAtt = _nwt.FwAtt;
                    cbxAtt.Enabled = true;

                    // The handler is detached while the selection is copied from the device, so
                    // this update is not sent back to the device as a new setting. The finally
                    // block reattaches it even if reading fwAtt.Value throws because there is no
                    // value.
                    cbxAtt.SelectedIndexChanged -= cbxAtt_SelectedIndexChanged;
                    try
                    {
                        // FirstOrDefault returns null when no entry has the reported code, which
                        // clears the selection.
                        cbxAtt.SelectedItem = cbxAtt.Items.Cast<AttItem>().FirstOrDefault(arg => arg.Code == fwAtt.Value);
                    }
                    finally
                    {
                        cbxAtt.SelectedIndexChanged += cbxAtt_SelectedIndexChanged;
                    }
                }
                else
                {
                    cbxAtt.Enabled = false;

                    cbxAtt.SelectedIndexChanged -= cbxAtt_SelectedIndexChanged;
                    cbxAtt.SelectedIndex = -1;
                    cbxAtt.SelectedIndexChanged += cbxAtt_SelectedIndexChanged;
                }

                // Overwrites whatever the user typed in the start and stop boxes, on every status
                // change while connected.
                var fs = NwtDeviceHelper.GetFreqRange(_variant);
                txtStartFreq.Text = fs.Item1.ToString();
                txtStopFreq.Text = fs.Item2.ToString();

                // There is one calibration file per firmware version and variant. A missing file
                // leaves the matching reference as it was.
                var calFileLogA = GetCalFileName("LogA");
                var calFileLinA = GetCalFileName("LinA");

                var fileLogA = new FileInfo(calFileLogA);
                if (fileLogA.Exists)
                {
                    _refLogA.Load(calFileLogA);
                }

                var fileLinA = new FileInfo(calFileLinA);
                if (fileLinA.Exists)
                {
                    _refLinA.Load(calFileLinA);
                }
            }

            Text = "NWT-LTDZ# " + textFw;
        }

        /// <summary>
        /// A port must be selected even to disconnect. Disconnected status connects to the selected
        /// port; any other status disconnects.
        /// </summary>
        private void toolBtnConnect_Click(object sender, EventArgs e)
        {
            if (toolCbxSerialPort.SelectedIndex < 0)
            {
                MessageBox.Show("Select serial port!", "WARNING", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            switch (_nwt.Status)
            {
                case NwtStatus.Disconnected:
                    _nwt.Connect(toolCbxSerialPort.SelectedItem.ToString());
                    break;
                default:
                    _nwt.Disconnect();
                    break;
            }
        }

        /// <summary>
        /// Step is integer division, so the stop frequency is pulled back onto the point grid and
        /// written back to the box. For example, start 0, stop 1000 and 7 points give step 1000/6 =
        /// 166 and stop 996. The defaults of 35000000 to 4400000000 over 2001 points give step
        /// 2182500 and keep the stop exact. One point gives step 0 and stop equal to start; fewer
        /// points are refused.
        /// </summary>
        private bool UpdateSweepParams(out long startFreq, out long stepFreq, out int numberOfPoints)
        {
            startFreq = 0;
            stepFreq = 0;
            numberOfPoints = 0;

            if (!long.TryParse(txtStartFreq.Text, out startFreq))
            {
                MessageBox.Show("Incorrect StartFreq!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            long stopFreq;
            if (!long.TryParse(txtStopFreq.Text, out stopFreq))
            {
                MessageBox.Show("Incorrect StopFreq", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (!int.TryParse(txtSamples.Text, out numberOfPoints) || numberOfPoints < 1)
            {
                MessageBox.Show("Incorrect NumberOfPoints!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (stopFreq < startFreq)
            {
                MessageBox.Show("StopFreq must be greater than StartFreq!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            stepFreq = (numberOfPoints <= 1) ? 0 : (stopFreq - startFreq) / (numberOfPoints - 1);
            txtStepFreq.Text = stepFreq.ToString();

            stopFreq = startFreq + stepFreq * (numberOfPoints - 1);
            txtStopFreq.Text = stopFreq.ToString();

            return true;
        }

        /// <summary>
        /// The detector and offset are read here on the UI thread. The worker then repeats single
        /// sweeps until Stop sets the flag, and each pass blocks until the device reports the sweep
        /// as finished.
        /// </summary>
        private void btnSweep_Click(object sender, EventArgs e)
        {
            long startFreq;
            long stepFreq;
            int numberOfPoints;

            if (!UpdateSweepParams(out startFreq, out stepFreq, out numberOfPoints))
            {
                return;
            }

            var isLog = cbxDetector.SelectedIndex == 0;
            float offset;
            if (!float.TryParse(txtOffset.Text, out offset))
            {
                MessageBox.Show("Incorrect Offset!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ExecuteAsyncBusy(() =>
            {
                while (!_isStopRequested)
                {
                    SweepSingleBlocked(isLog, startFreq, stepFreq, numberOfPoints, offset);
                }
            });
        }

        private void btnSingle_Click(object sender, EventArgs e)
        {
            long startFreq;
            long stepFreq;
            int numberOfPoints;

            if (!UpdateSweepParams(out startFreq, out stepFreq, out numberOfPoints))
            {
                return;
            }

            var isLog = cbxDetector.SelectedIndex == 0;
            float offset;
            if (!float.TryParse(txtOffset.Text, out offset))
            {
                MessageBox.Show("Incorrect Offset!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ExecuteAsyncBusy(() =>
            {
                SweepSingleBlocked(isLog, startFreq, stepFreq, numberOfPoints, offset);
            });
        }

        /// <summary>
        /// Runs on the worker and returns only after the completion callback has fired. When the
        /// point count is unchanged, the existing arrays are reused, so the previous trace stays
        /// visible while new points overwrite it. Otherwise new arrays are made, with raw set to 0
        /// and values set to NaN, so points not yet measured stay blank.
        /// </summary>
        void SweepSingleBlocked(bool isLog, long startFreq, long stepFreq, int numberOfPoints, float offset)
        {
            int i;

            using (var evt = new AutoResetEvent(false))
            {
                EventHandler<SweepEventArgs> handlerWriteLog = null;
                EventHandler<SweepEventArgs> handlerWriteLin = null;

                //init structures
                float[] dataRaw;
                float[] dataVal;
                lock (_dataSync)
                {
                    dataRaw = _dataRaw;
                    dataVal = _dataVal;
                }

                if (dataRaw == null || (dataRaw.Length != numberOfPoints))
                {
                    dataRaw = new float[numberOfPoints];
                    dataVal = new float[numberOfPoints];

                    for (i = 0; i < dataRaw.Length; i++)
                    {
                        dataRaw[i] = 0.0f;
                        dataVal[i] = float.NaN;
                    }

                    lock (_dataSync)
                    {
                        _dataRaw = dataRaw;
                        _dataVal = dataVal;
                    }
                }

                // Setting -1 before the chart refresh means no point is marked as current while
                // the new sweep is being set up.
                _dataPos = -1;
                UpdateChartData();

                _dataMinX = startFreq;
                // For example, start 35000000, step 2182500 and 2001 points give 35000000 + 2000 ×
                // 2182500 = 4400000000.
                _dataMaxX = startFreq + (numberOfPoints - 1) * stepFreq;
                _dataStpX = stepFreq;

                // The Y window depends on the detector and is shifted by the offset. An offset of
                // 3 gives -92 to 8 dB for the logarithmic detector and -15 to 5 dB for the linear
                // one.
                _dataMinY = isLog ? (decimal)(-95f + offset) : (decimal)(-18f + offset);
                _dataMaxY = isLog ? (decimal)(5f + offset) : (decimal)(2f + offset);

                UpdateChartRange();

                if (isLog)
                {
                    var cmd = NwtDeviceHelper.CreateSweep(_variant, startFreq, stepFreq, numberOfPoints, isLog);
                    // For each point, this stores the raw reading and a value taken from the
                    // logarithmic reference at frequency start + index × step, adds the offset,
                    // and marks the point as current for the renderer.
                    cmd.Sweep += handlerWriteLog = (sa, ea) =>
                    {
                        dataRaw[ea.Index] = ea.ChannelA;
                        dataVal[ea.Index] = _refLogA.GetLogValue(startFreq + ea.Index * stepFreq, ea.ChannelA) + offset;

                        _dataPos = ea.Index;
                        UpdateChartData();
                    };

                    // The completion callback clears the current-point marker, logs the result and
                    // signals evt. Without the Set call, WaitOne below would never return and the
                    // worker would stay busy.
                    _nwt.Execute(cmd, (cmd1, success) =>
                    {
                        _dataPos = -1;
                        UpdateChartData();

                        LogCommandResult(cmd1, success);

                        evt.Set();
                    });

                }
                else
                {
                    var cmd = NwtDeviceHelper.CreateSweep(_variant, startFreq, stepFreq, numberOfPoints, isLog);
                    // Same as the logarithmic branch, except that values come from the linear
                    // reference through GetLinValue.
                    cmd.Sweep += handlerWriteLin = (sa, ea) =>
                    {
                        dataRaw[ea.Index] = ea.ChannelA;
                        dataVal[ea.Index] = _refLinA.GetLinValue(startFreq + ea.Index * stepFreq, ea.ChannelA) + offset;

                        _dataPos = ea.Index;
                        UpdateChartData();
                    };

                    _nwt.Execute(cmd, (cmd1, success) =>
                    {
                        _dataPos = -1;
                        UpdateChartData();

                        LogCommandResult(cmd1, success);

                        evt.Set();
                    });
                }

                // Blocks the worker until a completion callback signals. The event is disposed
                // only after that signal has been received.
                evt.WaitOne();
            }
        }

        /// <summary>
        /// Picks the array by _dataSrc and passes it as a one-series array, together with the
        /// current point index.
        /// </summary>
        void UpdateChartData()
        {
            var renderer = _formChart.Renderer;
            if (renderer == null)
            {
                return;
            }

            if (_dataSrc == 0)
            {
                renderer.SetData(_dataPos, new[] { _dataRaw });
            }
            else
            {
                renderer.SetData(_dataPos, new[] { _dataVal });
            }
        }

        /// <summary>
        /// The raw view uses a Y axis from 0 to the ADC maximum for the variant, in "lsb". The
        /// magnitude view uses the stored dB window.
        /// </summary>
        void UpdateChartRange()
        {
            var renderer = _formChart.Renderer;
            if (renderer == null)
            {
                return;
            }

            if (_dataSrc == 0)
            {
                renderer.SetRange(_dataMinX, _dataMaxX, 0m, NwtDeviceHelper.GetMaxADC(_variant), "lsb", 0);
            }
            else
            {
                renderer.SetRange(_dataMinX, _dataMaxX, _dataMinY, _dataMaxY, "dB", 0);
            }
        }

        /// <summary>
        /// Only raises the flag; the sweep in progress is not interrupted. The button stays
        /// disabled until ExecuteAsyncBusy enables it for the next job.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            _isStopRequested = true;
            btnStop.Enabled = false;
        }

        /// <summary>
        /// While the device is not Online, the selection is cleared and nothing is sent. A null
        /// item also returns early.
        /// </summary>
        private void cbxAtt_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_nwt.Status != NwtStatus.Online)
            {
                cbxAtt.SelectedIndex = -1;
                return;
            }

            var att = cbxAtt.SelectedItem as AttItem;
            if (att == null)
            {
                return;
            }

            var fwAtt = _nwt.FwAtt;
            // HasValue is needed because GetValueOrDefault returns 0 when there is no value, and 0
            // is the code of the first entry.
            if ((att.Code == fwAtt.GetValueOrDefault()) && fwAtt.HasValue)
            {
                return;
            }

            // Queues the attenuator command and then a status query. The status callback posts to
            // the UI thread and selects the entry whose code matches the one the firmware reports.
            _nwt.Execute(new NwtCommandATT(att.Code), LogCommandResult);
            _nwt.Execute(new NwtCommandStatus(), (cmd, success) =>
            {
                LogCommandResult(cmd, success);

                BeginInvoke(new Action(() =>
                {
                    var cmdStatus = cmd as NwtCommandStatus;
                    cbxAtt.SelectedItem = cbxAtt.Items.Cast<AttItem>().FirstOrDefault(arg => arg.Code == cmdStatus.FirmwareAtt);
                }));
            });
        }

        /// <summary>
        /// Calibrates the selected detector per point from two sweeps taken at two reference
        /// attenuations. The user is prompted before each sweep and asked at the end whether to
        /// save.
        /// </summary>
        private void btnCalibrate_Click(object sender, EventArgs e)
        {
            long startFreq;
            long stepFreq;
            int numberOfPoints;

            if (!UpdateSweepParams(out startFreq, out stepFreq, out numberOfPoints))
            {
                return;
            }

            var isLog = cbxDetector.SelectedIndex == 0;

            // The reference boxes are read here on the UI thread, before the worker starts.
            decimal refAtt0;
            decimal refAtt1;
            if (!decimal.TryParse(txtRef0.Text, out refAtt0) || !decimal.TryParse(txtRef1.Text, out refAtt1))
            {
                MessageBox.Show("Incorrect Att value!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Brings the chart to the front so the calibration sweeps can be watched.
            if (_formChart.WindowState == FormWindowState.Minimized)
            {
                _formChart.WindowState = FormWindowState.Maximized;
            }

            _formChart.BringToFront();
            _formChart.Show();

            // Both handles are read here because the worker opens Win32 message boxes owned by
            // these windows, and reading Handle off the UI thread would be a cross-thread access.
            var hWnd = _formChart.Handle;
            var hWndMain = Handle;

            ExecuteAsyncBusy(() =>
            {
                // The X range matches the sweep. Passing -1 and null as data clears the current
                // trace before the first sweep.
                _formChart.Renderer.SetRange(startFreq, startFreq + (numberOfPoints - 1) * stepFreq, 0m, NwtDeviceHelper.GetMaxADC(_variant), "lsb", 0);
                _formChart.Renderer.SetData(-1, null);

                var calA00 = new ushort[numberOfPoints];
                var calA40 = new ushort[numberOfPoints];

                // ks holds a per-point figure that is only logged. For the logarithmic detector,
                // refAtt1 40 with readings 3000 and 1400 gives -40 / 1600 = -0.025. For the linear
                // detector, a second reading one tenth of the first gives -10 / (20 × -1) = 0.5.
                double[] ks;

                if (isLog)
                {
                    // Order matters: the first reference goes into calA00 and the second into
                    // calA40. A stop between steps returns before SetReference, so the stored
                    // reference stays untouched.
                    SetAttValue(hWnd, refAtt0);
                    RunSweep(true, startFreq, stepFreq, calA00);
                    if (_isStopRequested)
                    {
                        return;
                    }

                    SetAttValue(hWnd, refAtt1);
                    RunSweep(true, startFreq, stepFreq, calA40);
                    if (_isStopRequested)
                    {
                        return;
                    }

                    // The reference attenuations are stored negated, so the defaults of 10 and 40
                    // become -10 and -40 dB.
                    _refLogA.SetReference(startFreq, stepFreq, -(float)refAtt0, -(float)refAtt1, calA00, calA40);

                    ks = Enumerable.Range(0, numberOfPoints).Select(arg => -(float)refAtt1 / (calA00[arg] - (double)calA40[arg])).ToArray();
                }
                else
                {
                    SetAttValue(hWnd, refAtt0);
                    RunSweep(false, startFreq, stepFreq, calA00);
                    if (_isStopRequested)
                    {
                        return;
                    }

                    SetAttValue(hWnd, refAtt1);
                    RunSweep(false, startFreq, stepFreq, calA40);
                    if (_isStopRequested)
                    {
                        return;
                    }

                    _refLinA.SetReference(startFreq, stepFreq, -(float)refAtt0, -(float)refAtt1, calA00, calA40);

                    ks = Enumerable.Range(0, numberOfPoints).Select(arg => -10 / (20 * Math.Log10((double)calA40[arg] / calA00[arg]))).ToArray();
                }

                // zs copies the first-reference readings; they are used only in the log lines
                // below.
                var zs = Enumerable.Range(0, numberOfPoints).Select(arg => calA00[arg]).ToArray();

                // The sampled index is one fifth of the way in: 2001 points give 400, and fewer
                // than 5 points give 0.
                var i = numberOfPoints / 5;
                Logger.Trace("ks[{0}] = {1}", i, ks[i]);
                Logger.Trace("kmedian  = {0}", ks.Median());

                Logger.Trace("zs[{0}] = {1}", i, zs[i]);
                Logger.Trace("zmedian  = {0}", zs.Median());

                // Shows a modal box from the worker, owned by the main window. Only Yes writes the
                // file; otherwise the new reference is kept in memory only until it is next loaded
                // or replaced.
                var result = Win32MessageBox(hWndMain, "Would you like to save the calibration?", "CALIBRATION", MsgBoxYesNo | MsgBoxQuestion);
                if (result == MsgBoxYes)
                {
                    if (isLog)
                    {
                        _refLogA.Save(GetCalFileName("LogA"));
                    }
                    else
                    {
                        _refLinA.Save(GetCalFileName("LinA"));
                    }
                }

            });
        }

        /// <summary>
        /// Builds a relative file name from the type plus the firmware version and variant as
        /// two-digit hex. For example, version 123 and variant 7 give "_refLogA-7b07.xml".
        /// </summary>
        private string GetCalFileName(string type)
        {
            var ver = _nwt.FwVersion;
            var fwVariant = _nwt.FwVariant;

            return string.Format("_ref{0}-{1:x2}{2:x2}.xml", type, ver, fwVariant);
        }

        /// <summary>
        /// When the attenuator is present, switches to the first table entry with the requested dB.
        /// A value not in the table, such as 15, sends nothing. The prompt always shows and blocks
        /// the worker until the user confirms; type 0 is the plain OK box.
        /// </summary>
        private void SetAttValue(IntPtr hWnd, decimal value)
        {
            if (_hasAtt)
            {
                var att = _attItems.Where(arg => arg.Value == value).FirstOrDefault();
                if (att != null)
                {
                    SetAtt(att.Code);
                }
            }

            Win32MessageBox(hWnd, string.Format("Prepare {0} dB...", value), "CALIBRATION", 0);
        }

        /// <summary>
        /// Runs the same attenuator-then-status sequence as the combo handler. The combo update is
        /// posted with BeginInvoke because this method is called from the worker.
        /// </summary>
        private void SetAtt(byte code)
        {
            _nwt.Execute(new NwtCommandATT(code), LogCommandResult);
            _nwt.Execute(new NwtCommandStatus(), (cmd, success) =>
            {
                LogCommandResult(cmd, success);

                BeginInvoke(new Action(() =>
                {
                    var cmdStatus = cmd as NwtCommandStatus;
                    cbxAtt.SelectedItem = cbxAtt.Items.Cast<AttItem>().FirstOrDefault(arg => arg.Code == cmdStatus.FirmwareAtt);
                }));
            });
        }

        /// <summary>
        /// Works like SweepSingleBlocked, but stores the readings in the caller's array and plots
        /// only the raw values. draw starts as NaN, so points not yet measured stay blank; the
        /// renderer is called directly from the device callbacks.
        /// </summary>
        void RunSweep(bool log, long startFreq, long stepFreq, ushort[] data)
        {
            int i;

            float[] draw = new float[data.Length];
            for (i = 0; i < draw.Length; i++)
            {
                draw[i] = float.NaN;
            }

            if (log)
            {
                var cmd = NwtDeviceHelper.CreateSweep(_variant, startFreq, stepFreq, data.Length, log);
                cmd.Sweep += (sa, ea) =>
                {
                    data[ea.Index] = ea.ChannelA;

                    draw[ea.Index] = ea.ChannelA;
                    _formChart.Renderer.SetData(ea.Index, new[] { draw });
                };

                using (var signal = new AutoResetEvent(false))
                {
                    _nwt.Execute(cmd, (cmd1, success) =>
                    {
                        _formChart.Renderer.SetData(-1, new[] { draw });
                        LogCommandResult(cmd1, success);
                        signal.Set();
                    });

                    signal.WaitOne();
                }
            }
            else
            {
                var cmd = NwtDeviceHelper.CreateSweep(_variant, startFreq, stepFreq, data.Length, log);
                cmd.Sweep += (sa, ea) =>
                {
                    data[ea.Index] = ea.ChannelA;

                    draw[ea.Index] = ea.ChannelA;
                    _formChart.Renderer.SetData(ea.Index, new[] { draw });
                };

                using (var signal = new AutoResetEvent(false))
                {
                    _nwt.Execute(cmd, (cmd1, success) =>
                    {
                        _formChart.Renderer.SetData(-1, new[] { draw });
                        LogCommandResult(cmd1, success);
                        signal.Set();
                    });

                    signal.WaitOne();
                }
            }
        }

        /// <summary>
        /// Must be called on the UI thread. It disables input controls, clears the stop flag and
        /// runs the action on a pool thread. The finally block posts the re-enabling back to the UI
        /// thread whether the action finishes or throws.
        /// </summary>
        private void ExecuteAsyncBusy(Action action)
        {
            btnStop.Enabled = true;
            txtStartFreq.Enabled = txtStopFreq.Enabled = txtSamples.Enabled = cbxAtt.Enabled = cbxDetector.Enabled = btnSweep.Enabled = btnSingle.Enabled = btnCalibrate.Enabled = false;
            _isStopRequested = false;

            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action.Invoke();
                }
                finally
                {
                    BeginInvoke(new Action(() =>
                    {
                        btnStop.Enabled = false;
                        txtStartFreq.Enabled = txtStopFreq.Enabled = txtSamples.Enabled = btnSweep.Enabled = btnSingle.Enabled = btnCalibrate.Enabled = true;
                        // These two are enabled according to firmware capability, not according to
                        // their state before the job.
                        cbxAtt.Enabled = _hasAtt;
                        cbxDetector.Enabled = _hasLin;
                    }));
                }
            });
        }

        /// <summary>
        /// Compares the listed ports with the current system names, appends new ones and removes
        /// vanished ones. A port that is still present keeps its item, so the current selection
        /// survives.
        /// </summary>
        private void toolCbxSerialPort_DropDown(object sender, EventArgs e)
        {
            // Starts as every listed port. Each port still present is removed from the set, so
            // only vanished ports remain.
            var vanishedPorts = new HashSet<string>(toolCbxSerialPort.Items.Cast<string>());

            var newPorts = new HashSet<string>();
            var ports = SerialPort.GetPortNames();
            foreach (var item in ports)
            {
                if (vanishedPorts.Contains(item))
                {
                    vanishedPorts.Remove(item);
                }
                else if (!newPorts.Contains(item))
                {
                    newPorts.Add(item);
                }
            }

            foreach (var item in newPorts)
            {
                toolCbxSerialPort.Items.Add(item);
            }

            foreach (var item in vanishedPorts)
            {
                toolCbxSerialPort.Items.Remove(item);
            }
        }

        /// <summary>
        /// Maps known command types to short names and falls back to the class name for any other
        /// type. Success is logged as Trace and failure as Warn; the method is passed directly as a
        /// completion callback.
        /// </summary>
        static void LogCommandResult(INwtCommand command, bool success)
        {
            string cmdName = command.GetType().Name;
            if (command.GetType() == typeof(NwtCommandVersion))
            {
                cmdName = "cmdVersion";
            }

            if (command.GetType() == typeof(NwtCommandStatus))
            {
                cmdName = "cmdStatus";
            }

            if (command.GetType() == typeof(NwtCommandVFO))
            {
                cmdName = "cmdVFO";
            }

            if (command.GetType() == typeof(NwtCommandATT))
            {
                cmdName = "cmdATT";
            }

            if (command.GetType() == typeof(NwtCommandPLL))
            {
                cmdName = "cmdPLL";
            }

            if (command.GetType() == typeof(NwtCommandSweepAD8307))
            {
                cmdName = "cmdSweepLog";
            }

            if (command.GetType() == typeof(NwtCommandSweepAD8361))
            {
                cmdName = "cmdSweepLin";
            }

            if (command.GetType() == typeof(NwtCommandSweepEx))
            {
                cmdName = "cmdSweep";
            }

            if (success)
            {
                Logger.Trace("{0} ok", cmdName);
            }
            else
            {
                Logger.Warn("{0} failed", cmdName);
            }
        }

        /// <summary>
        /// Sets the Y window without the offset; the offset is applied only when a sweep starts.
        /// </summary>
        private void cbxDetector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxDetector.SelectedIndex == 0)
            {
                _dataMinY = -95;
                _dataMaxY = 5;

                UpdateChartRange();
            }
            else
            {
                _dataMinY = -18;
                _dataMaxY = 2;

                UpdateChartRange();
            }
        }

        /// <summary>
        /// Index -1 is ignored. Any other choice redraws at once with the other array and axis,
        /// even between sweeps.
        /// </summary>
        private void cbxData_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxData.SelectedIndex < 0)
            {
                return;
            }

            _dataSrc = cbxData.SelectedIndex;
            UpdateChartRange();
            UpdateChartData();
        }

        /// <summary>
        /// Sends a single frequency with the divider chosen for the variant. The completion
        /// callback does nothing, so the result is not reported.
        /// </summary>
        private void btnVfoSet_Click(object sender, EventArgs e)
        {
            long freq;
            if (!long.TryParse(txtVfoFreq.Text, out freq))
            {
                MessageBox.Show("Incorrect Freq!", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var cmd = new NwtCommandVFO(freq, NwtDeviceHelper.GetFreqDiv(_variant));

            _nwt.Execute(cmd, (cmd1, success) =>
            {
            });
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            MessageBox.Show("(c)2019-2021 prirevex\nLTDZ + NWT7 version", "About");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires all event handlers and sets the defaults: start 35000000, stop 4400000000, 2001
        /// samples, references 10 and 40, and offset 0. The step box is read-only and filled by
        /// UpdateSweepParams.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabSweep = new System.Windows.Forms.TabPage();
            this.btnAbout = new System.Windows.Forms.Button();
            this.lblRef1 = new System.Windows.Forms.Label();
            this.lblRef0 = new System.Windows.Forms.Label();
            this.txtRef1 = new System.Windows.Forms.TextBox();
            this.txtRef0 = new System.Windows.Forms.TextBox();
            this.btnCalibrate = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnSingle = new System.Windows.Forms.Button();
            this.grpMode = new System.Windows.Forms.GroupBox();
            this.lblData = new System.Windows.Forms.Label();
            this.cbxData = new System.Windows.Forms.ComboBox();
            this.lblDetector = new System.Windows.Forms.Label();
            this.cbxDetector = new System.Windows.Forms.ComboBox();
            this.grpAtt = new System.Windows.Forms.GroupBox();
            this.txtOffset = new System.Windows.Forms.TextBox();
            this.lblOffset = new System.Windows.Forms.Label();
            this.cbxAtt = new System.Windows.Forms.ComboBox();
            this.lblAtt = new System.Windows.Forms.Label();
            this.grpSweep = new System.Windows.Forms.GroupBox();
            this.txtSamples = new System.Windows.Forms.TextBox();
            this.lblSamples = new System.Windows.Forms.Label();
            this.txtStepFreq = new System.Windows.Forms.TextBox();
            this.lblStepFreq = new System.Windows.Forms.Label();
            this.txtStopFreq = new System.Windows.Forms.TextBox();
            this.lblStopFreq = new System.Windows.Forms.Label();
            this.txtStartFreq = new System.Windows.Forms.TextBox();
            this.lblStartFreq = new System.Windows.Forms.Label();
            this.btnSweep = new System.Windows.Forms.Button();
            this.tabVfo = new System.Windows.Forms.TabPage();
            this.txtVfoFreq = new System.Windows.Forms.TextBox();
            this.btnVfoSet = new System.Windows.Forms.Button();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.toolStrip = new RALLETO.Controls.ToolStripEx();
            this.toolCbxSerialPort = new System.Windows.Forms.ToolStripComboBox();
            this.toolBtnConnect = new System.Windows.Forms.ToolStripButton();
            this.tabControl.SuspendLayout();
            this.tabSweep.SuspendLayout();
            this.grpMode.SuspendLayout();
            this.grpAtt.SuspendLayout();
            this.grpSweep.SuspendLayout();
            this.tabVfo.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSweep);
            this.tabControl.Controls.Add(this.tabVfo);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 31);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(358, 385);
            this.tabControl.TabIndex = 2;
            // 
            // tabSweep
            // 
            this.tabSweep.Controls.Add(this.btnAbout);
            this.tabSweep.Controls.Add(this.lblRef1);
            this.tabSweep.Controls.Add(this.lblRef0);
            this.tabSweep.Controls.Add(this.txtRef1);
            this.tabSweep.Controls.Add(this.txtRef0);
            this.tabSweep.Controls.Add(this.btnCalibrate);
            this.tabSweep.Controls.Add(this.btnStop);
            this.tabSweep.Controls.Add(this.btnSingle);
            this.tabSweep.Controls.Add(this.grpMode);
            this.tabSweep.Controls.Add(this.grpAtt);
            this.tabSweep.Controls.Add(this.grpSweep);
            this.tabSweep.Controls.Add(this.btnSweep);
            this.tabSweep.Location = new System.Drawing.Point(4, 25);
            this.tabSweep.Name = "tabSweep";
            this.tabSweep.Padding = new System.Windows.Forms.Padding(3);
            this.tabSweep.Size = new System.Drawing.Size(350, 356);
            this.tabSweep.TabIndex = 0;
            this.tabSweep.Text = "Sweep";
            this.tabSweep.UseVisualStyleBackColor = true;
            // 
            // btnAbout
            // 
            this.btnAbout.Location = new System.Drawing.Point(251, 306);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(81, 30);
            this.btnAbout.TabIndex = 14;
            this.btnAbout.Text = "About";
            this.btnAbout.UseVisualStyleBackColor = true;
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // lblRef1
            // 
            this.lblRef1.AutoSize = true;
            this.lblRef1.Location = new System.Drawing.Point(233, 221);
            this.lblRef1.Name = "lblRef1";
            this.lblRef1.Size = new System.Drawing.Size(40, 16);
            this.lblRef1.TabIndex = 13;
            this.lblRef1.Text = "Att #1";
            // 
            // lblRef0
            // 
            this.lblRef0.AutoSize = true;
            this.lblRef0.Location = new System.Drawing.Point(233, 194);
            this.lblRef0.Name = "lblRef0";
            this.lblRef0.Size = new System.Drawing.Size(40, 16);
            this.lblRef0.TabIndex = 12;
            this.lblRef0.Text = "Att #0";
            // 
            // txtRef1
            // 
            this.txtRef1.Location = new System.Drawing.Point(279, 218);
            this.txtRef1.Name = "txtRef1";
            this.txtRef1.Size = new System.Drawing.Size(36, 22);
            this.txtRef1.TabIndex = 11;
            this.txtRef1.Text = "40";
            // 
            // txtRef0
            // 
            this.txtRef0.Location = new System.Drawing.Point(279, 191);
            this.txtRef0.Name = "txtRef0";
            this.txtRef0.Size = new System.Drawing.Size(36, 22);
            this.txtRef0.TabIndex = 10;
            this.txtRef0.Text = "10";
            // 
            // btnCalibrate
            // 
            this.btnCalibrate.Location = new System.Drawing.Point(251, 155);
            this.btnCalibrate.Name = "btnCalibrate";
            this.btnCalibrate.Size = new System.Drawing.Size(81, 30);
            this.btnCalibrate.TabIndex = 8;
            this.btnCalibrate.Text = "Calibrate";
            this.btnCalibrate.UseVisualStyleBackColor = true;
            this.btnCalibrate.Click += new System.EventHandler(this.btnCalibrate_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(251, 75);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(81, 30);
            this.btnStop.TabIndex = 7;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // btnSingle
            // 
            this.btnSingle.Location = new System.Drawing.Point(251, 41);
            this.btnSingle.Name = "btnSingle";
            this.btnSingle.Size = new System.Drawing.Size(81, 30);
            this.btnSingle.TabIndex = 6;
            this.btnSingle.Text = "Single";
            this.btnSingle.UseVisualStyleBackColor = true;
            this.btnSingle.Click += new System.EventHandler(this.btnSingle_Click);
            // 
            // grpMode
            // 
            this.grpMode.Controls.Add(this.lblData);
            this.grpMode.Controls.Add(this.cbxData);
            this.grpMode.Controls.Add(this.lblDetector);
            this.grpMode.Controls.Add(this.cbxDetector);
            this.grpMode.Location = new System.Drawing.Point(8, 260);
            this.grpMode.Name = "grpMode";
            this.grpMode.Size = new System.Drawing.Size(219, 89);
            this.grpMode.TabIndex = 4;
            this.grpMode.TabStop = false;
            this.grpMode.Text = "Mode";
            // 
            // lblData
            // 
            this.lblData.AutoSize = true;
            this.lblData.Location = new System.Drawing.Point(16, 53);
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size(40, 16);
            this.lblData.TabIndex = 5;
            this.lblData.Text = "Data:";
            // 
            // cbxData
            // 
            this.cbxData.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxData.FormattingEnabled = true;
            this.cbxData.Location = new System.Drawing.Point(103, 50);
            this.cbxData.Name = "cbxData";
            this.cbxData.Size = new System.Drawing.Size(110, 24);
            this.cbxData.TabIndex = 4;
            this.cbxData.SelectedIndexChanged += new System.EventHandler(this.cbxData_SelectedIndexChanged);
            // 
            // lblDetector
            // 
            this.lblDetector.AutoSize = true;
            this.lblDetector.Location = new System.Drawing.Point(16, 24);
            this.lblDetector.Name = "lblDetector";
            this.lblDetector.Size = new System.Drawing.Size(62, 16);
            this.lblDetector.TabIndex = 3;
            this.lblDetector.Text = "Detector:";
            // 
            // cbxDetector
            // 
            this.cbxDetector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxDetector.FormattingEnabled = true;
            this.cbxDetector.Location = new System.Drawing.Point(103, 21);
            this.cbxDetector.Name = "cbxDetector";
            this.cbxDetector.Size = new System.Drawing.Size(110, 24);
            this.cbxDetector.TabIndex = 2;
            this.cbxDetector.SelectedIndexChanged += new System.EventHandler(this.cbxDetector_SelectedIndexChanged);
            // 
            // grpAtt
            // 
            this.grpAtt.Controls.Add(this.txtOffset);
            this.grpAtt.Controls.Add(this.lblOffset);
            this.grpAtt.Controls.Add(this.cbxAtt);
            this.grpAtt.Controls.Add(this.lblAtt);
            this.grpAtt.Location = new System.Drawing.Point(8, 157);
            this.grpAtt.Name = "grpAtt";
            this.grpAtt.Size = new System.Drawing.Size(219, 97);
            this.grpAtt.TabIndex = 3;
            this.grpAtt.TabStop = false;
            this.grpAtt.Text = "Attenuation";
            // 
            // txtOffset
            // 
            this.txtOffset.Location = new System.Drawing.Point(103, 61);
            this.txtOffset.Name = "txtOffset";
            this.txtOffset.Size = new System.Drawing.Size(110, 22);
            this.txtOffset.TabIndex = 9;
            this.txtOffset.Text = "0";
            // 
            // lblOffset
            // 
            this.lblOffset.AutoSize = true;
            this.lblOffset.Location = new System.Drawing.Point(16, 64);
            this.lblOffset.Name = "lblOffset";
            this.lblOffset.Size = new System.Drawing.Size(73, 16);
            this.lblOffset.TabIndex = 10;
            this.lblOffset.Text = "Offset (dB):";
            // 
            // cbxAtt
            // 
            this.cbxAtt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxAtt.FormattingEnabled = true;
            this.cbxAtt.Location = new System.Drawing.Point(103, 18);
            this.cbxAtt.Name = "cbxAtt";
            this.cbxAtt.Size = new System.Drawing.Size(113, 24);
            this.cbxAtt.TabIndex = 1;
            this.cbxAtt.SelectedIndexChanged += new System.EventHandler(this.cbxAtt_SelectedIndexChanged);
            // 
            // lblAtt
            // 
            this.lblAtt.AutoSize = true;
            this.lblAtt.Location = new System.Drawing.Point(16, 21);
            this.lblAtt.Name = "lblAtt";
            this.lblAtt.Size = new System.Drawing.Size(73, 16);
            this.lblAtt.TabIndex = 0;
            this.lblAtt.Text = "0 dB/50 dB";
            // 
            // grpSweep
            // 
            this.grpSweep.Controls.Add(this.txtSamples);
            this.grpSweep.Controls.Add(this.lblSamples);
            this.grpSweep.Controls.Add(this.txtStepFreq);
            this.grpSweep.Controls.Add(this.lblStepFreq);
            this.grpSweep.Controls.Add(this.txtStopFreq);
            this.grpSweep.Controls.Add(this.lblStopFreq);
            this.grpSweep.Controls.Add(this.txtStartFreq);
            this.grpSweep.Controls.Add(this.lblStartFreq);
            this.grpSweep.Location = new System.Drawing.Point(8, 6);
            this.grpSweep.Name = "grpSweep";
            this.grpSweep.Size = new System.Drawing.Size(219, 145);
            this.grpSweep.TabIndex = 2;
            this.grpSweep.TabStop = false;
            this.grpSweep.Text = "Sweep mode Setup";
            // 
            // txtSamples
            // 
            this.txtSamples.Location = new System.Drawing.Point(118, 105);
            this.txtSamples.Name = "txtSamples";
            this.txtSamples.Size = new System.Drawing.Size(95, 22);
            this.txtSamples.TabIndex = 7;
            this.txtSamples.Text = "2001";
            // 
            // lblSamples
            // 
            this.lblSamples.AutoSize = true;
            this.lblSamples.Location = new System.Drawing.Point(16, 108);
            this.lblSamples.Name = "lblSamples";
            this.lblSamples.Size = new System.Drawing.Size(62, 16);
            this.lblSamples.TabIndex = 6;
            this.lblSamples.Text = "Samples";
            // 
            // txtStepFreq
            // 
            this.txtStepFreq.Location = new System.Drawing.Point(118, 77);
            this.txtStepFreq.Name = "txtStepFreq";
            this.txtStepFreq.ReadOnly = true;
            this.txtStepFreq.Size = new System.Drawing.Size(95, 22);
            this.txtStepFreq.TabIndex = 5;
            // 
            // lblStepFreq
            // 
            this.lblStepFreq.AutoSize = true;
            this.lblStepFreq.Location = new System.Drawing.Point(16, 80);
            this.lblStepFreq.Name = "lblStepFreq";
            this.lblStepFreq.Size = new System.Drawing.Size(92, 16);
            this.lblStepFreq.TabIndex = 4;
            this.lblStepFreq.Text = "Step Size [Hz]";
            // 
            // txtStopFreq
            // 
            this.txtStopFreq.Location = new System.Drawing.Point(118, 49);
            this.txtStopFreq.Name = "txtStopFreq";
            this.txtStopFreq.Size = new System.Drawing.Size(95, 22);
            this.txtStopFreq.TabIndex = 3;
            this.txtStopFreq.Text = "4400000000";
            // 
            // lblStopFreq
            // 
            this.lblStopFreq.AutoSize = true;
            this.lblStopFreq.Location = new System.Drawing.Point(16, 52);
            this.lblStopFreq.Name = "lblStopFreq";
            this.lblStopFreq.Size = new System.Drawing.Size(97, 16);
            this.lblStopFreq.TabIndex = 2;
            this.lblStopFreq.Text = "Stop Freq. [Hz]";
            // 
            // txtStartFreq
            // 
            this.txtStartFreq.Location = new System.Drawing.Point(118, 21);
            this.txtStartFreq.Name = "txtStartFreq";
            this.txtStartFreq.Size = new System.Drawing.Size(95, 22);
            this.txtStartFreq.TabIndex = 1;
            this.txtStartFreq.Text = "35000000";
            // 
            // lblStartFreq
            // 
            this.lblStartFreq.AutoSize = true;
            this.lblStartFreq.Location = new System.Drawing.Point(16, 24);
            this.lblStartFreq.Name = "lblStartFreq";
            this.lblStartFreq.Size = new System.Drawing.Size(96, 16);
            this.lblStartFreq.TabIndex = 0;
            this.lblStartFreq.Text = "Start Freq. [Hz]";
            // 
            // btnSweep
            // 
            this.btnSweep.Location = new System.Drawing.Point(251, 6);
            this.btnSweep.Name = "btnSweep";
            this.btnSweep.Size = new System.Drawing.Size(81, 30);
            this.btnSweep.TabIndex = 0;
            this.btnSweep.Text = "Sweep";
            this.btnSweep.UseVisualStyleBackColor = true;
            this.btnSweep.Click += new System.EventHandler(this.btnSweep_Click);
            // 
            // tabVfo
            // 
            this.tabVfo.Controls.Add(this.txtVfoFreq);
            this.tabVfo.Controls.Add(this.btnVfoSet);
            this.tabVfo.Location = new System.Drawing.Point(4, 25);
            this.tabVfo.Name = "tabVfo";
            this.tabVfo.Size = new System.Drawing.Size(350, 356);
            this.tabVfo.TabIndex = 1;
            this.tabVfo.Text = "VFO";
            this.tabVfo.UseVisualStyleBackColor = true;
            // 
            // txtVfoFreq
            // 
            this.txtVfoFreq.Location = new System.Drawing.Point(19, 21);
            this.txtVfoFreq.Name = "txtVfoFreq";
            this.txtVfoFreq.Size = new System.Drawing.Size(95, 22);
            this.txtVfoFreq.TabIndex = 8;
            this.txtVfoFreq.Text = "35000000";
            // 
            // btnVfoSet
            // 
            this.btnVfoSet.Location = new System.Drawing.Point(120, 17);
            this.btnVfoSet.Name = "btnVfoSet";
            this.btnVfoSet.Size = new System.Drawing.Size(81, 30);
            this.btnVfoSet.TabIndex = 7;
            this.btnVfoSet.Text = "Set";
            this.btnVfoSet.UseVisualStyleBackColor = true;
            this.btnVfoSet.Click += new System.EventHandler(this.btnVfoSet_Click);
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile});
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.Text = "File";
            // 
            // toolStrip
            // 
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolCbxSerialPort,
            this.toolBtnConnect});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(358, 31);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStripEx1";
            // 
            // toolCbxSerialPort
            // 
            this.toolCbxSerialPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolCbxSerialPort.Name = "toolCbxSerialPort";
            this.toolCbxSerialPort.Size = new System.Drawing.Size(121, 31);
            this.toolCbxSerialPort.DropDown += new System.EventHandler(this.toolCbxSerialPort_DropDown);
            // 
            // toolBtnConnect
            // 
            this.toolBtnConnect.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnConnect.Image")));
            this.toolBtnConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnConnect.Name = "toolBtnConnect";
            this.toolBtnConnect.Size = new System.Drawing.Size(80, 28);
            this.toolBtnConnect.Text = "Connect";
            this.toolBtnConnect.Click += new System.EventHandler(this.toolBtnConnect_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(358, 416);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.toolStrip);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Menu = this.mainMenu;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NWT#";
            this.tabControl.ResumeLayout(false);
            this.tabSweep.ResumeLayout(false);
            this.tabSweep.PerformLayout();
            this.grpMode.ResumeLayout(false);
            this.grpMode.PerformLayout();
            this.grpAtt.ResumeLayout(false);
            this.grpAtt.PerformLayout();
            this.grpSweep.ResumeLayout(false);
            this.grpSweep.PerformLayout();
            this.tabVfo.ResumeLayout(false);
            this.tabVfo.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Calls the Unicode MessageBoxW with a raw window handle, so it can be called from the
        /// worker using handles captured on the UI thread. It returns the ID of the pressed button,
        /// which is compared with MsgBoxYes.
        /// </summary>
        [DllImport("user32", EntryPoint = "MessageBoxW", CharSet = CharSet.Unicode)]
        static extern int Win32MessageBox(IntPtr hWnd, string text, string caption, uint type);
    }
}
