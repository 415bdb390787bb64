/*
 * Thin wrappers over Marshal for native buffers. A block from AllocHGlobal must be released with
 * FreeHGlobal, and the read and write calls take a byte offset from the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenNETCFbyWELBEZO.Runtime.InteropServices
{
    /// <summary>
    /// Native memory for the buffers handed to the system libraries.
    /// </summary>
    public class MarshalEx
    {
        public static IntPtr AllocHGlobal(int cb)
        {
            return Marshal.AllocHGlobal(cb);
        }

        public static void FreeHGlobal(IntPtr hglobal)
        {
            Marshal.FreeHGlobal(hglobal);
        }

        public static int ReadInt32(IntPtr ptr, int ofs)
        {
            return Marshal.ReadInt32(ptr, ofs);
        }

        public static void WriteInt32(IntPtr ptr, int ofs, int val)
        {
            Marshal.WriteInt32(ptr, ofs, val);
        }

        public static void WriteUInt32(IntPtr ptr, int ofs, uint val)
        {
            // The unchecked cast keeps the bit pattern, so 0xFFFFFFFF is stored as -1 in the same
            // four bytes.
            Marshal.WriteInt32(ptr, ofs, unchecked((int)val));
        }
    }
}
