using System;
using System.Security.Permissions;

namespace OpenNETCFbyWELBEZO.Win32
{
	/// <summary>
	/// Summary description for BitmapFileHeader.
	/// </summary>
	public class BitmapFileHeader
	{
		private byte[] data;

		/// <summary>
		/// Initializes a new instance of <see cref="BitmapFileHeader"/>.
		/// </summary>
		public BitmapFileHeader()
		{
			// 14 bytes: Type at offset 0 (2 bytes), Size at 2 (4), four unused bytes at 6, and
			// OffBits at 10 (4).
			data = new byte[14];
		}

		public Int16 Type
		{
			get{return BitConverter.ToInt16(data,0);}
			set{BitConverter.GetBytes(value).CopyTo(data,0);}
		}

		public Int32 Size
		{
			get{return BitConverter.ToInt32(data,2);}
			set{BitConverter.GetBytes(value).CopyTo(data,2);}
		}

		public Int32 OffBits
		{
			get{return BitConverter.ToInt32(data,10);}
			set{BitConverter.GetBytes(value).CopyTo(data,10);}
		}

		public byte[] Data
		{
			get{return data;}
		}
	}
}
