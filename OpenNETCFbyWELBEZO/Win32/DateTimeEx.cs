/*
 * SetLocalTime copies each field of a DateTime into the native SYSTEMTIME layout and hands it to
 * coredll.dll. It throws ArgumentException when the system returns false.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenNETCFbyWELBEZO.Win32
{
    /// <summary>
    /// The system clock of Windows CE (coredll.dll).
    /// </summary>
    public class DateTimeEx
    {
        /// <summary>
        /// Eight 16-bit fields in this order match the native structure; reordering them or
        /// changing their types corrupts the time passed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        public static void SetLocalTime(DateTime time)
        {
            SYSTEMTIME st = new SYSTEMTIME();
            st.wYear = (ushort)time.Year;
            st.wMonth = (ushort)time.Month;
            // DayOfWeek casts Sunday to 0 through Saturday to 6, the numbering SYSTEMTIME uses.
            st.wDayOfWeek = (ushort)time.DayOfWeek;
            st.wDay = (ushort)time.Day;
            st.wHour = (ushort)time.Hour;
            st.wMinute = (ushort)time.Minute;
            st.wSecond = (ushort)time.Second;
            st.wMilliseconds = (ushort)time.Millisecond;

            if (!SetLocalTime(ref st))
                throw new ArgumentException("The system clock refused " + time);
        }

        [DllImport("coredll.dll")]
        private static extern bool SetLocalTime(ref SYSTEMTIME lpSystemTime);
    }
}
