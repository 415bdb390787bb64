/*
 * Singleton layer over one WSPIService that pairs each card operation with prompts on the card
 * terminal's display and turns failures into WSPI_RETURN_CODE values, keeping the error text in
 * LastErrorMessage. The expected order is InitiateSession, then ConnectCard, AuthenticateUser,
 * ReadBalance, an optional RequestTransactionConfirmation, DebitBalance and DisconnectCard for
 * each card, then CloseSession. InitiateSession supplies the terminal, display helper and hot card
 * list manager that all later calls use. Every phrase shown also raises TerminalDisplayChanged.
 * The terminal monitor's CardRemoved event sets a shared flag that CardIsPresent reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaRa.WSPI
{
	public class WICRegisterService
	{
		private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(WICRegisterService));
		/// <summary>
		/// Created on first access to Instance; the private constructor makes that property the
		/// only way to get an object.
		/// </summary>
		private static WICRegisterService instance;

		/// <summary>
		/// Receives the phrase code and its looked-up text. WriteDisplay raises it before writing
		/// to the terminal, and the PIN and confirmation prompts raise it directly.
		/// </summary>
		public event Action<Settings.TerminalPhrases.Phrase,string> TerminalDisplayChanged;
		
		private WSPIService wspiService;
		/// <summary>
		/// This field and terminalHelper stay null until InitiateSession succeeds, so the display
		/// and card helpers below need that call to have run first.
		/// </summary>
		private SCReaderCE.ICardTerminal cardTerminal;
		private SCReaderCE.TerminalHelper terminalHelper;
		
		/// <summary>
		/// Created in InitiateSession; ConnectCard looks up each read PAN in it.
		/// </summary>
		private global::WSPI.IHotCardListManager hotCardListManager;

		/// <summary>
		/// Backing value for LastErrorMessage; when it is empty, the property falls back to the
		/// service's message.
		/// </summary>
		private string lastErrorMessage;

		/// <summary>
		/// Monitor_CardRemoved sets it to true. ConnectCard resets it, and so does DisconnectCard
		/// after its removal wait. CardIsPresent is its negation, so it reads true before any card
		/// has been connected.
		/// </summary>
		private bool cardRemoved;

		public delegate void BeforeCardRemovalActionType();
		public delegate void AfterCardRemovalActionType();
		
		public delegate void HitToContinueCallbackType(WSPI_RETURN_CODE returnCode);
		
		/// <summary>
		/// EnsureCardRemoval calls it with the current return code before the REMOVE_CARD prompt;
		/// when it is null, that step is skipped.
		/// </summary>
		public HitToContinueCallbackType HitToContinueCallback { get; set; }
		
		private WICRegisterService() {
			
			log.Debug("RegisterService Constructor +");
			
			wspiService = new WSPIService();
			
			log.Debug("RegisterService Constructor -");
		}
				
		
		public static WICRegisterService Instance {
			get {
				if (instance == null)
					instance = new WICRegisterService();
				return instance;
			}
		}
		
		/// <summary>
		/// Only a WSPI_OK from the service goes on to build the hot card list manager, hook the
		/// monitor and show the idle phrase. Any failure in those steps ends the service session
		/// again and returns an error code instead of the OK.
		/// </summary>
		public WSPI_RETURN_CODE InitiateSession(PROCESSING_MODE processingMode, string settingsDirectoryPath) {
			
			log.Debug("InitiateSession +");
			
			LastErrorMessage = null;
			
			WSPI_RETURN_CODE result = wspiService.wspiInitiateSession(processingMode, settingsDirectoryPath);
			
			log.Debug(string.Format("InitiateSession result: {0}", result));
			
			if (result == WSPI_RETURN_CODE.WSPI_OK) {
				
				try
				{
					
					// With no class configured, the built-in manager is built from the schema path
					// and root path in settings.
					if (string.IsNullOrEmpty(Settings.WSPISettings.Instance.HCLManagerClass))
					{
						hotCardListManager = new HotCardListManager(Settings.WSPISettings.Instance.X993SchemaPath, Settings.WSPISettings.Instance.HCLRootPath);
					}
					else
					{
						// The configured name is resolved with Type.GetType and created through
						// its parameterless constructor. An unresolvable name, or a type that does
						// not implement the interface, throws and ends up in the catch below.
						hotCardListManager = (global::WSPI.IHotCardListManager) Activator.CreateInstance(Type.GetType(Settings.WSPISettings.Instance.HCLManagerClass));
					}
					
				}
				catch (Exception exc)
				{
					wspiService.wspiEndSession();
					log.Error("HotCardListManager Error", exc);
					LastErrorMessage = string.Format("HotCardListManager Error: {0}", exc.Message);
					return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
				}
				cardTerminal = wspiService.CardTerminal;
				// CloseSession removes this handler, so pair each successful InitiateSession with
				// one CloseSession to keep the handler from being added twice.
				if (cardTerminal.Monitor != null)
					cardTerminal.Monitor.CardRemoved += Monitor_CardRemoved;
				
				terminalHelper = wspiService.TerminalHelper;

				try
				{
					WaitForCashier();
				}
				catch (SCReaderCE.InvalidResponseException exc){
					wspiService.wspiEndSession();
					log.Error("WriteDisplayNoCard Error", exc);
					LastErrorMessage = string.Format("WriteDisplayNoCard Error: {0}", exc.Message);
					return WSPI_RETURN_CODE.WSPI_BIN_ERROR;
				}
				catch (Exception exc){
					wspiService.wspiEndSession();
					log.Error("WriteDisplayNoCard Error", exc);
					LastErrorMessage = string.Format("WriteDisplayNoCard Error: {0}", exc.Message);
					return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
				}
			} else {
				LastErrorMessage = wspiService.LastErrorMessage;
			}
			
			
			log.Debug("InitiateSession -");
			return result;
		}
		
				
		/// <summary>
		/// The out values are set first to an empty PAN, DateTime.MinValue and OK, so every early
		/// return leaves them defined.
		/// </summary>
		public WSPI_RETURN_CODE ConnectCard(out string pan, out DateTime authorizationDate, out STATUS_CHANGE_CODE statusChangeReasonCode) {
						
			log.Debug("ConnectCard +");
			
			cardRemoved = false;
			
			pan = string.Empty;
			statusChangeReasonCode = STATUS_CHANGE_CODE.OK;
			authorizationDate = DateTime.MinValue;
			
			LastErrorMessage = null;
						
			WSPI_RETURN_CODE result = wspiService.wspiCardPresent();
			
			log.Debug(string.Format("wspiService.wspiCardPresent result: {0}", result));
			
			
			// With no card in the reader, InsertCard prompts and waits up to TerminalTimeOut. On a
			// timeout it puts the idle phrase back and the timeout code is returned here.
			if (result == WSPI_RETURN_CODE.WSPI_CARD_ABSENT) {
				result = InsertCard();
				if (result != WSPI_RETURN_CODE.WSPI_OK)
					return result;			
			}else if (result != WSPI_RETURN_CODE.WSPI_OK) {
				LastErrorMessage = wspiService.LastErrorMessage;
				return result;
			}

			log.Debug("Connect Card...");

			try
			{
				DoNotRemoveCard();
			}
			catch (Exception exc)
			{
				log.Error("DoNotRemoveCard error.", exc);
				LastErrorMessage = string.Format("DoNotRemoveCard error: {0}", exc.Message);
				return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
			}

			result = wspiService.wspiConnectCard(WindowsCE.DateTime.Now.ToString("yyyyMMddHHmmss"));

			log.Debug(string.Format("Connect Card Result: {0}", result));
			if (result != WSPI_RETURN_CODE.WSPI_OK) {
				LastErrorMessage = wspiService.LastErrorMessage;
				
				try
				{
					// Error text containing ICC_ATR_TA1ERR is treated like an unknown card: the
					// code is rewritten to WSPI_UNKNOWN_CARD. Other failures show no phrase of
					// their own before the removal prompt.
					if (result == WSPI_RETURN_CODE.WSPI_UNKNOWN_CARD || (!string.IsNullOrEmpty(this.LastErrorMessage) && this.LastErrorMessage.Contains("ICC_ATR_TA1ERR")))
					{
						result = WSPI_RETURN_CODE.WSPI_UNKNOWN_CARD;
						WriteDisplay(Settings.TerminalPhrases.Phrase.INCORRECT_CARD);
					}
					else if (result == WSPI_RETURN_CODE.WSPI_CARD_ABSENT || result == WSPI_RETURN_CODE.WSPI_CARD_REMOVED)
					{
						WriteDisplay(Settings.TerminalPhrases.Phrase.CARD_REMOVAL_VOID);
					}
					EnsureCardRemoval(result, true);
				}
				catch (Exception exc)
				{
					// Display or removal errors are only logged here; the connect failure code is
					// still returned.
					log.Error("Remove Card error", exc);
				}
							
				return result;
			}

			log.Debug("Get Pan...");
			result = wspiService.wspiGetPAN(out pan, out authorizationDate, out statusChangeReasonCode);

			log.Debug(string.Format("Get Pan Result: {0}", result));
						
			if (result != WSPI_RETURN_CODE.WSPI_OK)
			{
				LastErrorMessage = wspiService.LastErrorMessage;
				
				Settings.TerminalPhrases.Phrase phrase = Settings.TerminalPhrases.Phrase.CARD_PROBLEM;
				// Phrase for each GetPAN failure; any code not listed keeps CARD_PROBLEM.
				switch (result)
				{
					case WSPI_RETURN_CODE.WSPI_UNKNOWN_CARD:
						phrase = Settings.TerminalPhrases.Phrase.INCORRECT_CARD;
						break;
					case WSPI_RETURN_CODE.WSPI_BIN_ERROR:
						phrase = Settings.TerminalPhrases.Phrase.INCORRECT_CARD;
						break;
					case WSPI_RETURN_CODE.WSPI_CARD_ABSENT:
					case WSPI_RETURN_CODE.WSPI_CARD_REMOVED:
						phrase = Settings.TerminalPhrases.Phrase.CARD_REMOVAL_VOID;
						break;
					case WSPI_RETURN_CODE.WSPI_INVALID_TRAINING_CARD:
						phrase = Settings.TerminalPhrases.Phrase.AUTHENTICATION_FAILED;
						break;
				}
				
				try
				{
					// Any exception from disconnecting, displaying or waiting for removal replaces
					// the GetPAN failure code with WSPI_UNKNOWN_ERROR.
					wspiService.wspiDisconnectCard();
					
					WriteDisplay(phrase);
					
					EnsureCardRemoval(result, true);
				}
				catch (Exception exc)
				{
					LastErrorMessage = string.Format("Terminal error: {0}", exc.Message);
					log.Error("Terminal error", exc);
					return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
				}
			}else{
				
				// A lambda cannot capture an out parameter, so the date is copied to a local
				// first.
				DateTime tmpAuthDate = authorizationDate;
				HotCardRecord hotCard;
				
				try
				{
					// Find may return several records. The first one whose LockCard accepts the
					// authorization date causes a block; if none accepts it, hotCard stays null
					// and the card is let through.
					hotCard = hotCardListManager.Find(pan).FirstOrDefault(r => r.LockCard(tmpAuthDate));
				}
				catch (Exception exc)
				{
					LastErrorMessage = string.Format("Find HCL record error: {0}", exc.Message);
					log.Error("Find HCL record error", exc);
					return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
				}

				if (hotCard != null){
					// A successful block is reported as WSPI_GROCER_BLOCKED rather than WSPI_OK,
					// which skips the acceptance step below; a failed block keeps the service's
					// code.
					result = wspiService.wspiBlockCard(WindowsCE.DateTime.Now.ToString("yyyyMMddHHmmss"));
					
					if (result == WSPI_RETURN_CODE.WSPI_OK)
						result = WSPI_RETURN_CODE.WSPI_GROCER_BLOCKED;
						
					statusChangeReasonCode = STATUS_CHANGE_CODE.CARD_HOTCARDED_BY_GROCER;
			
					try
					{
						wspiService.wspiDisconnectCard();
						WriteDisplay(Settings.TerminalPhrases.Phrase.CARD_PROBLEM);
						EnsureCardRemoval(result, true);
					}
					catch (Exception exc)
					{
						LastErrorMessage = string.Format("Terminal error: {0}", exc.Message);
						log.Error("Terminal error", exc);
						return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
					}
				}
			}

			// Only a card that was read and not blocked gets here with WSPI_OK. CARD_ACCEPTED
			// stays on screen for MessageDisplayTime milliseconds before the do-not-remove prompt.
			if (result == WSPI_RETURN_CODE.WSPI_OK){
				
				try
				{
					WriteDisplay(Settings.TerminalPhrases.Phrase.CARD_ACCEPTED, Settings.WSPISettings.Instance.MessageDisplayTime);
					DoNotRemoveCard();
				}
				catch (Exception exc)
				{
					log.Error("DoNotRemoveCard error.", exc);
					LastErrorMessage = string.Format("DoNotRemoveCard error: {0}", exc.Message);
					return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
				}
			}
			
			log.Debug("ConnectCard -");
			
			return result;
		}

		
		public WSPI_RETURN_CODE AuthenticateUser(out STATUS_CHANGE_CODE statusChangeReasonCode) {
			
			log.Debug("Authenticate User +");
			
			statusChangeReasonCode = STATUS_CHANGE_CODE.OK;
			LastErrorMessage = null;
			
			WSPI_RETURN_CODE result = WSPI_RETURN_CODE.WSPI_INVALID_PIN;
			
			bool firstTry = true;
			
			try{
				
				// The loop has no retry count of its own: it repeats while the service answers
				// WSPI_INVALID_PIN. It ends on any other code, such as WSPI_EXCEEDS_PIN_RETRY, a
				// timeout or a cancel. Every pass after the first shows INVALID_PIN for
				// MessageDisplayTime milliseconds and then prompts with ENTER_NEW_PIN.
				while (result == WSPI_RETURN_CODE.WSPI_INVALID_PIN) {

					if (!firstTry) {
						WriteDisplay(Settings.TerminalPhrases.Phrase.INVALID_PIN);
						System.Threading.Thread.Sleep((int)Settings.WSPISettings.Instance.MessageDisplayTime);
						DoNotRemoveCard();
					}
					
					OnTerminalDisplayChanged(firstTry ? Settings.TerminalPhrases.Phrase.ENTER_PIN: Settings.TerminalPhrases.Phrase.ENTER_NEW_PIN);
				
					SCReaderCE.TerminalHelper.PinResult pinResult = terminalHelper.GetPin(Settings.TerminalPhrases.Instance.GetPhrase(firstTry ? Settings.TerminalPhrases.Phrase.ENTER_PIN : Settings.TerminalPhrases.Phrase.ENTER_NEW_PIN), Settings.WSPISettings.Instance.TerminalTimeOut);
					// A timeout is checked before a cancel, and neither sends a PIN to the
					// service.
					if (pinResult.Timeout)
						result = WSPI_RETURN_CODE.WSPI_TIMEOUT_ERROR;
					else if (pinResult.Cancelled)
						result = WSPI_RETURN_CODE.WSPI_ENTER_PIN_CANCELLED;
					else
						result = wspiService.wspiAuthenticateUser(AUTHENTICATION_TYPE.PIN, pinResult.PIN, (ulong) pinResult.PIN.Length, out statusChangeReasonCode);
				
					firstTry = false;
				}
				
				// Retry exhaustion and timeout return without writing any phrase; other failures
				// pick a phrase first.
				if (result != WSPI_RETURN_CODE.WSPI_OK) {
					
					if (result == WSPI_RETURN_CODE.WSPI_EXCEEDS_PIN_RETRY) {
						return result;
					}
					
					if (result == WSPI_RETURN_CODE.WSPI_TIMEOUT_ERROR) {
						return result;
					}
					
					Settings.TerminalPhrases.Phrase phrase = Settings.TerminalPhrases.Phrase.CARD_PROBLEM;
					
					if (result == WSPI_RETURN_CODE.WSPI_ENTER_PIN_CANCELLED) {
						phrase = Settings.TerminalPhrases.Phrase.ENTER_PIN_CANCELLED;
					}else if (result == WSPI_RETURN_CODE.WSPI_CARD_REMOVED || result == WSPI_RETURN_CODE.WSPI_CARD_ABSENT) {
						phrase = Settings.TerminalPhrases.Phrase.CARD_REMOVAL_VOID;
					}
					
					WriteDisplay(phrase);
					
					LastErrorMessage = wspiService.LastErrorMessage;
				}
				
				log.Debug("Authenticate User -");
				
			}
			catch (Exception exc)
			{
				log.Error("Terminal error", exc);
				LastErrorMessage = string.Format("Terminal error: {0}", exc.Message);
				result = WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
			}
			
			return result;
		}
		

		/// <summary>
		/// All out values are preset, so a failed display write still returns defined values with
		/// WSPI_UNKNOWN_ERROR.
		/// </summary>
		public WSPI_RETURN_CODE ReadBalance(DateTime transactionDate, bool newTransaction, out DateTime expirationDate, out DateTime firstDateToSpend, out string issuingEntity, out DateTime issuingDate, out string transactionReference, out List<WICItemStructure> wicItems, out NextMonthBenefits nextMonthBenefits, out STATUS_CHANGE_CODE statusChangeReasonCode) {
			
			log.Debug("Read Balance +");
			expirationDate = DateTime.MinValue;
			firstDateToSpend = DateTime.MinValue;
			issuingEntity = string.Empty;
			issuingDate = DateTime.MinValue;
			transactionReference = string.Empty;
			wicItems = new List<WICItemStructure>();
			nextMonthBenefits = null;
			statusChangeReasonCode = STATUS_CHANGE_CODE.OK;
			LastErrorMessage = null;
			
			try
			{
				WriteDisplay(Settings.TerminalPhrases.Phrase.RETRIEVING_FOOD_PACKAGE);
			}
			catch (Exception exc)
			{
				log.Error("WriteDisplay error.", exc);
				LastErrorMessage = string.Format("WriteDisplay error: {0}", exc.Message);
				return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
			}

			// This call sits outside any try, so an exception thrown by the service reaches the
			// caller unchanged.
			WSPI_RETURN_CODE result = wspiService.wspiReadBalance(transactionDate,  newTransaction, out expirationDate, out firstDateToSpend, out issuingEntity, out issuingDate, out transactionReference, out wicItems, out nextMonthBenefits, out statusChangeReasonCode);

			try
			{
				if (result != WSPI_RETURN_CODE.WSPI_OK) {
					Settings.TerminalPhrases.Phrase phrase = Settings.TerminalPhrases.Phrase.CARD_PROBLEM;

					if (result == WSPI_RETURN_CODE.WSPI_NOT_PERIOD_ON_CARD) {
						phrase = Settings.TerminalPhrases.Phrase.NO_CURRENT_BENEFITS;
					}else if (result == WSPI_RETURN_CODE.WSPI_CARD_ABSENT  || result == WSPI_RETURN_CODE.WSPI_CARD_REMOVED) {
						phrase = Settings.TerminalPhrases.Phrase.CARD_REMOVAL_VOID;
					}

					WriteDisplay(phrase);

					LastErrorMessage = wspiService.LastErrorMessage;
					
					return result;
				}
				
				// A successful read still fails if there are no items (WSPI_NO_BENEFITS) or if
				// every item has Units 0 (WSPI_ZERO_BENEFITS). Count is tested first because All
				// is true on an empty list. For example, units 0 and 0 give zero benefits, while
				// units 0 and 2 go through.
				if (wicItems.Count == 0){
					WriteDisplay(Settings.TerminalPhrases.Phrase.NO_BENEFITS);
					return WSPI_RETURN_CODE.WSPI_NO_BENEFITS;
				}else if (wicItems.All(i => i.Units == 0)){
					WriteDisplay(Settings.TerminalPhrases.Phrase.ZERO_BENEFITS);
					return WSPI_RETURN_CODE.WSPI_ZERO_BENEFITS;
				}

				DoNotRemoveCard();
			}
			catch (Exception exc)
			{
				log.Error("Terminal error", exc);
				LastErrorMessage = string.Format("Terminal error: {0}", exc.Message);
				result = WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
			}
			
			log.Debug("Read Balance -");
			return result;
			
		}
		
		/// <summary>
		/// Each cleanup step is skipped when its object is null, so this can also run after a
		/// failed InitiateSession. The service session is ended last and its code is returned.
		/// </summary>
		public WSPI_RETURN_CODE CloseSession() {
							
			if (wspiService.CardTerminal != null) {

				if (terminalHelper != null)
					terminalHelper.ReleaseDisplay(wspiService.CardTerminal);

				if (wspiService.CardTerminal.Monitor != null) {
					wspiService.CardTerminal.Monitor.Cancel();
					wspiService.CardTerminal.Monitor.CardRemoved -= Monitor_CardRemoved;
				}
			}
			
			return wspiService.wspiEndSession();
		}
		
		/// <summary>
		/// Returns true only when the key read is ENTER_FUNCTION; any other key, or an exception,
		/// gives false.
		/// </summary>
		public bool RequestTransactionConfirmation() {
			
			try
			{
				
				log.Debug("GetCardHolderConfirmation +");
				
				OnTerminalDisplayChanged(Settings.TerminalPhrases.Phrase.CONFIRM_TRANSACTION);
				
				SCReaderCE.TerminalHelper.KeyPad key = GetKey(Settings.TerminalPhrases.Instance.GetPhrase(Settings.TerminalPhrases.Phrase.CONFIRM_TRANSACTION));

				log.Debug("GetCardHolderConfirmation -");
				
				return key == SCReaderCE.TerminalHelper.KeyPad.ENTER_FUNCTION;
			}
			catch (Exception exc)
			{
				log.Error("GetCardHolderConfirmation", exc);
				return false;
			}

		}
		
		/// <summary>
		/// The debit code is returned as is. A failure to show DONT_REMOVE_CARD afterwards is only
		/// logged, so it cannot hide the debit outcome.
		/// </summary>
		public WSPI_RETURN_CODE DebitBalance(string transactionReference, List<WICItemStructure> wicItems, out byte[] transactionSignature) {
			
			log.Debug("DebitBalance +");
			
			transactionSignature = null;
			
			try
			{
				WriteDisplay(Settings.TerminalPhrases.Phrase.UPDATING_FOOD_PACKAGE);
			}
			catch (Exception exc)
			{
				log.Error("WriteDisplay error.", exc);
				LastErrorMessage = string.Format("WriteDisplay error: {0}", exc.Message);
				return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
			}

			WSPI_RETURN_CODE result = wspiService.wspiDebitBalance(transactionReference, wicItems, out transactionSignature);
			
			try
			{
				DoNotRemoveCard();
			}
			catch (Exception exc)
			{
				log.Error("WriteDisplay error.", exc);
			}
			
			log.Debug("DebitBalance -");
			
			return result;
		}
		
		/// <summary>
		/// On success, this waits through the removal prompt and then resets cardRemoved so that
		/// CardIsPresent reads true for the next card. On failure, it copies the service's error
		/// text.
		/// </summary>
		public WSPI_RETURN_CODE DisconnectCard() {
			
			LastErrorMessage = string.Empty;
			WSPI_RETURN_CODE result = wspiService.wspiDisconnectCard();
			
			if (result == WSPI_RETURN_CODE.WSPI_OK){
				EnsureCardRemoval(WSPI_RETURN_CODE.WSPI_OK, true);
				cardRemoved = false;
			}else
				LastErrorMessage = wspiService.LastErrorMessage;
			
			return result;
		}
		
		/// <summary>
		/// The class's own message wins. Null and empty both fall back to the service's message, so
		/// DisconnectCard clearing it to string.Empty has the same effect as null.
		/// </summary>
		public string LastErrorMessage {
			get {
				if (!string.IsNullOrEmpty(lastErrorMessage))
					return lastErrorMessage;
				
				if (wspiService != null)
					return wspiService.LastErrorMessage;
				
				return string.Empty;
			}
			private set {
				lastErrorMessage = value;
			}
		}
		
		public bool CardIsPresent {
			get {
				return !cardRemoved;
			}
		}

		/// <summary>
		/// A non-permanent message blocks the calling thread for MessageDisplayTime milliseconds; a
		/// permanent one returns as soon as it is written.
		/// </summary>
		public void ShowMessage(Settings.TerminalPhrases.Phrase phrase, bool permanent)
		{
			if (!permanent)
			{
				WriteDisplay(phrase, Settings.WSPISettings.Instance.MessageDisplayTime);
			}else{
				WriteDisplay(phrase);
			}
		}

		private void OnTerminalDisplayChanged(Settings.TerminalPhrases.Phrase phraseCode) {

			log.Debug("OnTerminalDisplayChanged +");
			
			if (this.TerminalDisplayChanged != null)
				this.TerminalDisplayChanged(phraseCode, Settings.TerminalPhrases.Instance.GetPhrase(phraseCode));
			
			log.Debug("OnTerminalDisplayChanged -");
		}

		/// <summary>
		/// Any exception while prompting or waiting gives WSPI_UNKNOWN_ERROR; a timeout gives
		/// WSPI_TIMEOUT_ERROR after the idle phrase is shown again.
		/// </summary>
		private WSPI_RETURN_CODE InsertCard() {
			
			try{
				WriteDisplay(Settings.TerminalPhrases.Phrase.INSERT_CARD);

				log.Debug("ConnectCard: WaitForCardPresent");
				if (!cardTerminal.WaitForCardPresent((uint)Settings.WSPISettings.Instance.TerminalTimeOut)) {
					log.Debug(string.Format("ConnectCard: WaitForCardPresent Timeout ({0})", Settings.WSPISettings.Instance.TerminalTimeOut));
					LastErrorMessage = "Insert Card Timeout.";
						WaitForCashier();
						return WSPI_RETURN_CODE.WSPI_TIMEOUT_ERROR;
					}
			}catch (Exception exc) {
				log.Error("WaitForCardPresent", exc);
				LastErrorMessage = string.Format("WaitForCardPresent error: {0}", exc.Message);
				return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
			}
			
			return WSPI_RETURN_CODE.WSPI_OK;
		}

		
		/// <summary>
		/// Every caller in this class passes hitToContinue as true. The callback runs before the
		/// REMOVE_CARD prompt, and the idle phrase comes back one second after WaitForCardAbsent
		/// returns.
		/// </summary>
		private void EnsureCardRemoval(WSPI_RETURN_CODE returnCode, bool hitToContinue) {

			if (hitToContinue && this.HitToContinueCallback != null)
				this.HitToContinueCallback(returnCode);
			
			WriteDisplay(Settings.TerminalPhrases.Phrase.REMOVE_CARD);
			
			cardTerminal.WaitForCardAbsent(0);
			
			System.Threading.Thread.Sleep(1000);
			
			WaitForCashier();
			
		}

		private void WaitForCashier() {
			log.Debug("WaitForCashier +");
			
			// In training mode the idle screen shows TRAINING_MODE instead of WAIT_CASHIER.
			if (wspiService.ProcessingMode == PROCESSING_MODE.TRAINING) {
				WriteDisplay(Settings.TerminalPhrases.Phrase.TRAINING_MODE);				
			} else {
				WriteDisplay(Settings.TerminalPhrases.Phrase.WAIT_CASHIER);
			}
			
			log.Debug("WaitForCashier -");
		}

		private void DoNotRemoveCard() {	
			WriteDisplay(Settings.TerminalPhrases.Phrase.DONT_REMOVE_CARD);
		}

		private SCReaderCE.TerminalHelper.KeyPad GetKey(string message) {

			log.Debug("GetKey +");
			
			log.Debug("GetKey: CardIsPresent");
			SCReaderCE.TerminalHelper.KeyPad result = terminalHelper.GetKey(cardTerminal, message, Settings.WSPISettings.Instance.TerminalTimeOut);
			
			log.Debug("GetKey value: " + result);
			
			log.Debug("GetKey -");
			
			return result;
		}
		
		private void WriteDisplay(Settings.TerminalPhrases.Phrase phraseCode)
		{
			WriteDisplay(phraseCode, 0);
		}
		
		/// <summary>
		/// A phrase with no text is skipped entirely: neither the event nor the terminal sees it,
		/// and there is no delay. displayTime is in milliseconds and blocks the caller; 0 returns
		/// at once.
		/// </summary>
		private void WriteDisplay(Settings.TerminalPhrases.Phrase phraseCode, ushort displayTime)
		{
			log.Debug("WriteDisplay +");
			
			string phrase = Settings.TerminalPhrases.Instance.GetPhrase(phraseCode);
			
			log.Debug("Message: " + phrase);
			
			if (!string.IsNullOrEmpty(phrase)) {
				OnTerminalDisplayChanged(phraseCode);
				
				terminalHelper.WriteDisplay(cardTerminal, phrase);
				
				if (displayTime > 0)
					System.Threading.Thread.Sleep((int) displayTime);
			}

			log.Debug("WriteDisplay -");
			
		}
		
		/// <summary>
		/// Only sets the flag; it does not interrupt any call in progress.
		/// </summary>
		private void Monitor_CardRemoved(object sender, SCReaderCE.CardStatusEventArgs cardStatus) {
			cardRemoved = true;
		}
		
		/// <summary>
		/// Only a missing card is turned into WSPI_CARD_REMOVED with the void phrase; any other
		/// exception reaches the caller.
		/// </summary>
		public WSPI_RETURN_CODE ReconnectCard(string pin)
		{
			try
			{
				wspiService.ReconnectCard(pin);
				return WSPI_RETURN_CODE.WSPI_OK;
			}
			catch (SCReaderCE.CardNoPresentException){
				WriteDisplay(Settings.TerminalPhrases.Phrase.CARD_REMOVAL_VOID);
				return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
			}
		}
		
		/// <summary>
		/// Handles a missing card the same way as ReconnectCard; other exceptions propagate.
		/// </summary>
		public WSPI_RETURN_CODE TryReadPAN() {
			
			try
			{
				wspiService.ReadPAN();
				return WSPI_RETURN_CODE.WSPI_OK;
			}
			catch (SCReaderCE.CardNoPresentException){
				WriteDisplay(Settings.TerminalPhrases.Phrase.CARD_REMOVAL_VOID);
				return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
			}
		}
		
		/// <summary>
		/// Null until InitiateSession succeeds.
		/// </summary>
		public SCReaderCE.TerminalHelper TerminalHelper {
			get { return terminalHelper; }
		}
		
		/// <summary>
		/// Looks up the phrase text without displaying it or raising TerminalDisplayChanged.
		/// </summary>
		public string GetTerminalMessage(Settings.TerminalPhrases.Phrase phraseCode) {
			return Settings.TerminalPhrases.Instance.GetPhrase(phraseCode);
		}
	}
}
