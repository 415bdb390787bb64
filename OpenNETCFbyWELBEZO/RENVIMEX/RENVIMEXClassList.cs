using System;
using OpenNETCFbyWELBEZO.IO.Serial;

namespace RENVIMEX
{
    /*
     * 이벤트 정의 부분
     * 
     */
    #region CdmaEventArgs

    /// <summary>
    /// 정의된 CDMA Event를 사용하도록 한다
    /// </summary>
    public class CdmaEventArgs : EventArgs
    {
        /// <summary>
        /// 명령 처리결과
        /// </summary>
        public ATCommandResultTypeList ATCommandResult;

        /// <summary>
        /// 수신 내용.
        /// </summary>
        public string ReceivedData;


        /// <summary>
        /// CdmaEventArgs 생성자
        /// </summary>
        /// <param name="InATCommandResult">명령결과</param>
        public CdmaEventArgs(ATCommandResultTypeList InATCommandResult)
        {
            // ReceivedData stays null with this constructor; handlers that call string methods on
            // it, such as f_GSM_GSMEvent, throw.
            this.ATCommandResult = InATCommandResult;
        }

        /// <summary>
        /// CdmaEventArgs 생성자
        /// </summary>
        /// <param name="InATCommandResult">명령결과</param>
        /// <param name="InReceivedData">수신내용</param>
        public CdmaEventArgs(ATCommandResultTypeList InATCommandResult, string InReceivedData)
        {
            this.ATCommandResult = InATCommandResult;
            this.ReceivedData = InReceivedData;
        }
    }
    #endregion

    /// <summary>
    /// Error 처리하기 위한 Event
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Error 코드
        /// </summary>
        public string ErrorCode;

        /// <summary>
        /// Error 내용
        /// </summary>
        public string ErrorDescription;

        /// <summary>
        /// Error 생성자
        /// </summary>
        /// <param name="InErrorDescription">Error 내용.</param>
        public ErrorEventArgs(string InErrorDescription)
        {
            // With only a description, the code is set to the fixed marker "Err".
            this.ErrorCode = "Err";
            this.ErrorDescription = InErrorDescription;
        }

