using System.Windows.Forms;
using UI.Helpers;

namespace UI.Features.TerminalHelper
{
    /// <summary>
    /// The participant's PIN pad, with the store's name; it gives up after the wait time.
    /// </summary>
    public class ParticipantPinEntryForm : Form
    {
        public ParticipantPinEntryForm(string message, ushort waitTime, SummaryStoreInformation storeInformation)
        {
        }

        public string PIN { get; private set; }

        public bool Cancelled { get; private set; }

        public bool Timeout { get; private set; }
    }
}
