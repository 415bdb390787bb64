namespace RentaRa.WSPI.Settings
{
    /// <summary>
    /// A WIC authority (card issuer) of wspi.xml: its BIN (the first 6 PAN digits), IRN (8
    /// digits, compared as hex with the card's pre-issuing data), the PAN digit that marks a
    /// training card, its SAM key set and the card data version it issues.
    /// </summary>
    class WicAuthority
    {
        public string Name { get; set; }
        public string BIN { get; set; }
        public string IRN { get; set; }
        public byte TrainingCardPosition { get; set; }
        public char TrainingCardValue { get; private set; }
        public byte SAMSlot { get; set; }
        public byte SAMVersion { get; set; }
        public byte MinorVersion { get; set; }
        public byte MajorVersion { get; set; }

        /// <summary>
        /// The digit as it stands in the PAN: 9 is '9'.
        /// </summary>
        public void SetTrainingCardValue(byte value)
        {
            TrainingCardValue = (char)('0' + value);
        }

        public void Validate()
        {
            if (string.IsNullOrEmpty(BIN) || BIN.Length != 6)
                throw new WSPIConfigurationException(string.Format("WIC authority {0}: the BIN must have 6 digits", Name));
            if (string.IsNullOrEmpty(IRN) || IRN.Length != 8)
                throw new WSPIConfigurationException(string.Format("WIC authority {0}: the IRN must have 8 digits", Name));
        }
    }
}
