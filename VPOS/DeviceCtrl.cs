/*
 * Wraps native Windows CE calls that switch hardware blocks of a handheld terminal on and off,
 * read their state, report battery and memory figures, and keep a small daily hex log. Most switch
 * methods follow one path. They build a control code with CTL_CODE and write 1 (on), 0 (off) or
 * 0xff (query) into a 4-byte unmanaged buffer held in a shared static pointer. They pass that
 * buffer to KernelIoControl and free it before returning. Query methods also supply a zeroed
 * output buffer and turn the value the kernel writes there into a bool or a raw int. Only the log
 * writer and the memory reader need an instance; every other member is static.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;
using OpenNETCFbyWELBEZO.Runtime.InteropServices;

namespace VPOS
{
    /// <summary>
    /// The instance fields (log file stamp, cutoff span, text buffer) serve f_vCreatePrtLog alone.
    /// The static members keep no state between calls except the last pointer values left in lpSel
    /// and lpSel1.
    /// </summary>
    public class DeviceCtrl
    {
        /// <summary>
        /// Inputs to CTL_CODE: 0x101 and 0x22 are the platform's HAL and unknown device types.
        /// Method 0 with access 0 asks for buffered transfer with no access check, as in the
        /// standard Windows control-code layout.
        /// </summary>
        public const uint FILE_DEVICE_HAL = 0x00000101;
        public const uint FILE_DEVICE_UNKNOWN = 0x00000022;
        public const uint METHOD_BUFFERED = 0x00000000;
        public const uint FILE_ANY_ACCESS = 0x00000000;

        /// <summary>
        /// Function numbers of 2048 and above lie in the vendor part of the control-code space, so
        /// what these codes do is defined by this device's HAL rather than by the platform.
        /// IOCTL_HAL_USIP_CONTROL works out to 0x010123F8 (see the example at CTL_CODE).
        /// </summary>
        private static uint IOCTL_HAL_USIP_CONTROL = CTL_CODE(FILE_DEVICE_HAL, 2302, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_FREQ_CHANGE = CTL_CODE(FILE_DEVICE_HAL, 2312, METHOD_BUFFERED, FILE_ANY_ACCESS);
        private static uint IOCTL_HAL_WAKEUP_ALARM = CTL_CODE(FILE_DEVICE_HAL, 2314, METHOD_BUFFERED, FILE_ANY_ACCESS);

        /// <summary>
        /// Stamp taken once, when the object is built, in 24-hour form. Every f_vCreatePrtLog call
        /// on one instance therefore appends to the same file even after midnight; only a new
        /// instance picks a new file name.
        /// </summary>
        private string m_sDateChke = DateTime.Now.ToString("yyyyMMddHHmm");
        private DateTime m_dtToday;
        private DateTime m_dtAnswer;

        /// <summary>
        /// Minus two days; f_vCreatePrtLog adds it to the current time to get the purge cutoff
        /// date.
        /// </summary>
        private TimeSpan m_tsDuration = new TimeSpan(-2, 0, 0, 0);

        /// <summary>
        /// Reused for every log line; f_vCreatePrtLog clears it before filling it, so it never
        /// carries bytes from an earlier call.
        /// </summary>
        private StringBuilder m_sbDebugLog = new StringBuilder();

        /// <summary>
        /// Codes with function numbers below 2048 follow the platform's own HAL numbering. Like
        /// every code field, they are computed by CTL_CODE during static initialization, in
        /// declaration order.
        /// </summary>
        public static uint IOCTL_HAL_GET_DEVICE_INFO = CTL_CODE(FILE_DEVICE_HAL, 1, METHOD_BUFFERED, FILE_ANY_ACCESS);

        public static uint IOCTL_HAL_GET_IP_ADDR = CTL_CODE(FILE_DEVICE_HAL, 3, METHOD_BUFFERED, FILE_ANY_ACCESS);

        public static uint IOCTL_HAL_RADIO_CNTRL = CTL_CODE(FILE_DEVICE_HAL, 4, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_DDK_CALL = CTL_CODE(FILE_DEVICE_HAL, 5, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_REGISTER_CLIENT = CTL_CODE(FILE_DEVICE_HAL, 6, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_DEREGISTER_CLIENT = CTL_CODE(FILE_DEVICE_HAL, 7, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_REGISTER_DFLT_CLIENT = CTL_CODE(FILE_DEVICE_HAL, 8, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_SEND = CTL_CODE(FILE_DEVICE_HAL, 9, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_RECV = CTL_CODE(FILE_DEVICE_HAL, 10, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_SET_DEBUG = CTL_CODE(FILE_DEVICE_HAL, 11, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_SET_KERNEL_COMM_DEV = CTL_CODE(FILE_DEVICE_HAL, 12, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_UUID = CTL_CODE(FILE_DEVICE_HAL, 13, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_INIT_RTC = CTL_CODE(FILE_DEVICE_HAL, 14, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_REBOOT = CTL_CODE(FILE_DEVICE_HAL, 15, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_SET_KERNEL_DEV_PORT = CTL_CODE(FILE_DEVICE_HAL, 17, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_TRANSLATE_IRQ = CTL_CODE(FILE_DEVICE_HAL, 18, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_RIO_INFO = CTL_CODE(FILE_DEVICE_HAL, 19, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_ILTIMING = CTL_CODE(FILE_DEVICE_HAL, 20, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_DEVICEID = CTL_CODE(FILE_DEVICE_HAL, 21, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PROFILE = CTL_CODE(FILE_DEVICE_HAL, 22, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SET_DEVICE_INFO = CTL_CODE(FILE_DEVICE_HAL, 23, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_QUERY_PHYSICALMEM = CTL_CODE(FILE_DEVICE_HAL, 24, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_PROCESSOR_INFORMATION = CTL_CODE(FILE_DEVICE_HAL, 25, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GETREGSECUREKEYS = CTL_CODE(FILE_DEVICE_HAL, 35, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_REQUEST_IRQ = CTL_CODE(FILE_DEVICE_HAL, 36, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_REQUEST_SYSINTR = CTL_CODE(FILE_DEVICE_HAL, 38, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_RELEASE_SYSINTR = CTL_CODE(FILE_DEVICE_HAL, 54, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_KITL_GET_INFO = CTL_CODE(FILE_DEVICE_HAL, 37, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_ENABLE_WAKE = CTL_CODE(FILE_DEVICE_HAL, 40, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_DISABLE_WAKE = CTL_CODE(FILE_DEVICE_HAL, 41, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_WAKE_SOURCE = CTL_CODE(FILE_DEVICE_HAL, 42, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PRESUSPEND = CTL_CODE(FILE_DEVICE_HAL, 61, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_INITREGISTRY = CTL_CODE(FILE_DEVICE_HAL, 44, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_POSTINIT = CTL_CODE(FILE_DEVICE_HAL, 45, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_HIVE_CLEAN_FLAG = CTL_CODE(FILE_DEVICE_HAL, 49, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_POWERONREASON = CTL_CODE(FILE_DEVICE_HAL, 50, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_RANDOM_SEED = CTL_CODE(FILE_DEVICE_HAL, 52, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_HIVE_RAM_REGION = CTL_CODE(FILE_DEVICE_HAL, 53, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SAVE_HIVE_RAM_REGION = CTL_CODE(FILE_DEVICE_HAL, 55, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_WRITE_XIP = CTL_CODE(FILE_DEVICE_HAL, 46, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_XIPCHAIN = CTL_CODE(FILE_DEVICE_HAL, 47, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_AUTHENTICATE_DEVICE = CTL_CODE(FILE_DEVICE_HAL, 60, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_WHQL_TEST_MODE = CTL_CODE(FILE_DEVICE_HAL, 56, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_BOOTLOADER_PARAMS = CTL_CODE(FILE_DEVICE_HAL, 57, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_IMAGE_SIGNED_STATE = CTL_CODE(FILE_DEVICE_HAL, 58, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_QUERY_DISPLAYSETTINGS = CTL_CODE(FILE_DEVICE_HAL, 63, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_QUERY_DEVICE_SETTINGS = CTL_CODE(FILE_DEVICE_HAL, 64, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_BIN_CHAIN = CTL_CODE(FILE_DEVICE_HAL, 65, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_CACHE_INFO = CTL_CODE(FILE_DEVICE_HAL, 66, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_OEM_PROFILER = CTL_CODE(FILE_DEVICE_HAL, 67, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SYSINTR_NETWORK_SHARED = CTL_CODE(FILE_DEVICE_HAL, 68, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_RNDIS_MACADDR = CTL_CODE(FILE_DEVICE_HAL, 69, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_QUERY_FORMAT_PARTITION = CTL_CODE(FILE_DEVICE_HAL, 70, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_DDI = CTL_CODE(FILE_DEVICE_HAL, 71, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_GET_TX_PACKET = CTL_CODE(FILE_DEVICE_HAL, 26, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_GET_TX_PACKET_COMPLETE = CTL_CODE(FILE_DEVICE_HAL, 27, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_GET_RX_PACKET = CTL_CODE(FILE_DEVICE_HAL, 28, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_GET_RX_PACKET_COMPLETE = CTL_CODE(FILE_DEVICE_HAL, 29, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_GET_ETHERNET_MAC = CTL_CODE(FILE_DEVICE_HAL, 30, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_ADD_MAC = CTL_CODE(FILE_DEVICE_HAL, 31, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_SHARED_ETHERNET = CTL_CODE(FILE_DEVICE_HAL, 32, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_CURRENT_PACKET_FILTER = CTL_CODE(FILE_DEVICE_HAL, 33, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_802_3_MULTICAST_LIST = CTL_CODE(FILE_DEVICE_HAL, 34, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_WILD_CARD = CTL_CODE(FILE_DEVICE_HAL, 39, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_GET_GUID = CTL_CODE(FILE_DEVICE_HAL, 2049, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_SET_GUID = CTL_CODE(FILE_DEVICE_HAL, 2050, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_ERASE_GUID = CTL_CODE(FILE_DEVICE_HAL, 2051, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SCANNER_POWER = CTL_CODE(FILE_DEVICE_HAL, 2057, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_EXTUART_RESET = CTL_CODE(FILE_DEVICE_HAL, 2059, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CDMA_POWER = CTL_CODE(FILE_DEVICE_HAL, 2060, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_KEYPAD_BL = CTL_CODE(FILE_DEVICE_HAL, 2064, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_LCD_SD = CTL_CODE(FILE_DEVICE_HAL, 2065, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_WLAN_ON = CTL_CODE(FILE_DEVICE_HAL, 2066, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_LCD_BL = CTL_CODE(FILE_DEVICE_HAL, 2067, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_BT_POWER = CTL_CODE(FILE_DEVICE_HAL, 2310, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_BT_POWER_SEL = CTL_CODE(FILE_DEVICE_HAL, 2055, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SDCARD_DETECT = CTL_CODE(FILE_DEVICE_HAL, 2093, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CAM_FLASH_SEL = CTL_CODE(FILE_DEVICE_HAL, 2094, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_VOICE_CALL_SEL = CTL_CODE(FILE_DEVICE_HAL, 2112, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CALL_KEY = CTL_CODE(FILE_DEVICE_HAL, 2113, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_EAR_DET = CTL_CODE(FILE_DEVICE_HAL, 2114, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_BATT_CHARGE_SEL = CTL_CODE(FILE_DEVICE_HAL, 2201, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_WLAN_DETECT_SEL = CTL_CODE(FILE_DEVICE_HAL, 2202, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CF_DETECT_SEL = CTL_CODE(FILE_DEVICE_HAL, 2203, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_DUAL_LED1_SEL = CTL_CODE(FILE_DEVICE_HAL, 2204, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_IRDA_ENABLE_SEL = CTL_CODE(FILE_DEVICE_HAL, 2205, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_EXT_UART_SEL = CTL_CODE(FILE_DEVICE_HAL, 2206, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_VIBRATOR_ON = CTL_CODE(FILE_DEVICE_HAL, 2207, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_STD_UART_SEL = CTL_CODE(FILE_DEVICE_HAL, 2208, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PRN_FW_DN = CTL_CODE(FILE_DEVICE_HAL, 2209, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_RFID_POWER = CTL_CODE(FILE_DEVICE_HAL, 2210, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_IFM_POWER = CTL_CODE(FILE_DEVICE_HAL, 2211, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PRN_POWER = CTL_CODE(FILE_DEVICE_HAL, 2212, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_MD_P_ST = CTL_CODE(FILE_DEVICE_HAL, 2213, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_AUDIO_POWER = CTL_CODE(FILE_DEVICE_HAL, 2214, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GPS_POWER = CTL_CODE(FILE_DEVICE_HAL, 2215, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PWRBUTTON_SLEEP = CTL_CODE(FILE_DEVICE_HAL, 2216, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_FF_UART_SEL = CTL_CODE(FILE_DEVICE_HAL, 2217, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CIF_AIM_ON = CTL_CODE(FILE_DEVICE_HAL, 2218, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CIF_ILL_ON = CTL_CODE(FILE_DEVICE_HAL, 2219, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SCAN_LED_ON = CTL_CODE(FILE_DEVICE_HAL, 2220, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SCAN_PWR_EN = CTL_CODE(FILE_DEVICE_HAL, 2221, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_SCAN_READ_EN = CTL_CODE(FILE_DEVICE_HAL, 2223, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_EVDO_EN_SEL = CTL_CODE(FILE_DEVICE_HAL, 2222, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_USB_SW_MODE_UPGRADE_SEL = CTL_CODE(FILE_DEVICE_HAL, 2224, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PED_SYS_SUSPEND = CTL_CODE(FILE_DEVICE_HAL, 2225, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PED_SYS_RESET = CTL_CODE(FILE_DEVICE_HAL, 2226, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_PED_SYS_ENABLE = CTL_CODE(FILE_DEVICE_HAL, 2227, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_HOLD_CDMA_POWER = CTL_CODE(FILE_DEVICE_HAL, 2228, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_BT_UART_SEL = CTL_CODE(FILE_DEVICE_HAL, 2229, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CLK_CHANGE_SET = CTL_CODE(FILE_DEVICE_HAL, 2280, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CLK_CHANGE_READ = CTL_CODE(FILE_DEVICE_HAL, 2281, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_CLK_CHANGE_LOCK = CTL_CODE(FILE_DEVICE_HAL, 2282, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// Not a new code: it copies the value of IOCTL_HAL_USIP_CONTROL, so a request sent under
        /// this name reaches the same handler as the JanusUsip methods. This works only because
        /// IOCTL_HAL_USIP_CONTROL is declared, and so initialized, earlier in the class; declared
        /// after this line, it would still read 0 here.
        /// </summary>
        public static uint IOCTL_HAL_LINK_SEL = IOCTL_HAL_USIP_CONTROL;
        public static uint IOCTL_HAL_SAM_POWER = CTL_CODE(FILE_DEVICE_HAL, 2303, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_UBI9032_POWER = CTL_CODE(FILE_DEVICE_HAL, 2304, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_nRST_USB_SW = CTL_CODE(FILE_DEVICE_HAL, 2305, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_MODEM_MONITOR = CTL_CODE(FILE_DEVICE_HAL, 2306, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_BEEP_ON = CTL_CODE(FILE_DEVICE_HAL, 2307, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_TOUCH_ENABLE = CTL_CODE(FILE_DEVICE_HAL, 2308, METHOD_BUFFERED, FILE_ANY_ACCESS);
        /// <summary>
        /// Codes from here through the PIC group are built by the two-argument helper on the
        /// unknown device type, with the function offset from 0x0A00. IOCTL_GPIOOP_SET_INITDONE
        /// comes out as 0x00222804.
        /// </summary>
        public static uint IOCTL_GPIOOP_SET_INITDONE = WELBEZO_IOCTLCode(1, METHOD_BUFFERED);
        public static uint IOCTL_MFP_GET = WELBEZO_IOCTLCode(2, METHOD_BUFFERED);
        public static uint IOCTL_MFP_SET = WELBEZO_IOCTLCode(3, METHOD_BUFFERED);
        public static uint IOCTL_GPIO_DIR_GET = WELBEZO_IOCTLCode(4, METHOD_BUFFERED);
        public static uint IOCTL_GPIO_STATE_SET = WELBEZO_IOCTLCode(7, METHOD_BUFFERED);
        public static uint IOCTL_GET_BRT = WELBEZO_IOCTLCode(50, METHOD_BUFFERED);
        public static uint IOCTL_SET_BRT = WELBEZO_IOCTLCode(51, METHOD_BUFFERED);
        public static uint IOCTL_CAM_GET_READ_EV_NAME = WELBEZO_IOCTLCode(100, METHOD_BUFFERED);
        public static uint IOCTL_CAM_GET_CAM_CAPA = WELBEZO_IOCTLCode(101, METHOD_BUFFERED);
        public static uint IOCTL_CAM_APP_SEND_STATE_INFO = WELBEZO_IOCTLCode(102, METHOD_BUFFERED);
        public static uint IOCTL_CAM_DEBUG_MSG = WELBEZO_IOCTLCode(103, METHOD_BUFFERED);
        public static uint IOCTL_CAM_START_PREVIEW = WELBEZO_IOCTLCode(104, METHOD_BUFFERED);
        public static uint IOCTL_CAM_STOP_PREVIEW = WELBEZO_IOCTLCode(105, METHOD_BUFFERED);
        public static uint IOCTL_CAM_START_CAPTURE = WELBEZO_IOCTLCode(106, METHOD_BUFFERED);
        public static uint IOCTL_CAM_FLASH_ON = WELBEZO_IOCTLCode(107, METHOD_BUFFERED);
        public static uint IOCTL_CAM_SET_EFFECT = WELBEZO_IOCTLCode(108, METHOD_BUFFERED);
        public static uint IOCTL_CAM_SETUP_PREVIEW = WELBEZO_IOCTLCode(109, METHOD_BUFFERED);
        public static uint IOCTL_CAM_RELEASE_PREVIEW = WELBEZO_IOCTLCode(110, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_LOCK = WELBEZO_IOCTLCode(150, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_UNLOCK = WELBEZO_IOCTLCode(151, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_GET_REG = WELBEZO_IOCTLCode(152, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_SET_REG = WELBEZO_IOCTLCode(153, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_CLR_REG = WELBEZO_IOCTLCode(154, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_SET_VCCAPP = WELBEZO_IOCTLCode(155, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_GET_VCCAPP = WELBEZO_IOCTLCode(156, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_SET_VCCSRAM = WELBEZO_IOCTLCode(157, METHOD_BUFFERED);
        public static uint IOCTL_PIC_IO_GET_VCCSRAM = WELBEZO_IOCTLCode(158, METHOD_BUFFERED);
        /// <summary>
        /// Function 42 is also used by IOCTL_HAL_GET_WAKE_SOURCE, so these two names yield the
        /// identical code value and the kernel receives the same request for either.
        /// </summary>
        public static uint IOCTL_VBRIDGE_WILD_CARD_RESET_BUFFER = CTL_CODE(FILE_DEVICE_HAL, 42, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_VBRIDGE_WILD_CARD_VB_INITIALIZED = CTL_CODE(FILE_DEVICE_HAL, 43, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_GET_OUTPUT_DEBUG_FN = CTL_CODE(FILE_DEVICE_HAL, 48, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_EDBG_IS_STARTED = CTL_CODE(FILE_DEVICE_HAL, 51, METHOD_BUFFERED, FILE_ANY_ACCESS);
        public static uint IOCTL_HAL_GET_HWENTROPY = CTL_CODE(FILE_DEVICE_HAL, 62, METHOD_BUFFERED, FILE_ANY_ACCESS);


        /// <summary>
        /// Packs the four fields the way the Windows CTL_CODE macro does: device type in bits
        /// 16-31, access in bits 14-15, function in bits 2-13 and method in bits 0-1. For example,
        /// (0x101, 2302, 0, 0) gives 0x01010000 | (2302 &lt;&lt; 2) = 0x01010000 | 0x23F8 =
        /// 0x010123F8. Nothing is masked, so a function above 4095 or a method above 3 spills into
        /// the neighbouring field.
        /// </summary>
        public static uint CTL_CODE(uint DeviceType, uint Function, uint Method, uint Access)
        {
            return ((DeviceType << 16) | (Access << 14) | (Function << 2) | Method);
        }

        /// <summary>
        /// Builds a code on the unknown device type, with the function raised by 0x0A00 and any
        /// access. For function 1: 0x0A01 &lt;&lt; 2 = 0x2804, and 0x22 &lt;&lt; 16 = 0x00220000,
        /// giving 0x00222804.
        /// </summary>
        public static uint WELBEZO_IOCTLCode(uint Function, uint Method)
        {
            return CTL_CODE(FILE_DEVICE_UNKNOWN, 0x0A00 + Function, Method, FILE_ANY_ACCESS);
        }

        /// <summary>
        /// Both overloads bind the same kernel export: this one takes the output as an unmanaged
        /// pointer, and the next marshals a managed byte array instead. The call returns true on
        /// success, but the status methods below ignore that flag and rely on their pre-zeroed
        /// output buffers.
        /// </summary>
        [DllImport("Coredll.dll")]
        public static extern bool KernelIoControl(uint dwIoControlCode, IntPtr lpInBuf, uint nInBufSize, IntPtr lpOutBuf, uint nOutBufSize, ref uint lpBytesReturned);
        [DllImport("Coredll.dll")]
        public static extern bool KernelIoControl(uint dwIoControlCode, IntPtr lpInBuf, uint nInBufSize, byte[] lpOutBuf, uint nOutBufSize, ref uint lpBytesReturned);

        /// <summary>
        /// Fills the platform memory-status structure. fs_vGetMemoryStatus reads back only the
        /// total physical, available physical and load fields.
        /// </summary>
        [DllImport("CoreDll.dll")]
        public static extern void GlobalMemoryStatus(MEMORYSTATUS lpBuffer);

        /// <summary>
        /// Managed mirror of the platform's extended power-status structure. The native call writes
        /// into it by position, so field order and sizes must stay as they are. The Reserved bytes
        /// only keep the later fields at their native offsets.
        /// </summary>
        public struct SYSTEM_POWER_STATUS_EX
        {
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public uint BatteryLifeTime;
            public uint BatteryFullLifeTime;
            public byte Reserved2;
            public byte BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte Reserved3;
            public uint BackupBatteryLifeTime;
            public uint BackupBatteryFullLifeTime;
        }

        /// <summary>
        /// Platform call that returns, through its three ref arguments, the page counts given to
        /// storage and to program memory and the page size.
        /// </summary>
        [DllImport("CoreDll.dll")]
        public static extern bool GetSystemMemoryDivision(ref UInt32 lpdwStorePages, ref UInt32 lpdwRamPages, ref UInt32 lpdwPageSize);

        /// <summary>
        /// Passing true for fUpdate asks the driver for fresh readings instead of cached ones.
        /// </summary>
        [DllImport("Coredll.dll")]
        public static extern bool GetSystemPowerStatusEx(ref SYSTEM_POWER_STATUS_EX pstatus, bool fUpdate);

        /// <summary>
        /// Shared scratch pointers. Each method stores its newly allocated input buffer in lpSel,
        /// and its output buffer in lpSel1, and frees them before returning. After a call, the
        /// fields still hold freed addresses that must not be read or freed again. Because they are
        /// static, they show the most recent allocation from any caller.
        /// </summary>
        public static IntPtr lpSel = new IntPtr();
        public static IntPtr lpSel1 = new IntPtr();
        public static IntPtr lpPrtStatus = new IntPtr();
        public const int POWER_STATE_ON = 0x00010000;
        public const int POWER_STATE_SUSPEND = 0x00200000;
        public const int POWER_FORCE = 0x00001000;
        public const byte VK_OFF = 0xDF;
        public const byte KeyUp = 2;

        /// <summary>
        /// Sends 1 on the LCD shutdown code and returns the kernel's success flag. It then waits
        /// 100 ms, so the caller continues only after that pause.
        /// </summary>
        public static bool LCDShutDownOn()
        {
            uint nBytesReturned = 0;

            // Allocate, write, call, free: the buffer must stay allocated until KernelIoControl
            // returns, and it is released right after, whether or not the call succeeded.
            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            // Four bytes are allocated, but the input size passed is 1, so the handler is told
            // that only the first byte is present.
            bool retVal = KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
            Thread.Sleep(100);
            return retVal;
        }
        /// <summary>
        /// Same request with 0 and no trailing wait, so it returns as soon as the kernel does.
        /// </summary>
        public static bool LCDShutDownOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            bool retVal = KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
            return retVal;
        }
        /// <summary>
        /// Query form: 0xff in the input asks for the current state, and one byte of output is
        /// requested into a fresh four-byte array.
        /// </summary>
        public static bool LCDShutDownStatus()
        {
            uint nBytesReturned = 0;
            bool bRet = false;
            byte[] OutputBuffer = new byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            // The array is four bytes only so that BitConverter.ToInt32 can read a full int. The
            // other three bytes stay zero from creation, and the result is true only when the
            // decoded int is exactly 1. Any other value, or a failed call that writes nothing,
            // reads as false.
            KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, OutputBuffer, 1, ref nBytesReturned);
            if (BitConverter.ToInt32(OutputBuffer, 0).Equals(1))
                bRet = true;
            // Only the input buffer is unmanaged; the output array is managed memory and needs no
            // freeing.
            MarshalEx.FreeHGlobal(lpSel);
            return bRet;
        }
        /// <summary>
        /// Writes 1 to the hold code shared with CDMAPowerHoldEnable, so both methods act on the
        /// same setting. This one returns the kernel's result and waits 100 ms.
        /// </summary>
        public static bool ModemPowerHoldEnable()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            bool retVal = KernelIoControl(IOCTL_HAL_HOLD_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
            Thread.Sleep(100);
            return retVal;
        }
        /// <summary>
        /// Writes 0 to the same hold code. It also waits 100 ms before returning the kernel's
        /// result.
        /// </summary>
        public static bool ModemPowerHoldDisable()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            bool retVal = KernelIoControl(IOCTL_HAL_HOLD_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
            Thread.Sleep(100);
            return retVal;
        }
        /// <summary>
        /// Reads the hold state through a managed array. CDMAPowerHoldStatus reads the same state
        /// through an unmanaged buffer and applies the same equals-1 test.
        /// </summary>
        public static bool ModemPowerHoldStatus()
        {
            uint nBytesReturned = 0;
            bool bRet = false;
            byte[] OutputBuffer = new byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            KernelIoControl(IOCTL_HAL_HOLD_CDMA_POWER, lpSel, 1, OutputBuffer, 1, ref nBytesReturned);
            if (BitConverter.ToInt32(OutputBuffer, 0).Equals(1))
                bRet = true;
            MarshalEx.FreeHGlobal(lpSel);
            return bRet;
        }
        /// <summary>
        /// Writes 1 to the private USIP control code (the same value as IOCTL_HAL_LINK_SEL),
        /// returns the kernel's result and waits 100 ms.
        /// </summary>
        public static bool JanusUsipPowerOn()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            bool retVal = KernelIoControl(IOCTL_HAL_USIP_CONTROL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
            Thread.Sleep(100);
            return retVal;
        }
        /// <summary>
        /// Writes 0 to the USIP control code. Unlike the on call, it returns without waiting.
        /// </summary>
        public static bool JanusUsipPowerOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            bool retVal = KernelIoControl(IOCTL_HAL_USIP_CONTROL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
            return retVal;
        }
        /// <summary>
        /// Queries the USIP control code with 0xff; it returns true only when the returned value
        /// decodes to 1.
        /// </summary>
        public static bool JanusUsipPowerStatus()
        {
            uint nBytesReturned = 0;
            bool bRet = false;
            byte[] OutputBuffer = new byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            KernelIoControl(IOCTL_HAL_USIP_CONTROL, lpSel, 1, OutputBuffer, 1, ref nBytesReturned);
            if (BitConverter.ToInt32(OutputBuffer, 0).Equals(1))
                bRet = true;
            MarshalEx.FreeHGlobal(lpSel);
            return bRet;
        }
        /// <summary>
        /// Queries the private wake-up alarm code with 0xff and returns true only for a decoded 1.
        /// This class sends nothing else on that code.
        /// </summary>
        public static bool PdaWakeupStatus()
        {
            uint nBytesReturned = 0;
            bool bRet = false;
            byte[] OutputBuffer = new byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            KernelIoControl(IOCTL_HAL_WAKEUP_ALARM, lpSel, 1, OutputBuffer, 1, ref nBytesReturned);
            if (BitConverter.ToInt32(OutputBuffer, 0).Equals(1))
                bRet = true;
            MarshalEx.FreeHGlobal(lpSel);
            return bRet;
        }
        /// <summary>
        /// Maps true to 1 and false to 0 on the power-button sleep code, the same code
        /// PWRSleepEnable and PWRSleepDisable use. It returns the kernel's result without waiting.
        /// </summary>
        public static bool PowerBtnControlEnable(bool a_PowerBtn)
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            if (a_PowerBtn) MarshalEx.WriteInt32(lpSel, 0, 1);
            else MarshalEx.WriteInt32(lpSel, 0, 0);
            bool retVal = KernelIoControl(IOCTL_HAL_PWRBUTTON_SLEEP, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
            return retVal;
        }
        /// <summary>
        /// Reads that same power-button state. PWRSleepStatus gives the same answer through an
        /// unmanaged output buffer.
        /// </summary>
        public static bool PowerBtnControlEnableStatus()
        {
            uint nBytesReturned = 0;
            bool bRet = false;
            byte[] OutputBuffer = new byte[4];

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            KernelIoControl(IOCTL_HAL_PWRBUTTON_SLEEP, lpSel, 1, OutputBuffer, 1, ref nBytesReturned);
            if (BitConverter.ToInt32(OutputBuffer, 0).Equals(1))
                bRet = true;
            MarshalEx.FreeHGlobal(lpSel);
            return bRet;
        }
        /// <summary>
        /// Deletes log files more than two days old, then appends one line to this instance's log
        /// file. Each element of a_Arrlst is formatted with X2, so integral values come out as at
        /// least two uppercase hex digits: 10 becomes 0A and 255 becomes FF. An empty list still
        /// writes a line, with empty braces.
        /// </summary>
        public void f_vCreatePrtLog(ArrayList a_Arrlst)
        {
            string sCondDateVal;
            // Fixed folder on the device's flash disk; it is created on first use below.
            string sCreateFilePath = "\\Flash Disk\\DeviceLog\\";
            string sCreateFile = sCreateFilePath + "DevLog_" + m_sDateChke + ".txt";
            
            m_dtToday = DateTime.Now;
            // Cutoff = now minus two days. Only its first eight digits (yyyyMMdd) are used later,
            // so the 12-hour hour field in this format has no effect.
            m_dtAnswer = m_dtToday.Add(m_tsDuration);
            sCondDateVal = m_dtAnswer.ToString("yyyyMMddhhmm");

            if (!Directory.Exists(sCreateFilePath))
                Directory.CreateDirectory(sCreateFilePath);
            // GetFiles returns full paths, so the search for the DevLog_ prefix runs on the whole
            // path string.
            string[] files = Directory.GetFiles(sCreateFilePath);
            if (files.Length > 0)
            {
                string strDateChk;

                for (int iPos = 0; iPos < files.Length; iPos++)
                {
                    strDateChk = files[iPos];
                    if (strDateChk.IndexOf("DevLog_") != -1)
                    {
                        // Takes the eight characters after the prefix, the yyyyMMdd part of the
                        // stamp. A shorter name makes Substring throw, and non-digits make
                        // Convert.ToInt32 throw; either aborts the whole call before the new line
                        // is written.
                        strDateChk = strDateChk.Substring(strDateChk.IndexOf("DevLog_") + 7, 8);
                        // Reassigned on every pass, but the result is the same after the first.
                        // Comparing as integers works because yyyyMMdd numbers grow with the date.
                        sCondDateVal = sCondDateVal.Substring(0, 8);
                        // Strict less-than: files dated today, yesterday and the cutoff day itself
                        // are kept, so up to three days of logs remain. Anything dated earlier is
                        // deleted.
                        if (Convert.ToInt32(strDateChk) < Convert.ToInt32(sCondDateVal))
                            File.Delete(files[iPos]);
                    }
                }
            }

            // Creates an empty file if it is missing; AppendText then opens it for writing at the
            // end.
            if (!File.Exists(sCreateFile))
            {
                FileStream fs = new FileStream(sCreateFile, FileMode.Create);
                fs.Close();
            }
            using (StreamWriter clFile = File.AppendText(sCreateFile))
            {
                // Clears the shared buffer so that only this call's values are written.
                m_sbDebugLog.Remove(0, m_sbDebugLog.Length);
                // Example: a list holding 2, 27 and 255 yields "021BFF".
                for (int iPos = 0; iPos < a_Arrlst.Count; iPos++)
                    m_sbDebugLog.Append(String.Format("{0:X2}", a_Arrlst[iPos]));
                // Line format: [yyyy.MM.dd/HH:mm:ss]{hex}. The timestamp is taken at write time,
                // not when the file name was fixed.
                clFile.WriteLine("[" + DateTime.Now.ToString("yyyy.MM.dd/HH:mm:ss") + "]{" + m_sbDebugLog.ToString() + "}");
                clFile.Close();
            }
        }

        /// <summary>
        /// Copies three fields of the platform memory-status structure into the ref arguments:
        /// total and available physical memory in bytes, and memory load as a percentage. It is an
        /// instance method although it touches no instance state.
        /// </summary>
        public void fs_vGetMemoryStatus(ref uint uiTotalBytes, ref uint uiAvailBytes, ref uint uiMemLoadPercent)
        {
            VPOS.MEMORYSTATUS MyMemStat = new VPOS.MEMORYSTATUS();
            GlobalMemoryStatus(MyMemStat);
            uiTotalBytes = MyMemStat.dwTotalPhys;
            uiAvailBytes = MyMemStat.dwAvailPhys;
            uiMemLoadPercent = MyMemStat.dwMemoryLoad;
        }

        /// <summary>
        /// Writes 1 to the CDMA power code and ignores the kernel's result, so the caller gets
        /// neither a success flag nor a wait.
        /// </summary>
        public static void CDMAPowerOn()
        {
            // CDMA를 제어하는 IOCTL에 가서 CDMA POWER ON/OFF => ON 
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(DeviceCtrl.IOCTL_HAL_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Writes 0 to the same CDMA power code; the result is ignored.
        /// </summary>
        public static void CDMAPowerOff()
        {
            // CDMA를 제어하는 IOCTL에 가서 CDMA POWER ON/OFF => OFF
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(DeviceCtrl.IOCTL_HAL_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Query through unmanaged memory: 0xff in lpSel asks for the state, and lpSel1 receives
        /// one byte.
        /// </summary>
        public static bool CDMAPowerStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            // The output buffer is set to 0 before the call. Since only one byte is requested, the
            // upper three bytes stay zero and ReadInt32 sees just the returned byte. A call that
            // writes nothing also reads back 0, giving false.
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_CDMA_POWER, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            // The value is read before either buffer is freed; the order matters because lpSel1 is
            // released two lines later.
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same hold code and value as ModemPowerHoldEnable, without the result and without the 100
        /// ms wait.
        /// </summary>
        public static void CDMAPowerHoldEnable()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_HOLD_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Same as ModemPowerHoldDisable, without the result or the wait.
        /// </summary>
        public static void CDMAPowerHoldDisable()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_HOLD_CDMA_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Reads the shared hold state; it returns true only for a returned 1.
        /// </summary>
        public static bool CDMAPowerHoldStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_HOLD_CDMA_POWER, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Uses IOCTL_HAL_BT_POWER_SEL (function 2055), not IOCTL_HAL_BT_POWER (2310).
        /// BluetoothPowerStatus queries the same code, so the three Bluetooth methods act on one
        /// setting.
        /// </summary>
        public static void BluetoothPowerOn()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_BT_POWER_SEL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Sends 0 on the same Bluetooth selection code; the result is ignored.
        /// </summary>
        public static void BluetoothPowerOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_BT_POWER_SEL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Returns true only when the Bluetooth selection code reports 1.
        /// </summary>
        public static bool BluetoothPowerStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_BT_POWER_SEL, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Sends 1 on the GPS power code; the kernel's result is ignored.
        /// </summary>
        public static void GPSPowerOn()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Sends 0 on the GPS power code.
        /// </summary>
        public static void GPSPowerOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Returns true only when the GPS power code reports 1.
        /// </summary>
        public static bool GPSPowerStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_GPS_POWER, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// The Wi-Fi methods all go through IOCTL_HAL_WLAN_ON, sending 1 or 0 to set it and 0xff to
        /// read it.
        /// </summary>
        public static void WiFiPowerOn()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_WLAN_ON, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Sends 0 on the Wi-Fi code; the result is ignored.
        /// </summary>
        public static void WiFiPowerOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_WLAN_ON, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Returns true only when the Wi-Fi code reports 1.
        /// </summary>
        public static bool WiFiPowerStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_WLAN_ON, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Sends 1 on the RFID power code; the result is ignored.
        /// </summary>
        public static void RFIDPowerOn()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_RFID_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Sends 0 on the RFID power code.
        /// </summary>
        public static void RFIDPowerOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_RFID_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Returns true only when the RFID power code reports 1.
        /// </summary>
        public static bool RFIDPowerStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_RFID_POWER, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Scanner power goes through IOCTL_HAL_SCANNER_POWER (function 2057); the separate
        /// IOCTL_HAL_SCAN_PWR_EN code is not involved.
        /// </summary>
        public static void SCANPowerOn()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_SCANNER_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Sends 0 on the scanner power code.
        /// </summary>
        public static void SCANPowerOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_SCANNER_POWER, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Returns true only when the scanner power code reports 1.
        /// </summary>
        public static bool SCANPowerStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_SCANNER_POWER, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same request as LCDShutDownOn (note the lowercase d in this name), but with no return
        /// value and no wait. Both act on the same LCD shutdown setting.
        /// </summary>
        public static void LCDShutdownOn()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Void form of LCDShutDownOff, with the same value and code.
        /// </summary>
        public static void LCDShutdownOff()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Same query as LCDShutDownStatus, made through unmanaged memory; both return true only
        /// for 1.
        /// </summary>
        public static bool LCDShutdownStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_LCD_SD, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same effect as PowerBtnControlEnable(true), with the kernel's result dropped.
        /// </summary>
        public static void PWRSleepEnable()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_PWRBUTTON_SLEEP, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Same effect as PowerBtnControlEnable(false).
        /// </summary>
        public static void PWRSleepDisable()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_PWRBUTTON_SLEEP, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Reads the power-button sleep code; it returns true only for a returned 1.
        /// </summary>
        public static bool PWRSleepStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_PWRBUTTON_SLEEP, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(1))
                return true;
            else
                return false;
        }
        /// <summary>
        /// The two FFUART setters write 1 and 0 to the same selection code. FFUARTStatus returns
        /// that raw value, so callers compare it with 1 or 0 instead of getting a bool.
        /// </summary>
        public static void FFUARTDebug()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_FF_UART_SEL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Sends 0 on the FFUART selection code.
        /// </summary>
        public static void FFUARTGPSRFID()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_FF_UART_SEL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Returns the driver's value as it is. A call that writes nothing also returns 0, which
        /// looks the same as the 0 setting.
        /// </summary>
        public static int FFUARTStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_FF_UART_SEL, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            return nReply;
        }
        /// <summary>
        /// Same pattern on the standard UART selection code: this setter sends 1 and
        /// STDUARTExternal sends 0.
        /// </summary>
        public static void STDUART1DSCAN()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 1);
            KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        public static void STDUARTExternal()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0);
            KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Raw value from the standard UART selection code; as with FFUARTStatus, a failed call
        /// reads as 0.
        /// </summary>
        public static int STDUARTStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_STD_UART_SEL, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            return nReply;
        }
        /// <summary>
        /// Only levels 0 to 3 are sent. Anything outside that range, such as 4 or -1, returns
        /// silently with no call and no error.
        /// </summary>
        public static void SetLCDBright(int Bright)
        {
            if (Bright > 3) return;
            if (Bright < 0) return;
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            // The checked level is written as an unsigned value, and only one byte is declared as
            // input, which holds 0 to 3.
            MarshalEx.WriteUInt32(lpSel, 0, (uint)Bright);
            KernelIoControl(IOCTL_HAL_LCD_BL, lpSel, 1, IntPtr.Zero, 0, ref nBytesReturned);
            MarshalEx.FreeHGlobal(lpSel);
        }
        /// <summary>
        /// Returns whatever the driver writes into the one requested byte of the backlight code, or
        /// 0 if it writes nothing.
        /// </summary>
        public static int GetLCDBrightStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_LCD_BL, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            return nReply;
        }
        /// <summary>
        /// Prints the nine non-reserved fields one per line, without labels. The order is the one
        /// written here, not the declaration order: AC status, backup flag, backup full life,
        /// backup percent, backup life, main flag, main full life, main percent, main life. Anyone
        /// reading the console output has to rely on this order.
        /// </summary>
        public static void PrintBatteryStatus()
        {
            SYSTEM_POWER_STATUS_EX man = new SYSTEM_POWER_STATUS_EX();
            GetSystemPowerStatusEx(ref man, true);
            Console.WriteLine(man.ACLineStatus);
            Console.WriteLine(man.BackupBatteryFlag);
            Console.WriteLine(man.BackupBatteryFullLifeTime);
            Console.WriteLine(man.BackupBatteryLifePercent);
            Console.WriteLine(man.BackupBatteryLifeTime);
            Console.WriteLine(man.BatteryFlag);
            Console.WriteLine(man.BatteryFullLifeTime);
            Console.WriteLine(man.BatteryLifePercent);
            Console.WriteLine(man.BatteryLifeTime);
        }
        /// <summary>
        /// charge is true only when ACLineStatus is 1, which the platform uses for on-line; 0
        /// (off-line) and 255 (unknown) both give false. bttry receives BatteryLifePercent
        /// unchanged, so it can be 255 when the platform does not know the level. The call's own
        /// result is not checked.
        /// </summary>
        public static void GetPowerStatus(ref bool charge, ref int bttry)
        {
            
            SYSTEM_POWER_STATUS_EX man = new SYSTEM_POWER_STATUS_EX();
            GetSystemPowerStatusEx(ref man, true);
            charge = (man.ACLineStatus == 1);
            bttry = man.BatteryLifePercent;
        }
        /// <summary>
        /// The test runs the other way round from the other status methods: a returned 0 gives
        /// true. Because the output buffer is zeroed first, a call that writes nothing also returns
        /// true.
        /// </summary>
        public static bool GetSDCardStatus()
        {
            uint nBytesReturned = 0;

            lpSel = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel, 0, 0xff);
            lpSel1 = MarshalEx.AllocHGlobal(4);
            MarshalEx.WriteInt32(lpSel1, 0, 0);
            KernelIoControl(IOCTL_HAL_SDCARD_DETECT, lpSel, 1, lpSel1, 1, ref nBytesReturned);
            int nReply = MarshalEx.ReadInt32(lpSel1, 0);
            MarshalEx.FreeHGlobal(lpSel);
            MarshalEx.FreeHGlobal(lpSel1);
            if (nReply.Equals(0))
                return true;
            else
                return false;
        }
    }
}
