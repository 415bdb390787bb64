/*
 * Drives a serial modem on port "VCA2:" with AT commands: it switches the module's power through
 * Core, opens the port at 115200 baud 8N1, writes command text and sorts each reply by substring
 * matching. Incoming bytes flow from the port's DataReceived event into m_Port_DataReceived, which
 * appends them to m_ReceivedData and classifies the whole buffer with IsATCommand. Recognised
 * results go to ModemVca2Event listeners along with the buffer, and are also stored in
 * m_ResultType. A caller first sends a command with Write, which clears m_ResultType, and then
 * WaitForResult polls that field until a result arrives. GetAlive is built on exactly this
 * send-then-wait handshake.
 */
namespace RENVIMEX
{
	using System;
	using System.Windows.Forms;
	using System.Threading;
	using OpenNETCFbyWELBEZO.IO.Serial;

	public class ModemVca2Port : BasePort
	{
		ISPList m_ISP;
		bool m_IsConnected;
		string m_sSmsCenterNumber;
		string m_GsmPhoneNumber;

		#region Event Regist
		/// <summary>
		/// Raised from m_Port_DataReceived with a CdmaEventArgs that carries the matched result and
		/// the whole accumulated buffer text, not just the newest chunk.
		/// </summary>
		public event ModemVca2EventHandler ModemVca2Event;
		#endregion Event Regist

		#region Event Properties
		public ISPList ISP
		{
			get { return m_ISP; }
			set { m_ISP = value; }
		}

		public bool IsConnected
		{
			get { return m_IsConnected; }
			set { m_IsConnected = value; }
		}

		public short BatteryLevel
		{
			get 
            {
                return 0;
			}
		}

		public string SmsCenterNumber
		{
			get { return m_sSmsCenterNumber; }
			set { m_sSmsCenterNumber = value; }
		}

		public string GsmPhoneNumber
		{
			get { return m_GsmPhoneNumber; }
			set { m_GsmPhoneNumber = value; }
		}

		/// <summary>
		/// Each read asks Core for the live power state and copies it into m_IsPowerOn. PowerOn and
		/// GetAlive rely on that flag, so they act on the refreshed value afterwards.
		/// </summary>
		public bool ReFreshIsPowerOn
		{
			get
			{
				bool InOut = false;
				if(Core.CdmaPowerStatus())
				{
					InOut = true;
				}
				else InOut = false;
				m_IsPowerOn = InOut;
				return InOut;
			}
		}
		#endregion Event Properties

		#region Utility
		/// <summary>
		/// Reads fixed positions: digits 0-3 are the year, then 4-5 month, 6-7 day, 8-9 hour, 10-11
		/// minute and 12-13 second. Fewer than 14 characters makes Substring throw. Non-digits make
		/// int.Parse throw FormatException. A field out of range, such as month 13, makes the
		/// DateTime constructor throw.
		/// </summary>
		public System.DateTime TimeString2Date(string InCdmaTimeString)
		{
			InCdmaTimeString.Insert(4, "-");
			int iyear = int.Parse(InCdmaTimeString.Substring(0, 4));
			int imonth = int.Parse(InCdmaTimeString.Substring(4, 2));
			int day = int.Parse(InCdmaTimeString.Substring(6, 2));
			int hour = int.Parse(InCdmaTimeString.Substring(8, 2));
			int minute = int.Parse(InCdmaTimeString.Substring(10, 2));
			int second = int.Parse(InCdmaTimeString.Substring(12, 2));

			return new DateTime(iyear, imonth, day, hour, minute, second);
		}
		#endregion Utility

		#region Constructor

		/// <summary>
		/// Holds the handshake between the receive handler and WaitForResult. UNKNOWN means no
		/// reply has been recognised since the last Write or the last successful wait.
		/// </summary>
		ATCommandResultTypeList m_ResultType = ATCommandResultTypeList.UNKNOWN;

