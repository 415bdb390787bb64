/*
 * Base presenter for the card-based POS features. It opens one register-service session, then runs
 * each cardholder interaction as connect card, authenticate participant and read balance, keeping
 * the result in a Transaction that subclasses read. A failed step releases the card and, except
 * for two status codes, appends a record with that status to the repository. A Windows Forms timer
 * doubles as the idle flag: Initialize enables it once the session opens, StartInteraction
 * disables it while a card is in use, failures or the hit-to-continue callback enable it again,
 * and a tick closes the session and the view. All cashier text goes to one LED smart part, with
 * some service errors translated first.
 */
using System;
using System.Collections.Generic;
using RentaRa.WSPI;
using UI.Infrastructure;
using log4net;
using System.Windows.Forms;
using UI.Services;
using OpenNETCF.IoC;
using UI.Model;
using UI.Infrastructure.IoC;
using UI.Helpers;
using UI.Features.SmartParts;
using RentaRa.WSPI.Settings;
using UI.Features.MessageBox;

namespace UI.Features.POS
{
    public abstract class AbstractPOSPresenter : IDisposable
    {
        /// <summary>
        /// Holds one interaction's card data. PAN, BIN, date and numbers are fixed when the card
        /// connects, while the balance fields are filled by ReadBeginningBalance, so after a failed
        /// read they keep their defaults (FirstDateToSpend null, Items null).
        /// </summary>
        protected class Transaction
        {
            public Transaction(string pan, WICAuthority wicAuthority, string terminalId, int trxNumber)
            {
                PAN = pan;

                // Expects a PAN of at least six characters, since Substring throws on a shorter
                // one; ConnectCard looks up the authority by the same six-character prefix.
                BIN = pan.Substring(0, 6);

                WICAuthority = wicAuthority;

                TransactionDate = WindowsCE.DateTime.Now;

                TransactionNumber = trxNumber;

                // The terminal id and transaction number are joined as text and parsed as one
                // integer: terminal "12" with number 345 gives 12345, and with training-mode
                // number 0 gives 120. int.Parse throws if the joined text is not numeric or
                // exceeds the Int32 range.
                TraceAuditNumber = int.Parse(string.Format("{0}{1}", terminalId, trxNumber));
            }

            public string BIN
            {
                get; private set;
            }

            public DateTime TransactionDate
            {
                get; private set;
            }

            public string PAN
            {
                get; private set;
            }

            public DateTime AuthorizationDate
            {
                get; set;
            }

            public WICAuthority WICAuthority
            {
                get; set;
            }

            public DateTime ExpirationDate
            {
                get; set;
            }

            public DateTime? FirstDateToSpend
            {
                get; set;
            }

            public string IssuingEntity
            {
                get; set;
            }

            public DateTime IssuingDate
            {
                get; set;
            }

            public string TrxReference
            {
                get; set;
            }

            public List<WICItemStructure> Items
            {
                get; set;
            }

            public int TraceAuditNumber
            {
                get; private set;
            }

            public int TransactionNumber
            {
                get; private set;
            }

            public NextMonthBenefits NextMonthBenefits
            {
                get; set;
            }
        }

        protected static ILog logger = LogManager.GetLogger(typeof(AbstractPOSPresenter));
        protected Transaction _currentTransaction;

        /// <summary>
        /// True between a successful InitiateSession and CloseSession or a successful close in
        /// OnExitRequested; Initialize checks it so the session is opened only once.
        /// </summary>
        private bool _sessionInitialized;
        /// <summary>
        /// Set by a fully successful StartInteraction and cleared by CloseInteraction. While it is
        /// set, StartInteraction refuses a new interaction and OnExitRequested refuses to exit.
        /// </summary>
        protected bool _userInteractionAlive;
        private SmartPartCashierLed _cashierLed;
        protected RepositoryService _repository;
        protected SecurityService _securityService;
        protected UserSettingsService _userSettings;
        protected IPOSView _view;
        /// <summary>
        /// Its Enabled value is read as ready for a new interaction. The Tick handler and
        /// StartInteraction both lock on this object so they do not act on that flag at the same
        /// time.
        /// </summary>
        private Timer _timeoutTimer;

