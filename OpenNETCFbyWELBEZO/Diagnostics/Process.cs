using System;
using System.Runtime.InteropServices;

namespace OpenNETCFbyWELBEZO.Diagnostics
{
    public class Process
    {
        /// <summary>
        /// Closes a handle of Windows CE (a driver, an event) through coredll.dll.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