		/// <summary>
		/// "VCA2:" goes to BasePort as the port name. Line settings are placed in m_BasicSetting
		/// before any Open. Both port handlers are attached once here, so replies are tracked for
		/// the object's whole life.
		/// </summary>
		public ModemVca2Port() : base("VCA2:")
		{
			m_BasicSetting.BaudRate = BaudRates.CBR_115200;
			m_BasicSetting.Parity = Parity.none;
			m_BasicSetting.ByteSize = 8;
			m_BasicSetting.StopBits = StopBits.one;

			m_Port.OnError += new Port.CommErrorEvent(m_Port_OnError);
			m_Port.DataReceived += new Port.CommEvent(m_Port_DataReceived);
		}
		#endregion Constructor


		#region Power Control

		/// <summary>
		/// Returns at once if the flag already says the module is powered. Otherwise it switches
		/// the module on and blocks the caller for 3000 ms before returning. It returns true in
		/// every case.
		/// </summary>
		public override bool PowerOn()
		{
			if(m_IsPowerOn) return true;
			Core.CdmaPowerOn();
			m_IsPowerOn = true;

			System.Threading.Thread.Sleep(3000);
			return true;
		}

		/// <summary>
		/// Closes an open port before cutting power, then clears the power flag so the next PowerOn
		/// really switches the module on. It returns true in every case.
		/// </summary>
		public override bool PowerOff()
		{
			if (IsOpen)
			{
				Close();
			}

			Core.CdmaPowerOff();
			m_IsPowerOn = false;
			return true;
		}
		#endregion Power Control

		/// <summary>
		/// When TryWrite is false and the last check succeeded, the cached true is returned with no
		/// traffic. Otherwise the module is probed with a phone-number query.
		/// </summary>
		public override bool GetAlive(bool TryWrite)
		{
			if(!TryWrite && m_GetAlive) return m_GetAlive;
			try
			{
				// The port is opened only inside this branch, that is, only when the module was
				// found unpowered.
				if(!IsPowerOn)
				{
					PowerOn();
					if(!IsOpen)
					{
						Open();
					}
				}

				Write("at$phonenum?\r");
				// With 20 loops at 200 ms each, the wait lasts up to about 4 seconds. Any
				// recognised result counts as alive, not only the reply to this query.
				m_GetAlive = WaitForResult(20);
				if(m_GetAlive)
				{
					// Drops the probe's reply text so it is not matched together with the next
					// command's echo.
					m_ReceivedData = string.Empty;
				}
			}
			catch
			{
				// Any exception from powering, opening or writing is reported as not alive instead
				// of being passed up.
				m_GetAlive = false;
			}

			return m_GetAlive;
		}

		/// <summary>
		/// Port errors are received here and discarded, so they reach neither the event nor
		/// m_ResultType.
		/// </summary>
		private void m_Port_OnError(string Description)
		{		
		}

		private void m_Port_DataReceived()
		{
			try
			{
				// Decoded text is appended, not assigned, so a reply split over several reads is
				// classified as one string once enough of it has arrived.
				m_ReceivedData += BasePort.EncoderGetString(Read());
				ATCommandResultTypeList result = IsATCommand(m_ReceivedData);

				// UNKNOWN and MU103_WARNVOL never raise the event, and they leave the buffer as it
				// is. With no listener attached, the buffer also stays set.
				if(ModemVca2Event != null && result != ATCommandResultTypeList.UNKNOWN && result != ATCommandResultTypeList.MU103_WARNVOL)
				{
					ModemVca2Event(this, new CdmaEventArgs(result, m_ReceivedData));

					// This returns before the buffer is cleared and before m_ResultType is set.
					// The bare "ATD" echo therefore stays buffered and is matched again with the
					// text that follows. For example, a later "OK" makes "ATD123\r\r\nOK" match
					// the "ATD" plus OK case instead.
					if(result == ATCommandResultTypeList.DIAL_READY)
					{
						return;
					}

					m_ReceivedData = string.Empty;
				}

				// A recognised result is set once the listeners have run and stays until
				// WaitForResult takes it or the next command is written.
				if(result != ATCommandResultTypeList.UNKNOWN)
				{
					m_ResultType = result;
				}
			}
			catch(System.Exception)
			{
				// Any failure, including one thrown by a listener, throws away the partial reply
				// and any pending result, so the next read starts from an empty buffer.
				m_ReceivedData = string.Empty;
				m_ResultType = ATCommandResultTypeList.UNKNOWN;
			}
		}

