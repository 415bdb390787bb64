using System;
using System.IO;
using OpenNETCFbyWELBEZO.IO.Serial;
using System.Drawing;
using System.Threading;
using System.Runtime.InteropServices;

namespace RENVIMEX
{
	/// <summary>
	/// 프린터포트를 담당하는 클래스입니다. BasePort로 부터 상속을 받습니다. MsrPrinter제어에 필요한 각종 파라미터와 BasicSetting을 설정합니다.
	/// </summary>
	/// <version>1.0.0.0</version>
	/// <since>2007.01.07</since>
	/// <seealso cref="BasePort"/>	
	public class MsrPrinterPort : BasePort
	{
		#region Private Operations

		/// <summary>
		/// 프린터 인스턴스 관리를 위한 객체
		/// </summary>
		static MsrPrinterPort ms_oInstance;

		/// <summary>
		/// 수신 중인 프레임의 종류
		/// </summary>
		private TOFList m_StartedTOF;

		/// <summary>
		/// 로고 이미지 경로
		/// </summary>
		private string m_LogoFile;

		/// <summary>
		/// 프린터의 문자간격
		/// </summary>
		private byte m_PrinterCharSpacing;

		/// <summary>
		/// Track 데이터 수집 타이머
		/// </summary>
		private System.Threading.Timer m_Timer4MsrData;

		/// <summary>
		/// 첫 Track 데이터 수신 여부
		/// </summary>
		private bool m_FirstMsrDataArrived;

		/// <summary>
		/// 인쇄 결과
		/// </summary>
		private PrinterEventArgs m_PrintResult;

		/// <summary>
		/// 버전 조회 결과
		/// </summary>
		private PrinterVerEventArgs m_PrintVerResult;

		/// <summary>
		/// 메시지 창 표시 여부
		/// </summary>
		private bool m_bShowMessageBox;

		#endregion
		#region Constructor


		/// <summary>
		/// MsrPrinter Class의 미기본생성자
		/// </summary>
		public MsrPrinterPort()
			: base("COM5:")
		{
			this.m_BasicSetting.BaudRate = OpenNETCFbyWELBEZO.IO.Serial.BaudRates.CBR_115200;
			this.m_BasicSetting.Parity = OpenNETCFbyWELBEZO.IO.Serial.Parity.none;
			this.m_BasicSetting.ByteSize = 8;
			this.m_BasicSetting.StopBits = OpenNETCFbyWELBEZO.IO.Serial.StopBits.one;
			this.m_Port.OnError += new Port.CommErrorEvent(m_Port_OnError);
			this.m_Port.DataReceived += new Port.CommEvent(m_Port_DataReceived);

			this.p_oSetInstance = this;
		}
		#endregion
		/// <summary>
		/// 프린터 싱글톤 객체
		/// </summary>
		private MsrPrinterPort p_oSetInstance
		{
			// A new instance closes any still-open previous instance, so only the most recently
			// built port keeps the serial line.
			set
			{
				if (ms_oInstance != null)
				{
					if (ms_oInstance.IsOpen == true)
						ms_oInstance.Close();
				}
				ms_oInstance = value;
			}
		}

		/// <summary>
		/// 프린터 객체를 제거한다.
		/// </summary>
		public void Dispose()
		{
			// This disposes this object; the static instance is cleared only when it is this one,
			// so a newer printer keeps its port. A port that never showed a box has no form.
			if (m_Port != null)
			{
				 Close();
				 m_Port.Dispose();
				 m_Port = null;
				 if (m_InfoForm != null)
					 m_InfoForm.Dispose();
				 
				 GC.Collect();
				 GC.SuppressFinalize(this);
			}

			if (ms_oInstance == this)
				ms_oInstance = null;
		}


		/// <summary>
		/// 프린터 객체를 소멸시킨다.
		/// </summary>
		~MsrPrinterPort()
		{
			if (ms_oInstance == this)
				ms_oInstance = null;
		}

		#region Events


		/// <summary>
		/// MsrDataReceived 이벤트를 처리한다.
		/// </summary>
		public event MsrEventHandler MsrDataReceived;

		/// <summary>
		/// PrintCompleted 이벤트를 처리한다.
		/// </summary>
		public event PrinterEventHandler PrintCompleted;

		/// <summary>
		/// PrintVersion 이벤트를 처리한다.
		/// </summary>
		public event PrinterVerEventHandler PrintVersion;

		/// <summary>
		/// OnError 이벤트를 처리한다.
		/// </summary>
		public event ErrorEventHandler OnError;

		#endregion
		
		/// <summary>
		/// Track Read Timer를 설정합니다.500ms.<br/>
		/// 초기값은 500ms이며 필요에 따라 설정해야 합니다
		/// </summary>
		public int TrackInterval = 500;


		/// <summary>
		/// 프린터의 밀도를 나타냅니다. (보통 50으로 설정하십시요.) default = 50
		/// </summary>
		private byte m_PrinterDensity = 50;


		/// <summary>
		/// 프린터의 줄간격를 나타냅니다. default = 6
		/// </summary>
		private byte m_PrinterLineSpacing = 6;


		/// <summary>
		/// Track 데이터가 쌓이는 공간입니다. Track Read Event가 골고루 발생하지 않습니다.
		/// </summary>
		private string[] m_MsrEventData = new string[4];


		/// <summary>
		/// 마그네틱 카드리더의 트랙번호를 나타냅니다. default = 7 
		/// </summary>
		private byte m_MsrTrackType = 7;

 
		/// <summary>
		/// 값의 하위 바이트를 반환합니다.
		/// </summary>
		/// <param name="Value">int값</param>
		/// <returns>하위 바이트</returns>
		private byte GetLowByte(int Value)
		{
			return (byte)Value;
		}
		/// <summary>
		/// 값의 상위 바이트를 반환합니다.
		/// </summary>
		/// <param name="Value">int값</param>
		/// <returns>상위 바이트</returns>
		private byte GetHighByte(int Value)
		{
			return (byte)((Value >> 8) & 0xFF);
		}


		#region MsrPrinter


		/// <summary>
		/// MsrTrackType
		/// 마그네틱 카드리더의 트랙 설정을 읽거나 설정합니다. (default is 7)
		/// </summary>
		public byte MsrTrackType
		{
			get {return m_MsrTrackType;}
			set
			{
				// The setting is sent before it is stored, and SetTrack commits the whole spool.
				// Anything already queued by Print is sent along with it.
				SetTrack(value);
				m_MsrTrackType = value;
			}
		}


		/// <summary>
		/// LogoFile
		/// 로고로 사용할 이미지 경로를 설정합니다.
		/// </summary>
		public string LogoFile
		{
			get {return m_LogoFile;}
			set {m_LogoFile = value;}
		}


