using System;

namespace WICReaderCE
{
    /// <summary>
    /// A secret code or key of the card, by name: "OPEN" and "NONE" need no code; any other name
    /// is a mother key's name without "MK" (CARDSC1, WICSC0...WICSC7, AUTH, SIGN), and the code's
    /// number on the card (VERIFY P2, INTERNAL AUTHENTICATE key reference) is that mother key's
    /// number.
    /// </summary>
    internal class AccessCode
    {
        private readonly string name;

        public AccessCode(string name)
        {
            this.name = name;
            if (name != "OPEN" && name != "NONE")
            {
                this.MK = (MotherKey)Enum.Parse(typeof(MotherKey), "MK" + name);
            }
        }

        public MotherKey MK { get; private set; }

        public byte Code
        {
            get { return (byte)MK; }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