        public string LastErrorMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Services come from the root work item, so they must be registered before a presenter is
        /// built. Assigning HitToContinueCallback replaces whatever handler the singleton held, so
        /// the most recently constructed presenter receives the callback.
        /// </summary>
        public AbstractPOSPresenter()
        {
            _repository = RootWorkItem.Services.Get<RepositoryService>();
            _securityService = RootWorkItem.Services.Get<SecurityService>();
            _userSettings = RootWorkItem.Services.Get<UserSettingsService>();
            _cashierLed = RootWorkItem.SmartParts.Get<SmartPartCashierLed>(ViewNames.CashierLed);
            _timeoutTimer = new Timer();
            _timeoutTimer.Tick += new EventHandler(_timer_Tick);

            WICRegisterService.Instance.HitToContinueCallback = HitToContinueMethod;
        }

        /// <summary>
        /// Must run before StartInteraction. It stores the view that HitToContinueMethod and
        /// OnExitRequested use, and until the session opens the timer stays disabled, which makes
        /// StartInteraction return false. On failure the error stays on the LED and a later call
        /// tries again.
        /// </summary>
        public virtual void Initialize(IPOSView view)
        {
            logger.Debug("+Initialize");

            _view = view;

            _timeoutTimer.Interval = _userSettings.PreferencesSettings.Timeout;

            /*
            * Before the first transaction the POS has to open a session.
             * open session
            */

            if (!_sessionInitialized)
            {
                ShowInfoMessage("Initializing POS Service", "Please Wait...");

                WSPI_RETURN_CODE result = WICRegisterService.Instance.InitiateSession(
                    GetWSPIMode(), FileSystemHelper.RepositoryPath);

                if (result != WSPI_RETURN_CODE.CORRECTLY_EXECUTED)
                {
                    ShowMessage(result, "WSPI Initialization Error", WICRegisterService.Instance.LastErrorMessage);
                }
                else
                {
                    ClearMessage();

                    _sessionInitialized = true;
                    _timeoutTimer.Enabled = true;
                }
            }

            logger.Debug("-Initialize");
        }

        public bool Initialized
        {
            get
            {
                return _sessionInitialized;
            }
        }

        /// <summary>
        /// Fires after a full interval with the timer enabled; disabling it first under the lock
        /// keeps a queued second tick from calling OnExitRequested again.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            lock (_timeoutTimer)
                if (_timeoutTimer.Enabled)
                {
                    _timeoutTimer.Enabled = false;
                    OnExitRequested();
                }
        }

        /// <summary>
        /// Runs the three card steps in order, each depending on the previous one: authentication
        /// needs the connected card, and the balance read fills the Transaction that ConnectCard
        /// created. Any failure re-enables the timer and returns false, with the reason in
        /// LastErrorMessage where a step set one. On success the timer is left disabled and the
        /// interaction is marked alive.
        /// </summary>
        public virtual bool StartInteraction()
        {
            logger.Info("+StartInteraction [MWIC-151]");

            lock (_timeoutTimer)
            {
                // Check there is no WIC interaction alive
                if (_userInteractionAlive || !_timeoutTimer.Enabled)
                    return false;

                _timeoutTimer.Enabled = false;

                if (!ConnectCard())
                {
                    _timeoutTimer.Enabled = true;
                    logger.Debug("-StartInteraction  [MWIC-151]");
                    return false;
                }

                if (!AuthenticateParticipant())
                {
                    _timeoutTimer.Enabled = true;
                    logger.Debug("-StartInteraction [MWIC-151]");
                    return false;
                }

                if (!ReadBeginningBalance())
                {
                    _timeoutTimer.Enabled = true;
                    logger.Debug("-StartInteraction [MWIC-151]");
                    return false;
                }

                _userInteractionAlive = true;

                logger.Info("-StartInteraction [MWIC-151]");

                return true;
            }
        }

        /// <summary>
        /// Releases the card only while an interaction is alive. The finally clears the flag even
        /// if DisconnectCard throws, so a later StartInteraction is not blocked; the timer is not
        /// re-enabled here.
        /// </summary>
        public void CloseInteraction()
        {
            logger.Debug("+CloseTransaction [MWIC-151]");

            if (_userInteractionAlive)
            {
                try
                {
                    DisconnectCard();
                }
                finally
                {
                    _userInteractionAlive = false;
                }
            }

            logger.Debug("-CloseTransaction [MWIC-151]");
        }