		/// <summary>
		/// PrinterDensity
		/// 프린터의 밀도를 읽거나 설정합니다. (default = 50)
		/// </summary>
		public byte PrinterDensity
		{
			get {return m_PrinterDensity;}
			set
			{
				m_PrinterDensity = value;
				// ESC 'q' with the density byte is only queued. It goes out with the next commit.
				Print(new byte[] {0x1b, 0x71, m_PrinterDensity});
			}
		}


		/// <summary>
		/// PrinterCharSpacing
		/// 프린터의 문자간격을 읽거나 설정합니다. (default = 0)
		/// </summary>
		public byte PrinterCharSpacing
		{
			get {return m_PrinterCharSpacing;}
			set
			{
				m_PrinterCharSpacing = value;

				// A byte is never below zero, so this branch never runs. The same is true in
				// PrinterLineSpacing.
				if(m_PrinterCharSpacing<0)
				{
					m_PrinterCharSpacing = 0;
				}

				Print(new string(new char[] {(char)0x1B,(char)0x20,(char)m_PrinterCharSpacing}));
			}
		}


		/// <summary>
		/// PrinterLineSpacing
		/// 프린터의 줄간격을 읽거나 설정합니다. (default = 6)
		/// </summary>
		public byte PrinterLineSpacing
		{
			get { return m_PrinterLineSpacing; }
			set
			{
				m_PrinterLineSpacing = value;

				if (m_PrinterLineSpacing < 0)
				{
					m_PrinterLineSpacing = 6;
				}

				Print(new string(new char[] {(char)0x1B,(char)0x33,(char)m_PrinterLineSpacing}));
			}
		}


		#region 	프린트 데이터 생성
		/// <summary>
		/// 프린터에 설정값을 설정합니다.
		/// </summary>
		public void SetTrack(byte MsrTrackType)
		{
			Print(new byte[]{0x1d, 0x54, MsrTrackType});
			PrintCommit();
		}

		/// <summary>
		/// 프린터의 전원을 On
		/// </summary>
		/// <returns></returns>
		public override bool PowerOn()
		{
            if (m_IsPowerOn == true)
            {
                return true;
            }
            // The wait after power-on gives the unit time to start before the port is opened or
            // written to. Repeated calls do nothing once the power flag is set.
            Core.MsrPrinterPowerOn();
            m_IsPowerOn = true;
            //
            System.Threading.Thread.Sleep(500);
            //
            return true;
		}

		/// <summary>
		/// 프린터의 전원을 Off
		/// </summary>
		/// <returns></returns>
		public override bool PowerOff()
		{

            // The port is closed before power is cut so that no handle stays open on an unpowered
            // device.
            if (IsOpen )
            {
                Close();
            }
			Core.MsrPrinterPowerOff();
			m_IsPowerOn = false;
			//
			return true;
		}

		public bool IsPowerStatus()
		{
			return Core.MsrPrinterPowerStatus();
		}

		public override bool Open()
		{
            bool bResult = base.Open();
            // Open and Close each add a fixed 500 ms settle delay.
            System.Threading.Thread.Sleep(500);
            return bResult;
		}

		public override bool Close()
        {

            bool rc = false;
            if (IsOpen)
            {
                rc = base.Close();
                System.Threading.Thread.Sleep(500);
			}else{
				rc = true;
			}
			return rc;
		}


		#region 외부명령

		public bool CardReady(bool Enable, bool ShowMessageBox)
		{
			bool result = true;

			if (IsPowerOn == false)
			{
				PowerOn();
			}

			if (IsOpen == false)
			{
				result = Open();
			}

			if (result == true)
			{
				if (Enable == true)
				{
					// Enabling writes the track setting and commits it immediately. With a message
					// box, the reader is disabled again (track 0) once the dialog closes.
					SetTrack(MsrTrackType);	

					if (ShowMessageBox == true)
					{
						if (m_InfoForm == null)
						{
							m_InfoForm = new InfoForm(this, "swipe a card now", true);
						}

						m_InfoForm.InfoFormImage(1, "swipe a card now", true);
						// The swipe closes the box only while this flag is set; SetTrack leaves it.
						m_bShowMessageBox = true;
						m_InfoForm.ShowDialog();						
						SetTrack(0);
					}
				}
				else
				{
					SetTrack(0);
				}
			}

			return result ;
		}

		/// <summary>
		/// SendSpool에 쌓임 Data를 초기화.
		/// </summary>
		public void PrintSpoolClear()
		{
			m_SendData.Clear();//Buffer Clear
		}

		/// <summary>
		/// PrintCommit()을 먼저 호출하면 안됨	
		/// Function: 프린터 초기화 [Esc, @]
		/// </summary>
		public void PrintInit()
		{
			string buff = string.Empty;
			buff += new string(new char[] {'\x1B','@'});
			Print(buff);
		}

		/// <summary>
		/// PrintCommit()을 먼저 호출하면 안됨
		/// </summary>
		public void PrintInit(byte Density, byte CharSpacing, byte LineSpacing)
		{
			// The Density argument is not sent here. Only the character and line spacing are
			// re-queued after ESC @.
			PrintInit();
			PrinterCharSpacing = CharSpacing;
			PrinterLineSpacing = LineSpacing;
		}


		/// <summary>
		/// PrintCommit()을 먼저 호출하면 안됨
		/// </summary>		
		public void PrintInit(bool WithSavedValue)
		{
			if (WithSavedValue == true)
			{
				PrintInit(m_PrinterDensity, m_PrinterCharSpacing, m_PrinterLineSpacing);
			}
			else
			{
				PrintInit();
			}
		}

