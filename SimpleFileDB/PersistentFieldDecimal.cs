using System;
using System.Globalization;

namespace SimpleFileDB {
  public class PersistentFieldDecimal : PersistentField {
    public PersistentFieldDecimal(string name, int order)
      : base(name, order) {
    }

    public override string Serialize(Object fieldValue) {
      if (fieldValue != null) {
        // Twenty digits, a point and two decimals make 23 characters, e.g. 12.5 gives
        // 00000000000000000012.50; a negative amount keeps 23 with its sign, -0000000000000000012.50.
        return ((decimal)fieldValue).ToString("00000000000000000000.00;-0000000000000000000.00", CultureInfo.InvariantCulture);
      }
      return " ".PadLeft(FieldLength);
    }

    public override Object Deserialize(String fieldValue) {
		if (String.IsNullOrEmpty(fieldValue.Trim()))
		{
			return null;
		}
      // Only a leading sign, digits and a decimal point are accepted; surrounding blanks make
      // Parse throw.
      return decimal.Parse(fieldValue, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
    }

    public override int FieldLength {
      get {
        return 23;
      }
    }

  }
}
