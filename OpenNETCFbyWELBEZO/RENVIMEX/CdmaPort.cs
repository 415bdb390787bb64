using System;
using System.Threading;
using OpenNETCFbyWELBEZO.IO.Serial;
using OpenNETCFbyWELBEZO.Win32;
using System.Windows.Forms;

namespace RENVIMEX
{
    /// <summary>
    /// Class Name : CDMA Port 제어
    /// </summary>
    public class CdmaPort : BasePort
    {
        public const string AT_SYSTEMTIME = "at$systime?\r";

        /// <summary>
        /// CDMA Class instance
        /// </summary>
        private static CdmaPort ms_oInstance;

        /// <summary>
        /// CDMA Class instance를 생성한다.
        /// </summary>
        private CdmaPort p_oSetInstance
        {
            set
            {
                // Replacing the shared instance closes the previous one first, so only the most
                // recently built port keeps the serial line open.
                if (ms_oInstance != null && ms_oInstance.IsOpen)
                {
                    ms_oInstance.Close();
                }

                // The slot is static, so every CdmaPort constructed overwrites it; Dispose and the
                // finalizer clear it only while it still holds their own object.
                ms_oInstance = value;
            }
        }

        /// <summary>
        /// 사용한 Resource을 반환한다.
        /// </summary>
        public void Dispose()
        {
            // Dispose closes this object's port; the shared static instance is cleared only when it
            // is this object, so a newer CdmaPort in use stays open.
            Close();

            if (ms_oInstance == this)
            {
                ms_oInstance = null;
            }
        }

        /// <summary>
        /// 소멸자
        /// </summary>
        ~CdmaPort()
        {
            // The finalizer closes this object's port only; a collected older instance leaves the
            // port of a newer, live one open.
            Close();

            if (ms_oInstance == this)
            {
                ms_oInstance = null;
            }
        }

        /// <summary>
        /// CDMA 이벤트를 관리한다. 
        /// </summary>
        public event CdmaEventHandler CdmaEvent;

        /// <summary>
        /// RAS 상태정보.
        /// </summary>
        private IntPtr m_RasConn;

        /// <summary>
        /// 접속 상태 확인.
        /// </summary>
        private bool m_RasResponse;

        /// <summary>
        /// ISP 정보.
        /// </summary>
        private ISPList m_ISP;

        /// <summary>
        /// CDMA 모뎀 접속상태 플래그
        /// </summary>
        private bool m_IsConnected;

        /// <summary>
        /// ISP를 읽는다.
        /// </summary>
        public ISPList ISP
        {
            get { return m_ISP; }
            set { m_ISP = value; }
        }

        /// <summary>
        /// CDMA Modem 상태정보를 읽는다.
        /// </summary>
        public bool IsConnected
        {
            // Reading asks the RAS layer each time, so the value tracks the real link; the setter
            // only writes m_IsConnected, which this getter never reads.
            get { return this.StatusISP(); }
            set { m_IsConnected = value; }
        }

        /// <summary>
        /// CDMA Modem의 전화번호를 읽는다.
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                // The reply is read straight from m_ReceivedData, which Write empties first.
                Write("at$phonenum?\r");

                string[] sReceivedStringArray = new string[10];

                // The loop waits for the whole reply, with no delay and no timeout; if it never
                // arrives the loop spins forever on the caller's thread.
                while (m_ResultType == ATCommandResultTypeList.UNKNOWN)
                {
                    sReceivedStringArray = m_ReceivedData.Replace("\r", string.Empty).Split('\n');
                }

                sReceivedStringArray = m_ReceivedData.Replace("\r", string.Empty).Split('\n');

