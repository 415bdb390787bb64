/*
 * Typed wrappers over the coredll.dll CreateFile and DeviceIoControl calls. The public CreateFile
 * turns its enums into the integers the native call takes. The handle it returns is the one
 * DeviceIoControlCE sends control codes to.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenNETCFbyWELBEZO.IO
{
    /// <summary>
    /// These are the Win32 GENERIC_READ and GENERIC_WRITE bits; Read | Write casts to 0xC0000000
    /// for read-write access.
    /// </summary>
    public enum FileAccess : uint
    {
        Read = 0x80000000,
        Write = 0x40000000
    }

    public enum FileShare
    {
        Read = 1
    }

    public enum FileCreateDisposition
    {
        OpenExisting = 3
    }

    /// <summary>
    /// Files and device drivers opened by their Windows CE name ("SDH5:") through coredll.dll.
    /// </summary>
    public class FileEx
    {
        public static IntPtr CreateFile(string fileName, FileAccess desiredAccess, FileShare shareMode, FileCreateDisposition creationDisposition, int flagsAndAttributes)
        {
            // Passes zero for the security attributes and the template file, so neither is used.
            return CreateFile(fileName, (uint)desiredAccess, (int)shareMode, 0, (int)creationDisposition, flagsAndAttributes, 0);
        }

        public static bool DeviceIoControlCE(IntPtr hDevice, int ioControlCode, byte[] inBuffer, int inBufferSize, byte[] outBuffer, int outBufferSize, ref int bytesReturned, IntPtr overlapped)
        {
            // The native call sets bytesReturned to the count it wrote into outBuffer.
            return DeviceIoControl(hDevice, ioControlCode, inBuffer, inBufferSize, outBuffer, outBufferSize, ref bytesReturned, overlapped);
        }

        [DllImport("coredll.dll")]
        private static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);

        [DllImport("coredll.dll")]
        private static extern bool DeviceIoControl(IntPtr hDevice, int dwIoControlCode, byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize, ref int lpBytesReturned, IntPtr lpOverlapped);
    }
}
