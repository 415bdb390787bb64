// Stand-in for the terminal's smart-card readers (SCReaderCE): reader "ICC Terminal #: N" (N = 0
// the participant's card slot, 1 and 2 the SAM slots) is the folder slotN under the folder that
// the WIC_READER_FOLDER environment variable names (default \FileBox\MWICData\Reader). A card is
// inserted while a card file (*.xml, see stubs/cards) lies in that folder, and removed when the
// file is moved away.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using SAMCE;

namespace SCReaderCE
{
    public class CardTerminals
    {
        private const string Prefix = "ICC Terminal #: ";
        private static readonly CardTerminals instance = new CardTerminals();

        public static CardTerminals Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Null for a reader the terminal does not have.
        /// </summary>
        public ICardTerminal GetTerminal(string name)
        {
            int slot;
            if (name == null || !name.StartsWith(Prefix) || !int.TryParse(name.Substring(Prefix.Length), out slot) || slot < 0 || slot > 2)
                return null;
            string root = Environment.GetEnvironmentVariable("WIC_READER_FOLDER") ?? @"\FileBox\MWICData\Reader";
            return new FolderTerminal(Path.Combine(root, "slot" + slot));
        }
    }

    internal class FolderTerminal : ICardTerminal
    {
        private readonly string folder;
        private CardMonitor monitor;

        public FolderTerminal(string folder)
        {
            this.folder = folder;
        }

        public CardMonitor Monitor
        {
            get { return monitor ?? (monitor = new CardMonitor(CardIsPresent)); }
        }

        private string CardFile()
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml").OrderBy(f => f).FirstOrDefault() : null;
        }

        public bool CardIsPresent()
        {
            return CardFile() != null;
        }

        public ICard Connect()
        {
            string file = CardFile();
            if (file == null)
                throw new CardNoPresentException();
            return new FileCard(file);
        }

        public bool WaitForCardPresent(uint milliseconds)
        {
            return Wait(true, milliseconds);
        }

        public bool WaitForCardAbsent(uint milliseconds)
        {
            return Wait(false, milliseconds);
        }

        private bool Wait(bool present, uint milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (CardIsPresent() != present)
            {
                if (milliseconds != 0 && watch.ElapsedMilliseconds >= milliseconds)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        public void Dispose()
        {
            if (monitor != null)
                monitor.Cancel();
        }
    }

    /// <summary>
    /// Watches the reader and raises CardRemoved when its card goes away.
    /// </summary>
    public class CardMonitor
    {
        private readonly Timer timer;
        private bool present;

        public event EventHandler<CardStatusEventArgs> CardRemoved;

        internal CardMonitor(Func<bool> cardIsPresent)
        {
            present = cardIsPresent();
            timer = new Timer(state =>
            {
                bool now = cardIsPresent();
                EventHandler<CardStatusEventArgs> removed = CardRemoved;
                if (present && !now && removed != null)
                    removed(this, new CardStatusEventArgs());
                present = now;
            }, null, 200, 200);
        }

        public void Cancel()
        {
            timer.Dispose();
        }
    }

    /// <summary>
    /// A connection to the card file in the slot: a SAM file (root element Sam) is answered by the
    /// simulated SAM, any other by the simulated WIC card.
    /// </summary>
    internal class FileCard : ICard
    {
        private readonly string path;
        private readonly SimulatedCard wic;
        private readonly SimulatedSam sam;

        public FileCard(string path)
        {
            this.path = path;
            if (XDocument.Load(path).Root.Name == "Sam")
                sam = new SimulatedSam(path);
            else
                wic = new SimulatedCard(path);
        }

        public byte[] GetAtr()
        {
            return wic != null ? wic.Atr : new byte[] { 0x3B, 0x00 };
        }

        public APDUResponse Transmit(APDUCommand command)
        {
            if (!System.IO.File.Exists(path))
                throw new CardNoPresentException();
            uint status;
            byte[] data = wic != null ? wic.Answer(command, out status) : sam.Answer(command.Ins, command.P1, command.P2, command.Data, out status);
            return new APDUResponse(data, status);
        }

        public void Disconnect()
        {
        }

        public void Dispose()
        {
        }
    }
}
