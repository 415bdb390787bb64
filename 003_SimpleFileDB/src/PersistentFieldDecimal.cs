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
        // 00000000000000000012.50.
        return ((decimal)fieldValue).ToString("00000000000000000000.00", CultureInfo.InvariantCulture);
      }
      return " ".PadLeft(FieldLenght);
    }

    public override Object Deserialize(String fieldValue) {
		if (String.IsNullOrEmpty(fieldValue.Trim()))
		{
			return null;
		}
      // Only digits and a decimal point are accepted; a sign or surrounding blanks make Parse
      // throw.
      return decimal.Parse(fieldValue, NumberStyles.AllowDecimalPoint);
    }

    public override int FieldLenght {
      get {
        return 23;
      }
    }

  }
}
