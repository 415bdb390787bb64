/*
 * Stores a 32-bit integer as a fixed ten-character text field within a record, and parses that
 * text back into an integer.
 */
using System;

namespace SimpleFileDB {
  public class PersistentFieldInt32 : PersistentField {
    public PersistentFieldInt32(string name, int order)
      : base(name, order) {
    }

    public override string Serialize(Object fieldValue) {
      // Zero-padded to ten characters, e.g. 42 gives 0000000042 and -42 gives -000000042.
      return ((Int32)fieldValue).ToString("0000000000;-000000000");
    }

    public override Object Deserialize(String fieldValue) {
		// Zero padding and the sign parse back, e.g. -000000042 gives -42; an all-blank field
		// throws instead of giving null.
		return Int32.Parse(fieldValue);
	}

    public override int FieldLength {
      get {
        return 10;
      }
    }

  }
}