        /// <summary>
        /// Reports only on the LED and leaves LastErrorMessage as it was, so the failure paths can
        /// call this after SetErrorMessage without losing the reason.
        /// </summary>
        public void DisconnectCard()
        {
            logger.Debug("+DisconnectCard [MWIC-151]");

            WSPI_RETURN_CODE result = WICRegisterService.Instance.DisconnectCard();

            if (result != WSPI_RETURN_CODE.CORRECTLY_EXECUTED)
            {
                ShowMessage(result, WICRegisterService.Instance.LastErrorMessage, "Disconnect Card Error.");
            }
            else
                ShowInfoMessage("Card Disconnected", null);

            logger.Debug("-DisconnectCard [MWIC-151]");
        }

        /// <summary>
        /// Closes the service session without the view, timer and callback changes that
        /// OnExitRequested makes; a second call does nothing because of the flag.
        /// </summary>
        public void CloseSession()
        {
            if (_sessionInitialized)
            {
                WICRegisterService.Instance.CloseSession();

                _sessionInitialized = false;
            }
        }

        private bool ConnectCard()
        {
            logger.Debug("+ConnectCard [MWIC-151]");

            ShowInfoMessage("Connecting Card", "Please wait...");

            // Cleared first, so after a failure it is null unless a failure record was created
            // below.
            _currentTransaction = null;

            string pan;
            DateTime authorizationDate;
            // OpCode when error
            STATUS_CHANGE_CODE statusCode;

            WSPI_RETURN_CODE result = WICRegisterService.Instance.ConnectCard(out pan, out authorizationDate,
                out statusCode);

            WICAuthority wicAuthority = null;

            // The authority is looked up even when connecting failed, so a failed connect can
            // still be recorded against it.
            if (!string.IsNullOrEmpty(pan))
                wicAuthority = _repository.SearchWICAuthority(pan.Substring(0, 6));

            if (result == WSPI_RETURN_CODE.CORRECTLY_EXECUTED)
            {
                // A connected card with no known authority is refused as a failed authentication
                // is: the reason is the last error, and the card is released.
                if ((wicAuthority == null) || wicAuthority.IsEmpty)
                {
                    LastErrorMessage = string.Format("WIC Authority cannot be found. {0}", pan);
                    DisconnectCard();
                    return false;
                }

                // Create a transaction
                _currentTransaction = CreateTransaction(pan, wicAuthority);

                _currentTransaction.AuthorizationDate = authorizationDate;

                logger.Debug("-ConnectCard (OK) [MWIC-151]");

                return true;
            }

            // An error occurred, but we need to save the transaction if this is not PSAMERROR_CONEX_RECHAZADA/INTERNAL_ERROR
            if ((wicAuthority != null) && !wicAuthority.IsEmpty && (statusCode != STATUS_CHANGE_CODE.PSAMERROR_CONEX_RECHAZADA)
                && statusCode != STATUS_CHANGE_CODE.INTERNAL_ERROR)
            {
                // SaveTransaction reads the BIN from the authority, which is why a record needs a
                // known authority.
                _currentTransaction = CreateTransaction(pan, wicAuthority);

                SaveTransaction(statusCode);
            }

            // Only a card-reader failure shows the service's error text. A card error clears the
            // LED, and any other code leaves "Connecting Card" on display.
            if (result == WSPI_RETURN_CODE.CARDREADER_FAILURE)
                ShowMessage(result, WICRegisterService.Instance.LastErrorMessage, "Card could not be connected.");
            else if (result == WSPI_RETURN_CODE.WIC_CARD_ERROR)
                ClearMessage();

            logger.Debug("-ConnectCard (ERROR) [MWIC-151]");

            return false;
        }

