/*
 * Drives an external PIN pad over a serial port. The constructor sets the line settings, hooks the
 * underlying port's error and data events, and registers itself as the shared static instance,
 * which closes any earlier instance that is still open. Callers power the device and open the
 * port, usually through CardEnable, which also sends a checksummed sync packet and can show a
 * modal ready dialog. Write appends an XOR checksum byte to outgoing data. Incoming data is read
 * after a short delay and passed to DataReceived subscribers, while port errors and numeric status
 * codes are reported through OnError.
 */
using System.Windows.Forms;

namespace RENVIMEX
{
    public class ExtPinPadPort : BasePort
    {
        #region ======================== private data area ===================================

        /// <summary>
        /// Holds the most recently constructed port. Dispose and the finalizer clear it only when
        /// it still points at the object being released.
        /// </summary>
        static private ExtPinPadPort ms_oInstance = null;
        /// <summary>
        /// This property can only be set. Before the stored instance is replaced, the current one
        /// is closed if it exists and is open, so assigning a new port (or null) shuts the previous
        /// one.
        /// </summary>
        static public ExtPinPadPort ps_oSetInstance
        {
            set
            {
                if (ms_oInstance != null)

                if (ms_oInstance.IsOpen)
                {
                    ms_oInstance.Close();
                }
                ms_oInstance = value;
            }
        }

        public void Dispose()   //Dispose - 자원의 해제를 위한.
        {
            // This closes the object being disposed; the shared static instance is cleared only
            // when it is this object.
            Close();
            if (ms_oInstance == this)
                ms_oInstance = null;
        }

        ~ExtPinPadPort()         //Finalize(소멸자) - GC가 대상객체를 처분할때 호출됨.
        {
            // The finalizer closes this object only, so collecting an old instance leaves the
            // current port open.
            Close();
            if (ms_oInstance == this)
                ms_oInstance = null;
        }

        #endregion ==================================================================================

        #region ======================== internal data area ===================================

        public string TermChars;

        // 고객 이벤트 핸들러. 

        event    ExtPinPadEventHandler m_DataReceivedHandler;
        /// <summary>
        /// The custom accessors forward to a private delegate. m_Port_DataReceived invokes it only
        /// when at least one handler is attached.
        /// </summary>
        public event ExtPinPadEventHandler DataReceived
        {
            add
            {
                m_DataReceivedHandler += value;
            }
            remove
            {
                m_DataReceivedHandler -= value;
            }
        }

        event    ErrorEventHandler        m_ErrorHandler;
        public event ErrorEventHandler OnError
        {
            add
            {
                m_ErrorHandler += value;
            }
            remove
            {
                m_ErrorHandler -= value;
            }
        }

        #endregion ===================================================================================

        #region ======================== constructor function area ============================

        // 생성함수
        public ExtPinPadPort()
       
            : this("COM8:") // Default Initial Port Condition : COM8:
        {
        }

        private byte[] ml_SCData = new byte[300];        

        // 생성함수 (include Port Name)
        public ExtPinPadPort(string PortName)
            : base(PortName)
        {
            // The line settings must be filled in before UpdateSettings applies them: 9600 baud, 8
            // data bits, even parity and two stop bits.
            m_BasicSetting.BaudRate     = OpenNETCFbyWELBEZO.IO.Serial.BaudRates.CBR_9600;
            m_BasicSetting.Parity       = OpenNETCFbyWELBEZO.IO.Serial.Parity.even;
            m_BasicSetting.ByteSize     = 8;
            m_BasicSetting.StopBits     = OpenNETCFbyWELBEZO.IO.Serial.StopBits.two;

            // RTS and DTR handshaking are off, transmission continues after XOFF, and line errors
            // do not abort I/O.
            m_DetailedSetting.TxContinueOnXOff = true;
            m_DetailedSetting.RTSControl       = OpenNETCFbyWELBEZO.IO.Serial.RTSControlFlows.disable;
            m_DetailedSetting.DTRControl       = OpenNETCFbyWELBEZO.IO.Serial.DTRControlFlows.disable;
            m_DetailedSetting.AbortOnError     = false;

            UpdateSettings();

            TermChars = string.Empty;

            m_Port.OnError += new OpenNETCFbyWELBEZO.IO.Serial.Port.CommErrorEvent(m_Port_OnError);
            m_Port.DataReceived += new OpenNETCFbyWELBEZO.IO.Serial.Port.CommEvent(m_Port_DataReceived);

            // Singleton : 한개의 개체를 가지도록..
            ps_oSetInstance = this;
        }

        #endregion ==================================================================================

        #region ======================== General Operation ===================================

        // Power On
        public override bool PowerOn()
        {
            // Returns true only when this call turns the power on. If the power is already on,
            // nothing happens and false is returned, so false here does not mean failure.
            if (false == m_IsPowerOn)
            {
				Core.ExtPinPadPowerOn();
                m_IsPowerOn = true;
                return true;
            }

            return false;
        }

        // Open
        public override bool Open()
        {
            bool retValue = base.Open();
            // The 500 ms pause runs whether or not base.Open succeeded, and the value returned is
            // the one from base.Open.
            System.Threading.Thread.Sleep(500);

            return retValue;
        }
        // Power Off
        public override bool PowerOff()
        {
            // The port is closed before power is removed, and the method returns true in every
            // case.
            if (IsOpen == true)
            {
                Close();
            }

			Core.ExtPinPadPowerOff();
            m_IsPowerOn = false;

            return true;
        }

