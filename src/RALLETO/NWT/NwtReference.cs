/*
 * Turns raw readings into calibrated values using two calibration tables indexed by frequency
 * step, and saves or loads the tables as XML. SetReference stores a start frequency, a step, two
 * reference levels and two equally long arrays of raw readings taken at those levels. GetLogValue
 * interpolates linearly between the two readings in a slot, and GetLinValue works on a 20·log10
 * scale of their ratio. In both, a reading equal to the first table's entry maps to the first
 * level and one equal to the second maps to the second. With no tables set, both fall back to
 * fixed default formulas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using ALBEMEX;
using ALBEMEX.Direct2D;
using ALBEMEX.DirectWrite;

namespace RALLETO.NWT
{
    class NwtReference
    {
        /// <summary>
        /// All six fields are set together by SetReference and cleared together by Clear. A null
        /// _cal00 is the test for no calibration.
        /// </summary>
        long _startFreq;
        long _stepFreq;
        float _ref00;
        float _refXX;
        ushort[] _cal00;
        ushort[] _calXX;

        public void SetReference(long startFreq, long stepFreq, float ref00, float refXX, ushort[] cal00, ushort[] calXX)
        {
            if (startFreq < 0)
                throw new ArgumentOutOfRangeException("startFreq");

            if (stepFreq < 0)
                throw new ArgumentOutOfRangeException("stepFreq");

            if (cal00 == null || cal00.Length < 1)
                throw new ArgumentOutOfRangeException("cal00");

            if (calXX == null || calXX.Length < 1)
                throw new ArgumentOutOfRangeException("calXX");

            if (float.IsNaN(refXX))
                throw new ArgumentOutOfRangeException("refXX");

            // Equal lengths let FindIndex, which clamps against _cal00 only, index _calXX with the
            // same slot.
            if (cal00.Length != calXX.Length)
                throw new ArgumentOutOfRangeException("calXX.Length");

            _startFreq = startFreq;
            _stepFreq = stepFreq;
            _ref00 = ref00;
            _refXX = refXX;
            // The arrays are kept as passed, not copied, so later writes to them by the caller
            // change the calibration.
            _cal00 = cal00;
            _calXX = calXX;
        }

        public void Clear()
        {
            // With _cal00 null, GetLogValue and GetLinValue use their default formulas again.
            _cal00 = null;
            _calXX = null;
            _startFreq = 0;
            _stepFreq = 0;
            _ref00 = 0;
            _refXX = 0;
        }

        public float GetLogValue(long freq, ushort value)
        {
            if (_cal00 == null)
            {
                const int value1 = 460;
                const int value2 = 233;
                const int dbm1 = -10;
                const int dbm2 = -40;

                // Uses the line through raw 460 at -10 and raw 233 at -40, a slope of -30 / -227
                // or about 0.1322 per count. A raw 346 gives (346 - 460) * 0.1322 - 10, about
                // -25.07.
                var defaultSlope = (dbm2 - dbm1) / (double)(value2 - value1);

                var result = (value - value1) * defaultSlope;
                return (float)result + dbm1;
            }

            var index = FindIndex(freq);
            var r = _refXX - _ref00;
            // This is the slope of the line through (_cal00[index], _ref00) and (_calXX[index],
            // _refXX).
            var slope = r / (_calXX[index] - (double)_cal00[index]);
            var x0 = _cal00[index];
            var logValue = (value - x0) * slope;

            return (float)logValue + _ref00;
        }

        public float GetLinValue(long freq, ushort value)
        {
            const double BASE = 20;

            if (_cal00 == null)
            {
                const double EFFECTIVE_CALIBRATION_CONSTANT = 1.03618187883935;
                const double FFT_BIN = 897;

                // Takes 20·log10 of the reading over 897, scaled by the constant, so a raw 897
                // gives 0.
                var result = BASE * Math.Log10((float)value / FFT_BIN) * EFFECTIVE_CALIBRATION_CONSTANT;
                return (float)result;
            }

            var index = FindIndex(freq);
            var r = _refXX - _ref00;
            // Scales so that the ratio _calXX/_cal00 spans exactly the gap between the levels. For
            // _cal00=1000, _calXX=10, _ref00=0, _refXX=-40: 20·log10(0.01) = -40, scale 1, and a
            // raw 100 gives -20.
            var scale = r / (BASE * Math.Log10(_calXX[index] / (double)_cal00[index]));
            double x0 = _cal00[index];

            var linValue = BASE * Math.Log10(value / x0) * scale;
            return (float)linValue + _ref00;
        }

        /// <summary>
        /// Converts a frequency to a step index, clamped to the array bounds. For example, start
        /// 1000, step 500 and freq 2600 give index 3. A step of 0 (a sweep at one frequency)
        /// gives index 0.
        /// </summary>
        int FindIndex(long freq)
        {
            var index = (_stepFreq == 0) ? 0 : (freq - _startFreq) / _stepFreq;
            // Start 1000, step 500 and freq 500 give -1, which becomes 0 here. The clamp also
            // keeps the long index within int range for the cast.
            index = Math.Min(index, _cal00.Length - 1);
            index = Math.Max(index, 0);

            return (int)index;
        }

        public void Save(string fileName)
        {
            var xml = new XmlDocument();

            var root = xml.CreateElement("reference");
            xml.AppendChild(root);

            // Writes numbers with the invariant culture so Load parses them the same way on any
            // system. The elements value_zo and ref_zo hold _ref00 and _cal00; value_xx and ref_xx
            // hold _refXX and _calXX.
            WriteXmlInt64(root, "freq_start", _startFreq);
            WriteXmlInt64(root, "freq_step", _stepFreq);
            WriteXmlFloat(root, "value_zo", _ref00);
            WriteXmlFloat(root, "value_xx", _refXX);

            // Needs a calibration set first: after Clear the arrays are null,
            // WriteXmlUshortArray's Select throws ArgumentNullException, and no file is written.
            WriteXmlUshortArray(root, "ref_zo", _cal00);
            WriteXmlUshortArray(root, "ref_xx", _calXX);

            xml.Save(fileName);
        }

        public void Load(string fileName)
        {
            var xml = new XmlDocument();
            xml.Load(fileName);

            var root = xml.DocumentElement;
            // Any root other than an element named reference throws KeyNotFoundException.
            if (root == null || root.Name != "reference")
                throw new KeyNotFoundException("reference");

            var startFreq = ReadXmlInt64(root, "freq_start");
            var stepFreq = ReadXmlInt64(root, "freq_step");
            var ref00 = ReadXmlFloat(root, "value_zo");
            var refXX = ReadXmlFloat(root, "value_xx");

            var cal00 = ReadXmlUshortArray(root, "ref_zo");
            var calXX = ReadXmlUshortArray(root, "ref_xx");

            // Every value is read and parsed before SetReference validates them, so a bad file
            // throws and leaves the current calibration unchanged.
            SetReference(startFreq, stepFreq, ref00, refXX, cal00, calXX);
        }

        static void WriteXmlInt64(XmlNode root, string name, long value)
        {
            var e = root.OwnerDocument.CreateElement(name);
            e.InnerText = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            root.AppendChild(e);
        }

        static void WriteXmlInt32(XmlNode root, string name, int value)
        {
            var e = root.OwnerDocument.CreateElement(name);
            e.InnerText = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            root.AppendChild(e);
        }

        static void WriteXmlUInt32(XmlNode root, string name, uint value)
        {
            var e = root.OwnerDocument.CreateElement(name);
            e.InnerText = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            root.AppendChild(e);
        }

        static void WriteXmlFloat(XmlNode root, string name, float value)
        {
            var e = root.OwnerDocument.CreateElement(name);
            e.InnerText = string.Format(CultureInfo.InvariantCulture, "{0}", value);
            root.AppendChild(e);
        }

        static void WriteXmlUshortArray(XmlElement root, string name, ushort[] value)
        {
            // Writes each entry as four lowercase hex digits, joined by commas: {460, 233} becomes
            // 01cc,00e9.
            var values = value.Select(arg => string.Format(CultureInfo.InvariantCulture, "{0:x4}", arg)).ToArray();

            var e = root.OwnerDocument.CreateElement(name);
            e.InnerText = string.Join(",", values);
            root.AppendChild(e);
        }

        static long ReadXmlInt64(XmlElement root, string name)
        {
            // root[name] finds the first child element with that name. A missing element throws
            // KeyNotFoundException and unparsable text throws ArgumentOutOfRangeException, both
            // naming the element.
            if (root[name] == null)
                throw new KeyNotFoundException(name);

            var txtValue = root[name].InnerText ?? string.Empty;

            long value;
            if (!long.TryParse(txtValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                throw new ArgumentOutOfRangeException(name);

            return value;
        }

        static int ReadXmlInt32(XmlElement root, string name)
        {
            if (root[name] == null)
                throw new KeyNotFoundException(name);

            var txtValue = root[name].InnerText ?? string.Empty;

            int value;
            if (!int.TryParse(txtValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                throw new ArgumentOutOfRangeException(name);

            return value;
        }

        static uint ReadXmlUInt32(XmlElement root, string name)
        {
            if (root[name] == null)
                throw new KeyNotFoundException(name);

            var txtValue = root[name].InnerText ?? string.Empty;

            uint value;
            if (!uint.TryParse(txtValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                throw new ArgumentOutOfRangeException(name);

            return value;
        }

        static float ReadXmlFloat(XmlElement root, string name)
        {
            if (root[name] == null)
                throw new KeyNotFoundException(name);

            var txtValue = root[name].InnerText ?? string.Empty;

            float value;
            if (!float.TryParse(txtValue, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new ArgumentOutOfRangeException(name);

            return value;
        }

        static ushort[] ReadXmlUshortArray(XmlElement root, string name)
        {
            if (root[name] == null)
                throw new KeyNotFoundException(name);

            var txtValue = root[name].InnerText ?? string.Empty;
            // An empty element splits into one empty string, which fails the hex parse, so an
            // empty array cannot be loaded.
            var txtValues = txtValue.Split(',');

            var result = txtValues.Select(txtValue2 =>
            {
                ushort value;
                // HexNumber allows surrounding whitespace but no 0x prefix, so 01cc and " 01cc"
                // parse while 0x01cc throws.
                if (!ushort.TryParse(txtValue2, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                    throw new ArgumentOutOfRangeException(name);

                return value;
            }).ToArray();

            return result;
        }
    }
}
