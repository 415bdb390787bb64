/*
 * Drives a modem over a serial port with text AT commands, and dials and hangs up a RAS data
 * connection through Core. Write clears the shared reply buffer and result before each command.
 * The serialized receive handler appends incoming chunks, classifies the text, raises ModemDmEvent
 * and then publishes the result. Query properties then wait on that result and parse the second
 * line of the reply. Its own subscriber, f_GSM_GSMEvent, copies the replies that echo a GSM
 * command into m_sGSMDataReceive, and the GetGSM_ properties read that field instead of the raw
 * buffer.
 */
namespace RENVIMEX
{
    using System;
    using System.Runtime.CompilerServices;
    using Microsoft.WindowsCE.Forms;
    using OpenNETCFbyWELBEZO.IO.Serial;
    using System.Windows.Forms;

    /// <summary>
    /// CdmaPort에 대한 요약 설명입니다.
    /// </summary>
    public class ModemDMPort : BasePort
    {
        public const string AT_SYSTEMTIME = "at$systime?\r";

        /// <summary>
        /// Only the most recently constructed port is registered here; each two-argument
        /// construction closes the previously registered port if it is open. Dispose and the
        /// finalizer close their own port and clear the registration only when it is theirs.
        /// </summary>
        private static ModemDMPort ms_oInstance;

        /// <summary>
        /// Result of the latest reply. Write and WaitForResult() reset it to UNKNOWN, the receive
        /// handler sets it, and both WaitForResult overloads poll it until it changes.
        /// </summary>
        private ATCommandResultTypeList m_ResultType = ATCommandResultTypeList.UNKNOWN;
        private BaudRates m_ModemDMPortBaudRates = BaudRates.CBR_115200;
        /// <summary>
        /// Holds the last recognised reply only if it echoes one of the GSM commands listed in
        /// f_GSM_GSMEvent; Write does not clear it, so a timed-out GetGSM_ query can read whatever
        /// an earlier event left here.
        /// </summary>
        private string m_sGSMDataReceive = "";
        /// <summary>
        /// Backing delegate for ModemDmEvent. The constructor subscribes f_GSM_GSMEvent first, so
        /// it runs before any outside subscriber.
        /// </summary>
        private ModemDmEventHandler m_GSMEvent;

        public ModemDMPort()
            : this("COM7:")
        {
        }

        /// <summary>
        /// The field initializer runs before this body, so m_ModemDMPortBaudRates is 115200 here
        /// and both branches copy that value; only the BaudRates setter changes it afterwards.
        /// </summary>
        public ModemDMPort(string PortName)
            : base(PortName)
        {
            
            // LifeBook, E750(BenQ)도 9600설정해야 정상 작동된다.
            if (m_ModemDMPortBaudRates == BaudRates.CBR_9600)
                m_BasicSetting.BaudRate = BaudRates.CBR_9600; 
            else
                m_BasicSetting.BaudRate = m_ModemDMPortBaudRates;   


            m_BasicSetting.Parity = Parity.none;
            m_BasicSetting.ByteSize = 8;
            m_BasicSetting.StopBits = StopBits.one;

            // Replies are gathered through these events rather than by reading after each write;
            // the DataReceived handler is what moves m_ResultType out of UNKNOWN.
            m_Port.OnError += new Port.CommErrorEvent(m_Port_OnError);
            m_Port.DataReceived += new Port.CommEvent(m_Port_DataReceived);
            // Hardware and XON/XOFF flow control stay off, and errors do not abort transfers, so a
            // stalled line does not block writes.
            m_DetailedSetting.TxContinueOnXOff = true;
            m_DetailedSetting.RTSControl = RTSControlFlows.disable;
            m_DetailedSetting.DTRControl = DTRControlFlows.disable;
            m_DetailedSetting.AbortOnError = false;

            
            // Registers this port, closing the previously registered one if it is open.
            this.p_oSetInstance = this;

            m_GSMEvent += new ModemDmEventHandler(f_GSM_GSMEvent);


        }