        public bool IsPowerStatus()
        {
			return Core.ExtPinPadPowerStatus();
        }

        // Sync Reader Send
        bool SyncSbitSend()
        {
            // Three bytes plus a checksum slot. The last byte becomes the XOR of the first three:
            // 0x42 ^ 0xC0 ^ 0x00 = 0x82.
            byte[] packet = new byte[4] { 0x42, 0xC0, 0, 0 };
            byte xor_chk = 0;
            
            for(int index=0; index < packet.Length - 1; index++)
            {
                xor_chk ^= packet[index];
            }
            packet[packet.Length-1] = xor_chk;

            // Calls base.Write directly, because this class's Write override would append a second
            // XOR byte.
            return base.Write(packet);
        }

        public bool CardEnable(bool Enable, bool ShowMessageBox)
        {
            // retValue starts as true, so the outer branch always runs. The result is false only
            // when an attempted Open fails.
            bool retValue = true;
            if (retValue)
            {
                if (Enable)
                {
                    if (!IsPowerOn) PowerOn();
                    if (!IsOpen) retValue = Open();
                    // Together with the pause inside Open, this gives up to a second of settling
                    // before the sync packet is sent. The result of SyncSbitSend is not checked.
                    System.Threading.Thread.Sleep(500);
                    SyncSbitSend();

                    if (ShowMessageBox)
                    {
                        m_InfoForm = new InfoForm(this, "Ready..", true);
                        // ShowDialog is modal, so CardEnable does not return until the info form
                        // is closed.
                        m_InfoForm.ShowDialog();
                    }
                }
                else
                {
                    if (IsOpen) Close();
                    // Close runs before PowerOff, which is the same order PowerOff uses
                    // internally.
                    if (IsPowerOn) PowerOff();
                }
            }
            return retValue;
        }
      
        // ExtPinPad에 데이타 보내기.            
        public override bool Write(byte[] InData)
        {
            // The frame is the payload followed by one XOR byte over the whole payload. For
            // example, {0x01, 0x02} becomes {0x01, 0x02, 0x03}, and an empty payload sends the
            // single byte 0x00.
            byte[] packet = new byte[InData.Length + 1];

            for(int index = 0; index < InData.Length; index++)
            {
                packet[index] = InData[index];
            }

            byte XorChk = 0;
            for(int index=0; index < InData.Length; index++)
            {
                XorChk ^= InData[index];
            }
            packet[InData.Length] = XorChk;

            return base.Write(packet);
        }

        #endregion ===============================================================

        #region ======================== serial port event proceeding area =========================

        // Port Error Event
        private void m_Port_OnError(string Description)
        {
            if (m_ErrorHandler != null)
            {
                // Port errors arrive as a description only and are tagged with an "ER:" prefix.
                // fl_vOccurSCError uses the two-argument ErrorEventArgs form instead.
                m_ErrorHandler(this, new ErrorEventArgs("ER:" + Description));
            }
        }

        // Port 데이타 도착 .
        private void m_Port_DataReceived()
        {
            byte[] packet;

            // The 50 ms wait lets more of a reply reach the buffer before Read, which makes it
            // less likely that one message is split across two events. An empty read raises
            // nothing.
            System.Threading.Thread.Sleep(50);
            packet = Read();
            if (packet.Length <= 0)
                return;

            if (m_DataReceivedHandler == null)
                return;

            // Both leading arguments are passed as zero, and subscribers receive the bytes exactly
            // as Read returned them.
            m_DataReceivedHandler(this, new ExtPinPadEventArgs(0, 0, packet, (byte)packet.Length));
        }

        #endregion =========================================================================

        #region ==================== ExtPinPad alive ======================
        public override bool GetAlive(bool TryWrite)
        {
            // TryWrite is ignored. The stored m_GetAlive flag is returned without any traffic to
            // the device.
            return m_GetAlive;
        }
        #endregion

        private void fl_vOccurSCError(int a_iStatusCode)
        {            
            string strOccurErr = "00";
            // The code becomes an uppercase hex string padded to two digits. For example, 21 gives
            // "15" and 251 gives "FB", while values above 0xFF produce more digits.
            strOccurErr = string.Format("{0:X2}", a_iStatusCode);

            string ls_sErrContents = string.Empty;
            switch (a_iStatusCode)
            {
                case 0:   // noError					
                    ls_sErrContents = "Command Succesful";
                    break;

                case 1:   // unknownDriverFunction	
                    ls_sErrContents = "Unknown driver or command";
                    break;

                case 2:   // notSupportedCommand		
                    ls_sErrContents = "Operation impossible with this driver";
                    break;

                case 3:   // badNumberOfArgument		
                    ls_sErrContents = "Incorrect number of argument";
                    break;

                case 0x15:   // deviceNotPoweredUp		
                    ls_sErrContents = "Card powered down, A Power Up command must sent to the card before any other operation";
                    break;

                case 0xFB:   // cardNotPresent			
                    ls_sErrContents = "Card missing, There is no card in the smart card interface.";
                    break;
                
                case 0xC0:   // custom Length error             
                    ls_sErrContents = "NetPacket req write is file!";
                    break;
                // Any code not listed above, including negative values, gets the generic text.
                default:
                    ls_sErrContents = "Error!!";
                    break;
            }

            // Both the hex code and the text go to OnError subscribers. If none are attached, the
            // status is dropped.
            if (m_ErrorHandler != null)
                m_ErrorHandler(this, new ErrorEventArgs(strOccurErr, ls_sErrContents));
        }
    }
}
