/*
 * Draws a live multi-series line chart with Direct2D: a dashed grid with numeric axis labels, one
 * polyline per series, a shaded band at the scan position, a crosshair with a
 * sample/frequency/magnitude readout, and label text in the top margin. Load must run before
 * Render, and Unload releases what Load created. Callers pass series through SetData and axis
 * ranges through SetRange; both raise RenderRequest. Render copies the latest series at the start
 * of each frame and then draws the layers back to front, each mapping values into the same plot
 * rectangle inset by GUTTER from the size given to Resize.
 */
namespace RALLETO.Chart
{
    using RALLETO.Render;
    using ALBEMEX;
    using ALBEMEX.Direct2D;
    using ALBEMEX.DirectWrite;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    internal class SweepRenderer : IRenderer
    {
        /// <summary>
        /// Pixel margin on each side of the plot. The axis labels, the readout and the label text
        /// are drawn inside it.
        /// </summary>
        private const int GUTTER = 50;

        private const int YSTEP = 50;

        private const int XSTEP = 50;

        /// <summary>
        /// Hands out solid brushes by colour for the current render target; Load and Unload tie it
        /// to that target.
        /// </summary>
        readonly BrushCache _brushCache = new BrushCache();

        private ALBEMEX.Direct2D.D2D1HwndRenderTarget _renderTarget;

        private ALBEMEX.Direct2D.D2D1Factory _factory;

        private ALBEMEX.DirectWrite.DWriteFactory _writeFactory;

        private ALBEMEX.Vector2u _size;

        //相机的控制参数
        private float _cameraScale =1f;

        /// <summary>
        /// Camera centre in world units. Update moves it and ViewToWorld reads it, together with
        /// _cameraScale.
        /// </summary>
        ALBEMEX.Vector2f _cameraCenter ;

        /// <summary>
        /// Raised by SetData and SetRange so the host window can invalidate and call Render.
        /// </summary>
        public event EventHandler RenderRequest;

        /// <summary>
        /// Number of grid columns; _ydiv is the number of rows. Each axis gets one more label than
        /// it has divisions, so both borders are labelled.
        /// </summary>
        decimal _xdiv = 20;

        decimal _ydiv =40;

        /// <summary>
        /// Series n is drawn in _colors[n], the four colours repeating from the fifth series on.
        /// </summary>
        Color[] _colors =  new Color[] { Color.Red, Color.Green, Color.Blue, Color.Magenta };  

        /// <summary>
        /// Custom dash pattern of 3 on and 5 off, in stroke widths, used for the interior grid
        /// lines.
        /// </summary>
        D2D1StrokeStyle _strokeStyle;

        //格式
        DWriteTextFormat _textFormatLeft;

        DWriteTextFormat _textFormatRight;

        DWriteTextFormat _textFormatCenter;

        public double[] Data { get; set; }

        public float ZoomFactor { get; set; }
        public Vector2f ZoomPos{ get; set; }

        public Vector2f? TrackPos { get; set; }

        private long _lastStamp;

        /// <summary>
        /// Default axis ranges until SetRange replaces them: x from 0 to 11000, y from -190 to 10.
        /// </summary>
        decimal _maxX = 11000;

        decimal _minX;

        decimal _maxY = 10;

        decimal _minY =   -190;

        /// <summary>
        /// Unit text shown after the magnitude in the crosshair readout.
        /// </summary>
        string _labely;

        //The constructor
        public SweepRenderer()
        {
            _cameraScale = 1f;
            ZoomFactor = 10f;
            _cameraCenter = ALBEMEX.Vector2f.Zero;
        }

        /// <summary>
        /// Series and scan index that the current frame draws. Render copies them from the _sync_
        /// fields below.
        /// </summary>
        float[][] _magData;

        int _scanIndex ;

        /// <summary>
        /// Latest values from SetData, picked up at the start of the next Render.
        /// </summary>
        float[][] _sync_magData;

        int _sync_scanIndex;

        /// <summary>
        /// Added to the sample index shown in the readout, so the displayed sample numbers start
        /// from a base the caller picks.
        /// </summary>
        int _sampleOffset;

        /// <summary>
        /// Every drawing method relies on the target, brushes, stroke style and text formats set up
        /// here, so this must run before Render.
        /// </summary>
        public void Load(D2D1HwndRenderTarget renderTarget, D2D1Factory factory, DWriteFactory writeFactory)
        {
            _renderTarget = renderTarget;
            _factory = factory;
            _writeFactory = writeFactory;

            _brushCache.Load(renderTarget);

            _strokeStyle = _factory.CreateStrokeStyle(
                new D2D1StrokeStyleProperties(
                    D2D1CapStyle.Flat,
                    D2D1CapStyle.Flat,
                    D2D1CapStyle.Round,
                    ALBEMEX.Direct2D.D2D1LineJoin.Miter,
                    10,
                    ALBEMEX.Direct2D.D2D1DashStyle.Custom,
                    0
                    ),
                 new float[] { 3f, 5f });

            // The three text formats differ only in horizontal alignment: left for the readout and
            // labels, right for the y labels, centred for the x labels.
            _textFormatLeft = _writeFactory.CreateTextFormat(
                "Calibri",
                null,
                DWriteFontWeight.Normal,
                DWriteFontStyle.Normal,
                DWriteFontStretch.Normal,
                14,
                System.Globalization.CultureInfo.CurrentUICulture.Name);
            _textFormatLeft.SetParagraphAlignment(DWriteParagraphAlignment.Near);
            _textFormatLeft.SetTextAlignment(DWriteTextAlignment.Leading);

            _textFormatRight = _writeFactory.CreateTextFormat(
               "Calibri",
               null,
               DWriteFontWeight.Normal,
               DWriteFontStyle.Normal,
               DWriteFontStretch.Normal,
               14,
               System.Globalization.CultureInfo.CurrentUICulture.Name);
            _textFormatRight.SetParagraphAlignment(DWriteParagraphAlignment.Near);
            _textFormatRight.SetTextAlignment(DWriteTextAlignment.Trailing);


            _textFormatCenter = _writeFactory.CreateTextFormat(
             "Calibri",
             null,
             DWriteFontWeight.Normal,
             DWriteFontStyle.Normal,
             DWriteFontStretch.Normal,
             14,
            System.Globalization.CultureInfo.CurrentUICulture.Name);
            _textFormatCenter.SetParagraphAlignment(DWriteParagraphAlignment.Near);
            _textFormatCenter.SetTextAlignment(DWriteTextAlignment.Center);
        }

        /// <summary>
        /// Disposes what Load created and clears the references, so a later Load can attach to a
        /// new render target.
        /// </summary>
        public void Unload()
        {
            _brushCache.Unload();

            if (_strokeStyle != null)
            {
                _strokeStyle.Dispose();
                _strokeStyle = null;
            }

            Release(ref _textFormatLeft);
            Release(ref _textFormatCenter);
            Release(ref _textFormatRight);
            this._writeFactory = null;
            this._factory = null;
            this._renderTarget = null;
        }

        /// <summary>
        /// Takes the field by ref so the caller's field itself becomes null; a second call on the
        /// same field does nothing.
        /// </summary>
        static void Release(ref DWriteTextFormat comObj)
        {
            if (comObj == null)
            {
                return;
            }

            comObj.Dispose();
            comObj = null;
        }

        public void Resize(Vector2u size)
        {
            // Every layer and PointToIndex compute the plot rectangle from this size.
            _size = size;
        }

        public void Render()
        {
            // Each shared field is read once here, so all layers of this frame use the same arrays
            // even if SetData replaces them during drawing.
            _magData = _sync_magData;
            _scanIndex = _sync_scanIndex;

            // Update measures the time since its previous call, so it runs exactly once per frame.
            Update();
            _renderTarget.SetTransform(Matrix3x2.Identity);
            _renderTarget.Clear(ALBEMEX.Color.White);

            // Later layers paint over earlier ones: grid, then series, then scan band and
            // crosshair, then label text.
            RenderGrid();

            RenderData();

            RenderTrack();

            RenderLabel();
        }

        /// <summary>
        /// Maps a client point to world coordinates: the offset from the view centre, divided by
        /// the camera scale, plus the camera centre. Example: a 1000x700 view, point (600,350),
        /// scale 1 and centre (0,0) give (100,0); at scale 2 the result is (50,0).
        /// </summary>
        public Vector2f ViewToWorld(Vector2f viewPos, Vector2u viewSize)
        {

            Vector2f screen = new Vector2f(viewSize.X, viewSize.Y);

            return _cameraCenter + (viewPos - (screen / 2)) / _cameraScale;
        }

        private void RenderGrid()
        {


            View view = new View();
            view.Size = new Vector2f(this._size.X, this._size.Y);
            // Each layer sets this same view transform itself, so it doesn't depend on the
            // transform the previous layer left behind.
            view.Center = view.Size / 2 + new Vector2f(0.5f, 0.5f);
            view.Scale = 1;

            _renderTarget.SetTransform(view.Transform);

            ////口
            ALBEMEX.Direct2D.D2D1SolidColorBrush brush1 = _brushCache.GetBrush(ALBEMEX.Color.Black);
            ALBEMEX.Direct2D.D2D1SolidColorBrush brush2 = _brushCache.GetBrush(new ALBEMEX.Color(0.5f, 0.5f, 0.5f, 0.5f));

            //边界调制范围
            Rectangle2f win = new Rectangle2f(GUTTER, GUTTER, _size.X - GUTTER, _size.Y - GUTTER);

            // Returns when the window is too small for the two gutters to leave a plot area, which
            // also keeps the divisions below from producing zero or negative sizes.
            if (win.Right <= win.Left || win.Bottom <= win.Top)
            {
                return;
            }

            float width = win.Right - win.Left;

            float height = win.Bottom - win.Top;

            float stepX = width / (float)_xdiv;

            // Top and right borders use the translucent grey; bottom and left use black as axes.
            _renderTarget.DrawLine(new Vector2f(win.Left, win.Top), new Vector2f(win.Right, win.Top), brush2);
            _renderTarget.DrawLine(new Vector2f(win.Left, win.Bottom), new Vector2f(win.Right, win.Bottom), brush1);
            _renderTarget.DrawLine(new Vector2f(win.Left, win.Top), new Vector2f(win.Left, win.Bottom), brush1);
            _renderTarget.DrawLine(new Vector2f(win.Right, win.Top), new Vector2f(win.Right, win.Bottom), brush2);


            // The loop starts at i = 0, so the first dashed line lies on the top border. The last
            // row and column are left to the solid borders.
            for (int i = 0; i < _ydiv; i++)
            {
                float y = (float)(win.Top + (height) * i / (double)_ydiv);

                _renderTarget.DrawLine(new Vector2f(win.Left, y), new Vector2f(win.Right, y), brush2, 1, _strokeStyle);
            }

            for (int i = 0; i < _xdiv; i++)
            {
                float x = (float)(win.Left + (width) * i / (double)_xdiv);

                _renderTarget.DrawLine(new Vector2f(x, win.Top), new Vector2f(x, win.Bottom), brush2, 1, _strokeStyle);
            }


            // InvariantCulture's NumberFormat is read-only, so a clone is changed instead. With a
            // space as group separator, 12345 prints as 12 345 in n formats.
            System.Globalization.NumberFormatInfo nfi =
                   (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
            //分隔符
            nfi.NumberGroupSeparator = " ";

            float fontSize = _textFormatRight.GetFontSize();
            for (int i = 0; i <= _ydiv; i++)
            {
                float y = (float)(win.Top + (height * i) / (double)_ydiv);

                //分度 * 标准 //分度不管怎么变， y值还是一样的maxY - minY/分度 * Y
                decimal value = _minY + (_maxY - _minY) * (_ydiv - i) / (_ydiv);

                // Label values count down from _maxY at the top. With the defaults the step is
                // 200/40 = 5, so the labels read 10, 5, 0 down to -190. Each box ends 5 px left of
                // the plot and is centred on its grid line.
                _renderTarget.DrawText(
                    formatValueY(value, 3, nfi),
                    _textFormatRight,
                    new Rectangle2f(0, y - (fontSize / 2) - 2, win.Left - 5, y + (fontSize / 2) - 1),
                    _brushCache.GetBrush(Color.Black),
                    ALBEMEX.Direct2D.D2D1DrawTextOptions.Clip,
                    ALBEMEX.DirectWrite.DWriteMeasuringMode.Natural);
            }

            fontSize = _textFormatCenter.GetFontSize();

            for (int i = 0; i <= _xdiv; i++)
            {
                float x = (float)(win.Left + (width * i) / (double)_xdiv);
                // Odd labels drop one line lower, so neighbouring labels, whose boxes are two
                // columns wide, cannot overlap.
                float dy = (i & 1) != 0 ? fontSize : 0;

                // With the default range 0..11000 over 20 columns, labels step by 550, and 5500
                // prints as 5.5k.
                decimal value = _minX + ((_maxX - _minX) * i) / _xdiv;


                _renderTarget.DrawText(
                   formatValueX("{0}{1}", value, 6, nfi),
                   _textFormatCenter,
                   new Rectangle2f(x - stepX, win.Bottom + (fontSize / 2f) + dy, x + (stepX), win.Bottom + fontSize + (fontSize / 2f) + dy),
                   _brushCache.GetBrush(Color.Black),
                   ALBEMEX.Direct2D.D2D1DrawTextOptions.Clip,
                   ALBEMEX.DirectWrite.DWriteMeasuringMode.Natural);
            }


        }

        /// <summary>
        /// Scales a value to an SI prefix, from k up to T and from m down to f, rounds it to six
        /// decimals and fills fmt with the number and the prefix. The prefix comes from the integer
        /// part of log10 divided by 3, both truncating toward zero. For example, 5500 gives 3 and
        /// then 1, so 5.5 with k; 550 gives 0 and no prefix; 0.0005 gives -3 and then -1, so 0.5
        /// with m.
        /// </summary>
        private string formatValueX(string fmt, decimal value, int places, System.Globalization.NumberFormatInfo nfi)
        {
            int exponent = (int)Math.Log10((double)value);

            exponent /= 3;

            exponent = Math.Min(exponent, 4);

            exponent = Math.Max(exponent, -5);

            string unit = string.Empty;
            decimal fixedPoint = value;
            switch (exponent)
            {
                //大于1000
                case 1: unit = "k"; fixedPoint = value / new decimal(1e3); break;
                case 2: unit = "M"; fixedPoint = value / new decimal(1e6); break;
                case 3: unit = "G"; fixedPoint = value / new decimal(1e9); break;
                case 4: unit = "T"; fixedPoint = value / new decimal(1e12); break;

                //小于1000
                case -1: unit = "m"; fixedPoint = value * new decimal(1e3); break;
                case -2: unit = "u"; fixedPoint = value * new decimal(1e6); break;
                case -3: unit = "n"; fixedPoint = value * new decimal(1e9); break;
                case -4: unit = "p"; fixedPoint = value * new decimal(1e12); break;
                case -5: unit = "f"; fixedPoint = value * new decimal(1e15); break;
            }

            //=0不需要单位
            if (fixedPoint == 0)
            {
                // For zero, log10 is infinite and the prefix picked above means nothing, but
                // fixedPoint stays 0, so dropping the unit prints a plain 0.
                unit = string.Empty;
            }

            //截断
            fixedPoint = decimal.Round(fixedPoint, 6, MidpointRounding.AwayFromZero);

            return string.Format(nfi, fmt, fixedPoint, unit);
        }

        /// <summary>
        /// Picks the number of decimals from the grid step, not from the value. It multiplies the
        /// step by 10 until it is whole, at most three times. The default step of 200/40 = 5 gives
        /// n0; a range of 1 gives 0.025, 0.25, 2.5, 25, so n3. The value is then rounded to three
        /// places and printed with the given group separator.
        /// </summary>
        private string formatValueY(decimal value, int places, System.Globalization.NumberFormatInfo nfi)
        {
            decimal y = (_maxY - _minY) / _ydiv;

            int i = 0;
            for (i = 0; i < 3; i++)
            {
                decimal s = y - decimal.Truncate(y);
                if (s == 0)
                {
                    break;
                }

                y = y * 10;
            }

            decimal fixedPoint = decimal.Round(value, 3, MidpointRounding.AwayFromZero);

            // Doubled braces produce a format item such as {0:n2}.
            string fmt = string.Format("{{0:n{0}}}", i);
            return string.Format(nfi, fmt, fixedPoint);
        }

        /// <summary>
        /// Draws each series as a polyline across the full plot width, clipped to the plot
        /// rectangle.
        /// </summary>
        private void RenderData() 
        {
            if (_magData == null || _magData.Length < 1)
            {
                return;
            }
          

            View view = new View();
            view.Size = new Vector2f(this._size.X, this._size.Y);
            view.Center = view.Size / 2 + new Vector2f(0.5f, 0.5f);
            view.Scale = 1;

            _renderTarget.SetTransform(view.Transform);

            //边界调制范围
            Rectangle2f win = new Rectangle2f(GUTTER, GUTTER, _size.X - GUTTER, _size.Y - GUTTER);

            if (win.Right <= win.Left || win.Bottom <= win.Top)
            {
                return;
            }

            decimal yRange = _maxY - _minY;
            float width = win.Right - win.Left;
            float height = win.Bottom - win.Top;
            // Pixels per y unit. A value v maps to top - (v - maxY) * h2v, so maxY lands on the
            // top edge and minY on the bottom. Example: 600 px high with range 200 gives h2v 3,
            // and v = -40 lands at top + 150.
            float h2v = height / (float)yRange;

            // Pushed once around all series and popped after the loop; the push and the pop must
            // stay paired.
            _renderTarget.PushAxisAlignedClip(win, D2D1AntialiasMode.PerPrimitive);
            //开始绘制
            for (int n = 0; n < _magData.Length; n++)
            {
                float[] magnitudes = _magData[n];

                if (magnitudes == null || magnitudes.Length < 1)
                {
                    continue;
                }

                float lineSize = 2;
                // The first sample sits on the left edge and the last on the right; 1001 samples
                // over 900 px are 0.9 px apart.
                float stepX = width / (magnitudes.Length - 1);
                ALBEMEX.Direct2D.D2D1SolidColorBrush brush = _brushCache.GetBrush(_colors[n % _colors.Length]);
                float maxY = (float)_maxY;

                //spectrum O(1)
                if (magnitudes.Length == 1)
                {
                    // A single value has no spacing, so it becomes a horizontal line across the
                    // whole plot at its level.
                    Vector2f v1 = new Vector2f(win.Left, win.Top - (magnitudes[0] - maxY) * h2v);
                    Vector2f v2 = new Vector2f(win.Right, v1.Y);

                    _renderTarget.DrawLine(v1, v2, brush, lineSize);
                    continue;
                }

                //spectroscopy O(n)
                Vector2f start = new Vector2f(win.Left, win.Top - (magnitudes[0] - maxY) * h2v);
                // vfs holds samples 1..n-1; sample 0 is the first start point.
                Vector2f[] vfs = new Vector2f[magnitudes.Length - 1];

                for (int i = 0; i < vfs.Length; i++)
                {
                    // The entry at _scanIndex, which is sample _scanIndex + 1, is set to NaN so
                    // the trace breaks at that sample.
                    if (i == _scanIndex)
                        vfs[i] = new Vector2f(float.NaN, float.NaN);
                    else
                        vfs[i] = new Vector2f(win.Left + (i + 1) * stepX, win.Left - (magnitudes[i + 1] - maxY) * h2v);
                }

                //draw line
                foreach (Vector2f v in vfs)
                {
                    // A segment is drawn only when both ends are real points, which drops the
                    // segments into and out of the NaN entry. start still advances past it.
                    if (!float.IsNaN(start.Y) && !float.IsNaN(v.Y))
                    {

                        _renderTarget.DrawLine(start, v, brush, lineSize);
                    }
                    start = v;
                }

            }

            _renderTarget.PopAxisAlignedClip();
        }

        /// <summary>
        /// Draws the scan band and, while TrackPos is set, a crosshair, a readout and a marker, all
        /// taken from series 0 only.
        /// </summary>
        private void RenderTrack()
        {
            //数组为空
            if (_magData == null || _magData.Length == 0 || _magData[0] == null || _magData[0].Length == 0)
            {
                return;
            }

            float[] magnitudes = _magData[0];
            View view = new View();
            view.Size = new Vector2f(_size.X, _size.Y);
            view.Center = view.Size / 2 + new Vector2f(0.5f, 0.5f);
            view.Scale = 1;

            _renderTarget.SetTransform(view.Transform);

            //边
            Rectangle2f win = new Rectangle2f(GUTTER, GUTTER, _size.X - GUTTER, _size.Y - GUTTER);

            if (win.Right <= win.Left || win.Bottom <= win.Top)
            {
                return;
            }

            decimal yRange = _maxY - _minY;

            float width = win.Right - win.Left;

            float height = win.Bottom - win.Top;

            float h2v = height / (float)yRange;

            float stepX = width / (magnitudes.Length - 1);

            //scanIndex
            if ((_scanIndex >= 0 && _scanIndex < magnitudes.Length) && magnitudes.Length >= 100)
            {

                // The band appears only for series of 100 samples or more. It starts at sample
                // _scanIndex + 1, the point RenderData leaves out, is 10 px wide and is cut at the
                // right edge.
                float ix = win.Left + ((_scanIndex + 1) * stepX);

                float scanRight = Math.Min(ix + 10, win.Right);

                Rectangle2f scanRect = new Rectangle2f(ix, win.Top, scanRight, win.Bottom);

                ALBEMEX.Direct2D.D2D1SolidColorBrush b = _brushCache.GetBrush(new ALBEMEX.Color(0.5f, 0.5f, 0.7f, 0.3f));

                _renderTarget.FillRectangle(scanRect, b);
            }

            if (TrackPos == null)
            {
                return;
            }

            //config brush
            ALBEMEX.Direct2D.D2D1SolidColorBrush brush = _brushCache.GetBrush(new ALBEMEX.Color(0, 0, 0, 0.2f));
            Vector2f trackPos = TrackPos.Value;

            Vector2f p1 = new Vector2f(trackPos.X, 0);

            Vector2f p2 = new Vector2f(trackPos.X, _size.Y);

            // The line spans the full window height, not just the plot, and its coordinates are
            // cut to whole pixels.
            _renderTarget.DrawLine(new Vector2f((int)p1.X, (int)p1.Y), new Vector2f((int)p2.X, (int)p2.Y), brush);

            // Index of the sample nearest the cursor x. It cannot be -1 here, because the checks
            // above already ensured series 0 has data.
            int i = PointToIndex(trackPos);

            float mag = magnitudes[i];

            System.Globalization.NumberFormatInfo nfi =
                   (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
            nfi.NumberGroupSeparator = " ";
            // x value of that sample. With 1001 samples over 0..11000 each step is 11, so sample
            // 100 reads 1100 and prints as 1.1 [kHz].
            decimal step = magnitudes.Length > 1 ? (_maxX - _minX) / (magnitudes.Length - 1) : new decimal(0);
            decimal x = _minX + i * step;

            // The sample number shown is shifted by the offset from SetRange; the index used for
            // the lookup is not.
            var msg = string.Format(nfi, "sample:    {0:n0}", i + _sampleOffset);

            msg += Environment.NewLine + string.Format(nfi, "frequency: {0}", formatValueX("{0} [{1}Hz]", x, 6, nfi));

            msg += Environment.NewLine + string.Format("magnitude: {0:F3} [{1}]", mag, _labely);

            //边的
            _renderTarget.DrawText(
              msg,
              _textFormatLeft,
              new Rectangle2f(win.Left, 0, _size.X, win.Top),
              _brushCache.GetBrush(Color.Black),
              ALBEMEX.Direct2D.D2D1DrawTextOptions.Clip,
              ALBEMEX.DirectWrite.DWriteMeasuringMode.Natural);

            //当前轨迹

            //point select
            Vector2f tp = new Vector2f(win.Left + (i * stepX), win.Left - (mag - (float)_maxY) * h2v);

            // The marker sits on the sample under the cursor and is centred horizontally when
            // there is only one sample. It is held inside the plot vertically, so out-of-range
            // values show at the edge.
            if (magnitudes.Length == 1)
            {
                tp = new Vector2f((win.Left + win.Right) / 2f, tp.Y);
            }

            if (tp.Y < win.Top)
            {
                tp = new Vector2f(tp.X, win.Top);
            }

            if (tp.Y > win.Bottom)
            {
                tp = new Vector2f(tp.X, win.Bottom);
            }

            // Dark red at alpha 160 of 255, about 63% opacity.
            Color c = Color.FromR8G8B8A8(128, 0, 0, 160);

            ALBEMEX.Direct2D.D2D1SolidColorBrush markerBrush = _brushCache.GetBrush(c);

            _renderTarget.DrawEllipse(new D2D1Ellipse(tp, 4, 4), markerBrush, 2);
        }

        /// <summary>
        /// Lays labels out in blocks of three lines across the top margin. The first block starts
        /// 200 px right of the plot's left edge and each later one 200 px further; seven labels
        /// give blocks of 3, 3 and 1 at +200, +400 and +600.
        /// </summary>
        private void RenderLabel()
        {
            if (_labels == null)
            {
                return;
            }

            View view = new View();
            view.Size = new Vector2f(_size.X, _size.Y);
            view.Center = view.Size / 2 + new Vector2f(0.5f, 0.5f);
            view.Scale = 1;

            _renderTarget.SetTransform(view.Transform);
            Rectangle2f win = new Rectangle2f(GUTTER, GUTTER, _size.X - GUTTER, _size.Y - GUTTER);
            string msg = string.Empty;
            int j = 0;
            int i = 200;

            foreach (var l in _labels)
            {
                msg += l;
                msg += Environment.NewLine;
                j++;
                if (j == 3)
                {
                    _renderTarget.DrawText(
                 msg,
                 _textFormatLeft,
                 new Rectangle2f(win.Left + i, 0, _size.X, win.Top),
                 _brushCache.GetBrush(Color.Black),
                 ALBEMEX.Direct2D.D2D1DrawTextOptions.Clip,
                 ALBEMEX.DirectWrite.DWriteMeasuringMode.Natural);

                    msg = string.Empty;
                    j = 0;
                    i = i + 200;
                }
            }

            // Empty when the label count is a multiple of three, because the loop has already
            // drawn every block.
            if (msg == string.Empty)
            {
                return;
            }
            _renderTarget.DrawText(
          msg,
          _textFormatLeft,
          new Rectangle2f(win.Left + i, 0, _size.X, win.Top),
          _brushCache.GetBrush(Color.Black),
          ALBEMEX.Direct2D.D2D1DrawTextOptions.Clip,
          ALBEMEX.DirectWrite.DWriteMeasuringMode.Natural);

        }

        /// <summary>
        /// Eases the camera toward the zoom target at a rate tied to elapsed time. A frame 25 ms
        /// after the previous one (40 fps) moves one full step and 12.5 ms moves half a step.
        /// Longer gaps, including the first call with _lastStamp at 0, are clamped to one step.
        /// </summary>
        private void Update()
        {
            long now = Stopwatch.GetTimestamp();
            float elapsedMS = (float)((now - _lastStamp) * 1000.0 / Stopwatch.Frequency);
            _lastStamp = now;

            float fps = 40;

            float step = elapsedMS / (1000 / fps);
            step = step < 0 ? 0 : (step > 1 ? 1 : step);

            // The target blends the current scale with the zoom. At scale 1, ZoomFactor 10 gives a
            // target of 1, so nothing moves; ZoomFactor 20 gives 0.5.
            float targetScale = (9 * _cameraScale + 1) / ZoomFactor;

            _cameraScale += step * (targetScale - _cameraScale);
            // Per full step the centre covers only 5% of its remaining distance to ZoomPos, so it
            // settles more slowly than the scale.
            _cameraCenter += step * 0.05f * (ZoomPos - _cameraCenter);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="scanIndex"></param>
        /// <param name="magData"></param>
        public void SetData(
            int scanIndex,
            params float[][] magData)
        {
            // Only the references are stored, so arrays the caller changes afterwards are drawn as
            // changed. params lets several series be passed at once. Nothing is drawn until the
            // next Render copies these fields.
            _sync_scanIndex = scanIndex;

            _sync_magData = magData;

            if (RenderRequest != null)
            {
                RenderRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// do set 
        /// </summary>
        /// <param name="minx"></param>
        /// <param name="maxx"></param>
        /// <param name="miny"></param>
        /// <param name="maxy"></param>
        /// <param name="labely"></param>
        public void SetRange(decimal minx, decimal maxx, decimal miny, decimal maxy, string labely, int sampleOffset=0)
        {
            // The bounds drive the grid labels, the y mapping and the readout frequency. The
            // request below makes the new range show right away.
            this._minX = minx;
            this._maxX = maxx;
            this._minY = miny;
            this._maxY = maxy;
            this._labely = labely;
            _sampleOffset = sampleOffset;
            if (RenderRequest != null)
            {
                RenderRequest(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Converts a client x to the nearest sample index of series 0, rounding halves away from
        /// zero and clamping to 0..n-1; it returns -1 when there is no data. Example: a plot
        /// starting at 50 with 90 px between samples maps x = 185 to 1.5 and so to index 2.
        /// </summary>
        public int  PointToIndex(Vector2f p)
        {
            if (_magData == null || _magData.Length < 1)
            {
                return -1;
            }

            float[] magnitudes = _magData[0];

            if (magnitudes == null || magnitudes.Length < 1)
            {
                return -1;
            }
            //边界
            Rectangle2f win = new Rectangle2f(GUTTER, GUTTER, _size.X - GUTTER, _size.Y - GUTTER);
            float width = win.Right - win.Left;
            float stepX = width / (magnitudes.Length - 1);
            int i = magnitudes.Length == 1
                ? 0
                : (int)Math.Round((p.X - win.Left) / stepX, MidpointRounding.AwayFromZero);
            if (i < 0)
            {
                i = 0;
            }
            if (i >= magnitudes.Length)
            {
                i = magnitudes.Length - 1;
            }

            return i;
        }

        /// <summary>
        /// Label lines drawn by RenderLabel; null draws none. The array is kept by reference.
        /// </summary>
        string[] _labels;
        public void SetLabel(string[] labels)
        {
            _labels = labels;
        }
    }
}
