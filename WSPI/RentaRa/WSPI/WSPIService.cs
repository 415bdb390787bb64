/*
 * Runs a reader service for WIC benefit cards as a set of calls that each return a
 * WSPI_RETURN_CODE and, on failure, usually leave a message in LastErrorMessage. Per-card state
 * lives in the shared Session.Instance singleton, while this class holds the terminal, the
 * connected card and the authentication provider. The calls expect an order: wspiInitiateSession
 * loads settings and finds the reader, then wspiConnectCard opens a card session and wspiGetPAN
 * reads and validates the card. wspiAuthenticateUser or wspiDirectAuthenticate checks the PIN
 * before wspiReadBalance, wspiDebitBalance or wspiBlockCard act on benefits. wspiDisconnectCard
 * and wspiEndSession release everything, and each call checks the flags earlier calls set,
 * returning a distinct code when a step is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using RentaRa.WSPI.Settings;
using log4net;
using SCReaderCE;
using WICReaderCE.APDU;
using WICReaderCE;
using WICReaderCE.WICFiles;
using System.Collections;

namespace RentaRa.WSPI
{
    /// <summary>
    /// In most public calls each step has its own try block. There, CardNoPresentException becomes
    /// WSPI_CARD_REMOVED, WICCardResponseException becomes a code for that step, and any other
    /// exception becomes WSPI_UNKNOWN_ERROR with its message saved in LastErrorMessage.
    /// </summary>
    internal class WSPIService
    {
        static ILog log = LogManager.GetLogger(typeof(WSPIService));

        /// <summary>
        /// True only between a successful wspiInitiateSession and wspiEndSession. While it is
        /// false, every public wspi call other than those two returns WSPI_NO_SESSION. While it is
        /// true, wspiInitiateSession refuses to run again.
        /// </summary>
        private bool sessionInitialized = false;        
        /// <summary>
        /// Set by InitializeTerminal and disposed only in wspiEndSession. wspiConnectCard,
        /// wspiCardPresent and ReconnectCard use it to test for the card and connect to it.
        /// </summary>
        private ICardTerminal terminal;
        /// <summary>
        /// The current connection, set by wspiConnectCard and ReconnectCard. ValidatePin also
        /// passes it straight to the terminal helper, so a reader-side PIN check goes to the card
        /// connected last.
        /// </summary>
        private ICard card;
        /// <summary>
        /// Built from the configured key-authentication builder at session start and handed to
        /// Session.OpenSession on each connect. ReconnectCard replaces it with a provider built
        /// from a PIN.
        /// </summary>
        private IAuthentication wicAuthenticationMethod;

        /// <summary>
        /// Raised just before the shared Session reads from the card; WicCardUpdating is the same
        /// for writes. Instance_BeforeCardAction relays both and skips them when nobody has
        /// subscribed.
        /// </summary>
        public event Action WicCardReading;
        public event Action WicCardUpdating;                        

        /// <summary>
        /// Stored by wspiInitiateSession and passed to Session.OpenSession. ValidateCardType uses
        /// it to decide whether a training card is required, rejected or accepted.
        /// </summary>
        public PROCESSING_MODE ProcessingMode { get; private set; }
        /// <summary>
        /// Either the helper supplied by the key-authentication builder or one created by
        /// reflection from the configured class name. wspiDirectAuthenticate passes it on, so the
        /// PIN is verified through the reader instead of from pucAuthData.
        /// </summary>
        public TerminalHelper TerminalHelper { get; private set; }
        /// <summary>
        /// Cleared to null at the start of most calls and set to the exception message, or a short
        /// text, when a call fails; a caller reads it right after getting a non-OK code. Not every
        /// failure sets it: WSPI_NO_SESSION, for example, leaves it null.
        /// </summary>
        public string LastErrorMessage { get; private set; }

        public WSPIService()
        {
            log.Debug("Constructor +");

            // Starts empty rather than null; the calls that clear it later use null.
            LastErrorMessage = string.Empty;
            
            // Subscribing here makes card actions of the shared Session singleton raise this
            // instance's WicCardReading and WicCardUpdating events, even before any session has
            // started.
            Session.Instance.BeforeCardAction += new Action<Session.WicCardAction>(Instance_BeforeCardAction);

            log.Debug("Constructor -");
        }

        /// <summary>
        /// Runs three phases, each with its own error mapping. It loads wspi.xml and
        /// terminalphrases.xml into the settings singletons, builds and initializes the WIC
        /// authentication provider, then finds the reader and terminal helper. A failure in any
        /// phase returns at once and leaves sessionInitialized false, so the call can be made
        /// again. Only a WSPI_OK from InitializeTerminal sets the flag.
        /// </summary>
        public WSPI_RETURN_CODE wspiInitiateSession(PROCESSING_MODE ucProcessingMode, string settingsPath)
        {
            log.Info("-------------------   wspiInitiateSession -------------------");
            log.Info("");
            log.Info(string.Format("Processing Mode: {0}", ucProcessingMode));

            // Cleared before the already-initialized check, so a refusal leaves its own message
            // instead of an older one.
            LastErrorMessage = null;
            ProcessingMode = ucProcessingMode;

            // A second call without wspiEndSession returns WSPI_UNKNOWN_ERROR; the settings,
            // provider and terminal are not loaded again.
            if (sessionInitialized)
            {
                log.Error("Session already initialized");
                LastErrorMessage = "Session already initialized";
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {
                // The settings are loaded first because the next two phases read
                // WICKeysAuthenticationBuilder, WICReaderInterfaceType and WICReaderName from
                // WSPISettings.Instance.
                SettingsLoader settingsLoader = new SettingsLoader();
                log.Info("Loading wspi.xml settings");
                settingsLoader.LoadWspiSettings(settingsPath, WSPISettings.Instance);
                
                log.Info("Loading terminalphrases.xml settings");
                settingsLoader.LoadTerminalPhrases(settingsPath, TerminalPhrases.Instance);
                
                log.Info("Result: OK");
            }
            catch (WSPIConfigurationException ex)
            {
                // Only WSPIConfigurationException is caught here; any other exception from the two
                // loaders propagates out of this method to the caller.
                log.Error("SettingsLoader error", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_SETUP_ERROR;
            }

            try
            {
                log.Info("Initializing WIC Authentication Provider");
                // An InvalidResponseException from Build or Initialize is reported as
                // WSPI_BIN_ERROR, the same code wspiGetPAN uses for that exception. Any other
                // failure in this phase is WSPI_SETUP_ERROR.
                wicAuthenticationMethod = WSPISettings.Instance.WICKeysAuthenticationBuilder.Build();
                wicAuthenticationMethod.Initialize();
                log.Info("Result: OK");
           

            }
            catch (InvalidResponseException ex)
            {
                log.Error("Response error", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_BIN_ERROR;
            }
            catch (Exception ex)
            {
                log.Error("SettingsLoader error", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_SETUP_ERROR;
            }

            try
            {
                log.Info("Initializing terminal");
                // The builder's TerminalHelper may be null, and InitializeTerminal then creates
                // one by reflection. An exception from that reflection is rethrown there and lands
                // in the catch below as WSPI_UNKNOWN_ERROR.
                WSPI_RETURN_CODE result = InitializeTerminal(WSPISettings.Instance.WICKeysAuthenticationBuilder.TerminalHelper);
                // A non-OK result such as WSPI_UNKNOWN_READER is returned unchanged and leaves the
                // session uninitialized.
                if (result == WSPI_RETURN_CODE.WSPI_OK)
                {
                    log.Info("Result: OK");
                    
                    sessionInitialized = true;
                }

                log.Info(string.Format("Initialization result: {0}", result));
                log.Info("------------------- END wspiInitiateSession -------------------");
                return result;
            }
            catch (Exception ex)
            {
                log.Error("Initialize terminal error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Closes the Session, disconnects and disposes the card if one was connected, then
        /// disposes the terminal. Without a session it just returns WSPI_OK. If a step throws, it
        /// returns WSPI_UNKNOWN_ERROR without setting LastErrorMessage and before
        /// sessionInitialized is cleared, so the flag stays true and later calls still see a
        /// session.
        /// </summary>
        public WSPI_RETURN_CODE wspiEndSession()
        {
            try
            {
                log.Debug("wspiEndSession +");

                if (sessionInitialized)
                {                    
                    // The Session is closed before the card is disconnected, the same order
                    // wspiDisconnectCard uses.
                    Session.Instance.CloseSession();
                    if (card != null)
                    {
                        card.Disconnect();
                        card.Dispose();
                    }
                    terminal.Dispose();
                }

                // Cleared outside the if, so calling this without a session simply gives WSPI_OK.
                sessionInitialized = false;

                log.Debug("wspiEndSession -");
                return WSPI_RETURN_CODE.WSPI_OK;
            }
            catch (Exception ex)
            {
                log.Error("wspiEndSession", ex);
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Parses pucDate, drops any earlier card session, connects the card that is present, opens
        /// a Session on it and validates the ATR. After a connection exists, each failure path
        /// disconnects the card. Every path except the card-removed one also closes the Session.
        /// </summary>
        public WSPI_RETURN_CODE wspiConnectCard(string pucDate)
        {
            log.Debug("wspiConnectCard +");
            log.Debug(string.Format("wspiConnectCard: {0}", pucDate));
            LastErrorMessage = null;

            if (!sessionInitialized)
            {
                log.Error("wspiConnectCard: no session error.");
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }

            log.Debug("wspiConnectCard: Validate pucDate param");
            DateTime benefitsDate;
            try
            {
                log.Debug("wspiConnectCard: Validate pucDate parameter.");
                // pucDate must be exactly fourteen digits laid out as year, month, day, hour,
                // minute and second. Anything else, including null, throws and becomes
                // WSPI_BAD_PARAM. The parsed value becomes the benefits date of the new Session.
                benefitsDate = DateTime.ParseExact(pucDate, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                log.Error("wspiConnectCard: Invalid pucDate value.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_BAD_PARAM;
            }

            try
            {
                // The old connection is forgotten before anything can fail, so the catch blocks
                // below only disconnect a card connected by this call.
                card = null;
                log.Debug("wspiConnectCard: close wic session if it is already open.");
                // Any Session left over from an earlier connect is closed before a new one is
                // opened.
                Session.Instance.CloseSession();
                
                log.Debug("wspiConnectCard: check if card is present.");
                // A card missing at this point is WSPI_CARD_ABSENT. A card pulled out during
                // Connect or OpenSession instead surfaces as CardNoPresentException and
                // WSPI_CARD_REMOVED.
                if (!terminal.CardIsPresent())
                {
                    log.Debug("wspiConnectCard: card is not present error.");
                    return WSPI_RETURN_CODE.WSPI_CARD_ABSENT;
                }

                log.Debug("wspiConnectCard: connect card");
                card = terminal.Connect();
                // The Session is opened before the ATR is checked, so a card with a bad ATR has to
                // be disconnected and its Session closed again below.
                Session.Instance.OpenSession(card, wicAuthenticationMethod, benefitsDate, ProcessingMode);
                log.Debug("wspiConnectCard: card connected");

                log.Debug("Validate atr");
                if (!ValidateATR(card.GetAtr()))
                {
                    card.Disconnect();
                    Session.Instance.CloseSession();

                    log.Debug("wspiConnectCard: ATR is not valid.");
                    LastErrorMessage = "Invalid ATR";
                    return WSPI_RETURN_CODE.WSPI_UNKNOWN_CARD;
                }                                
            }
            catch (CardNoPresentException)
            {
                log.Debug("wspiConnectCard: CardNoPresent");
                if (card != null)
                {
                    card.Disconnect();
                }
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (InvalidResponseException)
            {
                // An InvalidResponseException while connecting or opening the Session is treated
                // as a card of the wrong kind, WSPI_UNKNOWN_CARD, the same code a bad ATR gives.
                log.Debug("INVALID CARD!!");
                if (card != null)
                {
                    card.Disconnect();
                }
                Session.Instance.CloseSession();
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_CARD;
            }
            catch (Exception ex)
            {
                if (card != null)
                {
                    card.Disconnect();
                }

                Session.Instance.CloseSession();
                
                log.Error("wspiConnectCard: connect card error.", ex);
                // The message holds the full exception text followed by its message a second time.
                LastErrorMessage = ex.ToString() + " - " + ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            log.Debug("wspiConnectCard -");
            return WSPI_RETURN_CODE.WSPI_OK;
        }

        /// <summary>
        /// Asks the terminal directly and needs no connected card or open Session, so it can be
        /// polled between wspiInitiateSession and wspiConnectCard.
        /// </summary>
        public WSPI_RETURN_CODE wspiCardPresent()
        {           
            log.Debug("wspiCardPresent: check if the session exists.");
            LastErrorMessage = null;

            if (!sessionInitialized)
            {
                log.Debug("wspiCardPresent: no session error.");
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }

            try
            {
                log.Debug("wspiCardPresent: terminal.CardIsPresent()");
                if (terminal.CardIsPresent())
                {
                    log.Debug("wspiCardPresent: terminal.CardIsPresent() => true");
                    return WSPI_RETURN_CODE.WSPI_OK;
                }
                else
                {
                    log.Debug("wspiCardPresent: terminal.CardIsPresent() => false");
                    return WSPI_RETURN_CODE.WSPI_CARD_ABSENT;
                }
            }
            catch (Exception ex)
            {
                log.Error("wspiCardPresent: CardIsPresent error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Needs a card from wspiConnectCard. The card field keeps its value after disconnecting;
        /// only wspiConnectCard resets it.
        /// </summary>
        public WSPI_RETURN_CODE wspiDisconnectCard()
        {
            log.Debug("wspiDisconnectCard: check if the session exists.");
            LastErrorMessage = null;

            if (!sessionInitialized)
            {
                log.Debug("wspiDisconnectCard: no session error.");
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }

            log.Debug("wspiDisconnectCard: check if the card exists.");
            if (card == null)
            {
                log.Debug("wspiDisconnectCard: there isn't a card.");
                return WSPI_RETURN_CODE.WSPI_NO_CARDCONNECTION;
            }           

            try
            {                
                // Session first, then the card, as in wspiEndSession. A card removed in the
                // meantime gives WSPI_CARD_REMOVED.
                Session.Instance.CloseSession();                
                card.Disconnect();                
            }
            catch (CardNoPresentException)
            {
                log.Debug("wspiDisconnectCard: CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (Exception ex)
            {                
                log.Error("wspiDisconnectCard: Disconnect Card error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }
            log.Debug("wspiDisconnectCard: -");
            return WSPI_RETURN_CODE.WSPI_OK;
        }

        /// <summary>
        /// Validates the card in a fixed order and stops at the first failure. It reads the PAN,
        /// checks LUN, BIN and card type, matches the IRN, reads the CSN and runs internal
        /// authentication. It then reads and version-checks admin data, reads application data,
        /// presents the food package secret codes and checks the blocked and hot-card state. Where
        /// the card itself failed, a STATUS_CHANGE_CODE goes in pucFailureConditionMemo. pucPAN is
        /// filled once the card type passes and stays filled on later failures, while
        /// pucAuthorizationDate is set only on success.
        /// </summary>
        public WSPI_RETURN_CODE wspiGetPAN(out string pucPAN, out DateTime pucAuthorizationDate, out STATUS_CHANGE_CODE pucFailureConditionMemo)
        {            
            log.Debug("Start +");

            pucPAN = "";
            pucAuthorizationDate = DateTime.MinValue;
            pucFailureConditionMemo = STATUS_CHANGE_CODE.OK;
            LastErrorMessage = null;

            log.Debug("Check if the session exists.");
            if (!sessionInitialized)
            {
                log.Debug("No session error.");
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }


            log.Debug("Check if the card exists.");
            // IsOpen decides, not the card field, because a failed wspiConnectCard can leave the
            // card field non-null with the Session closed.
            if (!Session.Instance.IsOpen)
            {
                log.Debug("There isn't a card.");
                return WSPI_RETURN_CODE.WSPI_NO_CARDCONNECTION;
            }

            try
            {
                log.Debug("Establish a wic session.");
                try
                {
                    Session.Instance.ReadPAN();
                }
                catch (WICReadException ex)
                {
                    // The memo is set before rethrowing, so whichever outer catch handles the
                    // exception, the caller still gets DFSYSTEM_READ_FAILURE.
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.DFSYSTEM_READ_FAILURE;
                    log.Error("Read PAN Error", ex);
                    throw ex;
                }

                log.Debug("Validate LUN.");
                // Only a LUN of zero is accepted. Any other value gives WSPI_UNKNOWN_CARD with no
                // memo set.
                if (Session.Instance.WicReader.LUN != 0)
                {
                    log.Debug(string.Format("Invalid LUN. {0} {1}", Session.Instance.PAN, Session.Instance.WicReader.LUN));
                    return WSPI_RETURN_CODE.WSPI_UNKNOWN_CARD;
                }

                log.Debug("Validate BIN");
                // ValidateBIN also stores the matching authority in Session.Instance.WicAuthority.
                // The card type, IRN and version checks below all read that value, so this check
                // must run before them.
                if (!ValidateBIN())
                {                 
                    log.Debug("BIN not authorized.");
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.BIN_NOT_AUTHORIZED;
                    return WSPI_RETURN_CODE.WSPI_BIN_ERROR;
                }

                log.Debug("Validate Card Type");
                if (!ValidateCardType())
                {
                    log.Debug("Invalid Card Type");
                    LastErrorMessage = "Invalid card type.";
                    // A card type that does not suit the processing mode, such as a training card
                    // in REDEMPTION mode, gives WSPI_INVALID_TRAINING_CARD.
                    return WSPI_RETURN_CODE.WSPI_INVALID_TRAINING_CARD;
                }

                // The PAN bytes become hex digits with leading zeros dropped. For example, bytes
                // 06 01 23 45 give "06-01-23-45", then "06012345", then "6012345".
                pucPAN = BitConverter.ToString(Session.Instance.PAN).Replace("-", "");
                pucPAN = pucPAN.TrimStart(new char[] { '0' });
            }
            catch (CardNoPresentException)
            {
                log.Debug("CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (WICCardResponseException ex)
            {
                log.Error("GetPAN error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_CARDNUMREAD_ERROR;
            }
            catch (InvalidResponseException ex)
            {                
                log.Error("STM7700 Response Exception", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_BIN_ERROR;
            }
            catch (Exception ex)
            {                
                // Also catches a PAN shorter than six digits, because that makes the Substring
                // call in ValidateBIN throw.
                log.Error("Read CSN error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR; 
            }

            try
            {
                log.Debug("Start IRN Validation");
                // Runs only after ValidateBIN has set WicAuthority, because ValidateIRN reads the
                // authority's IRN.
                if (!ValidateIRN())
                {
                    log.Debug("IRN is not valid");
                    return WSPI_RETURN_CODE.WSPI_IRN_ERROR;
                }                
            }
            catch(CardNoPresentException)
            {
                log.Debug("ValidateCard. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (WICCardResponseException ex)
            {
                log.Error("ValidateCard error.", ex);
                LastErrorMessage = "wspiGetPAN: ValidateCard error: " + ex.Message;
                return WSPI_RETURN_CODE.WSPI_READ_ERROR;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                log.Error("ValidateCard error", ex);
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }            

            try
            {
                log.Debug("Read CSN.");
                // The read itself is the check. A refused secret code gives
                // SECRET_CODE_PRESENTATION_FAILURE and any other card response error gives
                // CSN_READ_FAILURE, both returned as WSPI_CSNREAD_ERROR.
                byte[] csn = Session.Instance.WicReader.CSN;
            }
            catch (CardNoPresentException)
            {
                log.Debug("Read CSN. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (WICVerifySecretCodeException ex)
            {
                log.Error("Read CSN error.", ex);
                LastErrorMessage = ex.Message;
                pucFailureConditionMemo = STATUS_CHANGE_CODE.SECRET_CODE_PRESENTATION_FAILURE;
                return WSPI_RETURN_CODE.WSPI_CSNREAD_ERROR;
            }
            catch (WICCardResponseException ex)
            {
                log.Error("Read CSN error.", ex);
                LastErrorMessage = ex.Message;
                pucFailureConditionMemo = STATUS_CHANGE_CODE.CSN_READ_FAILURE;
                return WSPI_RETURN_CODE.WSPI_CSNREAD_ERROR;
            }
            catch (Exception ex)
            {
                log.Error("Read CSN error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }
            
            log.Debug("Internal Authentication");
            try
            {
                // A false result and a WICCardResponseException both end as WSPI_CRYPTOAUTH_ERROR
                // with CRYPT_AUTH_FAILURE; only other exceptions become WSPI_UNKNOWN_ERROR.
                if (!Session.Instance.WicReader.InternalAuthentication())
                {
                    log.Debug("wic card not authenticated");
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.CRYPT_AUTH_FAILURE;
                    return WSPI_RETURN_CODE.WSPI_CRYPTOAUTH_ERROR;
                }
            }
            catch (CardNoPresentException)
            {
                log.Debug("internal authentication. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (WICCardResponseException ex)
            {
                log.Error("internal authentication error.", ex);
                pucFailureConditionMemo = STATUS_CHANGE_CODE.CRYPT_AUTH_FAILURE;
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_CRYPTOAUTH_ERROR;
            }
            catch (Exception ex)
            {
                log.Error("internal authentication error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {                
                log.Debug("ReadAdminInformation.");
                ReadAdminInformation();

                log.Debug("verify minor & major version");
                // Both version parts on the card must equal the authority's exactly; the authority
                // values are cast to short so Equals compares like types. A mismatch in either
                // part is INVALID_DATA_VERSION, returned as WSPI_WICADMINREAD_ERROR.
                if (!Session.Instance.MinorVersion.Equals((short)Session.Instance.WicAuthority.MinorVersion) ||
                    !Session.Instance.MajorVersion.Equals((short)Session.Instance.WicAuthority.MajorVersion))
                {
                    log.Debug("minor or major version does not match.");
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.INVALID_DATA_VERSION;
                    return WSPI_RETURN_CODE.WSPI_WICADMINREAD_ERROR;
                }
                
                // Application data is read only after the versions match. PinAlreadyLocked later
                // reads its first two bytes.
                Session.Instance.ReadApplicationData();
            }
            catch (CardNoPresentException)
            {
                log.Debug("ReadAdminInformation. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (WICCardResponseException ex)
            {
                log.Error("ReadAdminInformation error.", ex);
                pucFailureConditionMemo = STATUS_CHANGE_CODE.DFWIC_READ_FAILURE;
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_WICADMINREAD_ERROR;
            }            
            catch (Exception ex)
            {
                log.Error("ReadAdminInformation error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {
                log.Debug("Present FP Secret Code.");
                // The FPDF file is selected before its secret codes are presented, the update code
                // first and then the read code. A refused code is SECRET_CODE_PRESENTATION_FAILURE
                // with WSPI_SCODE_FAILURE.
                Session.Instance.WicReader.SelectFile(FILEID.FPDF);
                Session.Instance.WicReader.PresentSecretCodeForUpdate(FILEID.FPDF);
                Session.Instance.WicReader.PresentSecretCodeForRead(FILEID.FPDF);
            }
            catch (CardNoPresentException)
            {
                log.Debug("Present FP Secret Code. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (WICVerifySecretCodeException ex)
            {
                pucFailureConditionMemo = STATUS_CHANGE_CODE.SECRET_CODE_PRESENTATION_FAILURE;
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_SCODE_FAILURE;
            }
            catch (Exception ex)
            {                
                log.Error("Present FP Secret Code error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {
                log.Debug("Check WIC Status");
                // Any grocer status above zero blocks the card. Only a status of 12 also sets
                // PIN_ALREADY_BLOCKED; any other blocked status leaves the memo at OK.
                if (Session.Instance.FoodPackageAccess.GrocerStatusReason > 0)
                {
                    log.Debug("Card is blocked");
                    log.Debug(string.Format("GrocerStatus: {0}", Session.Instance.FoodPackageAccess.GrocerStatusReason));
                    log.Debug(string.Format("HotCardReason: {0}", Session.Instance.FoodPackageAccess.HotCardReason));

                    if (Session.Instance.FoodPackageAccess.GrocerStatusReason == 12)
                    {
                        pucFailureConditionMemo = STATUS_CHANGE_CODE.PIN_ALREADY_BLOCKED;
                    }
                    return WSPI_RETURN_CODE.WSPI_CARD_BLOCKED;
                }

                // A hot-card date other than the reference date, or a non-empty hot-card reason,
                // means the card is already hot-carded. wspiBlockCard uses the same date test to
                // skip a second block.
                if (Session.Instance.FoodPackageAccess.HotCardDate.CompareTo(Session.Instance.ReferenceDate) != 0 ||
                    !Session.Instance.FoodPackageAccess.HotCardReason.Equals(string.Empty))
                {
                    log.Debug("card already hotcarded");
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.CARD_ALREADY_HOTCARDED;
                    return WSPI_RETURN_CODE.WSPI_CARD_BLOCKED;
                }

                // Reached only after all checks passed, so the caller gets an authorization date
                // only together with WSPI_OK.
                pucAuthorizationDate = Session.Instance.FoodPackageAccess.AuthorizationDate;
            }
            catch (CardNoPresentException)
            {
                log.Debug("Read Food Package Access error. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (Exception ex)
            {                
                log.Error("Present FP Secret Code error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            log.Debug(string.Format("Out parameters: {0} {1} {2}", pucPAN, pucAuthorizationDate, pucFailureConditionMemo));
            return WSPI_RETURN_CODE.WSPI_OK;
        }

        /// <summary>
        /// Verifies the PIN through the reader. It passes the session's TerminalHelper and no PIN
        /// data, so the private overload skips its length check and ValidatePin uses
        /// DirectVerifyPin.
        /// </summary>
        public WSPI_RETURN_CODE wspiDirectAuthenticate(out STATUS_CHANGE_CODE pucFailureConditionMemo)
        {
            return wspiAuthenticateUser(
                AUTHENTICATION_TYPE.PIN,
                null,
                0,
                this.TerminalHelper,
                out pucFailureConditionMemo);
        }

        /// <summary>
        /// Verifies a PIN supplied by the caller. The helper is null here, so ulAuthDataLength must
        /// be exactly 4 and pucAuthData is sent to the card as ASCII.
        /// </summary>
        public WSPI_RETURN_CODE wspiAuthenticateUser(AUTHENTICATION_TYPE ulTypeOfAuthentication, string pucAuthData, ulong ulAuthDataLength, out STATUS_CHANGE_CODE pucFailureConditionMemo)
        {
            return wspiAuthenticateUser(
                ulTypeOfAuthentication,
                pucAuthData,
                ulAuthDataLength,
                null,
                out pucFailureConditionMemo);
        }

        /// <summary>
        /// Runs the shared checks (session, open Session, PAN read), the length rule for
        /// caller-supplied PINs, the already-locked test and then the PIN check.
        /// Session.Instance.Authenticated is set only at the end, on success, and wspiReadBalance
        /// and wspiDebitBalance refuse to run without it.
        /// </summary>
        private WSPI_RETURN_CODE wspiAuthenticateUser(AUTHENTICATION_TYPE ulTypeOfAuthentication, string pucAuthData, ulong ulAuthDataLength, TerminalHelper terminalHelper, out STATUS_CHANGE_CODE pucFailureConditionMemo)
        {
            pucFailureConditionMemo = STATUS_CHANGE_CODE.OK;
            LastErrorMessage = null;

            log.Debug("Start");

            log.Debug("check if the session exists.");
            if (!sessionInitialized)
            {
                log.Debug("no session error.");
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }

            log.Debug("check if the card exists.");
            if (!Session.Instance.IsOpen)
            {
                log.Debug("there isn't a card.");
                return WSPI_RETURN_CODE.WSPI_NO_CARDCONNECTION;
            }

            log.Debug("check if the pan was read.");
            // The PAN is read in wspiGetPAN, so that call has to come first.
            if (Session.Instance.PAN == null)
            {
                log.Debug("Pan not read error.");
                return WSPI_RETURN_CODE.WSPI_PAN_NOTREAD;
            }

            // Only the stated length is checked, not pucAuthData itself, and with a helper present
            // neither is looked at. For example, a caller-supplied PIN call with length 6 returns
            // WSPI_BAD_PARAM before any card access.
            if (terminalHelper == null && ulAuthDataLength != 4)
            {
                log.Debug("Invalid authDataLength");
                return WSPI_RETURN_CODE.WSPI_BAD_PARAM;
            }

            try
            {
                log.Debug("check if pin is already locked.");
                // Checked from the application data read in wspiGetPAN, before any PIN is sent to
                // the card. A PIN that is already locked gives WSPI_PINALREADY_BLOCKED.
                if (PinAlreadyLocked())
                {
                    log.Debug("pin already locked");
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.PIN_ALREADY_BLOCKED;
                    return WSPI_RETURN_CODE.WSPI_PINALREADY_BLOCKED;
                }
            }
            catch (CardNoPresentException)
            {
                log.Debug("Read CSN. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (Exception ex)
            {
                log.Error("validate pin error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {
                log.Debug("validate pin.");
                WSPI_RETURN_CODE pinResult = ValidatePin(pucAuthData, terminalHelper);                
                // A PIN locked by this attempt also locks the card with PIN_PRESENTATION_FAILURE,
                // and this happens before any result is returned.
                if (pinResult == WSPI_RETURN_CODE.WSPI_PIN_LOCKED)
                {
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.PIN_PRESENTATION_FAILURE;
                    Session.Instance.LockCard(STATUS_CHANGE_CODE.PIN_PRESENTATION_FAILURE);
                }

                // The retry limit is tested before the PIN result is looked at, so it takes
                // precedence over that result. For example, with MaxPinTries 3 and the counter at
                // 2, a wrong PIN raises the counter to 3 and the call returns
                // WSPI_EXCEEDS_PIN_RETRY instead of WSPI_INVALID_PIN. Once the counter has reached
                // the limit, even a correct PIN returns this code and Authenticated stays false.
                if (Session.Instance.PinRetryCounter >= WSPISettings.Instance.MaxPinTries)
                {
                    log.DebugFormat("exeeds pin retry count: {0} / {1}", Session.Instance.PinRetryCounter, WSPISettings.Instance.MaxPinTries);
                    return WSPI_RETURN_CODE.WSPI_EXCEEDS_PIN_RETRY;
                }

                if (pinResult != WSPI_RETURN_CODE.WSPI_OK)
                {
                    return pinResult;
                }                
            }
            catch (CardNoPresentException)
            {
                log.Debug("ValidatePin. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (Exception ex)
            {
                log.Error("validate pin error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            log.Debug("End -");

            Session.Instance.Authenticated = true;

            return WSPI_RETURN_CODE.WSPI_OK;
        }

        /// <summary>
        /// Finds the food package record whose redeem period contains the given date and returns
        /// its benefits, dates and issuer. It can also start a transaction for wspiDebitBalance.
        /// Before that, it rejects blocked cards, locks the card when periods overlap, and runs
        /// data recovery, which writes to the card. strctWICItems starts as an empty list and is
        /// never returned as null.
        /// </summary>
        public WSPI_RETURN_CODE wspiReadBalance(
            DateTime pucDate,
            bool newTransaction,
            out DateTime pucExpirationDate,
            out DateTime pucFirstDateToSpendDate,
            out string pucIssuingEntity,
            out DateTime pucIssuingDate,
            out string pucTransactionReference,
            out List<WICItemStructure> strctWICItems,
            out NextMonthBenefits nextMonthBenefits,
            out STATUS_CHANGE_CODE pucFailureConditionMemo)
        {
            log.Debug("Start +");

            LastErrorMessage = null;
            pucExpirationDate = DateTime.MinValue;
            pucFirstDateToSpendDate = DateTime.MinValue;
            pucIssuingEntity = string.Empty;
            pucIssuingDate = DateTime.MinValue;
            pucTransactionReference = string.Empty;                
            pucFailureConditionMemo = STATUS_CHANGE_CODE.OK;

            //out parameters
            strctWICItems = new List<WICItemStructure>();
            nextMonthBenefits = null;

            log.Debug("check if the session exists.");
            if (!sessionInitialized )
            {
                log.Debug("no session error.");                
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }

            log.Debug("check if the card exists.");
            if (!Session.Instance.IsOpen)
            {
                log.Debug("wspiReadBalance: there isn't a card.");
                return WSPI_RETURN_CODE.WSPI_NO_CARDCONNECTION;
            }

            log.Debug("check if the pan was read.");
            if (Session.Instance.PAN == null)
            {
                log.Debug("the pan did not read.");                
                return WSPI_RETURN_CODE.WSPI_PAN_NOTREAD;
            }

            log.Debug("check if the user was authenticated.");
            if (!Session.Instance.Authenticated)
            {
                log.Debug("wspiReadBalance: user is not authenticated.");
                return WSPI_RETURN_CODE.WSPI_CARD_NOAUTH;
            }

            // The date given here replaces the Session's benefits date and selects the record
            // below.
            Session.Instance.BenefitsDate = pucDate;

            log.Debug("Check WIC Status");
            // The same status test as in wspiGetPAN but without the hot-card date; no memo is set
            // here.
            if (Session.Instance.FoodPackageAccess.GrocerStatusReason > 0 || 
                !Session.Instance.FoodPackageAccess.HotCardReason.Equals(string.Empty))
            {
                log.Debug("Card is blocked");
                log.Debug(string.Format("wspiReadBalance: GrocerStatus: {0}", Session.Instance.FoodPackageAccess.GrocerStatusReason));
                log.Debug(string.Format("wspiReadBalance: HotCardReason: {0}", Session.Instance.FoodPackageAccess.HotCardReason));
                return WSPI_RETURN_CODE.WSPI_CARD_BLOCKED;
            }

            log.Debug("Read Food Package.");
            try
            {
                // Fills Session.FoodPackageFile, which each later step in this method walks.
                Session.Instance.ReadFoodPackage();
            }
            catch (CardNoPresentException)
            {
                log.Debug("Read Food Package. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (WICCardResponseException ex)
            {
                log.Error("Read Food Package error.", ex);
                pucFailureConditionMemo = STATUS_CHANGE_CODE.DFWIC_READ_FAILURE;
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_READ_ERROR;
            }
            catch (Exception ex)
            {
                log.Error("Read Food Package error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {
                // Conflicts are checked on the records as read, before data recovery. A conflict
                // locks the card with FOOD_PRESCRIPTION_CONFLICT and returns
                // WSPI_BENEFITS_CONFLICT.
                if (CheckForFoodPackageConflicts())
                {
                    pucFailureConditionMemo = STATUS_CHANGE_CODE.FOOD_PRESCRIPTION_CONFLICT;
                    Session.Instance.LockCard(STATUS_CHANGE_CODE.FOOD_PRESCRIPTION_CONFLICT);
                    return WSPI_RETURN_CODE.WSPI_BENEFITS_CONFLICT;
                }
            }
            catch (Exception ex)
            {
                log.Error("CheckForFoodPackageConflicts error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {
                // DoDataRecovery may rewrite records one to four and always rewrites the fifth, so
                // it runs before the record for the date is chosen.
                DoDataRecovery();
            }
            catch (CardNoPresentException)
            {
                log.Debug("DoDataRecovery. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (Exception ex)
            {
                log.Error("DoDataRecovery error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            log.Debug("Get Benefits.");
            try {

            // Takes the first record whose period contains the date, comparing dates only and
            // inclusive at both ends. With periods on days 1 to 10 and 11 to 20, day 10 picks the
            // first record and day 11 the second.
            FoodPackagesRecord foodPackageRecord = Session.Instance.FoodPackageFile.FirstOrDefault(
             record => record.FirstRedeemDate.Date <= Session.Instance.BenefitsDate.Date &&
             record.EndRedeemDate.Date >= Session.Instance.BenefitsDate.Date);

            if (foodPackageRecord == null)
            {
                log.Debug("No food benefits.");
                pucFailureConditionMemo = STATUS_CHANGE_CODE.NO_FOOD_BENEFITS_AVAILABLE;
                return WSPI_RETURN_CODE.WSPI_NOT_PERIOD_ON_CARD;
            }

            strctWICItems = new List<WICItemStructure>();
            foreach (FoodPackageBenefit benefit in foodPackageRecord.Benefits)
            {
                // Benefits whose code is "00000" are left out of the returned list.
                if (!benefit.Code.Equals("00000")) 
                {
                    strctWICItems.Add(new WICItemStructure(benefit.CategoryCode, benefit.SubcategoryCode, benefit.Units));
                }
            }

            pucExpirationDate = foodPackageRecord.EndRedeemDate;
            pucFirstDateToSpendDate = foodPackageRecord.FirstRedeemDate;
            pucIssuingEntity = foodPackageRecord.IssuingSiteID.ToString();
            // Issuing date and time are stored separately, and adding the time's ticks joins them.
            // For example, a date at midnight plus a TimeSpan of 14:30 gives that date at 14:30.
            pucIssuingDate = foodPackageRecord.IssuingDate.AddTicks(foodPackageRecord.IssuingTime.Ticks);

            // Only with newTransaction does the Session get a transaction, and its reference is
            // what wspiDebitBalance requires. Without one, wspiDebitBalance fails its
            // TransactionExists check unless an earlier call created a transaction.
            if (newTransaction)
            {
                //create a new Transaction object             
                pucTransactionReference = Session.Instance.NewTransaction(foodPackageRecord);
            }

            //send next month benefits and period, if available
            if (foodPackageRecord.RecordNumber < 4)
            {
                // Record numbers start at 1 while ElementAt starts at 0, so
                // ElementAt(RecordNumber) is the following record. For example, record 2 gives
                // index 2, the third record. Record 4 gets no next month here because the fifth
                // record is the one DoDataRecovery uses.
                FoodPackagesRecord nextRecord = Session.Instance.FoodPackageFile.ElementAt(foodPackageRecord.RecordNumber);
                nextMonthBenefits = new NextMonthBenefits();
                nextMonthBenefits.FirstDateToSpendDate = nextRecord.FirstRedeemDate;
                nextMonthBenefits.EndDateToSpendDate = nextRecord.EndRedeemDate;
                foreach (FoodPackageBenefit benefit in nextRecord.Benefits)
                {
                    if (!benefit.Code.Equals("00000"))
                    {
                        nextMonthBenefits.Items.Add(new WICItemStructure(benefit.CategoryCode, benefit.SubcategoryCode, benefit.Units));
                    }
                }
            }
        }
            catch (Exception ex)
            {
                log.Error("Get Benefits error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }
            if (log.IsDebugEnabled)
            {

                log.Debug(string.Format("Out Parameters: {0} {1} {2} {3} {4} {5}", 
                    pucExpirationDate,
                    pucFirstDateToSpendDate,
                    pucIssuingEntity,
                    pucIssuingDate,
                    pucTransactionReference,
                    pucFailureConditionMemo));

                foreach (WICItemStructure wicItem in strctWICItems)
                {
                    log.Debug(string.Format("{0} {1} {2}", wicItem.CategoryCode, wicItem.SubCategoryCode, wicItem.Units));
                }
            }

            log.Debug("End -");
            return WSPI_RETURN_CODE.WSPI_OK;
        }

        /// <summary>
        /// Debits the given items from the transaction started by wspiReadBalance. After the
        /// session, PAN and authentication checks, it needs a known transaction reference and an
        /// unblocked card. It refuses if the data recovery flag is set or the transaction was
        /// already applied, then validates the items and their utilization. Last, it applies the
        /// transaction, which fills the signature.
        /// </summary>
        public WSPI_RETURN_CODE wspiDebitBalance(string pucTransactionReference, IEnumerable<WICItemStructure> strctWICItems, out byte[] pucWICTransactionSignature)
        {
            log.Debug("Start +");

            LastErrorMessage = null;
            // An empty array, not null, goes back on each check that fails before
            // ApplyTransaction.
            pucWICTransactionSignature = new byte[0];

            log.Debug("check if the session exists.");
            if (!sessionInitialized)
            {
                log.Debug("no session error.");
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }

            log.Debug("check if the card exists.");
            if (!Session.Instance.IsOpen)
            {
                log.Debug("there isn't a card.");
                return WSPI_RETURN_CODE.WSPI_NO_CARDCONNECTION;
            }
            
            log.Debug("check if the pan was read.");
            if (Session.Instance.PAN == null)
            {
                log.Debug("the pan did not read.");
                return WSPI_RETURN_CODE.WSPI_PAN_NOTREAD;
            }

            log.Debug("check if the user was authenticated.");
            if (!Session.Instance.Authenticated)
            {
                log.Debug("wspiDebitBalance: user is not authenticated.");
                return WSPI_RETURN_CODE.WSPI_CARD_NOAUTH;
            }

            log.Debug("validate parameters.");
            // Null items are rejected here, while an empty list goes on to ValidateItems. The
            // reference must name a transaction the Session knows.
            if (string.IsNullOrEmpty(pucTransactionReference) ||
                strctWICItems == null ||
                !Session.Instance.TransactionExists(pucTransactionReference))
            {
                log.Debug("wspiDebitBalance: invalid parameters.");
                return WSPI_RETURN_CODE.WSPI_BAD_PARAM;
            }

            log.Debug("Check WIC Status");
            if (Session.Instance.FoodPackageAccess.GrocerStatusReason > 0 || 
                !Session.Instance.FoodPackageAccess.HotCardReason.Equals(string.Empty))
            {
                log.Debug("wspiDebitBalance: Card is blocked");
                log.Debug(string.Format("wspiDebitBalance: GrocerStatus: {0}", Session.Instance.FoodPackageAccess.GrocerStatusReason));
                log.Debug(string.Format("wspiDebitBalance: HotCardReason: {0}", Session.Instance.FoodPackageAccess.HotCardReason));                
                return WSPI_RETURN_CODE.WSPI_CARD_BLOCKED;
            }

            try
            {
                // If the data recovery flag is still set here, after wspiReadBalance ran recovery,
                // the call reports a benefits conflict instead of recovering again.
                if (Session.Instance.FoodPackageFile.DataRecoveryFlagChecked())
                {
                    log.Debug(WSPI_RETURN_CODE.WSPI_BENEFITS_CONFLICT.ToString());
                    return WSPI_RETURN_CODE.WSPI_BENEFITS_CONFLICT;
                }

                // The checks below use CurrentTransaction, not a lookup by
                // pucTransactionReference; the reference only has to exist.
                if (Session.Instance.CurrentTransaction.Applied)
                {
                    log.Debug(WSPI_RETURN_CODE.WSPI_ALREADY_APPLIED);
                    return WSPI_RETURN_CODE.WSPI_ALREADY_APPLIED;
                }

                // The item check returns its own code, which is passed through unchanged. The
                // utilization check is a yes-or-no test reported as WSPI_EXCEEDS_MAX_BALANCE.
                WSPI_RETURN_CODE validateItemsResult = Session.Instance.CurrentTransaction.ValidateItems(strctWICItems);
                log.Debug("validateItemsResult: " + validateItemsResult.ToString());
                if (validateItemsResult != WSPI_RETURN_CODE.WSPI_OK)
                {
                    return validateItemsResult;
                }

                if (!Session.Instance.CurrentTransaction.ValidateUtilization(strctWICItems))
                {
                    log.Debug(WSPI_RETURN_CODE.WSPI_EXCEEDS_MAX_BALANCE);
                    return WSPI_RETURN_CODE.WSPI_EXCEEDS_MAX_BALANCE;
                }

                log.Debug("Apply transaction.");
                // The transaction writes through the shared Session and fills the signature. Its
                // return code goes back to the caller unchanged.
                WSPI_RETURN_CODE result = Session.Instance.CurrentTransaction.ApplyTransaction(strctWICItems, Session.Instance, out pucWICTransactionSignature);

                log.Debug(string.Format("Output parameters: {0}", pucWICTransactionSignature));
                return result;
            }
            catch (CardNoPresentException)
            {
                log.Debug("Card Absent.");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (Exception ex)
            {
                log.Error("unknown error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }            
        }

        /// <summary>
        /// Hot-cards the card with an effective date in the same fourteen-digit form as
        /// wspiConnectCard. It needs the PAN to have been read but not PIN authentication. A card
        /// already hot-carded returns WSPI_OK without writing.
        /// </summary>
        public WSPI_RETURN_CODE wspiBlockCard(string pucDateTimeEffective)
        {
            LastErrorMessage = null;

            log.Debug("wspiBlockCard: check if the session exists.");
            if (!sessionInitialized)
            {
                log.Debug("wspiBlockCard: no session error.");
                return WSPI_RETURN_CODE.WSPI_NO_SESSION;
            }

            log.Debug("wspiBlockCard: check if the card exists.");
            if (!Session.Instance.IsOpen)
            {
                log.Debug("wspiBlockCard: there isn't a card.");
                return WSPI_RETURN_CODE.WSPI_NO_CARDCONNECTION;
            }

            log.Debug("wspiBlockCard: check if the pan was read.");
            if (Session.Instance.PAN == null)
            {
                log.Debug("wspiBlockCard: the pan did not read.");
                return WSPI_RETURN_CODE.WSPI_PAN_NOTREAD;
            }

            DateTime blockDate;
            try
            {
                log.Debug("wspiBlockCard: Validate pucDate parameter.");
                blockDate = DateTime.ParseExact(pucDateTimeEffective, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                log.Error("wspiBlockCard: Invalid pucDate value.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_BAD_PARAM;
            }

            log.Debug("wspiBlockCard: Check WIC Status");
            // Only the hot-card date decides here. Unlike wspiGetPAN, the hot-card reason is not
            // consulted.
            if (Session.Instance.FoodPackageAccess.HotCardDate.CompareTo(Session.Instance.ReferenceDate) != 0)
            {
                log.Debug("wspiBlockCard: Card already hotcarded");
                return WSPI_RETURN_CODE.WSPI_OK;
            }

            log.Debug("wspiBlockCard: block the card");
            try
            {
                Session.Instance.HotCard(blockDate);
            }
            catch (CardNoPresentException)
            {
                log.Debug("wspiBlockCard: block card error. CardNoPresent");
                return WSPI_RETURN_CODE.WSPI_CARD_REMOVED;
            }
            catch (Exception ex)
            {
                log.Error("wspiBlockCard: block card error.", ex);
                LastErrorMessage = ex.Message;
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }
            
            return WSPI_RETURN_CODE.WSPI_OK;            
        }

        /// <summary>
        /// Returns the current transaction's CTC once that transaction has been applied, and -1
        /// when there is no transaction or it has not been applied yet.
        /// </summary>
        public int LastCTC
        {
            get
            {
                if (Session.Instance.CurrentTransaction != null && Session.Instance.CurrentTransaction.Applied)
                {
                    return Session.Instance.CurrentTransaction.CTC;
                }

                return -1;
            }
        }

        /// <summary>
        /// The terminal found at session start, or null before one has been found.
        /// </summary>
        public ICardTerminal CardTerminal
        {
            get
            {
                return terminal;
            }
        }

        /// <summary>
        /// Finds the reader by its configured name and sets TerminalHelper, either to the helper
        /// passed in or to a new instance of the configured class created by reflection. For any
        /// interface type other than WELBEZO, the terminal field keeps its current value; on a
        /// fresh instance that is null, which gives WSPI_UNKNOWN_READER.
        /// </summary>
        private WSPI_RETURN_CODE InitializeTerminal(TerminalHelper terminalHelper)
        {
            // Only for WELBEZO devices
            if (WSPISettings.Instance.WICReaderInterfaceType.Equals("WELBEZO"))
            {
                terminal = CardTerminals.Instance.GetTerminal(WSPISettings.Instance.WICReaderName);
            }

            if (terminal == null)
            {
                log.Error("SC Reader cannot be found");
                LastErrorMessage = string.Format("Unknown Reader: {0}", WSPISettings.Instance.WICReaderName);
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_READER;
            }

            try
            {
                if (terminalHelper == null)
                {
                    // The configured string must be a type name Type.GetType can resolve, and the
                    // type must derive from TerminalHelper and have a public parameterless
                    // constructor. Otherwise the exception is logged and rethrown to
                    // wspiInitiateSession.
                    this.TerminalHelper = (TerminalHelper)Activator.CreateInstance(Type.GetType(WSPISettings.Instance.WICTerminalHelperClass));
                }
                else
                {
                    this.TerminalHelper = terminalHelper;
                }
            }
            catch (Exception ex)
            {
                log.Error("TerminalHelper reflection error", ex);
                throw ex;
            }
            return WSPI_RETURN_CODE.WSPI_OK;
        }

        /// <summary>
        /// Compares seven fixed positions of the ATR with expected bytes; positions 2 and 7 to 9
        /// may hold anything. A mismatch returns false, and wspiConnectCard reports
        /// WSPI_UNKNOWN_CARD. An ATR shorter than eleven bytes throws instead, which
        /// wspiConnectCard reports as WSPI_UNKNOWN_ERROR.
        /// </summary>
        private bool ValidateATR(byte[] atr)
        {            
            if (atr[0] != 0x3B ||
                atr[1] != 0x2A ||
                atr[3] != 0x80 ||
                atr[4] != 0x65 ||
                atr[5] != 0xA2 ||
                atr[6] != 0x01 ||
                atr[10] != 0x72)
            {
                return false;
            }
            log.Debug("ATR match");
            return true;
        }

        /// <summary>
        /// Converts the authority's IRN from hex to bytes and matches its first four bytes, in
        /// order, against bytes 5 to 8 of the card's preissuing data. For example, IRN "0A0B0C0D"
        /// must appear as 0A, 0B, 0C and 0D at offsets 5, 6, 7 and 8. It needs WicAuthority to have
        /// been set by ValidateBIN.
        /// </summary>
        private bool ValidateIRN()
        {
            log.Debug("Validate IRN +");

            byte[] irnFromAuthority = Utils.HexStringToByteArray(Session.Instance.WicAuthority.IRN);

            log.Debug("ValidateWICCard: Read preissuing data.");
            byte[] preissuingData = Session.Instance.WicReader.GetPreissuingData();

            log.Debug("ValidateWICCard: Compare Issuer Reference Number.");
            if (preissuingData[5] != irnFromAuthority[0] || preissuingData[6] != irnFromAuthority[1] || preissuingData[7] != irnFromAuthority[2] || preissuingData[8] != irnFromAuthority[3])
            {
                return false;
            }
            log.Debug("IRN match");
            return true;
        }

        /// <summary>
        /// Works only on Session.ApplicationData, so it sends nothing to the card, but
        /// ReadApplicationData must have run in wspiGetPAN.
        /// </summary>
        private bool PinAlreadyLocked()
        {
            log.Debug("PINAlreadyLocked +");

            byte[] applData = Session.Instance.ApplicationData;
                        
            log.Debug("PINAlreadyLocked: Check pin status");
            byte onesCounter = 0;
            // A BitArray over one byte holds its eight bits, so the count runs from 0 to 8.
            foreach (bool bit in new BitArray(new byte[] { applData[1] }))
            {
                onesCounter += (byte)(bit ? 1 : 0);
            }

            // The low nibble of byte 0 is compared with the number of set bits in byte 1. When
            // they are equal, the PIN counts as already locked. Example: byte 0 = 0x23 gives 3,
            // and byte 1 = 0x07 has three set bits, so this returns true.
            if ((applData[0] & 0x0F) == onesCounter)
            {
                log.Debug(string.Format("PINAlreadyLocked: PIN locked - {0} / {1}", (applData[0] & 0x0F), onesCounter));
                log.Debug("true");
                return true;
            }

            log.Debug("false");
            return false;
        }

        /// <summary>
        /// With a helper, the reader collects and verifies the PIN itself, and its status word is
        /// mapped to a return code. Without one, pucAuthData is sent as ASCII bytes through
        /// VerifyUserPin, and the exception it throws on failure is mapped instead. In both paths
        /// an ordinary wrong PIN increments the Session's retry counter and returns
        /// WSPI_INVALID_PIN, which wspiAuthenticateUser then compares with MaxPinTries.
        /// </summary>
        private WSPI_RETURN_CODE ValidatePin(string pucAuthData, TerminalHelper terminalHelper)
        {
              log.Debug("Start +");
              
            if (terminalHelper != null)
            {
                // The common data file is selected before the reader's verify command is sent.
                Session.Instance.WicReader.SelectFile(FILEID.CommonData);

                log.Debug("DirectVerifyPin");
                // The terminal timeout setting is divided by 1000 and cast to a byte for the
                // command; for example, 30000 becomes 30.
                byte[] directVerifyCommand = DirectVerifyCommandPINHelper.GetVerifyPinCommand(this.CardTerminal, (byte)(WSPISettings.Instance.TerminalTimeOut / 1000));
                uint directVerifyPinResult =  terminalHelper.DirectVerifyPin(card, directVerifyCommand);
                log.Debug("DirectVerifyPin result" + directVerifyPinResult);

                if (directVerifyPinResult == 0x9000)
                {
                    return WSPI_RETURN_CODE.WSPI_OK;
                }
                else if (directVerifyPinResult == 0x6400 /*timeout error*/)
                {
                    return WSPI_RETURN_CODE.WSPI_TIMEOUT_ERROR;
                }
                else if (directVerifyPinResult == 0x6401 || directVerifyPinResult == 0x64A1 /*canceled by the user*/)
                {
                    return WSPI_RETURN_CODE.WSPI_ENTER_PIN_CANCELLED;
                }
                else if (directVerifyPinResult == 0x63C0 /*pin previously locked*/ || directVerifyPinResult == 0x6983 /*pin blocked after error*/)
                {
                    return WSPI_RETURN_CODE.WSPI_PIN_LOCKED;
                }
                else if ((directVerifyPinResult & 0xFF00) == 0x6300)
                {
                   // Reached for any status in the 0x63xx range except 0x63C0, which the branch
                   // above handles first. For example, 0x63C2 & 0xFF00 is 0x6300, so the counter
                   // grows and WSPI_INVALID_PIN is returned.
                   Session.Instance.IncrementPINRetryCounter();
                    return WSPI_RETURN_CODE.WSPI_INVALID_PIN;
                }
                // Any other status word, including 0x64xx values not listed above, gives
                // WSPI_UNKNOWN_ERROR.
                return WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;
            }

            try
            {
                // Encoding.ASCII turns each PIN character into one byte. A null pucAuthData throws
                // here, and the caller reports it as WSPI_UNKNOWN_ERROR.
                Session.Instance.WicReader.VerifyUserPin(Encoding.ASCII.GetBytes(pucAuthData));                
            }
            catch (WICVerifySecretCodeException ex)
            {
                // Any other VerifyResult is passed on to the caller, which reports an unknown error.
                if (ex.VerifyResult == VerifySecretCodeResult.INVALID)
                {                    
                    // Status 0x63C0 counts as locked even though the result is INVALID, so no
                    // retry is counted for it.
                    if (ex.APDUStatus == 0x63C0)
                    {
                        return WSPI_RETURN_CODE.WSPI_PIN_LOCKED;
                    }

                    Session.Instance.IncrementPINRetryCounter();
                    return WSPI_RETURN_CODE.WSPI_INVALID_PIN;
                }
                else if (ex.VerifyResult == VerifySecretCodeResult.LOCKED)
                {
                    return WSPI_RETURN_CODE.WSPI_PIN_LOCKED;
                }
                throw;
            }            

            return WSPI_RETURN_CODE.WSPI_OK;
        }
        
        /// <summary>
        /// Wraps the Session read with debug logging. The version check in wspiGetPAN reads the
        /// values it loads.
        /// </summary>
        private void ReadAdminInformation()        
        {
            log.Debug("Start +");

            Session.Instance.ReadAdministrativeInformation();

            log.Debug("End -");            
        }

        /// <summary>
        /// Looks up the authority by the first six digits of the zero-trimmed PAN and stores the
        /// result, which may be null, in Session.WicAuthority. For example, PAN digits "6012345678"
        /// give "601234". A PAN with fewer than six digits makes Substring throw.
        /// </summary>
        private bool ValidateBIN()
        {
            string pan = BitConverter.ToString(Session.Instance.PAN).Replace("-", "");
            pan = pan.TrimStart(new char[] { '0' });
            Session.Instance.WicAuthority = WSPISettings.Instance.GetWicAuthority(pan.Substring(0, 6));
            return Session.Instance.WicAuthority != null;
        }

        /// <summary>
        /// When the data recovery flag is set, it copies the fifth record's benefits into each of
        /// records one to four whose period exactly matches the fifth record's. It writes those
        /// records and clears the flag. Then, whether or not the flag was set, it blanks the fifth
        /// record and writes it back. It needs ReadFoodPackage to have filled the file with at
        /// least five records.
        /// </summary>
        private void DoDataRecovery()
        {
            log.Debug("DoDataRecovery +");
            FoodPackagesRecord fifthRecord = Session.Instance.FoodPackageFile.ElementAt(4);

            if (Session.Instance.FoodPackageFile.DataRecoveryFlagChecked())
            {
                log.Debug("DoDataRecovery: DRF = 'FF'");
                foreach (FoodPackagesRecord foodPackageRecord in Session.Instance.FoodPackageFile)
                {
                    if (foodPackageRecord.RecordNumber < 5 &&
                        foodPackageRecord.FirstRedeemDate.Equals(fifthRecord.FirstRedeemDate) &&
                        foodPackageRecord.EndRedeemDate.Equals(fifthRecord.EndRedeemDate))
                    {
                        foreach (FoodPackageBenefit benefit in fifthRecord.Benefits)
                        {
                            // Benefit indexes start at 1, so a benefit with Index 3 overwrites the
                            // third slot, ElementAt(2), of the matching record.
                            foodPackageRecord.Benefits.ElementAt(benefit.Index - 1).CategoryCode = benefit.CategoryCode;
                            foodPackageRecord.Benefits.ElementAt(benefit.Index - 1).SubcategoryCode = benefit.SubcategoryCode;
                            foodPackageRecord.Benefits.ElementAt(benefit.Index - 1).Units = benefit.Units;
                        }
                        Session.Instance.UpdateFoodPackageRecord(foodPackageRecord);
                    }
                }

                log.Debug("DoDataRecovery: clear DRF");
                // The flag is cleared only after all matching records have been written. An
                // exception before this point leaves it set, so wspiDebitBalance refuses until a
                // later recovery succeeds.
                Session.Instance.UncheckDataRecoveryFlag(true);
            }

            log.Debug("DoDataRecovery: clear the fifth record.");
            // Dates go to the reference date, site and time to zero, and non-empty benefits to
            // category "00", subcategory "000" and zero units. Each field is set only when it
            // differs, but the record is written back at the end regardless.
            if (!fifthRecord.EndRedeemDate.Equals(Session.Instance.ReferenceDate))
            {
                fifthRecord.EndRedeemDate = Session.Instance.ReferenceDate;
            }
            if (!fifthRecord.FirstRedeemDate.Equals(Session.Instance.ReferenceDate))
            {
                fifthRecord.FirstRedeemDate = Session.Instance.ReferenceDate;
            }
            if (!fifthRecord.IssuingDate.Equals(Session.Instance.ReferenceDate))
            {
                fifthRecord.IssuingDate = Session.Instance.ReferenceDate;
            }
            if (!fifthRecord.IssuingSiteID.Equals(0u))
            {
                fifthRecord.IssuingSiteID = 0;
            }
            if (!fifthRecord.IssuingTime.Ticks.Equals(0))
            {
                fifthRecord.IssuingTime = new TimeSpan(0);
            }
            foreach (FoodPackageBenefit benefit in fifthRecord.Benefits)
            {
                if (!benefit.IsEmpty)
                {
                    benefit.CategoryCode = "00";
                    benefit.SubcategoryCode = "000";
                    benefit.Units = 0;
                }
            }

            Session.Instance.UpdateFoodPackageRecord(fifthRecord);
            log.Debug("DoDataRecovery -");
        }

        /// <summary>
        /// Returns true on the first problem found among records one to four, skipping blank
        /// records. A record ending on or before its own start is Type 1. Compared with each other
        /// record of one to four, an equal start is Type 2, a start inside the other's period is
        /// Type 3 and an end inside it is Type 4. All bounds are inclusive, so periods that only
        /// touch conflict: days 1 to 10 checked against days 10 to 20 gives Type 4.
        /// </summary>
        private bool CheckForFoodPackageConflicts()
        {
            log.Debug("CheckForFoodPackageConflicts +");

            foreach (FoodPackagesRecord fpRecord1 in Session.Instance.FoodPackageFile)
            {
                if (fpRecord1.RecordNumber < 5)
                {
                    // A record whose start and end both equal the reference date counts as blank
                    // and is never reported as Type 1.
                    if (fpRecord1.FirstRedeemDate == fpRecord1.EndRedeemDate && fpRecord1.FirstRedeemDate == Session.Instance.ReferenceDate)
                    {
                        continue;
                    }
                    //Type One - Invalid record
                    if (fpRecord1.FirstRedeemDate >= fpRecord1.EndRedeemDate)
                    {
                        log.Debug(string.Format("CheckForFoodPackageConflicts: Type 1 - {0} {1}", 
                            fpRecord1.FirstRedeemDate, 
                            fpRecord1.EndRedeemDate));
                        return true;
                    }
                    else
                    {
                        foreach (FoodPackagesRecord fpRecord2 in Session.Instance.FoodPackageFile)
                        {
                            //compare with fpRecord1
                            if (fpRecord1.RecordNumber != fpRecord2.RecordNumber && fpRecord2.RecordNumber < 5)
                            {
                                //Type Two - Conflicts
                                if (fpRecord1.FirstRedeemDate.Equals(fpRecord2.FirstRedeemDate))
                                {
                                    log.Debug(string.Format("CheckForFoodPackageConflicts: Type 2 - Record {0} and Record {1}, {2} {3}", 
                                        fpRecord1.RecordNumber,
                                        fpRecord2.RecordNumber,
                                        fpRecord1.FirstRedeemDate, 
                                        fpRecord2.FirstRedeemDate));
                                    return true;
                                }
                                //Type Three - Conflicts
                                else if (fpRecord1.FirstRedeemDate >= fpRecord2.FirstRedeemDate &&
                                     fpRecord1.FirstRedeemDate <= fpRecord2.EndRedeemDate)
                                {
                                    log.Debug(string.Format("CheckForFoodPackageConflicts: Type 3 - Record {0} and Record {1}, {2} {3} {4}",
                                        fpRecord1.RecordNumber,
                                        fpRecord2.RecordNumber,
                                        fpRecord1.FirstRedeemDate,
                                        fpRecord2.FirstRedeemDate,
                                        fpRecord2.EndRedeemDate));
                                    return true;
                                }
                                else if (fpRecord1.EndRedeemDate >= fpRecord2.FirstRedeemDate &&
                                    fpRecord1.EndRedeemDate <= fpRecord2.EndRedeemDate)
                                {
                                    log.Debug(string.Format("CheckForFoodPackageConflicts: Type 4 - Record {0} and Record {1}, {2} {3} {4}",
                                        fpRecord1.RecordNumber,
                                        fpRecord2.RecordNumber,
                                        fpRecord1.EndRedeemDate,
                                        fpRecord2.FirstRedeemDate,
                                        fpRecord2.EndRedeemDate));
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            log.Debug("CheckForFoodPackageConflicts -");
            return false;
        }

        /// <summary>
        /// Reads one digit of the zero-trimmed PAN at the authority's 1-based TrainingCardPosition
        /// and compares it with TrainingCardValue. REDEMPTION needs a non-training card, TRAINING
        /// needs a training card, CERTIFICATION accepts either, and any other mode fails. For
        /// example, PAN "6012345678" with position 7 gives index 6, the digit '5'.
        /// </summary>
        private bool ValidateCardType()
        {
            log.Debug("Start +");

            if (Session.Instance.WicAuthority == null)
            {
                return false;
            }                

            string panString = string.Empty;
            if(Session.Instance.PAN != null)
            {
                panString = Utils.ByteArrayToHexString(Session.Instance.PAN);
                panString = panString.TrimStart(new char[] { '0' });
            }
            // A PAN shorter than the position fails here instead of indexing past its end.
            if (panString.Length < Session.Instance.WicAuthority.TrainingCardPosition)
            {
                log.Debug("Invalid trainig card position");
                return false;
            }

            char cardType = panString[Session.Instance.WicAuthority.TrainingCardPosition - 1];
            log.Debug(string.Format("CardType: {0}", cardType));

            switch (ProcessingMode)
            {
                case PROCESSING_MODE.REDEMPTION:
                    return cardType != Session.Instance.WicAuthority.TrainingCardValue;
                case PROCESSING_MODE.CERTIFICATION: 
                    return true;
                case PROCESSING_MODE.TRAINING:
                    return cardType == Session.Instance.WicAuthority.TrainingCardValue;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Maps Session card actions to this class's events; any action other than READING or
        /// WRITING raises nothing.
        /// </summary>
        private void Instance_BeforeCardAction(Session.WicCardAction action)
        {
            if (action == Session.WicCardAction.READING)
            {
                if (WicCardReading != null)
                {
                    WicCardReading();
                }
            }
            if (action == Session.WicCardAction.WRITING)
            {
                if (WicCardUpdating != null)
                {
                    WicCardUpdating();
                }
            }
        }
        
        /// <summary>
        /// Calls ForceReadPAN on the Session's reader directly, without any of the session or card
        /// checks the public calls make.
        /// </summary>
        internal void ReadPAN()
        {
            Session.Instance.WicReader.ForceReadPAN();
        }

        /// <summary>
        /// Reconnects with a provider rebuilt from the given PIN and hands both to
        /// Session.Reconnect, replacing the card field with the new connection. A missing card
        /// throws CardNoPresentException before anything changes. This method returns no code, so
        /// callers have to handle its exceptions themselves.
        /// </summary>
        internal void ReconnectCard(string pin)
        {
            if (!this.CardTerminal.CardIsPresent())
            {
                throw new CardNoPresentException();
            }
            wicAuthenticationMethod = WSPISettings.Instance.WICKeysAuthenticationBuilder.Build(pin);
            wicAuthenticationMethod.Initialize();                        
            Session.Instance.Reconnect(card = this.CardTerminal.Connect(), wicAuthenticationMethod);        
        }

    }
}