		/// <summary>
		/// Matches are tried top to bottom and the first one wins, so order is part of the
		/// contract. Specific replies must sit above broader ones. "CONNECT" comes before "ATA" and
		/// "ATD"; "ATA" is the echo that opens the reply, not those letters in a message's text.
		/// The "ATD" with ERROR and OK cases come before bare "ATD". The plain "OK" and
		/// "ERROR" fallbacks come last. Any new command-plus-OK pattern must go above them, or it
		/// will be reported as plain OK.
		/// </summary>
		private ATCommandResultTypeList IsATCommand(string InEchoData)
		{
			ATCommandResultTypeList ReturnValue = ATCommandResultTypeList.UNKNOWN;

			// Each test looks for its marker anywhere in the buffer, so echo, data and final code
			// can come in any order within it.
			if(InEchoData.IndexOf("^SYSSTART") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_SYSSTART;
			}

			else if(InEchoData.IndexOf("^SHUTDOWN") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_SHUTDOWN;
			}

			else if(InEchoData.IndexOf("NO DIALTONE") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_NODIALTONE;
			}

			else if(InEchoData.IndexOf("+CMEE=2") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CMEE;
			}

			else if(InEchoData.IndexOf("$000") != -1)
			{
				ReturnValue = ATCommandResultTypeList.READY;
			}

			else if(InEchoData.IndexOf("$005") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NO_CARRIER;
			}

			else if(InEchoData.IndexOf("AT+CPIN?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CPIN;
			}

			else if(InEchoData.IndexOf("AT+CPIN?") != -1 && InEchoData.IndexOf("ERROR") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CPIN;
			}

			else if(InEchoData.IndexOf("*SKT*LOCKORDER") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_LOCKORDER;
			}

			else if(InEchoData.IndexOf("CONNECT") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_ANSWERALERT;
			}

			else if(InEchoData.TrimStart().StartsWith("ATA"))
			{
				ReturnValue = ATCommandResultTypeList.MC55_ATA;
			}

			else if(InEchoData.IndexOf("NO CARRIER") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_VOICERELEASE;
			}

			else if(InEchoData.IndexOf("NO ANSWER") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_VOICERELEASE;
			}

			else if(InEchoData.IndexOf("BUSY") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_VOICERELEASE;
			}

			else if(InEchoData.IndexOf("+CMTI:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CMTI;
			}

			else if(InEchoData.IndexOf("$002:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_CNI;
			}

			else if(InEchoData.IndexOf("$024:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_CNI;
			}

			else if(InEchoData.IndexOf("$006") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MOACK;
			}

			else if(InEchoData.IndexOf("$007:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MONAK;
			}

			else if(InEchoData.IndexOf("ATD") != -1 && InEchoData.IndexOf("ERROR") != -1)
			{
				ReturnValue = ATCommandResultTypeList.DIAL_ERROR;
			}

			else if(InEchoData.IndexOf("ATD") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SKT_ANSWERALERT;
			}

			else if(InEchoData.IndexOf("ATD") != -1)
			{
				ReturnValue = ATCommandResultTypeList.DIAL_READY;
			}

			else if(InEchoData.IndexOf("AT$KEYS") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.FLASH;
			}

			else if(InEchoData.IndexOf("AT+CCLK?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CCLK;
			}

			else if(InEchoData.IndexOf("AT$BWCAI=4,5,0,1,12,9,10,11,13,14?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.BWCAI_STSINFO;
			}

			else if(InEchoData.IndexOf("AT$BWMODE=SIMPLE") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.BWMODE_SIMPLE;
			}

			else if(InEchoData.IndexOf("AT$BWMODE=ENG") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_NAMING;
			}

			else if(InEchoData.IndexOf("AT$BWCURRNAM?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_CURRENT_NAM_GET;
			}

			else if(InEchoData.IndexOf("AT$BWCURRNAM=") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_CURRENT_NAM_SET;
			}

			else if(InEchoData.IndexOf("AT$BWENG=10,11,1,2?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_IMSI;
			}

			else if(InEchoData.IndexOf("AT$PRLEN?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_USEPRL_GET;
			}

			else if(InEchoData.IndexOf("AT$PRLEN=") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_USEPRL_SET;
			}

			else if(InEchoData.IndexOf("AT$BWENG=3?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_ACCOLC;
			}

			else if(InEchoData.IndexOf("AT$BWENG=12,13,1,2,14,15,16,17,4,5,6,18,19,20?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_GETNAM;
			}

			else if(InEchoData.IndexOf("AT$BWMODE=OFFLINE") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.BWMODE_OFFLINE;
			}

			else if(InEchoData.IndexOf("AT$BWENG=12:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_SETNAM;
			}

			else if(InEchoData.IndexOf("AT$BWENG=18:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.ACQUIRESYS;
			}

			else if(InEchoData.IndexOf("AT$BWENG=19:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.LOCKSYS;
			}

			else if(InEchoData.IndexOf("AT$BWENG=20:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SID_NID;
			}

			else if(InEchoData.IndexOf("AT$BWMODE=RESET") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_RESET;
			}

			else if(InEchoData.IndexOf("AT$PHONENUM=0:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.NAM_PHONENUMBER_SET;
			}

			else if(InEchoData.IndexOf("AT+GMR") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.GMR;
			}

			else if(InEchoData.IndexOf("AT$PHONENUM?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.PHONENUMBER_GET;
			}

			else if(InEchoData.IndexOf("AT+CNUM") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CNUM;
			}

			else if(InEchoData.IndexOf("AT+CLVL?") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.RINGVOL_GET;
			}

			else if(InEchoData.IndexOf("AT+CLVL=") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.RINGVOL_SET;
			}

			else if(InEchoData.IndexOf("AT$LEVEL=1:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.RINGVOL_SET;
			}

			else if(InEchoData.IndexOf("AT+CLVL=") != -1 && InEchoData.IndexOf("ERROR") != -1)
			{
				ReturnValue = ATCommandResultTypeList.RINGVOL_SET_ERROR;
			}

			else if(InEchoData.IndexOf("AT$LEVEL=0:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.VOL;
			}

			else if(InEchoData.IndexOf("ATH") != -1)
			{
				ReturnValue = ATCommandResultTypeList.REL;
			}

			else if(InEchoData.IndexOf("AT+CHUP") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.REL;
			}

			else if(InEchoData.IndexOf("AT$DTMF") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.DTMF;
			}
			
			else if(InEchoData.IndexOf("RING") != -1 && InEchoData.IndexOf("AT$RINGVOL") == -1)
			{
				ReturnValue = ATCommandResultTypeList.RING;
			}

			else if(InEchoData.IndexOf("$015:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.PING;
			}

			else if(InEchoData.IndexOf("AT+CSQ") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.PING;
			}

			else if(InEchoData.IndexOf("AT+CMGL=0") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CMGL;
			}

			else if(InEchoData.IndexOf("AT+CMGL=4") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.SMID;
			}

			else if(InEchoData.IndexOf("+CMGL:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CMGL;
			}

			else if(InEchoData.IndexOf("AT+CMGR=") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CMGR;
			}

			else if(InEchoData.IndexOf("AT+CMGS=") != -1 && InEchoData.IndexOf(">") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CMGS;
			}

			else if(InEchoData.IndexOf("+CMS ERROR:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CMS_ERROR;
			}

			else if(InEchoData.IndexOf("AT+CMGD=") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.GSM_CMGD;
			}

			else if(InEchoData.IndexOf("AT+CMGD=") != -1 && InEchoData.IndexOf("ERROR") != -1)
			{
				ReturnValue = ATCommandResultTypeList.GSM_CMGD;
			}

			else if(InEchoData.IndexOf("CSCA:") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CSCA;
			}

			else if(InEchoData.IndexOf("AT$SMCNFM") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.CONFIRM;
			}

			else if(InEchoData.IndexOf("AT+CNMI") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CNMI;
			}

			else if(InEchoData.IndexOf("AT+CNMI") != -1 && InEchoData.IndexOf("ERROR") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_CNMI;
			}

			else if(InEchoData.IndexOf("AT^SNFS") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_SNFS;
			}

			else if(InEchoData.IndexOf("AT&W") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_ATnW;
			}

			else if(InEchoData.IndexOf("ATE") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MC55_ATE;
			}

			else if(InEchoData.IndexOf("%WARNVOLT:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.MU103_WARNVOL;
			}

			else if(InEchoData.IndexOf("BUSY") != -1)
			{
				ReturnValue = ATCommandResultTypeList.UC864_BUSY;
			}

			else if(InEchoData.IndexOf("AT#ECAM=1") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.UC864_SetECAM;
			}

			else if(InEchoData.IndexOf("#ECAM:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.UC864_GetECAM;
			}

			else if(InEchoData.IndexOf("AT#HFMICG=") != -1 && InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.UC864_HFMICG;
			}

			else if(InEchoData.IndexOf("+CMGS:") != -1)
			{
				ReturnValue = ATCommandResultTypeList.UC864_CMGS;
			}

			else if(InEchoData.IndexOf("OK") != -1)
			{
				ReturnValue = ATCommandResultTypeList.OK;
			}

			else if(InEchoData.IndexOf("ERROR") != -1)
			{
				ReturnValue = ATCommandResultTypeList.ERROR;
			}

			else
			{
				ReturnValue = ATCommandResultTypeList.UNKNOWN;
			}

			return ReturnValue;
		}

		/// <summary>
		/// Compares without regard to case, looking for InCommand anywhere in InEchoData. An empty
		/// InEchoData fails the first test and then throws ArgumentOutOfRangeException at the
		/// Substring call.
		/// </summary>
		private bool IsATCommand(string InEchoData, string InCommand)
		{
			bool ReturnValue = false;

			if(InEchoData.ToUpper().IndexOf(InCommand.ToUpper()) != -1)
			{
				ReturnValue = true;
			}
			else if(InEchoData.Substring(InEchoData.Length - 1, 1) != "?" && InEchoData.ToUpper().IndexOf(InCommand.ToUpper() + "?") != -1)
			{
				ReturnValue = true;
			}
			else
			{
				ReturnValue = false;
			}

			return ReturnValue;
		}

		/// <summary>
		/// Checks the shared result, then sleeps 200 ms, for up to LoopCount passes. A LoopCount of
		/// 0 only checks the current value once.
		/// </summary>
		private bool WaitForResult(int LoopCount)
		{
			for(int i = 0 ; i < LoopCount ; i++)
			{
				if(m_ResultType != ATCommandResultTypeList.UNKNOWN)
				{
					break;
				}
				Thread.Sleep(200);
			}
			if(m_ResultType == ATCommandResultTypeList.UNKNOWN)
			{	
				return false;
			}
			else
			{
				// A found result is consumed here, so the next wait needs a new reply and an
				// earlier one cannot satisfy it.
				m_ResultType = ATCommandResultTypeList.UNKNOWN;
				return true;
			}
		}



		/// <summary>
		/// Text is turned into bytes by BasePort.EncoderGetBytes. Replies are decoded by the
		/// matching EncoderGetString in m_Port_DataReceived. A result still untaken is dropped, so
		/// a wait after this write ends on its reply.
		/// </summary>
		public override bool Write(string InData)
		{
			m_ResultType = ATCommandResultTypeList.UNKNOWN;
			// The encoded bytes are passed to the byte-array Write overload, and its return value
			// is returned unchanged.
			return Write(BasePort.EncoderGetBytes(InData));
		}
	}
}