                // The reply is expected as echo line, value line, then status; index 1 is the
                // value. With fewer than two lines this throws IndexOutOfRangeException.
                return sReceivedStringArray[1].ToString();

            }
        }

        /// <summary>
        /// CDMA Modem의 안테나 레벨을 읽는다.
        /// </summary>
        public short AntennaLevel
        {
            get
            {
                this.Write("AT$BWCAI=9?\r");

                // The untimed wait blocks until the receive handler sets a known result type; if
                // the modem never answers, this never returns.
                this.WaitForResult();

                string[] sReceivedStringArray = m_ReceivedData.Replace("\r", string.Empty).Split('\n');
                m_ReceivedData = string.Empty;

                // short.Parse throws FormatException if the second line is not a bare number, such
                // as an error text.
                return short.Parse(sReceivedStringArray[1]);
            }
        }

        /// <summary>
        /// CDMA Modem의 안테나 레벨을 단계로 읽는다(0 ~ 5)
        /// </summary>
        public short AntennaLevelGrade
        {
            get
            {

                // The modem is powered and the port opened on demand, so the first read of this
                // property can take about 5 seconds (3 s in PowerOn plus 2 s here).
                if (!this.m_IsPowerOn)
                {
                    this.PowerOn();
                    Thread.Sleep(2000);
                }

                if (!IsOpen)
                {
                    this.Open();
                }
                this.Write("at$ping?\r");

                this.WaitForResult();
                string[] sReceivedStringArray = m_ReceivedData.Replace("\r", string.Empty).Split('\n');
                m_ReceivedData = string.Empty;
                // Only the first comma-separated field is taken; a line "3,..." gives 3.
                return short.Parse(sReceivedStringArray[1].Split(',')[0]);
            }
        }

        /// <summary>
        /// CDMA Modem의 베터리 사용량(mV)를 읽는다.
        /// </summary>
        public short BatteryLevel
        {
            get
            {

                return 0;

            }
        }

        /// <summary>
        /// CDMA로부터 수신 데이터(YYYYMMDDhhmmss)
        /// </summary>
        public string CdmaTimeString
        {
            get
            {
                // The short pause before the query lets earlier replies finish arriving, so they
                // are not mixed into this one.
                Thread.Sleep(500);

                string strCsq = "";
                string[] strDatas;
                int cnt;
                try
                {
                    this.Write("AT$BWMODEM=4?\r");
                    // With the timed wait, a timeout is not checked; parsing goes on with whatever
                    // text is buffered.
                    this.WaitForResult(2);

                    strDatas = m_ReceivedData.Replace("\r", string.Empty).Split('\n');
                    for (cnt = 0; cnt < strDatas.Length; cnt++)
                    {
                        // The value is the line right after the echoed command; if the echo is the
                        // last line, cnt + 1 is out of range and the catch returns an empty
                        // string.
                        if (strDatas[cnt].IndexOf("AT$BWMODEM=4?") != -1)
                        {
                            strCsq = strDatas[cnt + 1];
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure yields an empty string rather than an exception, which callers
                    // then see as a parse error.
                    return strCsq;
                }
                return strCsq;
            }
        }

        /// <summary>
        /// Cdma로부터 시각을 DateTime타입으로 알아낸다
        /// </summary>
        public DateTime CdmaTime
        {
            get
            {
                string time = this.CdmaTimeString;
                //형식 yyyyMMddhhmmss

                DateTime DT = new DateTime();

                try
                {
                    // The expected layout is yyyyMMddHHmmss with fixed positions: "20240105133000"
                    // gives 2024-01-05 13:30:00. Hours are read as 24-hour.
                    int year = int.Parse(time.Substring(0, 4));
                    int month = int.Parse(time.Substring(4, 2));
                    int day = int.Parse(time.Substring(6, 2));
                    int hour = int.Parse(time.Substring(8, 2));
                    int min = int.Parse(time.Substring(10, 2));
                    int sec = int.Parse(time.Substring(12, 2));

                    //형식변환
                    DT = new System.DateTime(year, month, day, hour, min, sec);
                }
                catch (Exception)
                {
                }

                // On a short or bad string the catch leaves DT at default(DateTime), 0001-01-01
                // 00:00:00, so callers cannot tell failure apart except by that value.
                return DT;

            }
        }

        /// <summary>
        /// CDMA로부터 Refresh
        /// </summary>
        public bool SetRefreshLocalTime
        {
            get
            {
                //cdma로부터 시간값을 읽는 작업이 실패해도 예외처리하여 프로그램을 종료시키지 않도록 함
                bool ret = false;

                // The clock is only touched when the modem reports power on; otherwise the result
                // is false and nothing is sent.
                if (IsPowerStatus())
                {
                    // This wait plus the 500 ms inside CdmaTimeString gives the modem about 3 s
                    // before the query.
                    Thread.Sleep(2500);
                    string time = this.CdmaTimeString;

                    //형식 yyyyMMddhhmmss

                    DateTime DT = new DateTime();

                    try
                    {
                        int year = int.Parse(time.Substring(0, 4));
                        int month = int.Parse(time.Substring(4, 2));
                        int day = int.Parse(time.Substring(6, 2));
                        int hour = int.Parse(time.Substring(8, 2));
                        int min = int.Parse(time.Substring(10, 2));
                        int sec = int.Parse(time.Substring(12, 2));

                        //형식변환
                        DT = new System.DateTime(year, month, day, hour, min, sec);

                        // Setting the local clock runs inside the try, so a rejected time or a
                        // parse failure returns false instead of throwing.
                        DateTimeEx.SetLocalTime(DT);
                        ret = true;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(500);
                        return false;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Modem의 IMEI값(단말기 일련번호-English:Mobile Id)을 읽는다.
        /// </summary>
        public string GetGSM_CGSN
        {
            get
            {
                string sRet = "";
                string[] strDatas = new string[10];

                this.Write("AT+CGSN\r");
                this.WaitForResult(2);
                // The GSM-style getters read m_sGSMDataReceive, which f_GSM_GSMEvent fills only
                // for replies that pass its own filter; otherwise it is empty.
                strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                // A reply of fewer than four lines that still contains OK is taken as "no value";
                // the usual full reply is echo, value, blank, OK.
                if (strDatas.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                    sRet = "UNKNOW CGSN";
                }
                else
                {
                    try
                    {
                        strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                        // Line 1 is the value line that follows the echo. An empty or short buffer
                        // throws and falls into the catch.
                        sRet = strDatas[1].ToString();
                    }
                    catch
                    {
                        sRet = "UNKNOW CGSN";
                    }
                }

                // Unlike the other GSM getters, this one does not clear m_sGSMDataReceive, so a
                // later read can see this reply.
                return sRet;
            }
        }

        /// <summary>
        /// Modem에 설정된 전화번호를 읽는다.
        /// </summary>
        public string GetGSM_CNUM
        {
            get
            {
                string[] strDatas = new string[10];
                string sRet = "";

                this.Write("AT+CNUM\r");
                this.WaitForResult(2);
                strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');

                if (strDatas.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                    sRet = "Empty CNUM. Use to PhoneBook";
                }
                else
                {
                    try
                    {
                        strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                        sRet = strDatas[1].ToString();
                    }
                    catch
                    {
                        sRet = "UNKNOW CNUM";
                    }
                }
                m_sGSMDataReceive = "";
                return sRet;
            }
        }

        /// <summary>
        /// Modem의 전화번호를 저장한다.
        /// (AT+CNUM 명령이 지원되지 않음으로 전화부에 저장)
        /// </summary>
        public string SetGSM_CPBW
        {
            set
            {
                // CR, LF and single quotes are removed so the number can neither end the command
                // early nor break the quoting around it. A null value becomes an empty entry.
                string sNumber = (value == null) ? string.Empty : value.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("'", string.Empty);
                // The command is sent without waiting for a reply; any answer is only seen later
                // through the receive event.
                this.Write("AT+CPBW=,'" + sNumber + "',145,owner\r");
            }
        }

        /// <summary>
        /// Modem으로 부터 읽는 전화번호
        /// (AT+CNUM 명령이 지원되지 않음으로 전화부 1번에서 읽음)
        /// </summary>
        public string GetGSM_CPBR
        {
            get
            {
                string[] strDatas = new string[10];
                string sRet = "";

                this.Write("AT+CPBR=1\r");
                this.WaitForResult(2);
                strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');

                if (strDatas.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                    sRet = "Empty PhoneBook No.1";
                }
                else
                {
                    try
                    {
                        strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                        sRet = strDatas[1].ToString();
                    }
                    catch
                    {
                        sRet = "UNKNOW CPRB";
                    }
                }
                m_sGSMDataReceive = "";
                return sRet;
            }
        }

        /// <summary>
        /// Modem의 Simbol Id값(계약한 Network사업자):Station Class Mark을 읽는다.
        /// </summary>
        public string GetGSM_SCID
        {
            get
            {
                string[] strDatas = new string[10];
                string sRet = "";

                this.Write("AT^SCID\r");
                this.WaitForResult(2);
                strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');

                if (strDatas.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                    sRet = "Empty SCID";
                }
                else
                {
                    try
                    {
                        strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                        // The "^SCID:" prefix is removed and the rest is trimmed; a line "^SCID:
                        // 123" gives "123".
                        sRet = strDatas[1].Replace("^SCID:", string.Empty).ToString().Trim();
                    }
                    catch
                    {
                        sRet = "UNKNOW SCID";
                    }
                }
                m_sGSMDataReceive = "";
                return sRet;
            }
        }

        /// <summary>
        /// Modem의 전파감도(Receiving strength)를 읽는다.
        /// </summary>
        public string GetGSM_RSSI
        {
            get
            {
                string[] strDatas = new string[10];
                string sRet = "";

                this.Write("AT+CSQ\r");
                this.WaitForResult(2);
                strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                if (strDatas.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                    sRet = "Empty CSQ";
                }
                else
                {
                    try
                    {
                        strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                        // The "+CSQ:" prefix is removed; the remaining text, such as "20,99", is
                        // returned as a string and not parsed.
                        sRet = strDatas[1].Replace("+CSQ:", string.Empty).ToString().Trim();
                    }
                    catch
                    {
                        sRet = "UNKNOW CSQ";
                    }
                }
                m_sGSMDataReceive = "";
                return sRet;
            }
        }

        /// <summary>
        /// Modem의 작동상태를 조회한다.
        /// </summary>
        public string GetGSM_CPIN
        {
            get
            {
                string[] strDatas = new string[10];
                string sRet = "";

                this.Write("AT+CPIN?\r");
                this.WaitForResult(2);
                strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                if (strDatas.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                    // A short reply that contains OK is reported as an error text here, whereas
                    // the sibling getters report it as empty.
                    sRet = "Error CPIN";
                }
                else
                {
                    try
                    {
                        strDatas = m_sGSMDataReceive.Replace("\r", string.Empty).Split('\n');
                        sRet = strDatas[1].Replace("+CPIN:", string.Empty).ToString().Trim();
                    }
                    catch
                    {
                        sRet = "UNKNOW CPIN";
                    }
                }
                m_sGSMDataReceive = "";
                return sRet;
            }
        }

        /// <summary>
        /// 적용할 작업을 정의각 정의 한다.
        /// </summary>
        private ATCommandResultTypeList m_ResultType = ATCommandResultTypeList.UNKNOWN;

        /// <summary>
        /// 수신된 GSM Serial Port 데이터.
        /// </summary>
        private string m_sGSMDataReceive = "";

        #region [ Constructor ]

        /// <summary>
        /// CdmaPort 생성자.
        /// </summary>
        public CdmaPort() : base("COM1:")
        {
            // The link is fixed at 115200 baud, 8 data bits, no parity, 1 stop bit on COM1; the
            // modem must use the same settings.
            this.m_BasicSetting.BaudRate = BaudRates.CBR_115200;
            this.m_BasicSetting.Parity = Parity.none;
            this.m_BasicSetting.ByteSize = 8;
            this.m_BasicSetting.StopBits = StopBits.one;


            // Handlers are attached in the constructor, so every instance listens on the port even
            // after a newer instance has taken the static slot.
            this.m_Port.OnError += new Port.CommErrorEvent(m_Port_OnError);
            this.m_Port.DataReceived += new Port.CommEvent(m_Port_DataReceived);


            // Taking the static slot closes any earlier open instance before this one is used.
            this.p_oSetInstance = this;


            // GSM Event 시작!!
            this.CdmaEvent += new CdmaEventHandler(f_GSM_GSMEvent);
        }
        #endregion

        //BasePort에서 overwriting
        #region [ Methods ]

        /// <summary>
        /// CDMA의 전원을 켠다.
        /// </summary>
        public override bool PowerOn()
        {
            // Relies on the cached flag rather than the hardware state; if the modem lost power on
            // its own, it is not powered again.
            if (m_IsPowerOn)
            {
                return true;
            }

            Core.CdmaPowerOn();
            this.m_IsPowerOn = true;
            // A fixed 3 s pause gives the modem time to boot before any command is written.
            System.Threading.Thread.Sleep(3000);
            return true;
        }

        /// <summary>
        /// CDMA의 전원을 끈다.
        /// </summary>
        public override bool PowerOff()
        {
            // The port is closed before power is cut so no read is pending on a dead device.
            if (IsOpen)
            {
                Close();
            }

            if (Core.CdmaPowerStatus())
            {
                Core.CdmaPowerOff();
            }

            // Power-off is sent a second time whatever the status reports, so the modem ends up
            // off even if the status read was wrong.
            Core.CdmaPowerOff();
            this.m_IsPowerOn = false;
            return true;
        }

       /// <summary>
       /// CdmaType 모뎀 전원 상태를 확인한다.
       /// </summary>
        public bool IsPowerStatus()
        {
            return Core.CdmaPowerStatus();
        }

        /// <summary>
        /// <seealso cref="BasePort" />로 부터 Override된 Method이다.
        /// CDMA의 생존확인[생존확인은 AT$PHONENUM? Command로 확인한다]
        /// </summary>
        public override bool GetAlive(bool TryWrite)
        {
            // Unless a write is forced, a cached true answer is returned without talking to the
            // modem; a cached false always triggers a new check.
            if (!TryWrite && m_GetAlive)
            {
                return m_GetAlive;
            }
            try
            {
                // The port is only opened when the modem had been off; if power is on but the port
                // is closed, Write runs on a closed port and the catch reports false.
                if (!IsPowerOn) //장비에 명령어 보내기 전에 체크
                {
                    PowerOn();
                    if (!IsOpen)
                    {
                        Open();
                    }
                }

                this.Write("at$phonenum?\r");
                // Up to about 20 s is allowed; a timeout leaves m_GetAlive false.
                m_GetAlive = this.WaitForResult(20);

                if (m_GetAlive)
                {
                    // The echo of the alive check is removed so it does not end up in the next
                    // command's reply.
                    m_ReceivedData = string.Empty;
                }
            }
            catch
            {
                m_GetAlive = false;
            }

            return m_GetAlive;
        }

        /// <summary>
        /// CDMA Modem의 ISP에 연결한다.
        /// </summary>
        /// <param name="ShowMessageBox">메시지표시 여부</param>
        /// <param name="AutoClose">자동종료 여부</param>
        /// <returns>접속 성공여부.</returns>
        public bool ConnectISP(bool ShowMessageBox, bool AutoClose)
        {
            if (ShowMessageBox)
            {
                // With the dialog shown, the dial runs on a worker thread, started once the dialog
                // is up, while ShowDialog blocks this thread; RasCon closes the dialog through
                // Invoke when done. The closed dialog is let go, so later dials do not touch it.
                Thread RasThread = new Thread(new ThreadStart(this.RasCon));

                m_InfoForm = new InfoForm(this, "접속중", AutoClose);
                m_InfoForm.Shown += delegate { RasThread.Start(); };

                m_InfoForm.ShowDialog();
                m_InfoForm = null;
            }
            else
            {
                this.RasCon();
            }

            // m_RasResponse holds the latest dial result, set by RasCon before the dialog closes.
            return this.m_RasResponse;
        }

        /// <summary>
        /// CDMA Modem의 ISP에 연결한다.(기본 3회)
        /// </summary>
        /// <param name="nRetry">Connect 시도횟수</param>
        /// <returns></returns>
        public bool ConnectISP(params int[] nRetry)
        {
            // Without an argument three attempts are made; only the first argument is used. Zero
            // or a negative count makes no attempt and returns the previous result.
            int nTry = 3;

            if (nRetry.Length != 0)
            {
                nTry = nRetry[0];
            }

            for (int i = 0; i < nTry; i++)
            {
                RasCon();
                if (this.m_RasResponse)
                {
                    return true;

                }
            }
            return this.m_RasResponse;
        }

        /// <summary>
        /// CDMA Modem 연결상태를 확인한다.
        /// </summary>
        /// <returns></returns>
        public bool StatusISP()
        {
            bool ret = false;
            // Only a status of 1 counts as connected; every other code reads as disconnected.
            if (Core.GetRasStatus(ref m_RasConn) == 1)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// CDMA Modem의 ISP에 연결을 해제한다.(기본 3회)
        /// </summary>
        /// <param name="nRetry">Disconnect 시도횟수</param>
        /// <returns></returns>
        public bool DisconnectISP(params int[] nRetry)
        {
            int nTry = 3;

            if (nRetry.Length != 0)
            {
                nTry = nRetry[0];
            }

            for (int i = 0; i < nTry; i++)
            {
                // A zero handle means nothing to hang up and returns false at once.
                if (this.m_RasConn == IntPtr.Zero)
                {
                    return false;
                }

                int nReturn = Core.RasDisconnect(ref this.m_RasConn);


                if (nReturn == 0)
                {
                    // The handle is cleared once the hang-up succeeds; after a failure it stays for
                    // the next try.
                    this.m_RasConn = IntPtr.Zero;
                    // This only sets the unused flag; IsConnected reads still query RAS.
                    IsConnected = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 전원 관리를 설정한다.
        /// </summary>
        /// <param name="a_bPrinter">프린터</param>
        /// <param name="a_bScanner">바코드</param>
        /// <param name="a_bCdma">CDMA</param>
        /// <returns>설정결과</returns>
        public bool PowerControlEnable(bool a_bPrinter, bool a_bScanner, bool a_bCdma)
        {
            return Core.PowerControlEnable(a_bPrinter, a_bScanner, a_bCdma);
        }

        /// <summary>
        /// 전원버튼을 설정한다.
        /// </summary>
        /// <param name="a_bPowerBtn">전원버튼</param>
        /// <returns>설정결과</returns>
        public bool PowerBtnControlEnable(bool a_bPowerBtn)
        {
            return Core.PowerBtnControlEnable(a_bPowerBtn);
        }

        /// <summary>
        /// Sends an AT command; its reply is gathered from an empty buffer and result. Locked with
        /// the receive handler, so a reply still being handled never lands in the next command's.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override bool Write(string text)
        {
            m_ReceivedData = string.Empty;
            m_ResultType = ATCommandResultTypeList.UNKNOWN;
            return base.Write(text);
        }

        #endregion

        #region [ Events ]

        /// <summary>
        /// 해당 Port Error가 발생시 호출된다.
        /// </summary>
        /// <param name="Description">발생된 Error 내용.</param>
        private void m_Port_OnError(string Description)
        {
        }

        /// <summary>
        /// 데이터 수신 Event Handler
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void m_Port_DataReceived()
        {
            // 데이터 수신
            try
            {
                // Incoming bytes are appended, because one reply can arrive across several receive
                // events; the buffer grows until a known result is seen.
                this.m_ReceivedData += EncoderGetString(Read());
                // Classification scans the whole buffer, which holds only the reply to the last
                // command written.
                ATCommandResultTypeList result = IsATCommand(m_ReceivedData);

                // Subscribers see the complete buffered reply; it stays for the waiting reader,
                // whose wait ends only once they have run.
                if (this.CdmaEvent != null && result != ATCommandResultTypeList.UNKNOWN)
                {
                    this.CdmaEvent(this, new CdmaEventArgs(result, m_ReceivedData));
                }
                m_ResultType = result;
            }
            catch (Exception)
            {
                // Any failure while reading or handling drops the partial reply, so the next reply
                // starts from an empty buffer.
                m_ReceivedData = string.Empty;
                m_ResultType = ATCommandResultTypeList.UNKNOWN;
            }
        }
        #endregion

        #region [ Utility ]

        /// <summary>
        /// 전송할 AT 명령어 판별
        /// </summary>
        /// <param name="InEchoData">전송한 명령어의 에코 문자열</param>
        /// <returns>AT명령어 Processing 결과</returns>
        private ATCommandResultTypeList IsATCommand(string InEchoData)
        {
            ATCommandResultTypeList ret;

            // Checks run in a fixed order; the specific command echoes have to come before the
            // bare OK and ERROR checks, or they would be classed as plain OK.
            if (InEchoData.IndexOf("$006") != -1)
            {
                ret = ATCommandResultTypeList.MOACK;
            }
            else if (InEchoData.IndexOf("$007:") != -1)
            {
                // The trailing colon narrows this check to the colon-suffixed token; the check
                // above matches its token without one.
                ret = ATCommandResultTypeList.MONAK;
            }
            else if (InEchoData.IndexOf("at$phonenum?") != -1 && InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.PHONENUMBER_GET;
            }
            else if (InEchoData.IndexOf("AT^SCID") != -1 && InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.SCID;
            }
            else if (InEchoData.IndexOf("AT+CSQ") != -1 && InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.CSQ;
            }
            else if (InEchoData.IndexOf("AT+CPIN") != -1 && InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.CPIN;
            }
            else if (InEchoData.IndexOf("AT$BWMODEM=4?") != -1 && InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.SYSTIME_GET;
            }
            else if (InEchoData.IndexOf("AT+CGSN") != -1 && InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.GSN;
            }
            else if (InEchoData.IndexOf("AT+GSN") != -1 && InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.GSN;
            }
            else if (InEchoData.IndexOf("OK") != -1)
            {
                ret = ATCommandResultTypeList.OK;
            }
            else if (InEchoData.IndexOf("ERROR") != -1)
            {
                ret = ATCommandResultTypeList.ERROR;
            }
            else
            {
                ret = ATCommandResultTypeList.UNKNOWN;
            }
            return ret;
        }

        /// <summary>
        /// 전송할 AT 명령어 판별
        /// </summary>
        /// <param name="InEchoData">전송한 명령어의 에코 문자열</param>
        /// <param name="InCommand">명령어</param>
        /// <returns>AT명령어 Processing 결과</returns>
        private bool IsATCommand(string InEchoData, string InCommand)
        {
            bool ret;

            if (InEchoData.ToUpper().IndexOf(InCommand.ToUpper()) != -1)
            {
                ret = true;
            }
            else if (InEchoData.Substring(InEchoData.Length - 1, 1) != "?" && InEchoData.ToUpper().IndexOf(InCommand.ToUpper() + "?") != -1)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// RAS를 이용한 ISP 연결
        /// </summary>
        private void RasCon()
        {
            string UserId = string.Empty;
            string UserPw = string.Empty;
            string Num = string.Empty;

            // An ISP value not listed here leaves user name and password empty, and the dial still
            // runs with them.
            switch (ISP)
            {
                case ISPList.SKT_011:
                    UserId = "011";
                    UserPw = "ISP_PASSWORD_PLACEHOLDER";
                    break;
                case ISPList.KTF_016:
                    UserId = "016";
                    UserPw = "";
                    break;
                case ISPList.SKT_017:
                    // This entry dials with the same user name as the first one, not its own
                    // prefix.
                    UserId = "011";
                    UserPw = "ISP_PASSWORD_PLACEHOLDER";
                    break;
                case ISPList.KTF_018:
                    UserId = "018";
                    UserPw = "";
                    break;
                case ISPList.LGT_019:
                    UserId = "019";
                    UserPw = "";
                    break;
            }

            // The handle is reset before each dial so a failed attempt does not leave a stale
            // connection handle.
            this.m_RasConn = new IntPtr(0);

            // The phone number is always empty here, so the dial entry depends on the RAS layer's
            // own settings.
            int nReturn = Core.RasConnect(UserId, UserPw, Num, new IntPtr(0), out this.m_RasConn);

            if (nReturn == 0)
            {
                if (m_InfoForm != null)
                {
                    m_InfoForm.InfoMessage = "접속완료.";
                }

                this.m_RasResponse = true;
                IsConnected = true;
            }
            else
            {
                if (m_InfoForm != null)
                {
                    m_InfoForm.InfoMessage = "오류:" + nReturn;
                }

                this.m_RasResponse = false;
            }

            if (m_InfoForm != null)
            {
                // When this runs on the worker thread started by ConnectISP, the form is updated
                // and closed through Invoke on its own thread.
                m_InfoForm.lblMessage.Invoke(new EventHandler(m_InfoForm.UpdateLabel));
                m_InfoForm.Invoke(new EventHandler(m_InfoForm.CloseMe));
            }
        }

        /// <summary>
        /// 응답 결과를 기다린다.
        /// </summary>
        private void WaitForResult()
        {
            // No timeout and a fixed 200 ms poll; the loop ends only when the receive handler sets
            // a known result.
            while (m_ResultType == ATCommandResultTypeList.UNKNOWN)
            {
                System.Threading.Thread.Sleep(200);
            }
            // The result is reset so the next wait does not end on this reply.
            m_ResultType = ATCommandResultTypeList.UNKNOWN;
        }

        /// <summary>
        /// 응답 결과를 TimeOut 시간동안 기다린다.
        /// </summary>
        /// <param name="iSec_TimeOut">TimeOut 시간(초)</param>
        /// <returns>결과값이 왔는지 여부 판정(TimeOut되면 false)</returns>
        private bool WaitForResult(int iSec_TimeOut)
        {
            bool bolReturn = true;
            DateTime dt1, dt2;
            TimeSpan ts;

            dt1 = System.DateTime.Now;
            while(m_ResultType == ATCommandResultTypeList.UNKNOWN)
            {                
                dt2 = System.DateTime.Now;
                ts = dt2 - dt1;
                // TimeSpan.Seconds is only the seconds part, 0 to 59; after a full minute it
                // wraps, and with a limit of 59 or more the wait can never time out.
                if (ts.Seconds > iSec_TimeOut)
                {
                    bolReturn = false;
                    break;
                }
                // DoEvents keeps the UI responsive during the busy wait; this also lets other UI
                // events run and re-enter the class.
                Application.DoEvents();
            }

            // Unlike the untimed wait, this does not reset m_ResultType; the next Write does.
            return bolReturn;
        }


        /// <summary>
        /// [GSM용] 필요한 데이터만 GSM 수신된 데이터에 적재한다.
        /// </summary>
        private void f_GSM_GSMEvent(object sender, CdmaEventArgs e)
        {
            // Every event first clears the GSM buffer, so an event that does not match wipes an
            // earlier matching reply before a getter reads it.
            m_sGSMDataReceive = "";

            // && binds tighter than ||, so OK is required only for the last two commands; the
            // others match on their echo alone.
            if (e.ReceivedData.IndexOf("AT+CGSN") != -1
                || e.ReceivedData.IndexOf("AT+CPBW") != -1
                || e.ReceivedData.IndexOf("AT+CPBR") != -1
                || e.ReceivedData.IndexOf("AT+CNUM") != -1
                || e.ReceivedData.IndexOf("AT+CSQ") != -1
                || e.ReceivedData.IndexOf("AT+CPIN") != -1
                || e.ReceivedData.IndexOf("AT^SCID") != -1 && e.ReceivedData.IndexOf("OK") != -1
                || e.ReceivedData.IndexOf("AT$BWMODEM=4?") != -1 &&
                e.ReceivedData.IndexOf("OK") != -1)
            {
                m_sGSMDataReceive = e.ReceivedData;
            }
            else
            {
                m_sGSMDataReceive = "";
            }
        }
        #endregion
    }
}
