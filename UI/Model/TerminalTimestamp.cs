/*
 * Persisted entity holding one optional timestamp; it counts as empty when unset.
 */
using System;
using SimpleFileDB;

namespace UI.Model
{
	public class TerminalTimestamp : SimpleFileDBEntity<TerminalTimestamp>
	{
		[PersistentFieldDateTime("Timestamp", 1)]
		public DateTime? Timestamp { get; set; }

		public override bool IsEmpty
		{
			get
			{
				return Timestamp == null;
			}
		}

		/// <summary>
		/// Entries with a timestamp sort before empty ones (set vs empty gives -1); two set values
		/// compare by their DateTime.
		/// </summary>
		public override int CompareTo(TerminalTimestamp other)
		{
			if (IsEmpty && other.IsEmpty)
				return 0;
			if (!IsEmpty && other.IsEmpty)
				return -1;
			else if (IsEmpty && !other.IsEmpty)
				return 1;
			return Timestamp.Value.CompareTo(other.Timestamp.Value);
		}
	}
}
