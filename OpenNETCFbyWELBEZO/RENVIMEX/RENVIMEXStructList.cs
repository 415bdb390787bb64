/*
 * Structs laid out in declaration order for native calls: a GUID split into its fields, and a
 * power status record with main and backup battery readings.
 */
using System.Runtime.InteropServices;

namespace RENVIMEX
{
	/// <summary>
	/// A GUID field by field: Data1 at byte 0, Data2 at 4, Data3 at 6, Data4 at 8 to 15.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Guid_Ex
	{
		public int Data1;
		public short Data2;
		public short Data3;
		public byte Data4_1;
		public byte Data4_2;
		public byte Data4_3;
		public byte Data4_4;
		public byte Data4_5;
		public byte Data4_6;
		public byte Data4_7;
		public byte Data4_8;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SYSTEM_POWER_STATUS_EX
	{
		public byte ACLineStatus;
		public byte BatteryFlag;
		public byte BatteryLifePercent;
		public byte Reserved1;
		/// <summary>
		/// With sequential layout the four bytes above put BatteryLifeTime at offset 4, and the
		/// four below put BackupBatteryLifeTime at 16, for 24 bytes in all.
		/// </summary>
		public uint BatteryLifeTime;
		public uint BatteryFullLifeTime;
		public byte Reserved2;
		public byte BackupBatteryFlag;
		public byte BackupBatteryLifePercent;
		public byte Reserved3;
		public uint BackupBatteryLifeTime;
		public uint BackupBatteryFullLifeTime;
	}
}