        /// <summary>
        /// 이전 인스턴스의 포트를 닫고 현재 인스턴스로 교체한다.
        /// </summary>
        private ModemDMPort p_oSetInstance
        {
            set
            {
                if (ms_oInstance != null && ms_oInstance.IsOpen) ms_oInstance.Close();
                ms_oInstance = value;
            }
        }

        public void Dispose()
        {
            Close();
            if (ms_oInstance == this) ms_oInstance = null;
        }

        ~ModemDMPort()
        {
            Close();
            if (ms_oInstance == this) ms_oInstance = null;
        }

        public event ModemDmEventHandler ModemDmEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_GSMEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_GSMEvent -= value;
            }
        }

        /// <summary>
        /// CDMA 전원을 켠다.(네트웍에 등록된다.)
        /// </summary>
        /// <returns></returns>
        public override bool PowerOn()
        {
            // Repeated calls skip the power-on and the 3-second wait once m_IsPowerOn is set.
            if (m_IsPowerOn) return true;
            Core.CdmaPowerOn();
            m_IsPowerOn = true;

            // Gives the modem 3 seconds after power-on before any command is sent.
            System.Threading.Thread.Sleep(3000);
            return true;
        }

        /// <summary>
        /// CDMA 전원을 끈다.(네트웍에서 등록을 취소한다.)
        /// </summary>
        /// <returns></returns>
        public override bool PowerOff()
        {
            // The port is closed before the modem loses power.
            if (this.IsOpen) this.Close();
            if (Core.CdmaPowerStatus()) Core.CdmaPowerOff();

            Core.CdmaPowerOff();
            m_IsPowerOn = false;
            return true;
        }

        public bool IsPowerStatus()
        {
            return Core.CdmaPowerStatus();
        }

        /// <summary>
        /// CDMA 모뎀이 살아(AT Echo) 있는지 조사한다.
        /// </summary>
        /// <param name="TryWrite"></param>
        /// <returns></returns>
        public override bool GetAlive(bool TryWrite)
        {
            // Without TryWrite, a modem that has already answered is not probed again; a false
            // cached value still leads to a new probe.
            if (!TryWrite && m_GetAlive) return m_GetAlive;
            try
            {
                // Comport가 오픈되지 않은상태에서 AT명령을 내리면 Exception발생함
                if (!this.IsPowerOn)
                {
                    PowerOn();
                    // The port is opened only inside the not-powered branch, so the write below
                    // assumes an already powered modem already has its port open.
                    if (!this.IsOpen) Open();
                }

                Write("at$phonenum?\r");
                // Any recognised reply, including ERROR, counts as alive; no reply within about 20
                // seconds gives false.
                m_GetAlive = WaitForResult(20);// 응답주기가 8~10초 가까이 소요된다.
                if (m_GetAlive)
                {
                    m_ReceivedData = string.Empty;
                }
            }
            catch
            {
                // 아직 Write하고 OK가 들어온 이벤트 처리가 아닌것 같다.
                m_GetAlive = false;
            }

            return m_GetAlive;
        }

        /// <summary>
        /// 모뎀의 전화번호를 조회한다.
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                Write("at$phonenum?\r");
                string[] line = new string[10];
                // Waits until the whole reply is buffered, then returns the second line, the one
                // after the echoed command.
                while (m_ResultType == ATCommandResultTypeList.UNKNOWN)
                {
                    line = m_ReceivedData.Replace("\r", String.Empty).Split('\n');
                }
                // Splits again after the loop, because the last pass may have run before the final
                // chunk arrived. With no reply this property never returns.
                line = m_ReceivedData.Replace("\r", String.Empty).Split('\n');
                // Index 1 is the line after the echoed command; a reply with fewer lines throws
                // IndexOutOfRangeException.
                return line[1].ToString();
            }
        }

        /// <summary>
        /// 안테나 레벨을 조회한다.
        /// </summary>
        public short AntennaLevel
        {
            get
            {
                Write("AT$BWCAI=9?\r");
                // Waits with no time limit and resets the result for the next command.
                WaitForResult();
                string[] line = m_ReceivedData.Replace("\r", String.Empty).Split('\n');
                // Clears the buffer before parsing returns, so the next query starts empty;
                // short.Parse throws on a non-numeric second line.
                m_ReceivedData = string.Empty;
                return short.Parse(line[1]);
            }
        }

        /// <summary>
        /// 안테나 레벨 등급을 조회한다.
        /// </summary>
        public short AntennaLevelGrade
        {
            get
            {
                // Gives 2 more seconds on top of PowerOn's own 3-second wait before the port is
                // opened.
                if (!m_IsPowerOn)
                {
                    PowerOn();
                    System.Threading.Thread.Sleep(2000);
                }
                if (!this.IsOpen) Open();

                Write("at$ping?\r");
                WaitForResult();
                string[] line = m_ReceivedData.Replace("\r", String.Empty).Split('\n');
                m_ReceivedData = string.Empty;
                // Only the first comma-separated field is used, e.g. a line "4,x" gives 4.
                return short.Parse(line[1].Split(',')[0]);
            }
        }

        public short BatteryLevel
        {
            get
            {
                // Always returns 0; no command is sent.
                return 0;
            }
        }

        /// <summary>
        /// CDMA 모뎀의 시간 문자열을 조회한다.
        /// </summary>
        public string CdmaTimeString
        {
            get
            {
                Write("AT$BWMODEM=4?\r");
                WaitForResult();
                string[] line = m_ReceivedData.Replace("\r", String.Empty).Split('\n');
                m_ReceivedData = string.Empty;
                return line[1];
            }
        }

        /// <summary>
        /// CDMA 모뎀의 시간을 조회한다.
        /// </summary>
        public DateTime CdmaTime
        {
            get
            {
                CdmaTimeString.Insert(4, "-");
                // Each CdmaTimeString read sends the command again and waits, so the six fields
                // come from six replies; they are read as yyyyMMddHHmmss digit positions 0-3, 4-5,
                // 6-7, 8-9, 10-11 and 12-13.
                int year = int.Parse(CdmaTimeString.Substring(0, 4));
                int month = int.Parse(CdmaTimeString.Substring(4, 2));
                int day = int.Parse(CdmaTimeString.Substring(6, 2));
                int hour = int.Parse(CdmaTimeString.Substring(8, 2));
                int minute = int.Parse(CdmaTimeString.Substring(10, 2));
                int second = int.Parse(CdmaTimeString.Substring(12, 2));
                return new DateTime(year, month, day, hour, minute, second);
            }
        }

        /// <summary>
        /// CDMA 네트웍 접속을 시작한다.
        /// </summary>
        /// <param name="ShowMessageBox">접속중 Message를 띤웠면 True</param>
        /// <returns>True:접속성공, False:접속실패</returns>
        public bool ConnectISP(bool ShowMessageBox, bool AutoClose)
        {
            if (ShowMessageBox)
            {
                // RasCon runs on a worker thread, started once the modal InfoForm is up, while the
                // form blocks this thread. RasCon closes the form through Invoke, so ShowDialog
                // returns after the attempt and m_RasResponse holds its result. The closed form is
                // let go, so later dials do not touch it.
                System.Threading.Thread thRasCon = new System.Threading.Thread(new System.Threading.ThreadStart(RasCon));
                m_InfoForm = new InfoForm(this, "접속중", AutoClose);
                m_InfoForm.Shown += delegate { thRasCon.Start(); };
                m_InfoForm.ShowDialog();
                m_InfoForm = null;
            }
            else
            {
                RasCon();
            }
            return m_RasResponse;
        }
            
        /// <summary>
        /// Bool형 매서드.
        /// CDMA 네트웍 접속을 시작한다.
        /// </summary>
        /// <param name="nRetry">접속 재시도 횟수</param>
        /// <returns>True:접속성공, False:접속실패</returns>
            // retry파라미터는 패킷접속시 retry확인용 파라미터이다.
        public bool ConnectISP(params int[] nRetry)
        {
            int Retry = 3;
            // Defaults to 3 attempts. A first argument of 0 or less skips the loop and returns the
            // previous m_RasResponse unchanged.
            if (nRetry.Length != 0) Retry = nRetry[0];
            for (int i = 0; i < Retry; i++)
            {
                RasCon();
                if (m_RasResponse) return true;
            }
            return m_RasResponse;
        }

        public bool StatusISP()
        {
			 
            bool IsStatus = false;
            // Only a status of 1 counts as connected; any other value gives false.
            if (Core.GetRasStatus(ref m_RasConn) == 1) IsStatus = true;
            else IsStatus = false;
             
            return IsStatus;
        }

        /// <summary>
        /// CDMA 네트웍 접속을 종료한다.
        /// </summary>
        /// <param name="nRetry">재시도 횟수</param>
        /// <returns>True:종료성공, False:종료실패</returns>
        public bool DisconnectISP(params int[] nRetry)
        {
            int Retry = 3;
            // Defaults to 3 attempts; only the first argument is used.
            if (nRetry.Length != 0) Retry = nRetry[0];

            for (int i = 0; i < Retry; i++)
            {
                // With no handle there is nothing to hang up, so it returns false at once.
                if (m_RasConn == IntPtr.Zero) return false;

                int ret = Core.RasDisconnect(ref m_RasConn);
                // The handle is cleared only once the hang-up succeeds, so a failed one is tried
                // again on the next pass.
                if (ret == 0)
                {
                    m_RasConn = IntPtr.Zero;
                    this.IsConnected = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Meter의 Power를 Control한다.
        /// </summary>
        /// <param name="a_bPrinter"></param>
        /// <param name="a_bScanner"></param>
        /// <param name="a_bCdma"></param>
        /// <returns></returns>
        public bool PowerControlEnable(bool a_bPrinter, bool a_bScanner, bool a_bCdma)
        {
            return Core.PowerControlEnable(a_bPrinter, a_bScanner, a_bCdma);
        }

        /// <summary>
        /// Meter의 Power Switch 기능을 제어한다. 
        /// </summary>
        /// <param name="a_bPowerBtn">False일때 전원Switch가 무시된다.</param>
        /// <returns></returns>
        public bool PowerBtnControlEnable(bool a_bPowerBtn)
        {
            return Core.PowerBtnControlEnable(a_bPowerBtn);
        }

        /// <summary>
        /// Sends an AT command; its reply is gathered from an empty buffer and result. Locked with
        /// the receive handler, so a reply still being handled never lands in the next command's.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Write(string text)
        {
            m_ReceivedData = string.Empty;
            m_ResultType = ATCommandResultTypeList.UNKNOWN;
            return base.Write(text);
        }

        private void m_Port_OnError(string Description)
        {
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void m_Port_DataReceived()
        {
            
            try
            {
                
                // Replies arrive in pieces, so each chunk is appended until the text as a whole is
                // recognised.
                m_ReceivedData += BasePort.EncoderGetString(Read());


                 
                ATCommandResultTypeList result = IsATCommand(m_ReceivedData);
                // The event is raised only once a reply is recognised. The reply stays for the
                // waiting reader, whose wait ends once the subscribers have run; the next Write
                // clears it, so each reply is parsed on its own.
                if (this.m_GSMEvent != null && result != ATCommandResultTypeList.UNKNOWN)
                    m_GSMEvent(this, new ModemDmEventArgs (result,m_ReceivedData));
                m_ResultType = result;
            }
            catch (Exception)
            {
                // 이벤트 진행에 문제가 생겼을때 처리한다.
                m_ReceivedData = string.Empty;
                // A failure while reading or in a subscriber drops the partial reply, and a waiter
                // keeps waiting for a new one.
                m_ResultType = ATCommandResultTypeList.UNKNOWN;
            }
        }

        /// <summary>
        /// Checks run in order, so the first match wins: a reply holding both "at$phonenum?" and
        /// "OK" gives PHONENUMBER_GET rather than OK, and ERROR is chosen only when no OK appears.
        /// </summary>
        private ATCommandResultTypeList IsATCommand(string InEchoData)
        {
            ATCommandResultTypeList iRt;

            if (InEchoData.IndexOf("$006") != -1) iRt = ATCommandResultTypeList.MOACK;
            else if (InEchoData.IndexOf("$007:") != -1) iRt = ATCommandResultTypeList.MONAK;
            else if (InEchoData.IndexOf("at$phonenum?") != -1 && InEchoData.IndexOf("OK") != -1) iRt = ATCommandResultTypeList.PHONENUMBER_GET;
            
            //  인도네시아
            else if (InEchoData.IndexOf("AT^SCID") != -1 && InEchoData.IndexOf("OK") != -1) iRt = ATCommandResultTypeList.SCID;
            else if (InEchoData.IndexOf("AT+CSQ") != -1 && InEchoData.IndexOf("OK") != -1) iRt = ATCommandResultTypeList.CSQ;
            else if (InEchoData.IndexOf("AT+CPIN") != -1 && InEchoData.IndexOf("OK") != -1) iRt = ATCommandResultTypeList.CPIN;

            
            else if (InEchoData.IndexOf("OK") != -1) iRt = ATCommandResultTypeList.OK;
            else if (InEchoData.IndexOf("ERROR") != -1) iRt = ATCommandResultTypeList.ERROR;
            else iRt = ATCommandResultTypeList.UNKNOWN;



            return iRt;
        }

        /// <summary>
        /// Matches the command anywhere in the reply, ignoring case.
        /// </summary>
        private bool IsATCommand(string InEchoData, string InCommand)
        {
            bool Result;
            // 명령어로만 스트링을 판단한다.
            if (InEchoData.ToUpper().IndexOf(InCommand.ToUpper()) != -1) Result = true;
            // ?가 붙어 있을때
            else if (InEchoData.Substring(InEchoData.Length - 1, 1) != "?" && InEchoData.ToUpper().IndexOf(InCommand.ToUpper() + "?") != -1)
                Result = true;
            else
                Result = false;
            return Result;
        }

        /// <summary>
        /// CDMA 방식 이동전화 사업자별 열거형 값 (ISP)
        /// </summary>
        public ISPList ISP { get; set; }

        public bool IsConnected
        {
            get
            {
                return StatusISP();
            }
            set { m_IsConnected = value; }
        }

        private bool m_IsConnected = false;

        private IntPtr m_RasConn;
        private bool m_RasResponse = false;

        private void RasCon()
        {
            string Number = string.Empty;
            string User = string.Empty;
            string Password = string.Empty;

            // SKT_017 dials with the same number and user as SKT_011. An ISP value with no case
            // leaves all three strings empty, and the password is always empty.
            switch (ISP)
            {
                case ISPList.SKT_011: 
                    Number = "011";
                    User = "sktelecom";
                    break;
                case ISPList.KTF_016:
                    Number = "016";
                    User = "";
                    break;
                case ISPList.SKT_017:
                    Number = "011";
                    User = "sktelecom";
                    break;
                case ISPList.KTF_018:
                    Number = "018";
                    User = "";
                    break;
                case ISPList.LGT_019:
                    Number = "019";
                    User = "";
                    break;
            }

            // Clears the handle first, so a failed dial leaves no stale connection for
            // DisconnectISP.
            m_RasConn = (IntPtr)0;
            // A return value of 0 means connected; any other value is an error code, which is
            // shown on the form.
            int bCon = Core.RasConnect(Number, User, Password, IntPtr.Zero,out m_RasConn);
            if (bCon == 0)
            {
                if (m_InfoForm != null) m_InfoForm.InfoMessage = "접속완료.";
                m_RasResponse = true;
                this.IsConnected = true;
            }
            else
            {
                if (m_InfoForm != null) m_InfoForm.InfoMessage = "오류:" + bCon;
                m_RasResponse = false;
            }

            // RasCon runs on a worker thread when the form is shown, so the label update and close
            // are marshalled to the UI thread through Invoke.
            if (m_InfoForm != null)
            {
                m_InfoForm.lblMessage.Invoke(new EventHandler(m_InfoForm.UpdateLabel));
                m_InfoForm.Invoke(new EventHandler(m_InfoForm.CloseMe));
            }
        }

        /// <summary>
        /// Echo가 도착 할때까지 기다린다.
        /// </summary>
        private void WaitForResult()
        {
            // 시스템시간에 의존하지 않는다. 0.2 Sec마다 Check한다.
            while (m_ResultType == ATCommandResultTypeList.UNKNOWN) System.Threading.Thread.Sleep(200);
            // Resets the result so a later wait does not return at once on this reply.
            m_ResultType = ATCommandResultTypeList.UNKNOWN;
        }
        /// <summary>
        /// Echo가 도착 할때까지 기다린다.
        /// </summary>
        private bool WaitForResult(int iSec_TimeOut)
        {
            bool b_Ret = true;
            DateTime a_oSrtTime=  System.DateTime.Now;
            // Unlike the overload without a limit, this one leaves m_ResultType set after it
            // returns.
            while(m_ResultType == ATCommandResultTypeList.UNKNOWN)
            {
                DateTime a_oEndTime = System.DateTime.Now;
                
                // Compares the Seconds component of the elapsed time against the limit.
                if ( (a_oEndTime - a_oSrtTime).Seconds > iSec_TimeOut)
                {
                    b_Ret = false;
                    break;
                }
                
                // Pumps UI messages while waiting, so the form stays responsive during the loop.
                Application.DoEvents();
            }
           
            return b_Ret;
        }


        private void f_GSM_GSMEvent(object sender, ModemDmEventArgs e)
        {
            m_sGSMDataReceive = "";
            // Because && binds tighter than ||, the OK check applies only with AT^SCID; an echo of
            // any other listed command is enough on its own.
            if ( e.ReceivedData.IndexOf("AT+CGSN")!=-1 ||
                 e.ReceivedData.IndexOf("AT+CPBW")!=-1 ||
                 e.ReceivedData.IndexOf("AT+CPBR")!=-1 ||
                 e.ReceivedData.IndexOf("AT+CNUM")!=-1 ||
                 e.ReceivedData.IndexOf("AT+CSQ") !=-1 ||
                 e.ReceivedData.IndexOf("AT+CPIN") != -1 ||
                 e.ReceivedData.IndexOf("AT^SCID") != -1 &&
                 e.ReceivedData.IndexOf("OK")  != -1 )
            {
                m_sGSMDataReceive = e.ReceivedData;
            }
            else
            {
                m_sGSMDataReceive = "";
            }
        }

        public string GetGSM_CGSN
        {
            get
            {
                string stringReturn = "";
                string[] line = new string[10];

                Write("AT+CGSN" + "\r");
                // Waits up to 2 seconds; on timeout m_sGSMDataReceive may still hold an earlier
                // reply, since Write does not clear it.
                WaitForResult(2);

                string[] item = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                // After CR is removed and the text is split on LF, fewer than four pieces with an
                // OK counts as a reply without a value line, e.g. "AT+CGSN\r\nOK" splits into two
                // pieces.
                if (item.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                    stringReturn = "UNKNOW CGSN";
                }
                else
                {
                    try /////////// 조회 바로하면 Exception에 빠짐.......
                    {
                        line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                        // Index 1 is the line after the echo; a shorter reply lands in the catch.
                        stringReturn = line[1].ToString();
                    }
                    catch
                    {
                        stringReturn = "UNKNOW CGSN";
                    }

                }
                return stringReturn;
            }
        }

        public string GetGSM_CNUM
        {
            get
            {
                string[] line = new string[10];
                string stringReturn = "";
                Write("AT+CNUM" + "\r");
                WaitForResult(2);

                // 수신이 없을때 강제 종료된다
                string[] item = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                if (item.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                    stringReturn = "Empty CNUM. Use to PhoneBook";
                }
                else
                {
                    try /////////// 조회 바로하면 Exception에 빠짐.......
                    {
                        line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                        stringReturn = line[1].ToString();
                    }
                    catch
                    {
                        stringReturn = "UNKNOW CNUM";
                    }

                }

                m_sGSMDataReceive = "";
                return stringReturn;
            }
        }
        public string SetGSM_CPBW
        {
            set
            {
                // Sends the write without waiting; the reply is left for whatever reads next.
                Write("AT+CPBW=,\'" + value + "\',145,owner" + "\r");
            }

        }
        public string GetGSM_CPBR
        {
            get
            {
                string[] line = new string[10];
                string stringReturn = "";
                // Reads phone book entry 1 only.
                Write("AT+CPBR=1" + "\r");
                WaitForResult(2);

                // 수신이 없을때 강제 종료된다
                string[] item = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                if (item.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                    stringReturn = "Empty PhoneBook No.1";
                }
                else
                {
                    try /////////// 조회 바로하면 Exception에 빠짐.......
                    {
                        line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                        stringReturn = line[1].ToString();
                    }
                    catch
                    {
                        stringReturn = "UNKNOW CPRB";
                    }

                }

                m_sGSMDataReceive = "";
                return stringReturn;
            }

        }
        public string GetGSM_SCID
        {
            get
            {
                string[] line = new string[10];
                string stringReturn = "";
                Write("AT^SCID" + "\r");
                WaitForResult(2);

                // 수신이 없을때 강제 종료된다
                string[] item = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                if (item.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                    stringReturn = "Empty SCID";
                }
                else
                {
                    try /////////// 조회 바로하면 Exception에 빠짐.......
                    {
                        line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                        // Strips the "^SCID:" prefix and the surrounding spaces, leaving the
                        // value.
                        stringReturn = line[1].Replace("^SCID:", string.Empty).ToString().Trim();
                    }
                    catch
                    {
                        stringReturn = "UNKNOW SCID";
                    }

                }
                m_sGSMDataReceive = "";
                return stringReturn;

            }
        }

        public string GetGSM_RSSI
        {
            get
            {
                string[] line = new string[10];
                string stringReturn = "";

                Write("AT+CSQ" + "\r");
                WaitForResult(2);

                // 수신이 없을때 강제 종료된다
                string[] item = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                if (item.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                    stringReturn = "Empty CSQ";
                }
                else
                {
                    try /////////// 조회 바로하면 Exception에 빠짐.......
                    {
                        line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                        stringReturn = line[1].Replace("+CSQ:", string.Empty).ToString().Trim();
                    }
                    catch
                    {
                        stringReturn = "UNKNOW CSQ";
                    }

                }
                m_sGSMDataReceive = "";
                return stringReturn;

            }
        }
        public string GetGSM_CPIN
        {
            get
            {
                string[] line = new string[10];
                string stringReturn = "";

                Write("AT+CPIN?" + "\r");
                WaitForResult(2);

                // 수신이 없을때 강제 종료된다
                string[] item = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                if (item.Length < 4 && m_sGSMDataReceive.IndexOf("OK") != -1)
                {
                    line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                    stringReturn = "Error CPIN";
                }
                else
                {
                    try /////////// 조회 바로하면 Exception에 빠짐.......
                    {
                        line = m_sGSMDataReceive.Replace("\r", String.Empty).Split('\n');
                        stringReturn = line[1].Replace("+CPIN:", string.Empty).ToString().Trim();
                    }
                    catch
                    {
                        stringReturn = "UNKNOW CPIN";
                    }

                }
                m_sGSMDataReceive = "";
                return stringReturn;

            }
        }

        /// <summary>
        /// 스마트 커뮤니케이션 관점에서의 통신방법 노출
        /// 공개 멤버입니다.
        /// </summary>
        public BaudRates BaudRates
        {
            get
            {
                return m_ModemDMPortBaudRates;
            }
            set
            {

                // Only 9600, 57600 and 115200 are accepted. Any other rate, e.g. 38400, sets 9600
                // in both the field and the port settings, then throws.
                if (value == BaudRates.CBR_9600)
                {
                    m_ModemDMPortBaudRates = value;
                    m_BasicSetting.BaudRate = m_ModemDMPortBaudRates;
                }
                else if (value == BaudRates.CBR_57600)
                {
                    m_ModemDMPortBaudRates = value;
                    m_BasicSetting.BaudRate = m_ModemDMPortBaudRates;
                }
                else if (value == BaudRates.CBR_115200)
                {
                    m_ModemDMPortBaudRates = value;
                    m_BasicSetting.BaudRate = m_ModemDMPortBaudRates;
                }
                else
                {
                    m_ModemDMPortBaudRates = BaudRates.CBR_9600;
                    m_BasicSetting.BaudRate = m_ModemDMPortBaudRates;
                    throw (new Exception(" Modem DM Port BaudRates . \n 9600bps Change. "));

                }

            }

        }
    }
}