        /// <summary>
        /// Relies on the card ConnectCard connected and on the _currentTransaction that
        /// SaveTransaction reads. The issuing fields are not read yet at this point, so a record
        /// saved here has no BIE.
        /// </summary>
        private bool AuthenticateParticipant()
        {
            logger.Debug("+AuthenticateParticipant [MWIC-151]");

            ShowInfoMessage("Authenticating Participant", "Please wait...");

            STATUS_CHANGE_CODE statusCode;
            WSPI_RETURN_CODE result = WICRegisterService.Instance.AuthenticateUser(out statusCode);

            if (result != WSPI_RETURN_CODE.CORRECTLY_EXECUTED)
            {
                SetErrorMessage(result);

                // In some cases auth manager disconnection is performed bu WS
                DisconnectCard();


                // PSAMERROR_CONEX_RECHAZADA and INTERNAL_ERROR are the statuses not recorded;
                // every other failing status is appended, as in ConnectCard and
                // ReadBeginningBalance.
                if ((statusCode != STATUS_CHANGE_CODE.PSAMERROR_CONEX_RECHAZADA)
                    && statusCode != STATUS_CHANGE_CODE.INTERNAL_ERROR)
                {
                    SaveTransaction(statusCode);
                }

                logger.Debug("-AuthenticateParticipant (false)");
                return false;
            }

            logger.Debug("+AuthenticateParticipant (true) [MWIC-151]");
            return true;
        }

        /// <summary>
        /// Reads the balance as of the device's current time. On success it copies expiration,
        /// first date to spend, issuing data, items and next-month benefits into the current
        /// transaction, which subclasses then show or print.
        /// </summary>
        protected bool ReadBeginningBalance()
        {
            logger.Debug("+ReadBeginningBalance [MWIC-151]");

            ShowInfoMessage("Reading Balance", "Please wait...");

            DateTime expirationDate; ;
            DateTime firstDateToSpend;

            string issuingEntity;
            DateTime issuingDate;

            string trxReference;

            List<WICItemStructure> items;

            NextMonthBenefits nextMonthBenefits;

            STATUS_CHANGE_CODE statusCode;

            WSPI_RETURN_CODE result = WICRegisterService.Instance.ReadBalance(WindowsCE.DateTime.Now, true, out expirationDate,
                out firstDateToSpend, out issuingEntity, out issuingDate, out trxReference, out items, out nextMonthBenefits, out statusCode);

            if (result != WSPI_RETURN_CODE.CORRECTLY_EXECUTED)
            {
                // For a card-reader failure the service's own error text is appended on a new line
                // after the terminal message; other codes use the terminal message alone.
                if (result != WSPI_RETURN_CODE.CARDREADER_FAILURE)
                    SetErrorMessage(result);
                else
                    SetErrorMessage(result, WICRegisterService.Instance.LastErrorMessage);

                // In some cases auth manager disconnection is performed bu WS
                DisconnectCard();

                if ((statusCode != STATUS_CHANGE_CODE.PSAMERROR_CONEX_RECHAZADA)
                    && statusCode != STATUS_CHANGE_CODE.INTERNAL_ERROR)
                {
                    SaveTransaction(statusCode);
                }

                logger.Debug("-ReadBeginningBalance [MWIC-151]");
                return false;
            }

            _currentTransaction.ExpirationDate = expirationDate;
            _currentTransaction.FirstDateToSpend = firstDateToSpend;
            _currentTransaction.IssuingDate = issuingDate;
            _currentTransaction.IssuingEntity = issuingEntity;
            _currentTransaction.Items = items;
            _currentTransaction.TrxReference = trxReference;

            _currentTransaction.NextMonthBenefits = nextMonthBenefits;

            logger.Debug("-ReadBeginningBalance [MWIC-151]");

            return true;

        }

        /// <summary>
        /// Training mode uses transaction number 0 instead of the next configured number, so its
        /// trace number is the terminal id followed by 0.
        /// </summary>
        private Transaction CreateTransaction(string pan, WICAuthority wicAuthority)
        {
            return new Transaction(pan, wicAuthority,
                _repository.CurrentTerminalSettings.TerminalId,
                GetWSPIMode() == PROCESSING_MODE.TRAINING ? 0 : _userSettings.TransactionsSettings.NextTrxNumber);
        }