		/// <summary>
		/// PrintCommit()을 먼저 호출하면 안됨
		/// Purpose: 프린터에 바코드를 인쇄한다. (기본 바코드의 넓이 및 길이를 사용)
		/// </summary>
		/// <param name="BarCode">바코드에 쓸 문자열</param>
		/// <param name="CodeType">바코드의 형태 (0-7)</param>
		/// <param name="ShowNumber">바코드 문자열을 함께 인쇄할지 여부</param>
		public int PrintBarcode(string BarCode, byte CodeType, bool ShowNumber)
		{
			string buff = string.Empty;

			buff += new string(new char[] {'\x1D','k',(char)CodeType});
			// The barcode command GS 'k' takes the code type followed by NUL-terminated data.
			buff += BarCode + "\x0";

			Print(BasePort.ASCIIGetBytes(buff));
			if(ShowNumber == true)
			{
				Print(BarCode + "\n", 1, true);
			}

			return 0;
		}
		/// <summary>
		/// PrintCommit()을 먼저 호출하면 안됨
		/// Purpose: 프린터에 바코드를 인쇄한다. (지정한 바코드의 넓이 및 길이를 사용)
		/// </summary>
		/// <param name="BarCode">바코드에 쓸 문자열</param>
		/// <param name="CodeType">바코드의 형태 (0-6)</param>
		/// <param name="Width">바코드 line의 넓이 (1-6)</param>
		/// <param name="Height">바코드 line의 길이 (1-255)</param>		
		/// <param name="ShowNumber">바코드 문자열을 함께 인쇄할지 여부</param>
		public int PrintBarcode(string BarCode, byte CodeType, byte Width, byte Height, bool ShowNumber)
		{
			string buff = string.Empty;

			// Height (GS 'h') and width (GS 'w') are queued ahead of GS 'k' so that they apply to
			// this barcode.
			buff += new string(new char[] {'\x1D','h',(char)Height});
			buff += new string(new char[] {'\x1D','w',(char)Width});
			buff += new string(new char[] {'\x1D','k',(char)CodeType});

			buff += BarCode + "\x0";

			Print(BasePort.ASCIIGetBytes(buff));
			if(ShowNumber == true)
			{
				Print(BarCode + "\n", 1, true);
			}

			return 0;
		}
		/// <summary>
		/// PrintCommit()을 먼저 호출하면 안됨
		/// </summary>
		public int PrintBitmap(string FilePath)
		{
		   
			if(FilePath.Length == 0 || !File.Exists(FilePath))
			{
				return -2;
			}
		
			return PrintBitmap(FilePath, false);
		}

