/*
 * Tells design time from run time by checking which fixed token string ends the full name of the
 * assembly that defines int; both checks can be false, but never both true.
 */
namespace wspiUtil {
	using System;
	using System.Reflection;
	using System.Windows.Forms;

	public class DesignerUtil {

		public static bool IsDesignTime() {
			Assembly assembly = typeof(int).Assembly;
			if (assembly != null && assembly.FullName.ToUpper().EndsWith("B77A5C561934E089"))
				return true;
			return false;
		}

		public static bool IsRunTime() {
			Assembly assembly = typeof(int).Assembly;
			if (assembly != null && assembly.FullName.ToUpper().EndsWith("969DB8053D3322AC"))
				return true;
			return false;
		}
	}

}
