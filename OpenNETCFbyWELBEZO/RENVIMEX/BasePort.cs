using System;
using System.Collections.Generic;
using System.Text;
using OpenNETCFbyWELBEZO.IO.Serial;

namespace RENVIMEX
{
	/// <summary>
	/// Base of the terminal's serial devices: the port, its settings, the power flag and the
	/// buffers the devices share. Text goes to the devices one byte per character (ISO 8859-1),
	/// so every byte value 0 to 255 passes both ways unchanged.
	/// </summary>
	public abstract class BasePort
	{
		private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

		protected Port m_Port;
		protected BasicPortSettings m_BasicSetting = new BasicPortSettings();
		protected DetailedPortSettings m_DetailedSetting = new DetailedPortSettings();
		protected bool m_IsPowerOn;
		protected bool m_GetAlive;
		protected InfoForm m_InfoForm;
		protected List<byte> m_SendData = new List<byte>();
		protected string m_ReceivedData = "";

		protected BasePort(string portName)
		{
			m_Port = new Port(portName, m_BasicSetting);
		}

		public bool IsOpen
		{
			get { return m_Port.IsOpen; }
		}

		public bool IsPowerOn
		{
			get { return m_IsPowerOn; }
		}

		public abstract bool PowerOn();

		public abstract bool PowerOff();

		public abstract bool GetAlive(bool TryWrite);

		/// <summary>
		/// Hands the settings to the port; an open port takes them at once.
		/// </summary>
		public void UpdateSettings()
		{
			m_Port.Settings = m_BasicSetting;
		}

		public virtual bool Open()
		{
			return m_Port.Open();
		}

		public virtual bool Close()
		{
			return m_Port.Close();
		}

		public virtual bool Write(byte[] data)
		{
			return m_Port.Write(data);
		}

		public virtual bool Write(string text)
		{
			return Write(EncoderGetBytes(text));
		}

		/// <summary>
		/// All bytes received since the last call; empty when none.
		/// </summary>
		public byte[] Read()
		{
			return m_Port.Read();
		}

		public static string ASCIIGetString(byte[] data)
		{
			return Latin1.GetString(data);
		}

		public static byte[] ASCIIGetBytes(string text)
		{
			return Latin1.GetBytes(text);
		}

		public static byte[] EncoderGetBytes(string text)
		{
			return ASCIIGetBytes(text);
		}

		public static string EncoderGetString(byte[] data)
		{
			return ASCIIGetString(data);
		}

		public static byte[] GetByte(List<byte> data)
		{
			return data.ToArray();
		}
	}
}