		/// <summary>
		/// Bitmap파일을 프린터의 포멧(48*가변)으로 newBimap, 이진파일을 만들어 
		///  프린터 메모리의 비트맵슬롯에 저장하고
		/// 저장된 비트맵을 인쇄합니다.
		/// PrintCommit()을 먼저 호출하면 안됨
		/// </summary>
		/// <param name="FilePath">Bitmap파일명을 포함한 경로명</param>
		/// <param name="PrintReverse">검은색/흰색을 반전해서 프린트할것인가</param>
		/// <returns>프린트가 성공하였는지를 반환합니다. (실패하면 0이아닌값)</returns>
		/// <remarks>
		/// 인식하는 Bitmap파일은 프린터의 너비(전필폭: 48byte, 일부인쇄에 변하는 값)이며 생성되는 순서는 
		///  48byte(384Dot) * n (세로(2로 나누어지도록)전필의 폭을 가지고 프린터 메모리의 비트맵에 DOT를 채워가는 순서:
		/// S:48byte, S:48byte
		/// .
		/// .
		/// .
		/// S:48byte * n  (세로(2로 나누어지도록)전필의 폭
		/// </remarks>
		public int PrintBitmap(string FilePath, bool PrintReverse)
		{
			Bitmap oldMapData = null;
			try
			{
				oldMapData = new Bitmap(FilePath);
		
				if (oldMapData.Width > 384)
				{
					return -3;
				}
		
				if (oldMapData.Width < 8)
				{
					return -4;
				}
			}
			catch
			{
				return -1;
			}
		
			FileStream orgFileStream = null;
			try
			{
				orgFileStream = new FileStream(FilePath, FileMode.Open);
		
				//파일에서 바이트배열(비트맵파일의 실제 데이터)로 읽어옮
				byte[] orgBGI = new byte[orgFileStream.Length];
				orgFileStream.Read(orgBGI, 0, orgBGI.Length);
		
				//파일에 기록된 이미지의 RGB를 검사하여 프린트시 반전여부를 체크한다
				if (orgBGI[54] == 0)
				{
					PrintReverse = !PrintReverse;
				}
		
		
				//BMP파일에서 불필요한 데이터를 제거합니다.
		
				//newBitmap의 그림 가로의 길이(Byte)
				int newWidth = 0;
				// Bytes per row are rounded up to whole bytes. For example, a width of 100 dots
				// gives 13 bytes.
				if((oldMapData.Width % 8) != 0)
				{
					newWidth = (oldMapData.Width / 8) + 1;
				}
				else
				{
					newWidth = (oldMapData.Width / 8);
				}
		
				//BMP FIle 하나의 라인(가로의 길이)(byte)단위, 4바이트로 나누어 떨어지는지 테스트, 아니면 (나머지 + 나누어떨어지도록)을 가로의 길이에 더한다
				//추가한 길이 만큼은 read하지 않음
				int remainder = 4 - ((newWidth) % 4);
				if((newWidth % 4) != 0)
				{
					newWidth = newWidth + remainder;
				}
				else
				{
					remainder = 0;
				}
		
				//newBitmap원본을 가운데 정렬 하도록 좌측에 붙는 byte수
				int leftEmpty = (48 - newWidth) / 2 + remainder / 2;
		
				//48Byte * n (세로(2로 나누어지도록)를 만듭니다
				byte[] outFileStream = new byte[48 * oldMapData.Height];
		
				int newFileSize = 0;
		
				//orgBGI 의 값을 newBGI 의 값으로 수정.
				for (int height = 0; height < oldMapData.Height; height++)
				{
					newFileSize = 0;
					for (int width = 0; width < 48; width++)
					{
						if (PrintReverse == true)
						{
							if (width < leftEmpty)
							{
								outFileStream[(height) * 48 + width] = (byte)(0);
							} 
							else if (width >= leftEmpty && width < leftEmpty + newWidth)
							{
								if (width < leftEmpty + newWidth - remainder - 1)
								{
									// BMP rows are stored bottom-up. Indexing from the end of the
									// file by (height + 1) * newWidth puts output row 0 at the
									// top.
									outFileStream[height*48 + width] = (byte)~orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
								} 
								else if (width == leftEmpty + newWidth - remainder - 1)
								{
									// On the last image byte, the unused low bits are ORed to 1
									// before inversion so they print white. For example, with
									// width % 8 = 4, the mask is 0x0F.
									if ((oldMapData.Width % 8) == 0)
									{
										outFileStream[height * 48 + width] = (byte)~orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
									}
									else if ((oldMapData.Width % 8) == 1)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x7F);
									} 
									else if ((oldMapData.Width % 8) == 2)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x3F);
									} 
									else if ((oldMapData.Width % 8) == 3)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x1F);
									} 
									else if ((oldMapData.Width % 8) == 4)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x0F);
									} 
									else if ((oldMapData.Width % 8) == 5)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x07);
									} 
									else if ((oldMapData.Width % 8) == 6)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x03);
									} 
									else if ((oldMapData.Width % 8) == 7)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x01);
									}
								}
								else
								{
									outFileStream[height * 48 + width] = (byte)(0);
								}
							}
							else
							{
								outFileStream[height * 48 + width] = (byte)(0);
							}
						}
						else
						{
							if (width < leftEmpty)
							{
								outFileStream[(height) * 48 + width] = (byte)(0);
							} 
							else if (width >= leftEmpty && width < leftEmpty + newWidth)
							{
								if (width < leftEmpty + newWidth - remainder - 1)
								{
									outFileStream[height*48 + width] = orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
								} 
								else if (width == leftEmpty + newWidth - remainder - 1)
								{
									if ((oldMapData.Width % 8) == 0)
									{
										outFileStream[height * 48 + width] = orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
									}
									else if ((oldMapData.Width % 8) == 1)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x7F);
									} 
									else if ((oldMapData.Width % 8) == 2)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x3F);
									} 
									else if ((oldMapData.Width % 8) == 3)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x1F);
									} 
									else if ((oldMapData.Width % 8) == 4)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x0F);
									} 
									else if ((oldMapData.Width % 8) == 5)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x07);
									} 
									else if ((oldMapData.Width % 8) == 6)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x03);
									} 
									else if ((oldMapData.Width % 8) == 7)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x01);
									}
								}
								else
								{
									outFileStream[height * 48 + width] = (byte)(0);
								}
							}
							else
							{
								outFileStream[height * 48 + width] = (byte)(0x0);
							}
						}
					}
				}
		
				//In LBank Bitmap데이터
				string buffRam = string.Empty;
				buffRam += new string(new char[] {(char)0x1B, (char)0x2A});
				// The data length is sent as two bytes, low byte first. A 48 × 100 image gives
				// 4800, which is 0xC0 then 0x12.
				buffRam += new string(new char[] {(char)GetLowByte(outFileStream.Length), (char)GetHighByte(outFileStream.Length)});
				buffRam += BasePort.ASCIIGetString(outFileStream);
				Print(BasePort.ASCIIGetBytes(buffRam), true);
			}
			catch
			{
				return -2;
			}
			finally
			{
				if (orgFileStream != null)
				{
					orgFileStream.Close();
					// This runs only when the file stream was opened, so the bitmap is not
					// disposed on the early returns above.
					oldMapData.Dispose();
				}
			}
			return 0;
		}
		public int PrintBMPOutput2Bank(int iBankNum)
		{
			try
			{
				//In LBank Bitmap데이터
				string buffRam = string.Empty;

				buffRam += new string(new char[] {(char)0x1B, (char)0x2B, (char)iBankNum});

				Print(BasePort.ASCIIGetBytes(buffRam), true);
			}
			catch
			{
				return -2;
			}

			return 0;
		}

		/// <summary>
		/// Bitmap파일을 프린터의 포멧(48*가변)으로 newBimap, 이진파일을 만들어 
		///  프린터 메모리의 지정한 비트맵 뱅크에 저장합니다.
		/// PrintCommit()을 먼저 호출하면 안됨
		/// </summary>
		/// <param name="FilePath">Bitmap파일명을 포함한 경로명</param>
		/// <param name="PrintReverse">검은색/흰색을 반전해서 프린트할것인가</param>
		/// <param name="iBankNum">비트맵을 저장할 뱅크 번호</param>
		/// <returns>프린트가 성공하였는지를 반환합니다. (실패하면 0이아닌값)</returns>
		/// <remarks>
		/// 인식하는 Bitmap파일은 프린터의 너비(전필폭: 48byte, 일부인쇄에 변하는 값)이며 생성되는 순서는 
		///  48byte(384Dot) * n (세로(2로 나누어지도록)전필의 폭을 가지고 프린터 메모리의 비트맵에 DOT를 채워가는 순서:
		/// S:48byte, S:48byte
		/// .
		/// .
		/// .
		/// S:48byte * n  (세로(2로 나누어지도록)전필의 폭
		/// </remarks>
		public int PrintBMPInput2Bank(string FilePath, bool PrintReverse, int iBankNum)
		{
			Bitmap oldMapData = null;
			try
			{
				oldMapData = new Bitmap(FilePath);
		
				if (oldMapData.Width > 384)
				{
					return -3;
				}
		
				if (oldMapData.Width < 8)
				{
					return -4;
				}
			}
			catch
			{
				return -1;
			}
		
			FileStream orgFileStream = null;
			try
			{
				orgFileStream = new FileStream(FilePath, FileMode.Open);
		
				//파일에서 바이트배열(비트맵파일의 실제 데이터)로 읽어옮
				byte[] orgBGI = new byte[orgFileStream.Length];
				orgFileStream.Read(orgBGI, 0, orgBGI.Length);
		
				//파일에 기록된 이미지의 RGB를 검사하여 프린트시 반전여부를 체크한다
				if (orgBGI[54] == 0)
				{
					PrintReverse = !PrintReverse;
				}
		
		
				//BMP파일에서 불필요한 데이터를 제거합니다.
		
				//newBitmap의 그림 가로의 길이(Byte)
				int newWidth = 0;
				if((oldMapData.Width % 8) != 0)
				{
					newWidth = (oldMapData.Width / 8) + 1;
				}
				else
				{
					newWidth = (oldMapData.Width / 8);
				}
		
				//BMP FIle 하나의 라인(가로의 길이)(byte)단위, 4바이트로 나누어 떨어지는지 테스트, 아니면 (나머지 + 나누어떨어지도록)을 가로의 길이에 더한다
				//추가한 길이 만큼은 read하지 않음
				int remainder = 4 - ((newWidth) % 4);
				if((newWidth % 4) != 0)
				{
					newWidth = newWidth + remainder;
				}
				else
				{
					remainder = 0;
				}
		
				//newBitmap원본을 가운데 정렬 하도록 좌측에 붙는 byte수
				int leftEmpty = (48 - newWidth) / 2 + remainder / 2;
		
				//48Byte * n (세로(2로 나누어지도록)를 만듭니다
				byte[] outFileStream = new byte[48 * oldMapData.Height];
		
				int newFileSize = 0;
		
				//orgBGI 의 값을 newBGI 의 값으로 수정.
				for (int height = 0; height < oldMapData.Height; height++)
				{
					newFileSize = 0;
					for (int width = 0; width < 48; width++)
					{
						if (PrintReverse == true)
						{
							if (width < leftEmpty)
							{
								outFileStream[(height) * 48 + width] = (byte)(0);
							} 
							else if (width >= leftEmpty && width < leftEmpty + newWidth)
							{
								if (width < leftEmpty + newWidth - remainder - 1)
								{
									outFileStream[height*48 + width] = (byte)~orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
								} 
								else if (width == leftEmpty + newWidth - remainder - 1)
								{
									if ((oldMapData.Width % 8) == 0)
									{
										outFileStream[height * 48 + width] = (byte)~orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
									}
									else if ((oldMapData.Width % 8) == 1)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x7F);
									} 
									else if ((oldMapData.Width % 8) == 2)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x3F);
									} 
									else if ((oldMapData.Width % 8) == 3)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x1F);
									} 
									else if ((oldMapData.Width % 8) == 4)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x0F);
									} 
									else if ((oldMapData.Width % 8) == 5)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x07);
									} 
									else if ((oldMapData.Width % 8) == 6)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x03);
									} 
									else if ((oldMapData.Width % 8) == 7)
									{
										outFileStream[height * 48 + width] = (byte)~(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x01);
									}
								}
								else
								{
									outFileStream[height * 48 + width] = (byte)(0);
								}
							}
							else
							{
								outFileStream[height * 48 + width] = (byte)(0);
							}
						}
						else
						{
							if (width < leftEmpty)
							{
								outFileStream[(height) * 48 + width] = (byte)(0);
							} 
							else if (width >= leftEmpty && width < leftEmpty + newWidth)
							{
								if (width < leftEmpty + newWidth - remainder - 1)
								{
									outFileStream[height*48 + width] = orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
								} 
								else if (width == leftEmpty + newWidth - remainder - 1)
								{
									if ((oldMapData.Width % 8) == 0)
									{
										outFileStream[height * 48 + width] = orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)];
									}
									else if ((oldMapData.Width % 8) == 1)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x7F);
									} 
									else if ((oldMapData.Width % 8) == 2)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x3F);
									} 
									else if ((oldMapData.Width % 8) == 3)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x1F);
									} 
									else if ((oldMapData.Width % 8) == 4)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x0F);
									} 
									else if ((oldMapData.Width % 8) == 5)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x07);
									} 
									else if ((oldMapData.Width % 8) == 6)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x03);
									} 
									else if ((oldMapData.Width % 8) == 7)
									{
										outFileStream[height * 48 + width] = (byte)(orgBGI[(orgBGI.Length) - ((height + 1) * newWidth) + (newFileSize++)] | 0x01);
									}
								}
								else
								{
									outFileStream[height * 48 + width] = (byte)(0);
								}
							}
							else
							{
								outFileStream[height * 48 + width] = (byte)(0);
							}
						}
					}
				}
		
				//In LBank Bitmap데이터
				string buffRam = string.Empty;

				// ESC ')' stores the image in bank iBankNum. PrintBMPOutput2Bank later prints it
				// with ESC '+'.
				buffRam += new string(new char[] {(char)0x1B, (char)0x29, (char)iBankNum});
				buffRam += new string(new char[] {(char)GetLowByte(outFileStream.Length), (char)GetHighByte(outFileStream.Length)});
				buffRam += BasePort.ASCIIGetString(outFileStream);
				Print(BasePort.ASCIIGetBytes(buffRam), true);
			}
			catch
			{
				return -2;
			}
			finally
			{
				if (orgFileStream != null)
				{
					orgFileStream.Close();
					oldMapData.Dispose();
				}
			}
			return 0;
		}

		/// <summary>
		/// 로고 파일의 Bitmap을 인쇄합니다.
		/// PrintCommit()을 먼저 호출하면 안됨
		/// </summary>
		public int PrintLogo()
		{
			if (LogoFile == null || LogoFile.Length == 0 || File.Exists(LogoFile) == false)
			{
				return -2;
			}

			return PrintBitmap(LogoFile);
		}

		/// <summary>
		/// 바이트 데이터를 전송 버퍼에 추가합니다.
		/// </summary>
		public bool Print(byte[] Message)
		{
			m_SendData.AddRange(Message);
			return true;
		}

		/// <summary>
		/// 바이트 데이터를 전송 버퍼에 추가합니다.
		/// </summary>
		public bool Print(byte[] Message, bool bNotDebugLog)
		{
			m_SendData.AddRange(Message);
			return true;
		}

		/// <summary>
		/// 바이트 데이터를 인쇄 옵션과 함께 전송 버퍼에 추가합니다.
		/// </summary>
		public bool Print(byte[] Message, int PrintOption)
		{
			return Print(BasePort.ASCIIGetString(Message), PrintOption, true);
		}

		/// <summary>
		/// 문자열을 전송 버퍼에 추가합니다. sNewLine이 "N"이면 줄바꿈을 붙입니다.
		/// </summary>
		public bool Print(string Message, params string[] sNewLine)
		{
			if (sNewLine.Length != 0 && sNewLine[0].ToUpper() == "N")
			{
				Message += "\n";
			}
			return Print(BasePort.EncoderGetBytes(Message));
		}

		/// <summary>
		/// 문자열을 인쇄 옵션과 함께 전송 버퍼에 추가합니다. sNewLine이 "N"이면 줄바꿈을 붙입니다.
		/// </summary>
		public bool Print(string Message, int PrintOption, params string[] sNewLine)
		{
			if (sNewLine.Length != 0 && sNewLine[0].ToUpper() == "N")
			{
				Message += "\n";
			}
			return Print(Message, PrintOption, true);
		}

		/// <summary>
		/// 정렬 및 글꼴 옵션을 적용하여 문자열을 전송 버퍼에 추가합니다.
		/// Once가 true이면 인쇄 후 저장된 값으로 프린터를 초기화합니다.
		/// </summary>
		public bool Print(string Message, int PrintOption, bool Once, params string[] sNewLine)
		{
			byte[] buf = new byte[60];
			int i = 0;

			if (sNewLine.Length != 0 && sNewLine[0].ToUpper() == "N")
			{
				Message += "\n";
			}

			buf[i++] = 0x1B;
			buf[i++] = 0x21;
			buf[i++] = 0x00;
			buf[i++] = 0x1B;
			buf[i++] = 0x61;
			buf[i++] = 0x00;

			// (x | n) == x tests whether bit n is set. Bit 1 means centre and bit 2 means right.
			// If both are set, right is queued last and wins.
			if ((PrintOption | 1) == PrintOption)
			{
				buf[i++] = 0x1B;
				buf[i++] = 0x61;
				buf[i++] = 0x01;
			}
			if ((PrintOption | 2) == PrintOption)
			{
				buf[i++] = 0x1B;
				buf[i++] = 0x61;
				buf[i++] = 0x02;
			}

			// Bits 4, 8, 16, 32 and 128 are added into the ESC '!' mode byte. Bit 64 adds GS 'B' 1
			// (reverse print).
			buf[i++] = 0x1B;
			buf[i++] = 0x21;
			buf[i++] = 0x00;

			if ((PrintOption | 4) == PrintOption)
			{
				buf[i - 1] = (byte)(buf[i - 1] + 4);
			}
			if ((PrintOption | 16) == PrintOption)
			{
				buf[i - 1] = (byte)(buf[i - 1] + 16);
			}
			if ((PrintOption | 32) == PrintOption)
			{
				buf[i - 1] = (byte)(buf[i - 1] + 32);
			}
			if ((PrintOption | 8) == PrintOption)
			{
				buf[i - 1] = (byte)(buf[i - 1] + 8);
			}
			if ((PrintOption | 128) == PrintOption)
			{
				buf[i - 1] = (byte)(buf[i - 1] + 128);
			}
			if ((PrintOption | 64) == PrintOption)
			{
				buf[i++] = 0x1D;
				buf[i++] = 0x42;
				buf[i++] = 0x01;
			}

			byte[] buf1 = new byte[i];
			for(int j=0; j<i; j++)
			{
				buf1[j] = buf[j];
			}

			bool rc = Print(buf1);
			if (rc)
			{
				rc = Print(Message);
				// Once re-queues ESC @ and the saved spacing, so the style applies only to this
				// message.
				if (Once)
				{
					PrintInit(true);
				}
			}
			return rc;
		}

		/// <summary>
		/// 프린터의 출력 Paper Feed
		/// </summary>
		/// <returns></returns>
		public bool PrintPaperFeed()
		{
			byte[] buf = new byte[60];
			PrinterEventArgs oa;
			int i = 0;
			buf[i++] = 0x1B;	// 
			buf[i++] = 0x52;	// 

			byte[] buf1 = new byte[i];
			for(int j=0; j<i; j++)
			{
				buf1[j] = buf[j];
			}
			bool rc = Print(buf1);
			if(!rc) return false;

			// Each feed command is committed and waits for the printer's reply before the next one
			// is queued.
			oa = PrintCommit(false);
			if(oa.ErrorCode != 0)
			{
				return false;
			}

			// buf1 keeps its length of 2 from the first command, which matches the two bytes of
			// the second command.
			for(int j=0; j<buf.Length; j++)buf[j] = 0;
			i = 0;
			buf[i++] = 0x1B;	// 
			buf[i++] = 0x53;	// 

			for(int j=0;j<i; j++)
			{
				buf1[j] = buf[j];
			}
			rc = Print(buf1);
			if(!rc) return false;

			oa = PrintCommit(false);
			if(oa.ErrorCode != 0) return false;

			return rc;
		}

		/// <summary>
		/// 프린터에 데이터 전송
		/// </summary>
		private PrinterEventArgs PrintCommit()
		{
			// Frame layout: STX 0x02, type '2' (0x32), length low byte, length high byte, payload,
			// LRC, ETX 0x03. The LRC is the XOR of the type byte, both length bytes and every
			// payload byte; STX and ETX are not included.
			byte[] result = BasePort.GetByte(m_SendData);
			// The length is sent in two bytes, so a payload over 65535 bytes wraps. For example,
			// 70000 is sent as 0x1170, which is 4464.
			int length = result.Length;
			byte dataLength1 = GetLowByte(length);
			byte dataLength2 = GetHighByte(length);

			byte lrc1 = 0;
			lrc1 ^= (byte)'2';
			lrc1 ^= dataLength1;
			lrc1 ^= dataLength2;
			foreach (byte data in result)
			{
				lrc1 = (byte)(data ^ lrc1);
			}

			// The header is inserted only after the LRC has been computed over the bare payload.
			// Reversing the order would fold the header bytes into the checksum.
			byte[] tofFrame = new byte[]{0x02, 0x32, dataLength1, dataLength2};
			m_SendData.InsertRange(0, tofFrame);

			byte[] tailFrame = new byte[]{lrc1, 0x03};
			m_SendData.AddRange(tailFrame);

			// The result is cleared before writing so that an ACK or NACK frame arriving
			// afterwards is the only thing that can set it again.
			m_PrintResult = null;
			Write(BasePort.GetByte(m_SendData));
			// The spool is emptied after every send, so each commit sends only what was queued
			// since the previous commit.
			m_SendData.Clear();//Buffer Clear
			
			return new PrinterEventArgs(0);
		}

		/// <summary>
		/// 프린터에 데이터 전송
		/// </summary>
		public PrinterEventArgs PrintCommit(bool ShowMessageBox)
		{
			return PrintCommit(ShowMessageBox, false);
		}

		/// <summary>
		/// 프린터에 데이터 전송
		/// </summary>
		public PrinterEventArgs PrintCommit(bool ShowMessageBox, bool AutoClose)
		{
			// This flag is read by ProcessData and the track timer callback to decide between
			// closing the info form and raising events.
			m_bShowMessageBox = ShowMessageBox;

			byte[] result = BasePort.GetByte(m_SendData);
			int length = result.Length;
			byte dataLength1 = GetLowByte(length);
			byte dataLength2 = GetHighByte(length);

			byte lrc1 = 0;
			lrc1 ^= (byte)'2';
			lrc1 ^= dataLength1;
			lrc1 ^= dataLength2;
			foreach (byte data in result)
			{
				lrc1 = (byte)(data ^ lrc1);
			}

			byte[] tofFrame = new byte[]{0x02, 0x32, dataLength1, dataLength2};
			m_SendData.InsertRange(0, tofFrame);

			byte[] tailFrame = new byte[]{lrc1, 0x03};
			m_SendData.AddRange(tailFrame);

			m_PrintResult = null;
			Write(BasePort.GetByte(m_SendData));
			m_SendData.Clear();//Buffer Clear

            // This path blocks: it polls every 10 ms for up to about 6001 iterations, roughly 60
            // seconds. It returns code 255 if no ACK or NACK frame arrives in that time.
            if (ShowMessageBox == false && AutoClose == false)
            {
                this.WaitForResultPrinter(6000);

                if (m_PrintResult == null)
                {
                    return new PrinterEventArgs(255);
                }
            
                return m_PrintResult;
            }
            else
            {
                // If an ACK or NACK already arrived during Write, the result is returned at once.
                // Otherwise the modal dialog waits until ProcessData closes it.
                if (ShowMessageBox == true)
                {
                    if (m_PrintResult != null)
                    {
                        return m_PrintResult;
                    }

                    if (m_InfoForm == null)
                    {
                        m_InfoForm = new InfoForm(this, "Printing...", AutoClose);
                    }
                    else
                    {
                        m_InfoForm.InfoFormImage(0, "Printing...", AutoClose);
                    }

                    if (m_PrintResult == null && m_InfoForm != null)
                    {
                        m_InfoForm.ShowDialog();
                    }

                    return m_PrintResult;
                }   
                else
                {
                    // AutoClose == true
                    return new PrinterEventArgs(0);
                }
            }
		}

		/// <summary>
		/// The wait is bounded by count, not by clock. It allows iLoopCount + 1 sleeps of 10 ms
		/// each.
		/// </summary>
		private void WaitForResultPrinter(int iLoopCount)
		{
			int loopcount = 0;
			while (m_PrintResult == null)
			{
				if (iLoopCount < loopcount)
				{
					return;
				}
				
				loopcount++;
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Each step sleeps 100 ms, so the 30 passed by f_GetPrtVersion gives about 3.1 seconds.
		/// </summary>
		private void WaitForResultGetVersion(int iLoopCount)
		{
			int loopcount = 0;
			while (m_PrintVerResult == null)
			{
				if (iLoopCount < loopcount)
				{
					return;
				}
				
				loopcount++;
				Thread.Sleep(100);
			}
		}

        public override bool GetAlive(bool TryWrite)
        {
            if (TryWrite == false)
            {
                if (m_GetAlive == true)
                {
                    return m_GetAlive;
                }
            }
 
            try
            {
                // The probe powers on and opens the port, sends GS 'L' 0 0, and powers off again.
                // The device is alive only when the printer acknowledges the probe; a NACK, a
                // timeout or an exception marks it as not alive.
                CardReady(true, false);

                Print(new byte[]{0x1d, 0x4C, 0x00, 0x00});
                m_GetAlive = PrintCommit(false).ErrorCode == 0;
                PowerOff();
            }
            catch(Exception e)
            {
                m_GetAlive = false;
            }
            return m_GetAlive;
        }

		/// <summary>
		/// 프린터 제어 명령을 전송 버퍼에 추가합니다.
		/// </summary>
		/// <param name="PrintCtrl">제어 명령</param>
		/// PrintCommit()을 먼저 호출하면 안됨
		public bool PrintCtrl(PrintCtrlList PrintCtrl)
		{
			Print(new byte[]{0x1b, (byte)PrintCtrl});
			return true;
		}

		#endregion

		#endregion

		#endregion

		#region Event
		/// <summary>
		/// Port Error를 체크하는 Event
		/// </summary>
		/// <param name="Description"></param>
		private void m_Port_OnError(string Description)
		{
			if (this.OnError != null)
			{
				this.OnError(this, new ErrorEventArgs(Description));
			}
		}

		/// <summary>
		/// Port로 입력되는 Data를 검사하는 Event
		/// </summary>
		private void m_Port_DataReceived()
		{
			string Buffer = BasePort.ASCIIGetString(Read());
			string TOF_MSR1 = new string(new char[] {(char)0x02, (char)0x37});
			string TOF_MSR2 = new string(new char[] {(char)0x02, (char)0x35});
			string TOF_MSR3 = new string(new char[] {(char)0x02, (char)0x36});
			string TOF_MSR4 = new string(new char[] {(char)0x02, (char)0x41});
			string TOF_PRINTER_DATA_ACK = new string(new char[] {(char)0x2, (char)0x33});
			string TOF_PRINTER_DATA_NACK = new string(new char[] {(char)0x2, (char)0x34});
			string TOF_PRINTER_PRINT_ACK = new string(new char[] {(char)0x2, (char)0x38});
			string TOF_PRINTER_PRINT_NACK = new string(new char[] {(char)0x2, (char)0x39});
			string TOF_PRINT_STATUS = new string(new char[] {(char)0x02, (char)0x31});
			int StartIndex = -1;
			int EndIndex = -1;
			int index = 0;

			// Received bytes can split a frame across several events. m_StartedTOF and
			// m_ReceivedData carry a partial frame into the next call, and a frame ends at the
			// first ETX (0x03).
			while(index < Buffer.Length)
			{
				// A start marker is searched for only when no frame is open, and only up to the
				// first ETX, so the marker found is the one of the frame that ends there.
				EndIndex = Buffer.IndexOf((char)0x3, index);
				string Head = (EndIndex == -1) ? Buffer : Buffer.Substring(0, EndIndex + 1);
				if((byte)(m_StartedTOF) == (byte)(TOFList.FRAME_NO_VALUE))
				{
					if(Head.IndexOf(TOF_MSR1, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_MSR1, index);
						m_StartedTOF = TOFList.FRAME_MSR1_DATA;
					}
					else if(Head.IndexOf(TOF_MSR2, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_MSR2, index);
						m_StartedTOF = TOFList.FRAME_MSR2_DATA;
					}
					else if(Head.IndexOf(TOF_MSR3, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_MSR3, index);
						m_StartedTOF = TOFList.FRAME_MSR3_DATA;
					}
					else if(Head.IndexOf(TOF_MSR4, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_MSR4, index);
						m_StartedTOF = TOFList.FRAME_JIS2_DATA;
					}
					else if(Head.IndexOf(TOF_PRINTER_DATA_ACK, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_PRINTER_DATA_ACK, index);
						m_StartedTOF = TOFList.FRAME_PRINTER_DATA_ACK;
					}
					else if(Head.IndexOf(TOF_PRINTER_DATA_NACK, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_PRINTER_DATA_NACK, index);
						m_StartedTOF = TOFList.FRAME_PRINTER_DATA_NACK;
					}
					else if(Head.IndexOf(TOF_PRINTER_PRINT_ACK, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_PRINTER_PRINT_ACK, index);
						m_StartedTOF = TOFList.FRAME_PRINTER_PRINT_ACK;
					}
					else if(Head.IndexOf(TOF_PRINTER_PRINT_NACK, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_PRINTER_PRINT_NACK, index);
						m_StartedTOF = TOFList.FRAME_PRINTER_PRINT_NACK;
					}
					else if(Head.IndexOf(TOF_PRINT_STATUS, index) != -1)
					{
						StartIndex = Head.IndexOf(TOF_PRINT_STATUS, index);
						m_StartedTOF = TOFList.FRAME_RESPONSE_PRINTER_STATUS;
					}
				}
				if(EndIndex != -1)
				{
					// With no start found for this frame, the text up to the ETX continues a frame
					// begun in an earlier chunk.
					if(StartIndex == -1)
					{
						m_ReceivedData += Buffer.Substring(index, EndIndex - index + 1);
					}
					else
					{
						m_ReceivedData += Buffer.Substring(StartIndex, EndIndex - StartIndex + 1);
					}
						
					ProcessData(m_StartedTOF, BasePort.ASCIIGetBytes(m_ReceivedData));
					m_ReceivedData = string.Empty;

					m_StartedTOF = TOFList.FRAME_NO_VALUE;
					StartIndex = -1;
					index = EndIndex + 1;
				}
				else
				{
					// When there is no ETX, the rest of the chunk from the frame's start is kept,
					// and reading stops until more data arrives.
					m_ReceivedData += Buffer.Substring(StartIndex == -1 ? index : StartIndex);
					index = Buffer.Length;
				}
			}

		}

		public string f_GetPrtVersion()
		{
			// This is a fixed version-request frame. The type is '0', the length is zero, and the
			// LRC equals the type byte because there is no payload.
			byte[] msg = new Byte[] {0x2, 0x30, 0x00, 0x00, 0x30, 0x3};
			m_PrintVerResult = null;
			Write(msg);
			this.WaitForResultGetVersion(30);

			if (m_PrintVerResult != null)
			{
				return m_PrintVerResult.Version;
			}
			else
			{
				return "Get Version Fail!";
			}
		}

		/// <summary>
		/// 용지를 피드합니다.
		/// </summary>
		/// <returns></returns>
		public bool f_bPaperFeed()
		{	
			byte[] buffer = new byte[2]; //버퍼 할당
 
			buffer[0] = 0x1B;
			buffer[1] = 0x52;
			Print(buffer);
			// This uses the private commit, which does not wait. ErrorCode is always 0 here, so
			// this method never returns false.
			PrinterEventArgs rc = PrintCommit();
			if(rc.ErrorCode < 0) return false;

			buffer[1] = 0x53;
			Print(buffer);
			rc = PrintCommit();
			if(rc.ErrorCode < 0) return false;
			return true;
		}
		/// <summary>
		/// This routes one complete frame by type. Track frames are gathered into m_MsrEventData,
		/// and one timer per swipe reports them all together.
		/// </summary>
		private void ProcessData(TOFList StartedTOF, byte[] OneFrame)
		{
			string oneframe = ASCIIGetString(OneFrame);
			byte ErrCode = 0;

			switch(StartedTOF)
			{
				case TOFList.FRAME_MSR1_DATA:
					m_MsrEventData[0] = oneframe;

					// Tracks do not arrive together or in a fixed order. The first track to arrive
					// starts a one-shot timer of TrackInterval ms, and any later tracks within
					// that window are included in the same event.
					if (m_FirstMsrDataArrived == false)
					{
						m_FirstMsrDataArrived = true;
						m_Timer4MsrData = null;
						m_Timer4MsrData = new Timer(new TimerCallback(this.Timer4MsrDataCallBack), null, TrackInterval, Timeout.Infinite);
					}
					break;
				case TOFList.FRAME_MSR2_DATA:
					m_MsrEventData[1] = oneframe;

					if (m_FirstMsrDataArrived == false)
					{
						m_FirstMsrDataArrived = true;
						m_Timer4MsrData = null;
						m_Timer4MsrData = new Timer(new TimerCallback(this.Timer4MsrDataCallBack), null, TrackInterval, Timeout.Infinite);
					}
					break;
				case TOFList.FRAME_MSR3_DATA:
					m_MsrEventData[2] = oneframe;

					if (m_FirstMsrDataArrived == false)
					{
						m_FirstMsrDataArrived = true;
						m_Timer4MsrData = null;
						m_Timer4MsrData = new Timer(new TimerCallback(this.Timer4MsrDataCallBack), null, TrackInterval, Timeout.Infinite);
					}
					break;
				case TOFList.FRAME_JIS2_DATA:
					m_MsrEventData[3] = oneframe;
					if (m_FirstMsrDataArrived == false)
					{
						m_FirstMsrDataArrived = true;
						m_Timer4MsrData = new Timer(new TimerCallback(this.Timer4MsrDataCallBack), null, TrackInterval, Timeout.Infinite);
					}
					break;
				case TOFList.FRAME_PRINTER_DATA_ACK:
				case TOFList.FRAME_PRINTER_FAIL:
					break;
				case TOFList.FRAME_PRINTER_PRINT_ACK:
					m_PrintResult = null;
					m_PrintResult = new PrinterEventArgs(0);
					if (m_InfoForm != null && m_bShowMessageBox == true)
					{
						m_InfoForm.InfoMessage = "Printing completed";
						m_InfoForm.Invoke(new EventHandler(m_InfoForm.UpdateLabelAndCloseMe));
					}
					else if (this.PrintCompleted != null)
					{
						this.PrintCompleted(this, m_PrintResult);
					}
					break;
				case TOFList.FRAME_PRINTER_DATA_NACK:
				case TOFList.FRAME_PRINTER_PRINT_NACK:
					// The byte at offset 4 is the first payload byte after STX, the type byte and
					// the two length bytes. It is used as the error code.
					ErrCode = OneFrame[4];
					m_PrintResult = null;
					m_PrintResult = new PrinterEventArgs(ErrCode);

					if (m_InfoForm != null && m_bShowMessageBox == true)
					{
						m_InfoForm.InfoMessage = m_PrintResult.ErrorDescription;
						m_InfoForm.lblMessage.Invoke(new EventHandler(m_InfoForm.UpdateLabel));
						m_InfoForm.Invoke(new EventHandler(m_InfoForm.CloseMe));
					}
					else if (this.PrintCompleted != null)
					{
						this.PrintCompleted(this, m_PrintResult);
					}
					break;
				case TOFList.FRAME_RESPONSE_PRINTER_STATUS:
					{
						m_PrintVerResult = null;
						int nStartIndex = oneframe.IndexOf("X", 0);
						string vDate = "";
						string vTime = "";
						// The status byte is read three positions from the end, just before the
						// LRC and ETX.
						byte ErrorStatus = OneFrame[OneFrame.Length - 3];

						// The check guards 10 characters, but Substring takes 12. A frame with 10
						// or 11 characters after the "X" throws an exception on this callback.
						if(nStartIndex > 0 && oneframe.Length >= nStartIndex+10 )
						{
						vDate = oneframe.Substring(nStartIndex, 12);
							m_PrintVerResult = new PrinterVerEventArgs(vDate, vTime, ErrorStatus);
						}
						else
						{
							m_PrintVerResult = new PrinterVerEventArgs("UNKNOW");
						}
					}
					break;
			}
		}
		
		private void Timer4MsrDataCallBack(object o)
		{
			if (this.MsrDataReceived != null)
			{
				this.MsrDataReceived(this, new MsrEventArgs(m_MsrEventData[0], m_MsrEventData[1], m_MsrEventData[2], m_MsrEventData[3]));
			}
			// Failures while updating the form from the timer thread are ignored, so the reset
			// below always runs.
			try 
			{
				if (m_InfoForm != null)
				{
					if (m_bShowMessageBox == true)
					{
						m_InfoForm.InfoMessage = "scan completion";
						m_InfoForm.lblMessage.Invoke(new EventHandler(m_InfoForm.UpdateLabel));
						m_InfoForm.Invoke(new EventHandler(m_InfoForm.CloseMe));
					}
				}
 			} catch(Exception oEx) {
			}				
			// The buffers are reset only after the event and the form update have run, so the next
			// swipe starts with empty tracks and a new timer.
			m_FirstMsrDataArrived = false;
			m_MsrEventData[0] = null;
			m_MsrEventData[1] = null;
			m_MsrEventData[2] = null;
			m_MsrEventData[3] = null;
		}

		#endregion
	}
}
