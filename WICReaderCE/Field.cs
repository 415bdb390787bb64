namespace WICReaderCE
{
    internal enum FieldFormat
    {
        /// <summary>
        /// Hex digits of the bytes (BCD numbers); the last Digits of them when Digits is set.
        /// </summary>
        Digits,

        /// <summary>
        /// ACF2{DAT2}: signed 16-bit count of days from the card's reference date; as text
        /// yyyyMMdd.
        /// </summary>
        Date,

        /// <summary>
        /// Unsigned big-endian binary number; as text decimal.
        /// </summary>
        Number
    }

    /// <summary>
    /// A field of a card file: Offset within the file (transparent) or within the record.
    /// record is the record that holds it in a linear variable file.
    /// </summary>
    internal class Field
    {
        public Field(string name, int record, ushort offset, byte length, FieldFormat format, int digits)
        {
            this.Name = name;
            this.record = record;
            this.Offset = offset;
            this.Length = length;
            this.Format = format;
            this.Digits = digits;
        }

        public string Name { get; private set; }
        public int record { get; private set; }
        public ushort Offset { get; private set; }
        public byte Length { get; private set; }
        public FieldFormat Format { get; private set; }
        public int Digits { get; private set; }
    }
}
