// Stand-in for the card reader driver (SCReaderCE): the types the terminal's code uses to talk
// to the smart-card readers, the participant's card and the SAM.
using System;

namespace SCReaderCE
{
    public interface ICard : IDisposable
    {
        byte[] GetAtr();
        void Disconnect();

        /// <summary>
        /// Throws CardNoPresentException once the card has left the reader.
        /// </summary>
        APDUResponse Transmit(APDUCommand command);
    }

    public interface ICardTerminal : IDisposable
    {
        bool CardIsPresent();
        ICard Connect();

        /// <summary>
        /// False when the time (ms, 0 = no limit) runs out first.
        /// </summary>
        bool WaitForCardPresent(uint milliseconds);
        bool WaitForCardAbsent(uint milliseconds);

        CardMonitor Monitor { get; }
    }

    public class APDUCommand
    {
        public APDUCommand(byte cla, byte ins, byte p1, byte p2, byte[] data, byte le)
        {
            Cla = cla;
            Ins = ins;
            P1 = p1;
            P2 = p2;
            Data = data ?? new byte[0];
            Le = le;
        }

        public byte Cla { get; private set; }
        public byte Ins { get; private set; }
        public byte P1 { get; private set; }
        public byte P2 { get; private set; }
        public byte[] Data { get; private set; }
        public byte Le { get; private set; }
    }

    public class APDUResponse
    {
        public APDUResponse(byte[] data, uint status)
        {
            Data = data;
            Status = status;
        }

        public byte[] Data { get; private set; }

        /// <summary>
        /// SW1 SW2 as one number, e.g. 0x9000.
        /// </summary>
        public uint Status { get; private set; }
    }

    public class CardStatusEventArgs : EventArgs
    {
    }

    public class CardNoPresentException : Exception
    {
        public CardNoPresentException() : base("Card not present")
        {
        }
    }

    public class InvalidResponseException : Exception
    {
        public InvalidResponseException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The terminal's own display, keypad and PIN pad, driven for the reader; the program supplies
    /// the subclass.
    /// </summary>
    public abstract class TerminalHelper
    {
        public enum KeyPad
        {
            ENTER_FUNCTION,
            CancelKey
        }

        public class PinResult
        {
            public string PIN { get; set; }
            public bool Cancelled { get; set; }
            public bool Timeout { get; set; }
        }

        public abstract void WriteDisplay(ICardTerminal cardTerminal, string message);
        public abstract void ReleaseDisplay(ICardTerminal cardTerminal);
        public abstract KeyPad GetKey(ICardTerminal cardTerminal, string message, ushort waitTime);

        /// <summary>
        /// Returns the card's status word.
        /// </summary>
        public abstract uint DirectVerifyPin(ICard card, byte[] command);
        public abstract PinResult GetPin(string message, ushort waitTime);
    }

    /// <summary>
    /// The STM7700 reader's serial link; the stand-in reader has no serial port, so there is
    /// nothing to close.
    /// </summary>
    public class Stm7700CardWrapper
    {
        public void CloseSerialPort()
        {
        }
    }
}
