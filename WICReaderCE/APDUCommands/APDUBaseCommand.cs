using SCReaderCE;

namespace WICReaderCE.APDUCommands
{
    /// <summary>
    /// One command for the WIC card. ExecuteOn sends it and turns any status word other than 9000
    /// into an exception: VERIFY failures into WICVerifySecretCodeException (63Cx a wrong code,
    /// anything else a blocked one), failed reads into WICReadException, the rest into
    /// WICCardResponseException. CardNoPresentException passes through unchanged.
    /// </summary>
    internal class APDUBaseCommand
    {
        private readonly APDUCommand command;

        public APDUBaseCommand(byte ins, byte p1, byte p2, byte[] data, byte le)
        {
            this.command = new APDUCommand(0x00, ins, p1, p2, data, le);
        }

        public APDUResponse APDUResponse { get; private set; }

        public void ExecuteOn(WicReader reader)
        {
            APDUResponse = reader.Card.Transmit(command);

            uint status = APDUResponse.Status;
            if (status == 0x9000)
            {
                return;
            }

            string message = string.Format("The card answered {0:X4} to command {1:X2}.", status, command.Ins);
            if (command.Ins == WICCardCommands.VERIFY)
            {
                throw new WICVerifySecretCodeException(message, status,
                    (status & 0xFFF0) == 0x63C0 ? VerifySecretCodeResult.INVALID : VerifySecretCodeResult.LOCKED);
            }
            if (command.Ins == WICCardCommands.READ_BINARY || command.Ins == WICCardCommands.READ_RECORD || command.Ins == WICCardCommands.GET_DATA)
            {
                throw new WICReadException(message, status);
            }
            throw new WICCardResponseException(message, status);
        }
    }
}
