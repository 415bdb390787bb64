/*
 * Stores a bool as five characters, with TRUE given a leading space so it matches FALSE; any text
 * other than " TRUE" reads back as false.
 */
using System;

namespace SimpleFileDB {
  public class PersistentFieldBoolean : PersistentField {
    public PersistentFieldBoolean(string name, int order)
      : base(name, order) {
    }

    public override string Serialize(Object fieldValue) {
      return ((bool)fieldValue)?" TRUE":"FALSE";
    }

    public override Object Deserialize(String fieldValue) {
      return fieldValue.Equals(" TRUE")?true:false;
    }

    public override int FieldLength {
      get {
        return 5;
      }
    }

  }
}