        /// <summary>
        /// Appends a record of a failed step; training mode writes nothing. ICC is "8101" followed
        /// by the status code as two uppercase hex digits, so a code of value 26 gives "81011A".
        /// BIE is parsed only when an issuing entity was read, and Decimal.Parse throws if that
        /// text is not a number.
        /// </summary>
        private void SaveTransaction(STATUS_CHANGE_CODE code)
        {
            logger.Debug("+SaveTransaction [MWIC-151]");

            if (GetWSPIMode() == PROCESSING_MODE.TRAINING)
                return;

            Model.Transaction trx = new Model.Transaction
            {
                BIE = !string.IsNullOrEmpty(_currentTransaction.IssuingEntity) ? Decimal.Parse(_currentTransaction.IssuingEntity) : default(decimal?),
                BIN = _currentTransaction.WICAuthority.BIN,
                CashierNumber = _securityService.Cashier.CashierNumber,
                FirstDateToSpend = _currentTransaction.FirstDateToSpend,
                PAN = _currentTransaction.PAN,
                TransactionDate = _currentTransaction.TransactionDate,
                ICC = "8101" + ((byte)code).ToString("X2"),
                TraceAuditNumber = _currentTransaction.TraceAuditNumber
            };

            _repository.AppendTransaction(trx);

            logger.Debug("-SaveTransaction [MWIC-151]");
        }

        /// <summary>
        /// Certification and Training terminal modes map to the matching processing mode; any other
        /// mode is NORMAL.
        /// </summary>
        protected PROCESSING_MODE GetWSPIMode()
        {
            if (_repository.CurrentTerminalSettings.GetMode().Equals(TerminalSettings.ModeEnum.Certification))
                return PROCESSING_MODE.CERTIFICATION;
            else if (_repository.CurrentTerminalSettings.GetMode().Equals(TerminalSettings.ModeEnum.Training))
                return PROCESSING_MODE.TRAINING;

            return PROCESSING_MODE.NORMAL;
        }

        /// <summary>
        /// Called by the register service through the delegate set in the constructor. It blocks on
        /// the view until Enter is pressed, so Initialize must already have stored _view.
        /// Re-enabling the timer afterwards restarts the idle countdown that StartInteraction
        /// stopped.
        /// </summary>
        private void HitToContinueMethod(WSPI_RETURN_CODE returnCode)
        {
            // Show return code message and lock until cashier press any key
            SetErrorMessage(returnCode);

            ShowMessage("Press [ENT] to finalize the transaction.", null);

            _view.LockUntilEnter();

            ClearMessage();

            _timeoutTimer.Enabled = true;
        }

        protected void ShowInfoMessage(string message1, string message2)
        {
            ShowMessage(message1, message2, null);
        }

        protected void ShowMessage(string message1, string message2)
        {
            ShowMessage(message1, message2, null);
        }

        /// <summary>
        /// A recognised error text replaces all three lines. Otherwise the lines are joined with
        /// newlines and a null becomes an empty line, so ShowInfoMessage("Card Disconnected", null)
        /// shows that text followed by two empty lines.
        /// </summary>
        protected void ShowMessage(string message1, string message2, string message3)
        {
            string translated = TranslateMessage(message1, message2, message3);

            if (!string.IsNullOrEmpty(translated))
            {
                _cashierLed.Message = translated;
                return;
            }

            _cashierLed.Message = string.Format("{0}{1}{2}{3}{4}", message1, Environment.NewLine, message2, Environment.NewLine, message3);
        }

        /// <summary>
        /// Checks the known SAM authentication and ICC_ATR errors in this order and returns a
        /// cashier text, or null to keep the raw lines. Both ICC_ATR cases give the terminal's
        /// damaged-card phrase.
        /// </summary>
        private string TranslateMessage(string message1, string message2, string message3)
        {
            if (!string.IsNullOrEmpty(message3) && message3.StartsWith("SAM Authentication error: 63C"))
            {
                return string.Format("{0}{1}{2}", "Authentication Error", Environment.NewLine, "Invalid PIN");
            }
            if (!string.IsNullOrEmpty(message3) && message3.StartsWith("SAM Authentication error: 638"))
            {
                return string.Format("{0}{1}{2}", "Authentication Error", Environment.NewLine, "PIN Blocked");
            }
            if (!string.IsNullOrEmpty(message2) && message2.Contains("ICC_ATR_TIMEOUT"))
            {
                return WICRegisterService.Instance.GetTerminalMessage(TerminalPhrases.Phrase.ELECTRONIC_TRANSFER_CARD_DAMAGED);
            }

            if (!string.IsNullOrEmpty(message2) && message2.Contains("ICC_ATR_TA1ERR"))
            {
                return WICRegisterService.Instance.GetTerminalMessage(TerminalPhrases.Phrase.ELECTRONIC_TRANSFER_CARD_DAMAGED);
            }

            return null;
        }

