/*
 * Creates and signals Windows CE kernel events through coredll.dll; CreateEvent hands back the raw
 * event handle that SetEvent later takes.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenNETCFbyWELBEZO.Win32
{
    /// <summary>
    /// Kernel events of Windows CE (coredll.dll).
    /// </summary>
    public class Core
    {
        private const int EVENT_SET = 3;

        public static IntPtr CreateEvent(bool manualReset, bool initialState, string name)
        {
            // A zero attributes pointer gives the event default security; the handle is zero when
            // creation fails.
            return CreateEvent(IntPtr.Zero, manualReset, initialState, name);
        }

        public static bool SetEvent(IntPtr hEvent)
        {
            // Signals the event through EventModify; false means the call failed.
            return EventModify(hEvent, EVENT_SET);
        }

        [DllImport("coredll.dll")]
        private static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("coredll.dll")]
        private static extern bool EventModify(IntPtr hEvent, int func);
    }
}
