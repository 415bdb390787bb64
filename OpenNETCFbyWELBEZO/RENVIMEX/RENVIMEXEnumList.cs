namespace RENVIMEX
{
	/// <summary>
	/// Frame types the printer and magnetic-stripe reader send; FRAME_NO_VALUE means no frame is open.
	/// </summary>
	public enum TOFList : byte
	{
		FRAME_NO_VALUE = 0,
		FRAME_MSR1_DATA,
		FRAME_MSR2_DATA,
		FRAME_MSR3_DATA,
		FRAME_JIS2_DATA,
		FRAME_PRINTER_DATA_ACK,
		FRAME_PRINTER_DATA_NACK,
		FRAME_PRINTER_PRINT_ACK,
		FRAME_PRINTER_PRINT_NACK,
		FRAME_RESPONSE_PRINTER_STATUS,
		FRAME_PRINTER_FAIL
	}

	/// <summary>
	/// Printer control commands, each sent as its byte after ESC.
	/// </summary>
	public enum PrintCtrlList : byte
	{
	}

	/// <summary>
	/// The carriers a modem dials up through.
	/// </summary>
	public enum ISPList
	{
		SKT_011,
		KTF_016,
		SKT_017,
		KTF_018,
		LGT_019
	}

	public enum BackLightCtlList
	{
		BRIGHT_VERYDARK,
		BRIGHT_DARK,
		BRIGHT_BRIGHT,
		BRIGHT_BRIGHTEST
	}

	/// <summary>
	/// The kinds of modem reply; UNKNOWN means no reply has been recognised.
	/// </summary>
	public enum ATCommandResultTypeList
	{
		UNKNOWN = 0,
		OK,
		ERROR,
		MOACK,
		MONAK,
		PHONENUMBER_GET,
		SCID,
		CSQ,
		CPIN,
		SYSTIME_GET,
		GSN,
		MC55_SYSSTART,
		MC55_SHUTDOWN,
		MC55_NODIALTONE,
		MC55_CMEE,
		READY,
		NO_CARRIER,
		MC55_CPIN,
		SKT_LOCKORDER,
		SKT_ANSWERALERT,
		MC55_ATA,
		SKT_VOICERELEASE,
		MC55_CMTI,
		SKT_CNI,
		DIAL_ERROR,
		DIAL_READY,
		FLASH,
		MC55_CCLK,
		BWCAI_STSINFO,
		BWMODE_SIMPLE,
		NAM_NAMING,
		NAM_CURRENT_NAM_GET,
		NAM_CURRENT_NAM_SET,
		NAM_IMSI,
		NAM_USEPRL_GET,
		NAM_USEPRL_SET,
		NAM_ACCOLC,
		NAM_GETNAM,
		BWMODE_OFFLINE,
		NAM_SETNAM,
		ACQUIRESYS,
		LOCKSYS,
		SID_NID,
		NAM_RESET,
		NAM_PHONENUMBER_SET,
		GMR,
		MC55_CNUM,
		RINGVOL_GET,
		RINGVOL_SET,
		RINGVOL_SET_ERROR,
		VOL,
		REL,
		DTMF,
		RING,
		PING,
		MC55_CMGL,
		SMID,
		MC55_CMGR,
		MC55_CMGS,
		MC55_CMS_ERROR,
		GSM_CMGD,
		MC55_CSCA,
		CONFIRM,
		MC55_CNMI,
		MC55_SNFS,
		MC55_ATnW,
		MC55_ATE,
		MU103_WARNVOL,
		UC864_BUSY,
		UC864_SetECAM,
		UC864_GetECAM,
		UC864_HFMICG,
		UC864_CMGS
	}
}
