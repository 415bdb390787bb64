/*
 * Controls the handheld's peripherals by sending hardware-layer I/O control codes through
 * coredll's KernelIoControl. Most devices get an on method and an off method that write one small
 * integer into a 4-byte unmanaged buffer, and most get a status method that sends 0xFF and reports
 * true when the reply reads as 1. The control codes are private static fields, each built once by
 * CTL_CODE from FILE_DEVICE_HAL and a function number. Almost every method borrows the static
 * pointers lpSel or lpSel1 for a whole allocate-write-call-free sequence, so these calls must not
 * overlap. USB host and WLAN switching instead open device files and write or query them directly,
 * and the GUID and device-ID helpers read, write or erase an identifier and format it as hex text.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using OpenNETCFbyWELBEZO.Runtime.InteropServices;
using OpenNETCFbyWELBEZO.Win32;
using OpenNETCFbyWELBEZO.IO;

using Microsoft.WindowsCE.Forms;
using OpenNETCFbyWELBEZO.Diagnostics;

//Kernel Api 소스코드 변환

namespace RENVIMEX
{
    /// <summary>
    /// KernelIo Control
    /// </summary>
    public class Core
    {
        #region Kernel Define
        /// <summary>
        /// Device type that CTL_CODE shifts into the upper 16 bits of every control code in this
        /// class; shifted, it contributes 0x01010000.
        /// </summary>
        public const UInt32 FILE_DEVICE_HAL = 0x00000101;

        /// <summary>
        /// METHOD_BUFFERED and FILE_ANY_ACCESS are both zero, so in CTL_CODE they add no bits and
        /// each code reduces to (FILE_DEVICE_HAL &lt;&lt; 16) | (Function &lt;&lt; 2).
        /// </summary>
        public const UInt32 METHOD_BUFFERED = 0;
        public const UInt32 FILE_ANY_ACCESS = 0;

        /// <summary>
        /// PDAPowerOff sends VK_OFF through keybd_event; KeyUp is the dwFlags value for the release
        /// half of that key stroke.
        /// </summary>
        public const byte VK_OFF = 0xdf;
        public const byte KeyUp = 0x2;


        //Port Open
        public const UInt32 GENERIC_READ = 0x80000000;
        /// <summary>
        /// GENERIC_READ and GENERIC_WRITE are ORed together when InitubiUSBHost opens the USB host
        /// device, and OPEN_EXISTING makes that open fail, not create anything, when no such device
        /// exists.
        /// </summary>
        public const UInt32 GENERIC_WRITE = 0x40000000;
        public const int SHARE_READ = 1;
        public const int OPEN_EXISTING = 3;

        /// <summary>
        /// Sentinel that m_hUBIUsbHost starts at and is compared against; the int returned by the
        /// imported CreateFile equals this value when the open fails.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = (-1);
        #endregion

        /// <summary>
        /// Scratch pointer shared by nearly every static method: each one assigns a fresh
        /// allocation here, writes the request, passes it to the driver and frees it. After a
        /// method returns, the field still holds a freed address, so code must never read it
        /// without reallocating first. JanusWLANInit also stores a device handle here.
        /// </summary>
        public static IntPtr lpSel;
        /// <summary>
        /// Second scratch pointer, used by the UART select and unselect helpers and by the WLAN
        /// methods for the event handle. Because the select helpers free their block before the
        /// calling power method allocates lpSel, the two pointers are never live at the same time
        /// in those paths.
        /// </summary>
        public static IntPtr lpSel1;
        public static IntPtr lpPrtStatus;

        #region Kernel DLL Import
        /// <summary>
        /// Overload for calls whose reply is not needed: callers pass IntPtr.Zero with size 0.
        /// lpBytesReturned is filled by the kernel, but no method in this class reads dwDeviceData
        /// after a call.
        /// </summary>
        [DllImport("Coredll.dll")]
        public static extern bool KernelIoControl(
            uint dwIoControlCode,
            IntPtr lpInBuf,
            uint nInBufSize,
            IntPtr lpOutBuf,
            uint nOutBufSize,
            ref uint lpBytesReturned
        );

        /// <summary>
        /// Overload whose output is a managed byte array, so the driver's reply lands directly in
        /// the array. The status methods pass a newly allocated array, so any byte the driver does
        /// not write stays zero.
        /// </summary>
        [DllImport("Coredll.dll")]
        public static extern bool KernelIoControl(
            uint dwIoControlCode,
            IntPtr lpInBuf,
            uint nInBufSize,
            Byte[] lpOutBuf,
            uint nOutBufSize,
            ref uint lpBytesReturned
        );

        /// <summary>
        /// SetLastError is set, so Marshal.GetLastWin32Error reflects this call; the connection
        /// handle comes back through the out parameter.
        /// </summary>
        [DllImport("XPDAAPI.dll", SetLastError = true)]
        public static extern int RasConnect(string EntryName,
                                                                        string UserID,
                                                                        string Password,
                                                                        IntPtr hWnd,
                                                                        out IntPtr RasConHandle); //VC#용 오버로드(out)

        /// <summary>
        /// Takes the connection handle by ref, as returned by RasConnect.
        /// </summary>
        [DllImport("XPDAAPI.dll", SetLastError = true)]
        public static extern int RasDisconnect(ref IntPtr RasConHandle);

        /// <summary>
        /// Takes the same connection handle by ref and returns an int status code.
        /// </summary>
        [DllImport("XPDAAPI.dll", SetLastError = true)]
        public static extern int GetRasStatus(ref IntPtr RasConHandle);

        /// <summary>
        /// Takes an interface name and returns an int result from the native library.
        /// </summary>
        [DllImport("XPDAAPI.dll", SetLastError = true)]
        public static extern int ReBindAdapter(string InterfaceName);

        /// <summary>
        /// Fills the caller's SYSTEM_POWER_STATUS_EX in place through ref; the bool return reports
        /// whether the call succeeded.
        /// </summary>
        [DllImport("Coredll.dll")]
        public static extern bool GetSystemPowerStatusEx(ref SYSTEM_POWER_STATUS_EX pstatus, bool fUpdate);

        /// <summary>
        /// Returns the device handle as a plain int. Security attributes, flags and template are
        /// all passed as 0, and f_bUsbDeviceHostSelect compares the result with
        /// INVALID_HANDLE_VALUE.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);

        /// <summary>
        /// lpNumberOfBytesWritten is read back by ref, and f_bUsbDeviceHostSelect bases its success
        /// on that count. lpOverlapped is 0, so the write is synchronous.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool WriteFile(int hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, int lpOverlapped);
        #endregion

        /// <summary>
        /// Core Class 생성함수
        /// </summary>
        public Core()
        {
            // Allocates 4 bytes into the shared static lpSel. Every static method assigns its own
            // allocation to lpSel, so this block is replaced on the first such call.
            lpSel = MarshalEx.AllocHGlobal(4);
        }

        #region HAL Define Access
        /// <summary>
        /// Packs a control code the way the platform's CTL_CODE macro does. Example:
        /// ResetPocketPC's (0x101, 0xF, 0, 0) gives (0x101 &lt;&lt; 16) | (0xF &lt;&lt; 2) =
        /// 0x01010000 | 0x3C = 0x0101003C.
        /// </summary>
        static public uint CTL_CODE(UInt32 DeviceType, UInt32 Function, UInt32 Method, UInt32 Access)
        {
            // Function occupies bits 2–13 and Access bits 14–15. Nothing is masked, so a Function
            // above 4095 would spill into the Access and DeviceType bits; every function number
            // used here stays below 2400.
            return ((DeviceType << 16) | (Access << 14) | (Function << 2) | Method);
        }
        #endregion


        #region PDA Power Off
        /// <summary>
        /// Reset Pocket PC
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ResetPocketPC()
        {
            // Sends control code 0x0101003C with no input or output buffer and returns the
            // driver's bool directly. dwDeviceData is required only by the ref parameter.
            uint DeviceData = 0;

            // [FILE_DEVICE_HAL],[15], [METHOD_BUFFERED], [FILE_ANY_ACCESS]
            return KernelIoControl( CTL_CODE(FILE_DEVICE_HAL, 0xF, METHOD_BUFFERED, FILE_ANY_ACCESS)
                    , IntPtr.Zero
                    , 0 
                    , IntPtr.Zero
                    , 0 
                    , ref DeviceData);
        }

        /// <summary>
        /// PDA Power Off
        /// </summary>
        static public void PDAPowerOff()
        {
            // Presses VK_OFF and then releases it with the KeyUp flag; without the second call the
            // key would be left in the pressed state.
            keybd_event(VK_OFF, 0, 0, 0);
            keybd_event(VK_OFF, 0, KeyUp, 0);
        }

        /// <summary>
        /// Private import used only by PDAPowerOff. bScan and dwExtraInfo are passed as 0.
        /// </summary>
        [DllImport("coredll.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        #endregion Pocket PC

        #region Scanner Select
        /// <summary>
        /// Scan Power On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ScannerPowerOn()
        {
            // Writes 1 into a fresh 4-byte block but declares an input size of 1, so the driver is
            // given only the first byte. There is no output buffer, and the block is freed before
            // returning the driver's bool.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel,0, 1);
            // IOCTL_HAL_SCANNER_POWER is CTL_CODE(0x101, 2049 + 8, 0, 0): 2057 << 2 = 0x2024,
            // which ORed with 0x01010000 gives 0x01012024.
            bool result = KernelIoControl(IOCTL_HAL_SCANNER_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            // Freed before returning; lpSel keeps the stale address until the next method
            // reassigns it.
            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// Scan Power Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ScannerPowerOff()
        {
            // Same request as ScannerPowerOn with 0 in the first byte; the result is the driver's
            // bool.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            bool result = KernelIoControl(IOCTL_HAL_SCANNER_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// Scan Power Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ScannerPowerStatus()
        {
            // Queries by sending 0xFF as the one-byte input and receiving a 4-byte reply. It
            // returns true only when the four reply bytes read as the Int32 value 1.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            // The call's own bool is not checked. A failed call leaves StatusByte all zero, which
            // reads as 0 and gives false, the same answer as a device that is off.
            KernelIoControl(IOCTL_HAL_SCANNER_POWER, lpSel, 1, StatusByte, 0x04, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion Scanner

        #region MsrPrinter Select
        /// <summary>
        /// MSR 프린터 Power On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool MsrPrinterPowerOn()
        {
            // Routes the external UART first (MsrPrinterPowerSelect, which blocks 500 ms) and only
            // then powers the printer. Power-off runs these two steps in the opposite order.
            uint dwDeviceData = 0;

            bool result1 = MsrPrinterPowerSelect();

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            bool result = KernelIoControl(IOCTL_HAL_PRN_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            // The power call decides first: if it fails, the method returns false whatever the
            // select did. If it succeeds, the select result is returned, so select failed plus
            // power succeeded also gives false.
            if (result)
                return result1;
            else
                return false;
        }

        /// <summary>
        /// MSR 프린터 Power Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool MsrPrinterPowerOff()
        {
            // Powers the printer down first and only then releases the UART, the reverse of
            // MsrPrinterPowerOn.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            bool result = KernelIoControl(IOCTL_HAL_PRN_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            
            // Runs even when the power-off call failed, and adds its 500 ms wait, so this method
            // blocks for at least half a second.
            bool result1 = MsrPrinterPowerUnSelect();

            if (result)
                return result1;
            else
                return false;
        }

        /// <summary>
        /// MSR 프린터 Power Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool MsrPrinterPowerStatus()
        {
            // Same 0xFF query as ScannerPowerStatus on the printer control code; a failed call
            // reads as zero and gives false.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_PRN_POWER, lpSel, 1, StatusByte, 0x04, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// MSR Printer Port Select
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool MsrPrinterPowerSelect()
        {
            // Writes 1 to the external UART select through lpSel1, not lpSel. It then blocks 500
            // ms whether or not the call succeeded, before returning the call's bool.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 1);
            bool result = KernelIoControl(IOCTL_HAL_EXT_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            System.Threading.Thread.Sleep(500);

            return result;
        }

        /// <summary>
        /// MSR Printer Port UnSelect
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool MsrPrinterPowerUnSelect()
        {
            // Writes 0 to the external UART select and, like the select, always sleeps 500 ms
            // before returning the driver's bool.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            bool result = KernelIoControl(IOCTL_HAL_EXT_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            System.Threading.Thread.Sleep(500);

            return result;
        }

        #endregion MsrPrinter

        #region CDMA Select
        /// <summary>
        /// CDMA Power On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool CdmaPowerOn()
        {
            // Single write of 1 to the CDMA power control with no delay after it, unlike the RFID,
            // GPS and Bluetooth power-on methods, which sleep 100 ms.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);

            bool result = KernelIoControl(IOCTL_HAL_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            return result;
        }

        /// <summary>
        /// CDMA Power off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool CdmaPowerOff()
        {
            // Power-off runs the staged sequence in ModemEmergencyPowerOff, which allocates and
            // frees its own buffer in lpSel.
            return ModemEmergencyPowerOff();
        }

        /// <summary>
        /// Modem Power Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool CdmaPowerStatus()
        {
            // Same 0xFF query pattern on the CDMA control code; true only when the 4-byte reply
            // reads as 1.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_CDMA_POWER, lpSel, 1, StatusByte, 0x04, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// Modem Power Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ModemEmergencyPowerOff()
        {
            // Reuses one buffer for three writes to the CDMA power control, in the order 3, 2, 0,
            // with 50 ms after the first and 10 ms after the second. result is overwritten each
            // time, so the return value reflects only the final write of 0.
            uint dwDeviceData = 0;
            lpSel = MarshalEx.AllocHGlobal(4);
            bool result = false;

            MarshalEx.WriteInt32(lpSel, 0, 3);
            result = KernelIoControl(IOCTL_HAL_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            System.Threading.Thread.Sleep(50);

            MarshalEx.WriteInt32(lpSel, 0, 2);
            result = KernelIoControl(IOCTL_HAL_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            System.Threading.Thread.Sleep(10);

            MarshalEx.WriteInt32(lpSel, 0, 0);
            result = KernelIoControl(IOCTL_HAL_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion CDMA

        #region SmartCard Select
        /// <summary>
        /// Smart Card Power On 
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool SmartCardPowerOn()
        {
            // Writes 0x01 to the smart card power control. The method does not select the standard
            // UART; SmartCardSelect must be called separately for that.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x01);

            bool result = KernelIoControl(IOCTL_HAL_IFM_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            return result;
        }

        /// <summary>
        ///  Smart Card  Power Off 
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool SmartCardPowerOff()
        {
            // Writes 0x00 to the smart card power control and returns the driver's bool; the UART
            // routing is left unchanged.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x00);

            bool result = KernelIoControl(IOCTL_HAL_IFM_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            return result;
        }
        /// <summary>
        /// Status query with 255, the same value as 0xFF elsewhere; true only when the 4-byte reply
        /// reads as 1.
        /// </summary>
        static public bool SmartCardPowerStatus()
        {
            uint dwDeviceData = 0;
            bool result = false;

            byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 255);

            KernelIoControl(IOCTL_HAL_IFM_POWER, lpSel, 1, StatusByte, 0x04, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        /// <summary>
        /// Smart Card Port Select
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool SmartCardSelect()
        {
            // Writes 0x2 to the standard UART select through lpSel1 and returns without any delay,
            // unlike the 500 ms wait in MsrPrinterPowerSelect.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x2);

            bool result = KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }

        /// <summary>
        /// Smart Card Port UnSelect
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool SmartCardUnSelect()
        {
            // Writes 0x0 to the standard UART select and returns the driver's bool.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x0);

            bool result = KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }

        /// <summary>
        /// STD UART Status Check
        /// </summary>
        /// <returns>0xff : Unknown, 1 : Smart Card, 8 : Extern PinPad</returns> 
        static public int STDUARTStatus()
        {
            // Returns the raw reply as an int, not a bool. The array starts zeroed, so a failed
            // call returns 0, which is none of the values listed in the summary.
            uint dwDeviceData = 0;

            byte[] StatusByte = new Byte[4];

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0xFF);
            // The driver writes the select into StatusByte, one byte as for ExtPinPadSelectStatus.
            // The documented values are 0xFF unknown, 1 smart card, 8 external PIN pad.
            KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel1, 1, StatusByte, 0x01, ref dwDeviceData);

            // ToInt32 reads all four bytes, including the three beyond the declared one-byte
            // reply, and those stay zero unless the driver writes them.
            int result = BitConverter.ToInt32(StatusByte, 0);

            MarshalEx.FreeHGlobal(lpSel1);
            return result;
        }
        #endregion Smart Card

        #region RFID Select
        /// <summary>
        /// Rfid Power On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool RFIDPowerOn()
        {
            // Selects the FF UART first and ignores that result, then writes 1 to the RFID power
            // control and sleeps 100 ms. Only the power call's bool is returned.
            uint dwDeviceData = 0;

            RFIDSelect();

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            bool result = KernelIoControl(IOCTL_HAL_RFID_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);

            return result;
        }

        /// <summary>
        /// RFID Power Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool RFIDPowerOff()
        {
            // Powers RFID down first, then releases the FF UART. The unselect result is discarded,
            // so the return value reflects only the power-off call.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);
            bool result = KernelIoControl(IOCTL_HAL_RFID_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            RFIDUnSelect();
            
            return result;

        }

        /// <summary>
        /// RFID Power Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool RFIDPowerStatus()
        {
            // One-byte reply into a 4-byte zeroed array; true when it reads as 1, and false on a
            // failed call.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_RFID_POWER, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// RFID Port Select
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool RFIDSelect()
        {
            // Writes 0x1 to the FF UART select through lpSel1; called by RFIDPowerOn before
            // powering the module.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x1);

            bool result = KernelIoControl(IOCTL_HAL_FF_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }

        /// <summary>
        /// RFID Port UnSelect
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool RFIDUnSelect()
        {
            // Writes 0x0 to the FF UART select; called by RFIDPowerOff after the power-off
            // request.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x0);

            bool result = KernelIoControl(IOCTL_HAL_FF_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }
        /// <summary>
        /// Queries the FF UART select but counts it as selected only when the reply reads 8, not 1
        /// as in the power status methods. It uses lpSel rather than lpSel1.
        /// </summary>
        static public bool RFIDSelectStatus()
        {
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_FF_UART_SEL, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(8)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion RFID Select

        #region GPS Select
        /// <summary>
        /// GPS Power On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool GPSPowerOn()
        {
            // Writes 1 to the GPS power control, frees the buffer, then sleeps 100 ms before
            // returning the driver's bool.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            bool result = KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return result;

        }

        /// <summary>
        /// GPS Power Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool GPSPowerOff()
        {
            // Writes 0 to the GPS power control and returns at once, with no delay.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);
            bool result = KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);
            return result;

        }

        /// <summary>
        /// GPS Power Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool GPSPowerStatus()
        {
            // Reply size 1 into a 4-byte zeroed array; true only when the value reads as 1.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion GPS

        #region ExtPinPad Select
        /// <summary>
        /// Ext Pin Pad Power On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ExtPinPadPowerOn()
        {
            // Selects the standard UART first and ignores that result, then writes 1 to the power
            // control and sleeps 100 ms. Only the power call's bool is returned.
            uint dwDeviceData = 0;

            ExtPinPadSelect();

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            bool result = KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return result;
        }

        /// <summary>
        /// Ext Pin Power Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ExtPinPadPowerOff()
        {
            // Writes 0 to the power control first and releases the standard UART afterwards; the
            // unselect result is not part of the returned value.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);
            bool result = KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            ExtPinPadUnSelect();
            return result;
        }

        /// <summary>
        /// Ext Pin Power Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ExtPinPadPowerStatus()
        {
            // One-byte status reply; true only when it reads as 1, false when the call writes
            // nothing.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// Ext Pin Pad Port Select
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ExtPinPadSelect()
        {
            // Writes 0x2 to the standard UART select through lpSel1, the same value
            // SmartCardSelect writes.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x2);
            bool result = KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }

        /// <summary>
        /// Ext Pin Pad Port UnSelect
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool ExtPinPadUnSelect()
        {
            // Writes 0x0 to the standard UART select and returns the driver's bool.
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x0);

            bool result = KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }

        /// <summary>
        /// Reads the standard UART select and returns true only when the reply is 8, the value
        /// STDUARTStatus documents for the external PIN pad.
        /// </summary>
        static public bool ExtPinPadSelectStatus()
        {
            UInt32 dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(8)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion ExtPinPad Select

        #region Modem DM Port
        /// <summary>
        /// Writes 0x1 to the BT UART select control through lpSel1, with no delay after the call.
        /// </summary>
        static public bool ModemDMPortSelect()
        {
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x1);

            bool result = KernelIoControl(IOCTL_HAL_BT_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }

        /// <summary>
        /// Writes 0x0 to the BT UART select control and returns the driver's bool.
        /// </summary>
        static public bool ModemDMPortUnSelect()
        {
            uint dwDeviceData = 0;

            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0x0);

            bool result = KernelIoControl(IOCTL_HAL_BT_UART_SEL, lpSel1, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel1);

            return result;
        }

        /// <summary>
        /// Modem DM Port 상태
        /// </summary>
        /// <returns></returns>
        static public bool ModemDMPortStatus()
        {
            // Queries the BT UART select with 0xFF; true only when the reply reads as 1, the value
            // ModemDMPortSelect writes.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_BT_UART_SEL, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        #endregion Modem DM Port

        #region LCD Shut Down
        /// <summary>
        /// ShutDown On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool LCDShutDownOn()
        {
            // Writes 0x1 to the LCD shutdown control, frees the buffer, then sleeps 100 ms before
            // returning.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            bool result = KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return result;
        }

        /// <summary>
        /// ShutDown Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool LCDShutDownOff()
        {
            // Writes 0x0 to the LCD shutdown control and returns without a delay.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);
            bool result = KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// ShutDown Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool LCDShutDownStatus()
        {
            // Same 0xFF query on the LCD shutdown control; true only when the reply reads as 1.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion Shut Down

        #region Guid
        /// <summary>
        /// Device의 Guid 값을 읽는다.
        /// </summary>
        /// <returns>Guid</returns>
        static public string GetGUID()
        {
            // Reads the 16 identifier bytes from the driver into a managed array, copies them into
            // unmanaged memory, splits them into fields and formats those fields as 32 lowercase
            // hex digits.
            Guid_Ex lpGuid_Ex;

            uint dwDeviceData = 0;
            // Pre-filled with 0xFF, so any byte the driver leaves untouched shows as ff. If the
            // driver writes nothing, the result is 32 'f' characters.
            Byte[] TempBuff = new Byte[16] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, };

            // Sixteen bytes are allocated because Marshal.Copy later writes all 16 reply bytes
            // here. The 0xFF written now is overwritten by that copy, and the input size of 0
            // means the driver never reads it.
            lpSel = MarshalEx.AllocHGlobal(16);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            // The driver's bool is ignored, so a failed read is seen only as the all-0xFF text.
            KernelIoControl(IOCTL_GET_GUID, lpSel, 0, TempBuff, 0x10, ref dwDeviceData);
            // Copies the reply into unmanaged memory so the Marshal read calls can pull each field
            // out at its byte offset.
            Marshal.Copy(TempBuff, 0, lpSel, 16);



            // Layout read back: a 4-byte int at offset 0, shorts at 4 and 6, then eight single
            // bytes at offsets 8 through 15.
            lpGuid_Ex.Data1 = Marshal.ReadInt32(lpSel, 0);
            lpGuid_Ex.Data2 = Marshal.ReadInt16(lpSel, 4);
            lpGuid_Ex.Data3 = Marshal.ReadInt16(lpSel, 6);

            lpGuid_Ex.Data4_1 = Marshal.ReadByte(lpSel, 8);
            lpGuid_Ex.Data4_2 = Marshal.ReadByte(lpSel, 9);
            lpGuid_Ex.Data4_3 = Marshal.ReadByte(lpSel, 10);
            lpGuid_Ex.Data4_4 = Marshal.ReadByte(lpSel, 11);
            lpGuid_Ex.Data4_5 = Marshal.ReadByte(lpSel, 12);
            lpGuid_Ex.Data4_6 = Marshal.ReadByte(lpSel, 13);
            lpGuid_Ex.Data4_7 = Marshal.ReadByte(lpSel, 14);
            lpGuid_Ex.Data4_8 = Marshal.ReadByte(lpSel, 15);
            MarshalEx.FreeHGlobal(lpSel);


            string GuidData = "";
            // x8 + x4 + x4 + eight x2 gives 8 + 4 + 4 + 16 = 32 hex characters with no separators.
            // Negative values print in two's complement, so Data1 = -1 becomes "ffffffff" and
            // Data2 = -1 becomes "ffff".
            GuidData = String.Format("{0:x8}{1:x4}{2:x4}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}{8:x2}{9:x2}{10:x2}",
                                lpGuid_Ex.Data1,
                                lpGuid_Ex.Data2,
                                lpGuid_Ex.Data3,
                                lpGuid_Ex.Data4_1,
                                lpGuid_Ex.Data4_2,
                                lpGuid_Ex.Data4_3,
                                lpGuid_Ex.Data4_4,
                                lpGuid_Ex.Data4_5,
                                lpGuid_Ex.Data4_6,
                                lpGuid_Ex.Data4_7,
                                lpGuid_Ex.Data4_8);

            return GuidData;
        }

        /// <summary>
        /// Device의 Guid 값을 읽몯했을때 Guid를 자동으로 생성하여 Flash에 Write 한다.
        /// * GUID 가 만들어진 것을 확인 하는 일과 GUID가 없음을 구분할 필요가 있다.  
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool SetGUID()
        {
            // Generates a new GUID, lays it out in the same 16-byte layout GetGUID reads, and
            // sends it to the driver; TempBuff receives the driver's 16-byte reply. The method
            // returns only the driver's bool.
            Guid_Ex lpGuid_Ex;

            uint dwDeviceData = 0;
            Byte[] TempBuff = new Byte[16] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, };

            lpSel = MarshalEx.AllocHGlobal(16);
            // Starts the unmanaged block as sixteen 0xFF bytes; every byte is then overwritten by
            // the field writes below.
            Marshal.Copy(TempBuff, 0, lpSel, 16);


            // PreserveSig = false makes CoCreateGuid's out value the return value and turns a
            // failing HRESULT into an exception. In that case the method throws before anything is
            // sent to the driver.
            lpGuid_Ex = CoCreateGuid();
	        //Marshal Data buffer
            MarshalEx.AllocHGlobal(16);
            // WriteInt32 without an offset writes at offset 0. The remaining writes fill offsets
            // 4, 6 and 8–15, mirroring the reads in GetGUID.
            Marshal.WriteInt32(lpSel, lpGuid_Ex.Data1);
            Marshal.WriteInt16(lpSel, 4, lpGuid_Ex.Data2);
            Marshal.WriteInt16(lpSel, 6, lpGuid_Ex.Data3);
            Marshal.WriteByte(lpSel, 8, lpGuid_Ex.Data4_1);
            Marshal.WriteByte(lpSel, 9, lpGuid_Ex.Data4_2);
            Marshal.WriteByte(lpSel, 10, lpGuid_Ex.Data4_3);
            Marshal.WriteByte(lpSel, 11, lpGuid_Ex.Data4_4);
            Marshal.WriteByte(lpSel, 12, lpGuid_Ex.Data4_5);
            Marshal.WriteByte(lpSel, 13, lpGuid_Ex.Data4_6);
            Marshal.WriteByte(lpSel, 14, lpGuid_Ex.Data4_7);
            Marshal.WriteByte(lpSel, 15, lpGuid_Ex.Data4_8);

            // Sends the 16 new bytes as input and asks for 16 bytes back in TempBuff, which still
            // holds 0xFF wherever the driver writes nothing.
            bool result = KernelIoControl(IOCTL_SET_GUID, lpSel, 0x10, TempBuff, 0x10, ref dwDeviceData);

            //Marshal Result Data
            Marshal.Copy(TempBuff, 0, lpSel, 16);
            // The fields are re-read from the driver's reply, not from the generated GUID, so the
            // formatted text shows what the driver returned.
            lpGuid_Ex.Data1 = Marshal.ReadInt32(lpSel, 0);
            lpGuid_Ex.Data2 = Marshal.ReadInt16(lpSel, 4);
            lpGuid_Ex.Data3 = Marshal.ReadInt16(lpSel, 6);
            lpGuid_Ex.Data4_1 = Marshal.ReadByte(lpSel, 8);
            lpGuid_Ex.Data4_2 = Marshal.ReadByte(lpSel, 9);
            lpGuid_Ex.Data4_3 = Marshal.ReadByte(lpSel, 10);
            lpGuid_Ex.Data4_4 = Marshal.ReadByte(lpSel, 11);
            lpGuid_Ex.Data4_5 = Marshal.ReadByte(lpSel, 12);
            lpGuid_Ex.Data4_6 = Marshal.ReadByte(lpSel, 13);
            lpGuid_Ex.Data4_7 = Marshal.ReadByte(lpSel, 14);
            lpGuid_Ex.Data4_8 = Marshal.ReadByte(lpSel, 15);

            MarshalEx.FreeHGlobal(lpSel);
            

            string GuidData = "";
            // Same 32-character lowercase formatting as GetGUID.
            GuidData = String.Format("{0:x8}{1:x4}{2:x4}{3:x2}{4:x2}{5:x2}{6:x2}{7:x2}{8:x2}{9:x2}{10:x2}",
                                lpGuid_Ex.Data1,
                                lpGuid_Ex.Data2,
                                lpGuid_Ex.Data3,
                                lpGuid_Ex.Data4_1,
                                lpGuid_Ex.Data4_2,
                                lpGuid_Ex.Data4_3,
                                lpGuid_Ex.Data4_4,
                                lpGuid_Ex.Data4_5,
                                lpGuid_Ex.Data4_6,
                                lpGuid_Ex.Data4_7,
                                lpGuid_Ex.Data4_8);


            // Cuts the 32 characters at 8, 4, 4, 4 and 12, which add up to 32, inserting " - "
            // between the groups.
            string[] Temp = {GuidData.Substring(0,8), " - ",
                             GuidData.Substring(8,4), " - ",
                             GuidData.Substring(12,4), " - ",
                             GuidData.Substring(16,4), " - ",
                             GuidData.Substring(20,12)
                            };

            string.Concat(Temp); 




            // Only the KernelIoControl result is returned to the caller.
            return result;
        }

        /// <summary>
        /// ole32 import; see the PreserveSig note in SetGUID for how a failure surfaces.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false)]
        private static extern Guid_Ex CoCreateGuid();

        /// <summary>
        /// Device의 Guid 값을 읽을 경우 저장된 Guid 값을 INVALIDGUID로 만들어 버림.(075e0a  이면 Guid 생성 실패어에 체크)
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool EraseGUID()
        {
            // Sends IOCTL_ERASE_GUID with an input size of 0, so the driver is not given the 0xFF
            // written into lpSel, and with an output size of 0.
            uint dwDeviceData = 0;

            Byte[] TempBuff = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            // Returns the driver's bool as the method result.
            bool result = KernelIoControl(IOCTL_ERASE_GUID, lpSel, 0, TempBuff, 0, ref dwDeviceData);

            return result;
        }
        #endregion GUID

        #region Back Light
        /// <summary>
        /// LCD BackLight Level Ctl
        /// </summary>
        /// <param name="BackLightCtl"> BackLightCtlList</param>
        /// <returns>성공여부</returns>
        static public bool SetLCDBright(BackLightCtlList BackLightCtl)
        {
            // Maps the enum to driver values: BRIGHT_VERYDARK → 4, BRIGHT_DARK → 3, BRIGHT_BRIGHT
            // → 1, BRIGHT_BRIGHTEST → 0. No case writes 2.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            bool result;


            switch(BackLightCtl)
            {
                case BackLightCtlList.BRIGHT_VERYDARK:
                    MarshalEx.WriteInt32(lpSel, 0, 4);
                    break;
                case BackLightCtlList.BRIGHT_DARK:
                    MarshalEx.WriteInt32(lpSel, 0, 3);
                    break;
                case BackLightCtlList.BRIGHT_BRIGHT:
                    MarshalEx.WriteInt32(lpSel, 0, 1);
                    break;
                case BackLightCtlList.BRIGHT_BRIGHTEST:
                    MarshalEx.WriteInt32(lpSel, 0, 0);
                    break;
            }

            // Input size is 1, so only the first byte of the mapped value reaches the driver;
            // there is no reply buffer.
            result = KernelIoControl(IOCTL_HAL_LCD_BL, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);

            return result;
        }
        /// <summary>
        /// GetLCDBrightStatus
        /// </summary>
        /// <returns>BackLightCtlList</returns>
        static public BackLightCtlList GetLCDBrightStatus()
        {
            // Maps the one-byte reply: 0 → BRIGHT_VERYDARK, 1 → BRIGHT_DARK, 2 → BRIGHT_BRIGHT,
            // and any other value, 3 and 4 included, → BRIGHT_BRIGHTEST. A failed call leaves
            // zeros and maps to BRIGHT_VERYDARK.
            uint dwDeviceData = 0;
            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_LCD_BL, lpSel, 1, StatusByte, 1, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            if (BitConverter.ToInt32(StatusByte, 0).Equals(0))
                return BackLightCtlList.BRIGHT_VERYDARK;
            else if (BitConverter.ToInt32(StatusByte, 0).Equals(1))
                return BackLightCtlList.BRIGHT_DARK;
            else if (BitConverter.ToInt32(StatusByte, 0).Equals(2))
                return BackLightCtlList.BRIGHT_BRIGHT;
            else
                return BackLightCtlList.BRIGHT_BRIGHTEST;
        }

        #endregion Back Light

        #region Janus USIP Power
        /// <summary>
        /// Janus USIP Power On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool JanusUsipPowerOn()
        {
            // Writes 0x1 to the USIP control, frees the buffer, then sleeps 100 ms before
            // returning the driver's bool.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            bool result = KernelIoControl(IOCTL_HAL_USIP_CONTROL, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return result;
        }

        /// <summary>
        /// Janus USIP Power Off
        /// </summary>
        /// <returns></returns>
        static public bool JanusUsipPowerOff()
        {
            // Writes 0x0 to the USIP control and returns without a delay.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);
            bool result = KernelIoControl(IOCTL_HAL_USIP_CONTROL, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// One-byte 0xFF query on the USIP control; true only when the reply reads as 1.
        /// </summary>
        static public bool JanusUsipPowerStatus()
        {
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_USIP_CONTROL, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);

            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// 절전 모드 설정 <- 가장 상단 Class시 했던 작업.
        /// </summary>
        /// <param name="IsPWSave"></param>
        /// <returns></returns>
        static public bool JanusUsipPowerSave(bool IsPWSave)
        {
            // Dispatches to the _REV control: true calls JanusUsipControlRevOn, which writes 1;
            // false calls JanusUsipControlRevOff, which writes 0. The chosen call's bool is
            // returned.
            bool result = false;

            if (IsPWSave) result = JanusUsipControlRevOn(); 
            else result = JanusUsipControlRevOff();

            return result;
        }

        /// <summary>
        /// Writes 0x1 to IOCTL_HAL_USIP_CONTROL_REV; reached only through JanusUsipPowerSave(true).
        /// </summary>
        static bool JanusUsipControlRevOn()
        {
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            bool result = KernelIoControl(IOCTL_HAL_USIP_CONTROL_REV, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// Writes 0x0 to IOCTL_HAL_USIP_CONTROL_REV; reached only through
        /// JanusUsipPowerSave(false).
        /// </summary>
        static bool JanusUsipControlRevOff()
        {
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);
            bool result = KernelIoControl(IOCTL_HAL_USIP_CONTROL_REV, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion Janus USIP Power

        #region CPU Speed Control
        /// <summary>
        /// Writes 0x1 to the frequency control. The output array is passed with size 0, so the
        /// driver writes nothing into it, and the method sleeps 100 ms after the call.
        /// </summary>
        public static bool CpuSpeedUp()
        {
            uint dwDeviceData = 0;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            
            bool result = KernelIoControl(IOCTL_HAL_FREQ_CHANGE, lpSel, 1, StatusByte, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return result;
        }
        /// <summary>
        /// Writes 0x0 to the frequency control with the same zero-size output and returns without a
        /// delay.
        /// </summary>
        public static bool CpuSpeedDown()
        {
            uint dwDeviceData = 0;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);

            bool result = KernelIoControl(IOCTL_HAL_FREQ_CHANGE, lpSel, 1, StatusByte, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            return result;
        }
        /// <summary>
        /// Queries the frequency control; true only when the one-byte reply reads as 1, the value
        /// CpuSpeedUp writes.
        /// </summary>
        public static bool CpuSpeedStatus()
        {
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_FREQ_CHANGE, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion CPU Speed Control

        #region Janus UsbHost
        /// <summary>
        /// Ubicsua 전용 USB Select
        /// </summary>
        /// <param name="bUsed"></param>
        /// <returns></returns>
        public static bool JanusUSBHostUsed(bool bUsed)
        {
            // Thin public entry point; all of the work is done in f_bUsbDeviceHostSelect.
            return f_bUsbDeviceHostSelect(bUsed);
        }

        //Usb IOCTL Status 체크가 되지 않는 부분 수정
        static int m_hUBIUsbHost = INVALID_HANDLE_VALUE;

        /// <summary>
        /// Opens "UBI1:" for read and write with no sharing, existing device only. The handle is
        /// kept in the static m_hUBIUsbHost and reused, and it stays at INVALID_HANDLE_VALUE on
        /// failure so the next call tries again.
        /// </summary>
        private static void InitubiUSBHost()
        {
            m_hUBIUsbHost = CreateFile("UBI1:", GENERIC_READ | GENERIC_WRITE,
                                                0, 0, OPEN_EXISTING, 0, 0);
        }

        /// <summary>
        /// Switches USB host use on or off by writing a 4-byte command to the UBI1: device. It
        /// returns true only when WriteFile reports exactly one byte written.
        /// </summary>
        private static bool f_bUsbDeviceHostSelect(bool bUsed)
        {
            bool bResult = false;
            byte[] ucBuffer = new byte[4];
            int ret = 0;

            // Only when the OS version string contains the tested marker: before enabling, if
            // IOCTL_HAL_USB_SEL does not report 1, UsbHostSelect switches the port and sleeps 100
            // ms. Its result is not checked.
            if (SystemUtil.GetDeviceOSVersion().IndexOf("PANDORA") != -1) {
                if (bUsed && (UsbIOStatus() == false))
                    UsbHostSelect(); 
            }

            // Opens the device lazily on the first call. If the open fails, the method returns
            // false without sending any command.
            if (m_hUBIUsbHost == INVALID_HANDLE_VALUE)
            {
                InitubiUSBHost();
                if (m_hUBIUsbHost == INVALID_HANDLE_VALUE)
                    return bResult;
            }

            if (bUsed)
            {
                // Command layout: byte 0 is 8, byte 1 is 0xFF, byte 2 is 1 for enable or 2 for
                // disable, and byte 3 stays 0.
                ucBuffer[0] = 8;
                ucBuffer[1] = 0xFF;
                ucBuffer[2] = 0x1;

                // WriteFile's own bool is ignored; success comes from the byte count alone.
                // Example: a write that reports 4 bytes written leaves bResult false.
                WriteFile(m_hUBIUsbHost, ucBuffer, 0x04, ref ret, 0);

                if (ret == 1)
                    bResult = true;
            }
            else
            {
                ucBuffer[0] = 8;
                ucBuffer[1] = 0xFF;
                ucBuffer[2] = 0x2;

                WriteFile(m_hUBIUsbHost, ucBuffer, 0x04, ref ret, 0);

                if (ret == 1)
                    bResult = true;

                // When disabling on the same marked OS versions, the port is switched back with
                // UsbClientSelect after the command is sent, whatever the write reported.
                if (SystemUtil.GetDeviceOSVersion().IndexOf("PANDORA") != -1)
                    UsbClientSelect();
            }

            return bResult;
        }

        /// <summary>
        /// UsbHostUsed
        /// </summary>
        /// <param name="bUsed"></param>
        /// <returns></returns>
        public static bool UsbHostUsed(bool bUsed)
        {
            // Alias of JanusUSBHostUsed with the same bool meaning and return value.
            return JanusUSBHostUsed(bUsed);
        }

        /// <summary>
        /// Reads no state from the device. On marked OS versions it returns false unless
        /// IOCTL_HAL_USB_SEL reports 1; otherwise it is true only if a previous JanusUSBHostUsed
        /// call managed to open UBI1:, so before any such call it returns false.
        /// </summary>
        public static bool UsbHostStatus()
        {
            if (SystemUtil.GetDeviceOSVersion().IndexOf("PANDORA") != -1) {
                if (UsbIOStatus() == false)
                    return false; 
            }

            if (m_hUBIUsbHost == INVALID_HANDLE_VALUE)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Writes 0x1 to IOCTL_HAL_USB_SEL, then sleeps 100 ms before returning the driver's bool.
        /// </summary>
        private static bool UsbHostSelect()
        {
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);

            bool isSuccess = KernelIoControl(IOCTL_HAL_USB_SEL
                                            , lpSel
                                            , 1
                                            , IntPtr.Zero
                                            , 0
                                            , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return isSuccess;
        }

        /// <summary>
        /// Writes 0 to IOCTL_HAL_USB_SEL and, like UsbHostSelect, sleeps 100 ms afterwards.
        /// </summary>
        private static bool UsbClientSelect()
        {
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);

            bool isSuccess = KernelIoControl(IOCTL_HAL_USB_SEL
                                            , lpSel
                                            , 1
                                            , IntPtr.Zero
                                            , 0
                                            , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return isSuccess;
        }

        /// <summary>
        /// Returns true when IOCTL_HAL_USB_SEL reports 1, the value UsbHostSelect writes. A failed
        /// call leaves zeros and reads as false.
        /// </summary>
        private static bool UsbIOStatus()
        {
            uint dwDeviceData = 0;

            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_USB_SEL,
                                lpSel,
                                1,
                                StatusByte,
                                0x01,
                                ref dwDeviceData);

            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion Janus UsbHost

        #region Janus WLAN Power
        
        /// <summary>
        /// Opens "SDH5:" for reading and stores that handle in lpSel, replacing whatever lpSel
        /// held. It returns true regardless of the handle, so the callers' !JanusWLANInit() checks
        /// never stop them.
        /// </summary>
        static bool JanusWLANInit()
        {
            lpSel = FileEx.CreateFile("SDH5:", OpenNETCFbyWELBEZO.IO.FileAccess.Read, OpenNETCFbyWELBEZO.IO.FileShare.Read, FileCreateDisposition.OpenExisting, 0);
            return true;
        }

        /// <summary>
        /// Janus WLAN Power On 함수 추가
        /// </summary>
        /// <returns></returns>
        public static bool JanusWLANPowerOn()
        {
            // Power-on sends pwrControl = 1 to the SDH5: handle as the raw control code, not built
            // by CTL_CODE, with 256-byte input and output buffers.
            byte[] dataBuf = new byte[0x100];
            byte[] outBuf = new byte[0x100];

            int ret = 0;
            int pwrControl = 1;

            if (!JanusWLANInit()) return false;

            try
            {
                // The call's return value and ret are not examined. Only an exception anywhere in
                // the try block makes the method return false.
                FileEx.DeviceIoControlCE(lpSel, pwrControl, dataBuf, dataBuf.Length, outBuf, outBuf.Length, ref ret, IntPtr.Zero);

		        // Creates or opens the named event "SDIOInterrupt" and sets it, so anything
		        // waiting on that name is signaled. The handle is then closed.
		        lpSel1 = OpenNETCFbyWELBEZO.Win32.Core.CreateEvent(true, true, "SDIOInterrupt");
		        OpenNETCFbyWELBEZO.Win32.Core.SetEvent(lpSel1);

		        OpenNETCFbyWELBEZO.Diagnostics.Process.CloseHandle(lpSel1);
		        // Closes the SDH5: handle that JanusWLANInit stored in lpSel; each power call
		        // opens the device anew.
		        OpenNETCFbyWELBEZO.Diagnostics.Process.CloseHandle(lpSel);

                // Both scratch pointers are then given fresh 4-byte blocks that are freed right
                // away, so they end up holding freed addresses, as after any other method.
                lpSel1 = MarshalEx.AllocHGlobal(4);
                lpSel = MarshalEx.AllocHGlobal(4);

                MarshalEx.FreeHGlobal(lpSel);
                MarshalEx.FreeHGlobal(lpSel1);
            }
            catch (Exception)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Janus WLAN Power Off 함수 추가
        /// </summary>
        /// <returns></returns>
        public static bool JanusWLANPowerOff()
        {
            // Same sequence as JanusWLANPowerOn with pwrControl = 2. result becomes true only
            // after every step has completed without an exception.
            byte[] dataBuf = new byte[0x100];
            byte[] outBuf = new byte[0x100];
            int ret = 0;
            bool result = false;

            int pwrControl = 2;
            if (!JanusWLANInit()) return false;

            try
            {
                FileEx.DeviceIoControlCE(lpSel, pwrControl, dataBuf, dataBuf.Length, outBuf, outBuf.Length, ref ret, IntPtr.Zero);

		        lpSel1 = OpenNETCFbyWELBEZO.Win32.Core.CreateEvent(true, true, "SDIOInterrupt");
		        OpenNETCFbyWELBEZO.Win32.Core.SetEvent(lpSel1);

		        OpenNETCFbyWELBEZO.Diagnostics.Process.CloseHandle(lpSel1);
		        OpenNETCFbyWELBEZO.Diagnostics.Process.CloseHandle(lpSel);

                lpSel1 = MarshalEx.AllocHGlobal(4);
                lpSel = MarshalEx.AllocHGlobal(4);

                MarshalEx.FreeHGlobal(lpSel);
                MarshalEx.FreeHGlobal(lpSel1);

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// Janus WLAN Power Status 함수 추가
        /// </summary>
        /// <returns></returns>
        public static bool JanusWLANPowerStatus()
        {
            // Status uses pwrControl = 0 and reads the first four bytes of outBuf; true only when
            // they read as 1. This path does not signal the SDIOInterrupt event.
            byte[] dataBuf = new byte[0x100];
            byte[] outBuf = new byte[0x100];
            bool result = false;

            int ret = 0;
            int pwrControl = 0;

            if (!JanusWLANInit()) return false;
            
            try
            {
                FileEx.DeviceIoControlCE(lpSel, pwrControl, dataBuf, dataBuf.Length, outBuf, outBuf.Length, ref ret, IntPtr.Zero);

                // outBuf starts zeroed, so a call that writes nothing gives false.
                if (BitConverter.ToInt32(outBuf, 0).Equals(0x1)) result = true;

                // The device handle that JanusWLANInit opened is closed, as in power on and off.
                OpenNETCFbyWELBEZO.Diagnostics.Process.CloseHandle(lpSel);
                lpSel = MarshalEx.AllocHGlobal(4);
                MarshalEx.FreeHGlobal(lpSel);
            }
            catch (Exception)
            {
                // Returns result as it stood when the exception occurred: if the failure comes
                // after the status was read as 1, the method still returns true.
                return result;
            }
            
            return result;
        }
        #endregion Janus WLAN Power

        #region Janus Bluetooth
        /// <summary>
        /// Janus Bluetooth On
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool JanusBTPowerOn()
        {
            // Writes 0x1 to the Bluetooth power control, frees the buffer, then sleeps 100 ms
            // before returning the driver's bool.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x1);
            bool result = KernelIoControl(IOCTL_HAL_BT_POWER_IO, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);

            System.Threading.Thread.Sleep(100);
            return result;
        }

        /// <summary>
        /// Janus Bluetooth Off
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool JanusBTPowerOff()
        {
            // Writes 0x0 to the Bluetooth power control and returns without a delay.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x0);
            bool result = KernelIoControl(IOCTL_HAL_BT_POWER_IO, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// Janus Bluetooth Power Status
        /// </summary>
        /// <returns>성공여부</returns>
        static public bool JanusBTPowerStatus()
        {
            // One-byte 0xFF query on the Bluetooth power control; true only when the reply reads
            // as 1.
            uint dwDeviceData = 0;
            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_BT_POWER_IO, lpSel, 1, StatusByte, 0x01, ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion Janus Bluetooth

        #region PED Suspend
        /// <summary>
        /// 2011.06.20 입력기 사용 유무를 결정하기 위해 각 모듈 종료 시(입력기 사용 시) 2번 입력기의 전원을 종료 하지 않고 단순 suspend만 한다.
        /// </summary>
        /// <returns></returns>
        private static bool PEDSuspendEnable()
        {
            // Writes 0x01 to the PED suspend control and returns the driver's bool.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x01);

            bool result = KernelIoControl(IOCTL_HAL_PED_SYS_SUSPEND
                    , lpSel
                    , 1
                    , IntPtr.Zero
                    , 0
                    , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);
            return result;

        }

        /// <summary>
        /// 2011.06.20 입력기 사용 유무를 결정하기 위해 각 모듈 종료 시(입력기 사용 시) 2번 입력기의 전원을 종료 하지 않고 단순 suspend만 한다.
        /// </summary>
        /// <returns></returns>
        private static bool PEDSuspendDisable()
        {
            // Writes 0x00 to the PED suspend control and returns the driver's bool.
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x00);

            bool result = KernelIoControl(IOCTL_HAL_PED_SYS_SUSPEND
                                            , lpSel
                                            , 1
                                            , IntPtr.Zero
                                            , 0
                                            , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// 2011.06.20 입력기 사용 유무를 결정하기 위해 각 모듈 종료 시(입력기 사용 시) 2번 입력기의 전원을 종료 하지 않고 단순 suspend만 한다.
        /// </summary>
        /// <returns></returns>
        private static bool PEDSuspendStatus()
        {
            // Queries the PED suspend control with a 4-byte reply; true only when it reads as 1.
            uint dwDeviceData = 0;

            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_PED_SYS_SUSPEND,
                                lpSel,
                                1,
                                StatusByte,
                                0x04,
                                ref dwDeviceData);

            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;

        }
        #endregion PED Suspend

        #region PED Reset

        /// <summary>
        /// Writes 0x01 to the PED reset control; PEDPowerOn calls it before powering the device.
        /// </summary>
        private static bool PEDResetEnable()
        {
            UInt32 dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x01);

            bool isSuccess = KernelIoControl(IOCTL_HAL_PED_SYS_RESET
                    , lpSel
                    , 1
                    , IntPtr.Zero
                    , 0
                    , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);
            return isSuccess;

        }

        /// <summary>
        /// Writes 0x00 to the PED reset control; PEDPowerOff calls it before powering down.
        /// </summary>
        private static bool PEDResetDisable()
        {
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x00);

            bool result = KernelIoControl(IOCTL_HAL_PED_SYS_RESET
                                            , lpSel
                                            , 1
                                            , IntPtr.Zero
                                            , 0
                                            , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        /// <summary>
        /// Queries the PED reset control with a 4-byte reply; true only when it reads as 1.
        /// </summary>
        private static bool PEDResetStatus()
        {
            UInt32 dwDeviceData = 0;

            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_PED_SYS_RESET,
                                lpSel,
                                1,
                                StatusByte,
                                0x04,
                                ref dwDeviceData);

            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;

        }
        #endregion PED Reset

        #region PED Power
        /// <summary>
        /// Writes 0x01 to the PED enable control; it is the second step of PEDPowerOn.
        /// </summary>
        private static bool PEDPowerEnable()
        {
            UInt32 dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x01);

            bool isSuccess = KernelIoControl(IOCTL_HAL_PED_SYS_ENABLE
                                                , lpSel
                                                , 1
                                                , IntPtr.Zero
                                                , 0
                                                , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);
            return isSuccess;
        }

        /// <summary>
        /// Writes 0x00 to the PED enable control; it is the second step of PEDPowerOff.
        /// </summary>
        private static bool PEDPowerDisable()
        {
            UInt32 dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0x00);

            bool isSuccess = KernelIoControl(IOCTL_HAL_PED_SYS_ENABLE
                                                , lpSel
                                                , 1
                                                , IntPtr.Zero
                                                , 0
                                                , ref dwDeviceData);

            MarshalEx.FreeHGlobal(lpSel);
            return isSuccess;
        }

        /// <summary>
        /// Sends the reset request first and then the power request, each followed by 70 ms, so the
        /// call blocks about 140 ms. isSuccess is overwritten, so only the power-enable result is
        /// returned.
        /// </summary>
        public static bool PEDPowerOn()
        {
            bool isSuccess = false;

            isSuccess = PEDResetEnable();
            System.Threading.Thread.Sleep(70);
            isSuccess = PEDPowerEnable();
            System.Threading.Thread.Sleep(70);

            return isSuccess;
        }

        /// <summary>
        /// Uses the same order as PEDPowerOn, reset control first and enable control second, with
        /// the same 70 ms waits. Only the PED power-disable result is returned.
        /// </summary>
        public static  bool PEDPowerOff()
        {
            bool isSuccess = false;
            isSuccess = PEDResetDisable();
            System.Threading.Thread.Sleep(70);
            isSuccess = PEDPowerDisable();
            System.Threading.Thread.Sleep(70);

            return isSuccess;
        }

        /// <summary>
        /// Queries the PED enable control with a 4-byte reply; true only when it reads as 1.
        /// </summary>
        public static bool PEDPowerStatus()
        {
            UInt32 dwDeviceData = 0;

            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_PED_SYS_ENABLE,
                                lpSel,
                                1,
                                StatusByte,
                                0x04,
                                ref dwDeviceData);

            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }

        #endregion PED Power

        #region Power Control & Btn Enable
        /// <summary>
        /// Sends three independent requests with no buffers, choosing the EN or DIS code for the
        /// printer, scanner and CDMA in that order. bRet is overwritten each time, so a failed
        /// printer call followed by a successful CDMA call still returns true.
        /// </summary>
        public static bool PowerControlEnable(bool a_bPrinter, bool a_bScanner, bool a_bCdma)
        {
            bool bRet = false;

            uint dwDeviceData = 0;

            if (a_bPrinter)
            {
                bRet = KernelIoControl(IOCTL_HAL_PRINT_CTL_EN, IntPtr.Zero, 0, IntPtr.Zero, 0, ref dwDeviceData);
            }
            else
            {
                bRet = KernelIoControl(IOCTL_HAL_PRINT_CTL_DIS, IntPtr.Zero, 0, IntPtr.Zero, 0, ref dwDeviceData);
            }

            if (a_bScanner)
            {
                bRet = KernelIoControl(IOCTL_HAL_SCAN_CTL_EN, IntPtr.Zero, 0, IntPtr.Zero, 0, ref dwDeviceData);
            }
            else
            {
                bRet = KernelIoControl(IOCTL_HAL_SCAN_CTL_DIS, IntPtr.Zero, 0, IntPtr.Zero, 0, ref dwDeviceData);
            }

            if (a_bCdma)
            {
                bRet = KernelIoControl(IOCTL_HAL_CDMA_CTL_EN, IntPtr.Zero, 0, IntPtr.Zero, 0, ref dwDeviceData);                
            }
            else
            {
                bRet = KernelIoControl(IOCTL_HAL_CDMA_CTL_DIS, IntPtr.Zero, 0, IntPtr.Zero, 0, ref dwDeviceData);
            }

            return bRet;            
        }

        /// <summary>
        /// Writes 1 for true or 0 for false to the power-button sleep control and returns the
        /// driver's bool.
        /// </summary>
        public static bool PowerBtnControlEnable(bool a_PowerBtn)
        {
            uint dwDeviceData = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            if (a_PowerBtn)
            {
                MarshalEx.WriteInt32(lpSel, 0, 1);                
            }
            else
            {
                MarshalEx.WriteInt32(lpSel, 0, 0);  
            }

            bool bRet = KernelIoControl(IOCTL_HAL_PWRBUTTON_SLEEP, lpSel, 1, IntPtr.Zero, 0, ref dwDeviceData);
            MarshalEx.FreeHGlobal(lpSel);


            return bRet;
        }

        /// <summary>
        /// One-byte 0xFF query on the power-button sleep control; true only when the reply reads as
        /// 1, the value written for true.
        /// </summary>
        public static bool PowerBtnControlEnableStatus()
        {
            uint dwDeviceData = 0;

            bool result = false;

            Byte[] StatusByte = new Byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xFF);

            KernelIoControl(IOCTL_HAL_PWRBUTTON_SLEEP,
                                lpSel,
                                1,
                                StatusByte,
                                0x01,
                                ref dwDeviceData);
            if (BitConverter.ToInt32(StatusByte, 0).Equals(1)) result = true;

            MarshalEx.FreeHGlobal(lpSel);
            return result;
        }
        #endregion Power Control & Btn Enable

        #region Device ID
        /// <summary>
        /// 기본으로 Guid(for string) 형태로 리턴한다.(Guid.ToString())
        /// </summary>
        /// <returns>Guid.ToString()</returns>
        public static string GetDeviceID()
        {
            // Defaults to uppercase text with separators.
            return GetDeviceID(true, true);
        }

        /// <summary>
        /// Device의 GUID를 가져온다.  
        /// </summary>
        /// <param name="a_bSeparator">
        /// 형태의 토크 출력 유무.(true : 1027aeff-594f-46b4-ba9e-e54294f23bad, false : 1027aeff594f46b4ba9ee54294f23bad ) 
        /// </param>
        /// <param name="a_bToUpper">대문자, 소문자 출력 유무( true : Upper, false : Lower) </param>
        /// <returns>Guid.ToString()</returns>
        public static string GetDeviceID(bool a_bSeparator, bool a_bToUpper)
        {
            // Starts from Guid.Empty and lets the native f_bGetDeviceID fill it by ref. A false
            // return makes this method return null, which callers must handle.
            Guid buff = Guid.Empty;

            if (!f_bGetDeviceID(ref buff)) return null;

            // Guid.ToString() yields 36 lowercase characters grouped 8-4-4-4-12 with hyphens.
            // Removing the hyphens leaves 32, and ToUpper only changes the letters a–f.
            string m_desString = buff.ToString();

            if (a_bSeparator == false)
            {
                m_desString = m_desString.Replace("-", string.Empty);
            }

            if (a_bToUpper == true)
            {
                m_desString = m_desString.ToUpper();
            }

            return m_desString;
        }

        /// <summary>
        /// The Guid is passed by ref, so the native side writes its 16 bytes straight into the
        /// caller's value.
        /// </summary>
        [DllImport("XPDAAPI.dll", SetLastError = true)]
        public static extern bool f_bGetDeviceID( ref Guid a_pGUID);        
        #endregion Device ID

        #region Current Directory
        
        /// <summary>
        /// Current Directory경로를 가져온다.
        /// </summary>
        /// <returns>Directory 경로</returns>
        public static string GetCurrentDirectory()
        {
            // Takes the full path of the executing assembly's first module and returns its
            // directory. This is the folder of that file, not the process's working directory.
            return Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
        }

        /// <summary>
        /// Current Directory경로를 가져온다.
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static string GetCurrentDirectoryFile(string FileName)
        {
            // Joins the directory and name with a single backslash and no checks: a null FileName
            // leaves a trailing backslash, and a name that starts with a backslash produces a
            // doubled one.
            return (GetCurrentDirectory() + "\\" + FileName); 
        }

        #endregion

        #region Kernel IOCTRL Handle

        #region define IOCTRL
        /// <summary>
        /// These fields are set once when the type is first used. Most function numbers are a base
        /// plus an offset: 2204 + 8 = 2212, and 2212 &lt;&lt; 2 = 0x2290, so IOCTL_HAL_PRN_POWER is
        /// 0x01012290.
        /// </summary>
        private static uint IOCTL_HAL_SCANNER_POWER = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2049 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_PRN_POWER = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2204 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_EXT_UART_SEL = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2198 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_STD_UART_SEL = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2200 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_FF_UART_SEL = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2209 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_CDMA_POWER = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2052 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_IFM_POWER = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2203 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_RFID_POWER = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2202 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_GPS_POWER = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2207 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// Uses function 21 with no offset, giving (0x101 &lt;&lt; 16) | (21 &lt;&lt; 2) =
        /// 0x01010054.
        /// </summary>
        private static uint IOCTL_HAL_GET_DEVICEID = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 21, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_AUDIO_POWER = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2206 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);

        //; 추가 ioctl
        private static uint IOCTL_HAL_PRINT_CTL_EN = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2075 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// The EN and DIS codes come in adjacent pairs (2083/2084 for printer, 2085/2086 for CDMA,
        /// 2087/2088 for scanner), and PowerControlEnable picks one of each pair per call.
        /// </summary>
        private static uint IOCTL_HAL_PRINT_CTL_DIS = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2076 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_CDMA_CTL_EN = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2077 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_CDMA_CTL_DIS = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2078 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_SCAN_CTL_EN = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2079 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_SCAN_CTL_DIS = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2080 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_CTL_POWER_CTL_EN = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2081 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_CTL_POWER_CTL_DIS = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2082 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_IFM_CTL_EN = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2083 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_IFM_CTL_DIS = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2084 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_PWR_SLEEP_EN = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2085 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_PWR_SLEEP_DIS = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2086 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// Function 2216, the code used by PowerBtnControlEnable and its status query.
        /// </summary>
        private static uint IOCTL_HAL_PWRBUTTON_SLEEP = Core.CTL_CODE(Core.FILE_DEVICE_HAL,2208 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);

        //201 실장 백라이트 BLT 0, 1(30%), 2(50%), 3(70%), 4(MAX) 색인 강제로 넣어줌
        private static uint IOCTL_HAL_BLT_OFF = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2044 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// The five backlight codes run consecutively from 2052 to 2056. SetLCDBright and
        /// GetLCDBrightStatus use IOCTL_HAL_LCD_BL instead of these.
        /// </summary>
        private static uint IOCTL_HAL_BLT_30 = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2045 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_BLT_50 = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2046 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_BLT_70 = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2047 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_BLT_MAX = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2048 + 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        // [api_ioctl.CE6.H]
        private static uint IOCTL_GET_GUID = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2049, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// The GUID codes use their bases with no offset: 2049, 2050 and 2051 for get, set and
        /// erase.
        /// </summary>
        private static uint IOCTL_SET_GUID = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2050, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_ERASE_GUID = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2051, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// 2049 + 16 = 2065 for the LCD shutdown code; the next line's 2051 + 16 = 2067 is the
        /// backlight level code.
        /// </summary>
        private static uint IOCTL_HAL_LCD_SD = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2049 + 16, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_LCD_BL = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2051 + 16, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// 2213 + 16 = 2229, the select code used by the modem DM port methods.
        /// </summary>
        private static uint IOCTL_HAL_BT_UART_SEL = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2213 + 16, METHOD_BUFFERED, FILE_ANY_ACCESS);
        //JANUS
        private static uint IOCTL_HAL_USIP_CONTROL = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2226 + 76, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// Offset 76 gives 2302 for USIP control, 2306 for its _REV variant, 2310 for Bluetooth
        /// power and 2312 for the CPU frequency code.
        /// </summary>
        private static uint IOCTL_HAL_USIP_CONTROL_REV = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2230 + 76, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_USIP_CTRL_IO = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2231 + 76, METHOD_BUFFERED, FILE_ANY_ACCESS); //Reserved
        private static uint IOCTL_HAL_FREQ_CHANGE = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2236 + 76, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_BT_POWER_IO = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2234 + 76, METHOD_BUFFERED, FILE_ANY_ACCESS);
        //JANUS OVER

        //; 2011.06.20 입력기 사용 유무를 결정하기 위해 각 모듈 종료 시(입력기 사용 시) 2번 입력기의 전원을 종요 하지 않고 단순 suspend만 한다.
        private static uint IOCTL_HAL_PED_SYS_SUSPEND = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2049 + 176, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// The PED codes are 2049, 2050 and 2051 plus 176, that is 2225, 2226 and 2227; the USB
        /// select code after them is 2251 + 76 = 2327.
        /// </summary>
        private static uint IOCTL_HAL_PED_SYS_RESET = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2050 + 176, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_PED_SYS_ENABLE = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2051 + 176, METHOD_BUFFERED, FILE_ANY_ACCESS);

        //; 추가 ioctl
        private static uint IOCTL_HAL_USB_SEL = Core.CTL_CODE(Core.FILE_DEVICE_HAL, 2251 + 76, METHOD_BUFFERED, FILE_ANY_ACCESS);
        #endregion define IOCTRL

        #endregion Kernel IOCTRL Handle


    }
}
