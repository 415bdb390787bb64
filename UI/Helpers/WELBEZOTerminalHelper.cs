/*
 * Implements the terminal callbacks on the device's own screen. Messages go to the participant LED
 * smart part, and PIN entry uses a modal form. A SAM PIN verification takes the PIN from the user
 * settings and sends it to the card. When the card accepts it, the PIN is kept and exposed through
 * SAMPin.
 */
using System;
using System.Text;
using SCReaderCE;
using System.Windows.Forms;
using UI.Infrastructure.GUI;
using System.Xml.XPath;
using System.Threading;
using OpenNETCF.IoC;
using UI.Services;
using UI.Infrastructure.IoC;
using UI.Features.SmartParts;
using UI.Features.TerminalHelper;

namespace UI.Helpers
{
    public class WELBEZOTerminalHelper : TerminalHelper
    {
        /// <summary>
        /// Stays null until DirectVerifyPin gets status 0x9000.
        /// </summary>
        string _samPIN;

        public WELBEZOTerminalHelper()
        {
        }
        public string SAMPin { get { return _samPIN; } }

        public override void WriteDisplay(ICardTerminal cardTerminal, string message)
        {
            // The LED part is looked up by name on each call. Its parent is refreshed so the new
            // text is drawn at once.
            SmartPartParticipantLed _led = RootWorkItem.SmartParts.Get<SmartPartParticipantLed>(ViewNames.ParticipantLed);
            _led.Message = message;
            if (_led.Parent != null)
                _led.Parent.Refresh();
            return;
        }

        public override TerminalHelper.KeyPad GetKey(ICardTerminal cardTerminal, string message, ushort waitTime)
        {
            // Returns CancelKey regardless of the arguments, without showing anything.
            return TerminalHelper.KeyPad.CancelKey;
        }

        public override void ReleaseDisplay(ICardTerminal cardTerminal)
        {
            // Borramos los mensajes fijo a pantalla.
            SmartPartParticipantLed _led = RootWorkItem.SmartParts.Get<SmartPartParticipantLed>(ViewNames.ParticipantLed);
            // Clears the text WriteDisplay set on the same LED part.
            _led.Message = "";
            return;
        }

        public override uint DirectVerifyPin(ICard card, byte[] command)
        {
            string _pin;
            _pin = RootWorkItem.Services.Get<UserSettingsService>().SAMSettings.PIN;
            byte[] buff = new byte[8];
            buff.Initialize();
            // The 8-byte buffer starts zeroed, and only the first 4 ASCII bytes of the PIN are
            // copied in. Longer PINs are cut to 4; a shorter PIN makes Array.Copy throw.
            System.Array.Copy(Encoding.ASCII.GetBytes(_pin), buff, 4);

            APDUResponse _response;
            _response = card.Transmit(new APDUCommand(0x90, 0x20, 0x00, 0x00, buff, 0x00));
            // Only status 0x9000 records the PIN. Every status, including failures, is returned to
            // the caller.
            if (_response.Status == 0x9000)
            {
                _samPIN = _pin;
            }
            return _response.Status;
        }

        public override TerminalHelper.PinResult GetPin(string message, ushort waitTime)
        {
            SummaryStoreInformation summaryStoreInformation = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings.SummaryStoreInformation;
            ParticipantPinEntryForm _pinEntry = new ParticipantPinEntryForm(
                message,
                waitTime,
                summaryStoreInformation);
            // Blocks until the form closes. Its PIN, Cancelled and Timeout are then copied out
            // before it is disposed.
            _pinEntry.ShowDialog();

            TerminalHelper.PinResult returnResult =
                new TerminalHelper.PinResult()
                {
                    PIN = _pinEntry.PIN,
                    Cancelled = _pinEntry.Cancelled,
                    Timeout = _pinEntry.Timeout
                };

            _pinEntry.Dispose();

            // Redraws the form container once the dialog is gone.
            RootWorkItem.Items.Get<FormContainer>(ViewNames.FormContainer).Refresh();

            return returnResult;

        }
    }
}