        /// <summary>
        /// Error 생성자
        /// </summary>
        /// <param name="InErrorCode">Error 코드.</param>
        /// <param name="InErrorDescription">Error 내용</param>
        public ErrorEventArgs(string InErrorCode, string InErrorDescription)
        {
            this.ErrorCode = InErrorCode;
            this.ErrorDescription = InErrorDescription;
        }
    }

    #region PrinterEventArgs

    /// <summary>
    /// 정의된 Printer Event를 사용하도록 한다
    /// </summary>
    public class PrinterEventArgs : EventArgs
    {
        /// <summary>
        /// Error 코드
        /// </summary>
        public byte ErrorCode;

        /// <summary>
        /// Error 내용
        /// </summary>
        public string ErrorDescription;


        /// <summary>
        /// PrinterEventArgs 생성자
        /// </summary>
        /// <param name="InErrorCode">명령결과</param>
        public PrinterEventArgs(byte InErrorCode)
        {
            string sError = "";

            // Unlisted codes, such as 3 to 6, fall to a generic text; 0xff is reported as a
            // time-out.
            switch (InErrorCode)
            {
                case (byte)0:
                    sError = "The success";
                    break;
                case (byte)1:
                    sError = "Out of Paper";
                    break;
                case (byte)2:
                    sError = "High Temperature";
                    break;
                case (byte)7:
                    sError = "TOF ERROR";
                    break;
                case (byte)8:
                    sError = "ETX ERROR";
                    break;
                case (byte)9:
                    sError = "CHECKSUM ERROR";
                    break;
                case (byte)10:
                    sError = "LENGTH ERROR";
                    break;
                case (byte)11:
                    sError = "Please confirm complete of printing";
                    break;

                case 0xff:
                    sError = "Time-Out Error";
                    break;
                default:
                    sError = "UNDEFINDED ERROR";
                    break;
            }
            this.ErrorCode = InErrorCode;
            this.ErrorDescription = sError;
        }

        /// <summary>
        /// PrinterEventArgs 생성자
        /// </summary>
        /// <param name="InErrorCode">명령결과</param>
        /// <param name="InErrorDescription">수신내용</param>
        public PrinterEventArgs(byte InErrorCode, string InErrorDescription)
        {
            this.ErrorCode = InErrorCode;
            this.ErrorDescription = InErrorDescription;
        }
    }
    #endregion

    #region PrinterVerEventArgs

    /// <summary>
    /// 정의된 Printer Version Event를 사용하도록 한다
    /// </summary>
    public class PrinterVerEventArgs : EventArgs
    {
        /// <summary>
        /// Printer SW Version.
        /// </summary>
        public string Version;

        /// <summary>
        /// printer internal temperature, format: xxc
        /// </summary>
        public string StrTemper;

        public byte ByteTemper;

        /// <summary>
        /// PrinterVerEventArgs 생성자
        /// </summary>
        /// <param name="a_sVersion">버젼</param>
        public PrinterVerEventArgs(string a_sVersion)
        {
            Version = a_sVersion;
        }

        /// <summary>
        /// PrinterVerEventArgs 생성자
        /// </summary>
        /// <param name="a_sVersion">버젼</param>
        /// <param name="a_sTemper">온도(문자열)</param>
        /// <param name="a_byteTemper">온도</param>
        public PrinterVerEventArgs(string a_sVersion, string a_sTemper, byte a_byteTemper)
        {
            Version = a_sVersion;
            StrTemper = a_sTemper;
            ByteTemper = a_byteTemper;
        }
    }
    #endregion

    #region ScannerEventArgs

    /// <summary>
    /// Scanner Event를 사용하도록 한다
    /// </summary>
    public class ScannerEventArgs : EventArgs
    {
        /// <summary>
        /// Scan한 Barcode 값
        /// </summary>
        public string BarcodeValue;


        /// <summary>
        /// ScannerEventArgs 생성자
        /// </summary>
        /// <param name="InBarcodeValue">Scan한 Barcode 값.</param>
        public ScannerEventArgs(string InBarcodeValue)
        {
            this.BarcodeValue = InBarcodeValue;
        }
    }
    #endregion

    #region SmartCardEventArgs

    /// <summary>
    /// 정의된 SmartCard Event를 사용하도록 한다
    /// </summary>
    public class SmartCardEventArgs : EventArgs
    {
        /// <summary>
        /// 처리 결과 코드
        /// </summary>
        public int iStatusCode;
        public int iDataLen;
        public byte[] bsData;

        public byte bsLen;

        /// <summary>
        /// SmartCardEventArgs 생성자
        /// </summary>
        /// <param name="InData">수신내용</param>
        public SmartCardEventArgs(byte[] InData)
        {
            // With no status given, the code is 0 and the length is taken from the array; a null
            // array throws NullReferenceException.
            this.iStatusCode = 0;
            this.iDataLen = InData.Length;
            this.bsData = InData;

            
        }

        /// <summary>
        /// SmartCardEventArgs 생성자
        /// </summary>
        /// <param name="InStatusCode">처리결과 코드</param>
        /// <param name="InData">수신내용</param>
        public SmartCardEventArgs(int InStatusCode, int InDataLen, byte[] InData, byte bsLen)
        {
            this.iStatusCode = InStatusCode;
            // The length is taken as given and is not checked against InData.Length.
            this.iDataLen = InDataLen;
            this.bsData = InData;            
            this.bsLen = bsLen;
            
        }


        /// <summary>
        /// 수신데이터 조회 - 문자열 형태
        /// </summary>
        public string p_sGetData
        {
            // The whole array is decoded, not just the first iDataLen bytes.
            get { return BasePort.ASCIIGetString(this.bsData); }
        }
    }

    #endregion

    #region RFIDEventArgs

    /// <summary>
    /// 정의된 RFID Event를 사용하도록 한다
    /// </summary>
    public class RFIDEventArgs : EventArgs
    {
        /// <summary>
        /// 처리 결과 코드
        /// </summary>
        public int iStatusCode;
        public int iDataLen;
        public byte[] bsData;
        public byte[] bsRecvAllData;        
        public int iRecvAllDataLen;

        /// <summary>
        /// RFIDEventArgs 생성자
        /// </summary>
        /// <param name="InData">수신내용</param>
        public RFIDEventArgs(byte[] InData)
        {
            // Status defaults to 0 and the length comes from the array itself; a null array
            // throws.
            this.iStatusCode = 0;
            this.iDataLen = InData.Length;
            this.bsData = InData;            
        }

        /// <summary>
        /// RFIDEventArgs 생성자
        /// </summary>
        /// <param name="InStatusCode">처리결과 코드</param>
        /// <param name="InData">수신내용</param>
        public RFIDEventArgs(int InStatusCode, int InDataLen, byte[] InData)
        {
            this.iStatusCode = InStatusCode;
            this.iDataLen = InDataLen;
            this.bsData = InData;            
        }

        /// <summary>
        /// RFIDEventArgs 생성자
        /// </summary>
        /// <param name="InStatusCode">처리결과 코드</param>
        /// <param name="InData">수신내용</param>
        public RFIDEventArgs(int InStatusCode, int InDataLen, byte[] InData, byte[] InAllData, int InAllDataLen)
        {
            this.iStatusCode = InStatusCode;
            this.iDataLen = InDataLen;
            this.bsData = InData;
            // The full buffer and its length are stored as given, and no check ties them to each
            // other.
            this.bsRecvAllData = InAllData;
            this.iRecvAllDataLen = InAllDataLen;
        }



        /// <summary>
        /// 수신데이터 조회 - 문자열 형태
        /// </summary>
        public string p_sGetData
        {
            // Only bsData is decoded; bsRecvAllData is not part of this text.
            get { return BasePort.ASCIIGetString(this.bsData); }
        }
    }

    #endregion


    #region MsrEventArgs

    /// <summary>
    /// MSR Event를 사용하도록 한다
    /// </summary>
    public class MsrEventArgs : EventArgs
    {
        /// <summary>
        /// MSR Track1 Data
        /// </summary>
        public string Track1;

        /// <summary>
        /// MSR Track2 Data
        /// </summary>
        public string Track2;

        /// <summary>
        /// MSR Track3 Data
        /// </summary>
        public string Track3;

        /// <summary>
        /// MSR Track data (JIS)
        /// </summary>
        public string TrackJIS;

        /// <summary>
        /// MsrEventArgs 생성자
        /// </summary>
        /// <param name="InTrack1">MSR Track1 Data.</param>
        /// <param name="InTrack2">MSR Track2 Data.</param>
        /// <param name="InTrack3">MSR Track3 Data.</param>
        /// <param name="InTrackJIS">MSR JIS Data.</param>
        public MsrEventArgs(string InTrack1, string InTrack2, string InTrack3, string InTrackJIS)
        {
            this.Track1 = InTrack1;
            this.Track2 = InTrack2;
            this.Track3 = InTrack3;
            this.TrackJIS = InTrackJIS;
        }
    }
    #endregion

    #region GPSEvent Args
    /// <summary>
    /// GPS Event Args
    /// </summary>
    public class GPSEventArgs : EventArgs
    {
        /// <summary>
        /// 처리 결과 코드
        /// </summary>
        public int iStatusCode;
        public int iDataLen;
        public byte[] bsData;
        public byte[] bsRecvAllData;
        public int iRecvAllDataLen;

        // GPS Data 용 String 배열
        private string[] m_GPSStrArray;
        private string[] m_GPGSAStrArray;
        /// <summary>
        /// The three GPGSV arrays are static, so every GPSEventArgs instance shares them; parsing a
        /// message in one instance changes what the others return.
        /// </summary>
        private static string[] m_GPGSVStrArray1;
        private static string[] m_GPGSVStrArray2;
        private static string[] m_GPGSVStrArray3;
        private string[] m_GPGGAStrArray;
        private string[] m_GPGLLStrArray;
        private string[] m_GPRMCStrArray;

        /// <summary>
        /// GPSEventArgs 생성자
        /// </summary>
        /// <param name="InData">수신내용</param>
        public GPSEventArgs(byte[] InData)
        {
            this.iStatusCode = 0;
            this.iDataLen = InData.Length;
            this.bsData = InData;
        }

        /// <summary>
        /// GPSEventArgs 생성자
        /// </summary>
        /// <param name="InStatusCode">처리결과 코드</param>
        /// <param name="InData">수신내용</param>
        public GPSEventArgs(int InStatusCode, int InDataLen, byte[] InData)
        {
            this.iStatusCode = InStatusCode;
            this.iDataLen = InDataLen;
            this.bsData = InData;
        }

        /// <summary>
        /// GPSEventArgs 생성자
        /// </summary>
        /// <param name="InStatusCode">처리결과 코드</param>
        /// <param name="InData">수신내용</param>
        public GPSEventArgs(int InStatusCode, int InDataLen, byte[] InData, byte[] InAllData, int InAllDataLen)
        {
            this.iStatusCode = InStatusCode;
            this.iDataLen = InDataLen;
            this.bsData = InData;
            this.bsRecvAllData = InAllData;
            this.iRecvAllDataLen = InAllDataLen;
        }

        /// <summary>
        /// 수신데이터 조회 - 문자열 형태
        /// </summary>
        public string p_sGetData
        {
            get { return BasePort.ASCIIGetString(this.bsData); }
        }

        #region [ GPS 데이터 파싱 ]
        /// <summary>
        /// GPS 데이터 파싱
        /// </summary>
        private void GPSDataInvoke()
        {
            // Only the first line of the data is inspected; any later sentences in the same buffer
            // are ignored.
            m_GPSStrArray = BasePort.ASCIIGetString(this.bsData).Replace("\r", string.Empty).Split('\n');

            if (m_GPSStrArray[0].IndexOf("$GPGGA") != -1)
            {
                // NUL padding is removed before splitting so the last field is not polluted with
                // \0 characters.
                m_GPGGAStrArray = m_GPSStrArray[0].Replace("\0", string.Empty).Split(',');
            }
            else if (m_GPSStrArray[0].IndexOf("$GPGSA") != -1)
            {
                m_GPGSAStrArray = m_GPSStrArray[0].Replace("\0", string.Empty).Split(',');
            }
            else if (m_GPSStrArray[0].IndexOf("$GPGSV") != -1)
            {
                string[] tmpGPGSVArray = m_GPSStrArray[0].Replace("\0", string.Empty).Split(',');

                // Field 2 holds the message number of a multi-part GPGSV set; parts 1 to 3 are
                // kept and any later part is dropped.
                if (tmpGPGSVArray[2].ToString() == "1")
                {
                    m_GPGSVStrArray1 = m_GPSStrArray[0].Replace("\0", string.Empty).Split(',');
                }
                else if (tmpGPGSVArray[2].ToString() == "2")
                {
                    m_GPGSVStrArray2 = m_GPSStrArray[0].Replace("\0", string.Empty).Split(',');
                }
                else if (tmpGPGSVArray[2].ToString() == "3")
                {
                    m_GPGSVStrArray3 = m_GPSStrArray[0].Replace("\0", string.Empty).Split(',');
                }
            }
            else if (m_GPSStrArray[0].IndexOf("$GPRMC") != -1)
            {
                m_GPRMCStrArray = m_GPSStrArray[0].Replace("\0", string.Empty).Split(',');
            }

            // The line array is dropped after parsing; the sentence-specific arrays keep their
            // last values.
            m_GPSStrArray = null;
        }


        public string[] p_GetGPSDataGPGGA
        {
            get
            {
                // Each read parses again; if the data holds another sentence type, the value
                // returned is null or left over from a prior parse.
                GPSDataInvoke();
                return m_GPGGAStrArray;
            }
        }

        public string[] p_GetGPSDataGPGSV1
        {
            get
            {
                // Because the part arrays are static, this can return a part filled by another
                // event's data.
                GPSDataInvoke();
                return m_GPGSVStrArray1;
            }
        }

        public string[] p_GetGPSDataGPGSV2
        {
            get
            {
                GPSDataInvoke();
                return m_GPGSVStrArray2;
            }
        }

        public string[] p_GetGPSDataGPGSV3
        {
            get
            {
                GPSDataInvoke();
                return m_GPGSVStrArray3;
            }
        }
        #endregion

    }

    #endregion

    #region RFIDInsideEventArgs

    /// <summary>
    /// 정의된 RFIDInside Event를 사용하도록 한다
    /// </summary>
    public class RFIDInsideEventArgs : EventArgs
    {
        /// <summary>
        /// 처리 결과 코드
        /// </summary>
        public int iCmdCode;
        /// <summary>
        /// This field holds the command code that the other event types store as a status code.
        /// </summary>
        public int iDataLen;
        public byte[] bsData;
        public byte[] bsRecvAllData;
        public int iRecvAllDataLen;

        /// <summary>
        /// RFIDInsideEventArgs 생성자
        /// </summary>
        /// <param name="InData">수신내용</param>
        public RFIDInsideEventArgs(byte[] InData)
        {
            this.iCmdCode = 0;
            this.iDataLen = InData.Length;
            this.bsData = InData;
        }

        /// <summary>
        /// RFIDInsideEventArgs 생성자
        /// </summary>
        /// <param name="InCmdCode">처리결과 코드</param>
        /// <param name="InData">수신내용</param>
        public RFIDInsideEventArgs(int InCmdCode, int InDataLen, byte[] InData)
        {
            this.iCmdCode = InCmdCode;
            this.iDataLen = InDataLen;
            this.bsData = InData;
        }

        /// <summary>
        /// RFIDInsideEventArgs 생성자
        /// </summary>
        /// <param name="InCmdCode">처리결과 코드</param>
        /// <param name="InDataLen">수신데이터 길이</param>
        /// <param name="InData">수신데이터 배열</param>
        /// <param name="InAllDataLen">Event 발생시 다음 수신해야할 데이터의 길이를 설정하기위한 인자값</param>
        /// <param name="InAllData">Command로 아직 수신에 실패한 데이터의 배열</param>
        public RFIDInsideEventArgs(int InCmdCode, int InDataLen, byte[] InData, int InAllDataLen, byte[] InAllData)
        {
            // The parameter order differs from the RFIDEventArgs overload: length comes before the
            // full data array.
            this.iCmdCode = InCmdCode;
            this.iDataLen = InDataLen;
            this.bsData = InData;
            this.bsRecvAllData = InAllData;
            this.iRecvAllDataLen = InAllDataLen;
        }

        /// <summary>
        /// 수신데이터 조회 - 문자열 형태
        /// </summary>
        public string p_sGetData
        {
            // The whole bsData array is decoded, not just the first iDataLen bytes.
            get { return BasePort.ASCIIGetString(this.bsData); }
        }
    }
    #endregion

    #region ExtPinPadEventArgs

    /// <summary>
    /// 전용 PAD Event를 사용하도록 한다
    /// </summary>
    public class ExtPinPadEventArgs : EventArgs
    {
        /// <summary>
        /// 처리 결과 코드
        /// </summary>
        public int iStatusCode;
        public int iDataLen;
        public byte[] bsData;

        public byte bsLen;

        /// <summary>
        /// ExtPinPadEventArgs 생성자
        /// </summary>
        /// <param name="InData">수신내용</param>
        public ExtPinPadEventArgs(byte[] InData)
        {
            this.iStatusCode = 0;
            // Status defaults to 0 and the length comes from the array; a null array throws.
            this.iDataLen = InData.Length;
            this.bsData = InData;


        }

        /// <summary>
        /// ExtPinPadEventArgs 생성자
        /// </summary>
        /// <param name="InStatusCode">처리결과 코드</param>
        /// <param name="InData">수신내용</param>
        public ExtPinPadEventArgs(int InStatusCode, int InDataLen, byte[] InData, byte bsLen)
        {
            this.iStatusCode = InStatusCode;
            this.iDataLen = InDataLen;
            this.bsData = InData;
            this.bsLen = bsLen;

        }


        /// <summary>
        /// 수신데이터 조회 - 문자열 형태
        /// </summary>
        public string p_sGetData
        {
            get { return BasePort.ASCIIGetString(this.bsData); }
        }
    }

    #endregion

    #region Modem DMEvent Args

    /// <summary>
    /// 정의된 ModemDM Event를 사용하도록 한다
    /// </summary>
    public class ModemDmEventArgs : EventArgs
    {
        /// <summary>
        /// 명령 처리결과
        /// </summary>
        public ATCommandResultTypeList ATCommandResult;

        /// <summary>
        /// 수신 내용.
        /// </summary>
        public string ReceivedData;


        /// <summary>
        /// ModemDmEventArgs 생성자
        /// </summary>
        /// <param name="InATCommandResult">명령결과</param>
        public ModemDmEventArgs(ATCommandResultTypeList InATCommandResult)
        {
            // ReceivedData stays null with this constructor, so handlers must check it before use.
            this.ATCommandResult = InATCommandResult;
        }

        /// <summary>
        /// ModemDmEventArgs 생성자
        /// </summary>
        /// <param name="InATCommandResult">명령결과</param>
        /// <param name="InReceivedData">수신내용</param>
        public ModemDmEventArgs(ATCommandResultTypeList InATCommandResult, string InReceivedData)
        {
            this.ATCommandResult = InATCommandResult;
            this.ReceivedData = InReceivedData;
        }
    }
    #endregion
}
