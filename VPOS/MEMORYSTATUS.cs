using System.Runtime.InteropServices;

namespace VPOS
{
    /// <summary>
    /// Memory status as GlobalMemoryStatus fills it: a class, so that the call, which takes it by
    /// value, fills the caller's object.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class MEMORYSTATUS
    {
        public uint dwLength = 32;
        public uint dwMemoryLoad;
        public uint dwTotalPhys;
        public uint dwAvailPhys;
        public uint dwTotalPageFile;
        public uint dwAvailPageFile;
        public uint dwTotalVirtual;
        public uint dwAvailVirtual;
    }
}
