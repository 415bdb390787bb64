/*
 * Stores a string right-aligned in Size characters by left padding, and null becomes all blanks.
 * Reading trims the text, so blanks at either end are lost.
 */
using System;

namespace SimpleFileDB {
	public class PersistentFieldString: PersistentField {
		public int Size { get; set; }

		public PersistentFieldString(string name, int order, int size)
			: base(name, order) {
			Size = size;
		}

		public override string Serialize(Object fieldValue) {
			if (fieldValue == null) {
				return " ".PadLeft(Size);
			}
			return ((string)fieldValue).PadLeft(Size);
		}

		public override Object Deserialize(String fieldValue) {
			return fieldValue.Trim();
		}

		public override int FieldLength {
			get {
				return Size;
			}
		}

	}
}
