using System;
using System.Runtime.InteropServices;

namespace ALBEMEX
{
    /// <summary>
    /// A native result code. A negative value (high bit set) is a failure.
    /// </summary>
    struct HRESULT
    {
        public readonly int Value;

        public HRESULT(int value)
        {
            Value = value;
        }

        public static explicit operator HRESULT(int value)
        {
            return new HRESULT(value);
        }

        /// <summary>
        /// Throws a COMException for a failure code, named by ErrorCode where it is one. For
        /// example 0x8899000C gives "D2DERR_RECREATE_TARGET (0x8899000C)".
        /// </summary>
        public void CheckError()
        {
            if (Value >= 0)
                return;

            var code = (ErrorCode)(uint)Value;
            var name = Enum.IsDefined(typeof(ErrorCode), code) ? code.ToString() : "HRESULT";
            throw new COMException(string.Format("{0} (0x{1:X8})", name, Value), Value);
        }
    }
}
