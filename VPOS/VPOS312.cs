using System.Runtime.InteropServices;

namespace VPOS
{
    /// <summary>
    /// The terminal's own library (VPOS312.dll).
    /// </summary>
    public class VPOS312
    {
        /// <summary>
        /// Sets the real-time clock from 7 BCD bytes YY MM DD hh mm ss 00 (year 2000 + YY); 0 = set.
        /// </summary>
        [DllImport("VPOS312.dll")]
        public static extern int Lib_SetDateTime(byte[] bcd);
    }
}
