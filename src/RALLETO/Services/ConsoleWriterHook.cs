/*
 * A TextWriter that passes every character on to a wrapped writer and also collects the characters
 * into lines for a callback. Only Write(char) is overridden, so the base TextWriter routes string
 * and array writes through it one character at a time. Close also sends any unfinished line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace RALLETO.Services
{
    class ConsoleWriterHook : TextWriter
    {
        readonly TextWriter _originalWriter;
        readonly Action<string> _writeLine;
        readonly StringBuilder _builder = new StringBuilder();

        public ConsoleWriterHook(TextWriter originalWriter, Action<string> writeLine)
        {
            _originalWriter = originalWriter;

            if (writeLine == null)
                throw new ArgumentNullException("writeLine");

            _writeLine = writeLine;
        }

        public override Encoding Encoding
        {
            get { return _originalWriter.Encoding; }
        }

        public override IFormatProvider FormatProvider
        {
            get { return _originalWriter.FormatProvider; }
        }

        public override string NewLine
        {
            get { return _originalWriter.NewLine; }
            set { _originalWriter.NewLine = value; }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Disposing the hook also disposes the wrapped writer, so the hook owns it.
            if (disposing)
                _originalWriter.Dispose();
        }

        public override void Write(char value)
        {
            _builder.Append(value);

            // Characters from U+D800 to U+D83F are replaced with U+FFFD only in the wrapped
            // writer's output. The line callback still gets the original character. The line
            // reaches the wrapped writer whole before the callback runs.
            _originalWriter.Write(value >= '\ud800' && value <= '\ud83f' ? '\ufffd' : value);

            // With NewLine set to CR LF, writing a, b, CR, LF calls the callback with "ab", while
            // a lone LF does not end a line.
            if (_builder.ToString().EndsWith(NewLine))
            {
                _builder.Remove(_builder.Length - NewLine.Length, NewLine.Length);
                _writeLine(_builder.ToString());
                _builder.Clear();
            }
        }

        public override void Flush()
        {
            base.Flush();
            // Flushes only the wrapped writer; an unfinished line stays in the builder until a
            // newline or Close.
            _originalWriter.Flush();
        }

        public override void Close()
        {
            base.Close();

            // The pending partial line is sent only here; Dispose alone does not send it.
            if (_builder.Length > 0)
            {
                _writeLine(_builder.ToString());
                _builder.Clear();
            }

            _originalWriter.Close();
        }
    }
}
