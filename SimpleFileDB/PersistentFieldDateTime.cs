/*
 * Stores a DateTime as fourteen digits: month, day, four-digit year, hours, minutes and seconds.
 * Null is written as fourteen blanks, and blank text reads back as null.
 */
using System;
using System.Globalization;

namespace SimpleFileDB {
  public class PersistentFieldDateTime : PersistentField {
    public PersistentFieldDateTime(string name, int order)
      : base(name, order) {
    }

    public override string Serialize(Object fieldValue) {
      if (fieldValue == null) {
        return " ".PadLeft(FieldLength);
      }
      return ((DateTime)fieldValue).ToString("MMddyyyyHHmmss");
    }

    public override Object Deserialize(String fieldValue) {
      if (fieldValue == null || fieldValue.Trim() == "") {
        return null;
      }
      // Text must match the format exactly, or ParseExact throws.
      return DateTime.ParseExact(fieldValue, "MMddyyyyHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None);
    }

    public override int FieldLength {
      get {
        return 14;
      }
    }

  }
}