        /// <summary>
        /// Looks up the code's enum name as a terminal message. An unknown code gives an empty
        /// LastErrorMessage, and CORRECTLY_EXECUTED leaves the previous value unchanged.
        /// </summary>
        protected void SetErrorMessage(WSPI_RETURN_CODE code)
        {
            if (!code.Equals(WSPI_RETURN_CODE.CORRECTLY_EXECUTED))
            {
                TerminalMessage message = _repository.SearchTerminalMessage(code.ToString());

                if ((message != null) && !message.IsEmpty)
                    LastErrorMessage = message.Text;
                else
                    LastErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// Uses the same lookup and appends non-empty details on a new line; the details are
        /// dropped when no terminal message is found.
        /// </summary>
        protected void SetErrorMessage(WSPI_RETURN_CODE code, string errordetails)
        {
            if (!code.Equals(WSPI_RETURN_CODE.CORRECTLY_EXECUTED))
            {
                TerminalMessage message = _repository.SearchTerminalMessage(code.ToString());

                if ((message != null) && !message.IsEmpty)
                {
                    LastErrorMessage = message.Text;

                    if (!string.IsNullOrEmpty(errordetails))
                        LastErrorMessage = LastErrorMessage + Environment.NewLine + 
                            errordetails;
                }
                else
                    LastErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// If the code is found, shows the terminal text, then both lines. If it is not found,
        /// shows "WSPI Error: " plus the code name and only the first line, so message2 is not
        /// shown.
        /// </summary>
        protected void ShowMessage(WSPI_RETURN_CODE code, string message, string message2)
        {
            TerminalMessage terminalMessage = _repository.SearchTerminalMessage(code.ToString());

            if ((terminalMessage != null) && !terminalMessage.IsEmpty)
                ShowMessage(terminalMessage.Text, message, message2);
            else
                ShowMessage(string.Format("WSPI Error: {0}", code), message);
        }

        private void ClearMessage()
        {
            _cashierLed.Message = string.Empty;
        }

        /// <summary>
        /// Exits only when no interaction is alive, otherwise returns false with nothing changed.
        /// The view is closed and the cashier cleared even if CloseSession fails. Only a successful
        /// close drops the callback, clears the session flag and closes the card reader's serial
        /// port.
        /// </summary>
        public virtual bool OnExitRequested()
        {
            if (!_userInteractionAlive)
            {
                _timeoutTimer.Enabled = false;
                WSPI_RETURN_CODE result;
                if ((result = WICRegisterService.Instance.CloseSession()) != WSPI_RETURN_CODE.CORRECTLY_EXECUTED)
                {
                    logger.DebugFormat("Close session error: {0} {1}", result,
                        WICRegisterService.Instance.LastErrorMessage);
                }
                else
                {
                    WICRegisterService.Instance.HitToContinueCallback -=
                       new WICRegisterService.HitToContinueCallbackType(HitToContinueMethod);

                    _sessionInitialized = false;

                    new SCReaderCE.Stm7700CardWrapper().CloseSerialPort();
                }

                _view.Close();

                _securityService.Cashier = null;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Detaching with -= removes the callback only while the service still holds this
        /// presenter's method, so a handler set by a newer presenter stays in place.
        /// </summary>
        public virtual void Dispose()
        {
            _timeoutTimer.Enabled = false;

            WICRegisterService.Instance.HitToContinueCallback -=
               new WICRegisterService.HitToContinueCallbackType(HitToContinueMethod);

            _timeoutTimer.Dispose();
        }
    }
}
