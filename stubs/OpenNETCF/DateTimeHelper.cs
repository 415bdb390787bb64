// Stand-in for OpenNETCF.WindowsCE.DateTimeHelper of the outside library OpenNETCF, which sets
// the Windows CE system clock. This machine's clock is never changed: the time given is dropped.
using System;

namespace OpenNETCF.WindowsCE
{
    public static class DateTimeHelper
    {
        public static DateTime LocalTime
        {
            set { }
        }
    }
}
