using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;

using log4net;

using SCReaderCE;

using WICReaderCE.APDUCommands;

namespace WICReaderCE
{
  /// <summary>
  /// Session-bound reader for one card. Every public operation except the constructor, IsOpen and
  /// the selection properties requires OpenSession first. PAN, CSN, ATR, CTC, reference date and
  /// versions are cached per session and cleared by CloseSession.
  /// </summary>
  public class WicReader
  {
		/// <summary>
		/// PINs and derived secret codes are always sent as exactly 8 bytes. Shorter PINs are
		/// left-padded with zeros to this length.
		/// </summary>
		const int SECRET_CODE_LEN = 8;

    #region Atributos
    private log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WicReader));

    /// <summary>
    /// Last selected master or dedicated file. SelectMFDF resets selectedEF to null, so a selected
    /// EF always lives under this one.
    /// </summary>
    private File selectedMFDF;
    private File selectedEF;
    private bool isOpen;
    private byte[] pan;
    private byte[] csn;
    private byte[] atr;
    private byte[] ctc;
    private ICard card;
    private WICCardCommands wicCommandsProvider;
    private IAuthentication auth;
    private string minorVersion;
    private string majorVersion;
    private DateTime referenceDate = DateTime.MinValue;
    /// <summary>
    /// File names already verified in this selection. They are cleared whenever an MF/DF is
    /// selected, so the card is asked again after every directory change.
    /// </summary>
    private ArrayList readAccess = new ArrayList();
    private ArrayList updateAccess = new ArrayList();
    #endregion

    #region Construcctores
    public WicReader(ICard card)
    {
      logger.Debug("Constructor +");

      this.card = card;
      this.wicCommandsProvider = new WICCardCommands();

      logger.Debug("Constructor -");
    }
    #endregion

    #region Métodos Públicos

    /// <summary>
    /// Initialize a session.
    /// </summary>
    public void OpenSession()
    {
      logger.Debug("OpenSession +");

      this.OpenSession(new HardCodedAuthentication());

      logger.Debug("OpenSession -");
    }

    /// <summary>
    /// Initialize a session.
    /// </summary>
    /// <param name="kdsCard">The card to use to perform cryptographic operations (internal authenticaation).</param>
    /// <param name="useProductionKeys">Specify the use of production or test keys.</param>
    public void OpenSession(ICard kdsCard, bool useProductionKeys)
    {
      logger.Debug("OpenSession +");
      logger.Debug(string.Format("OpenSession kdsCard - ProdKeys: {0}", useProductionKeys));

      this.OpenSession(new SCAuthentication(kdsCard, useProductionKeys));

      logger.Debug("OpenSession -");
    }

    /// <summary>
    /// Initialize a session using an authentication method.
    /// </summary>
    /// <param name="authenticationMethod"></param>
    public void OpenSession(IAuthentication authenticationMethod)
    {
      logger.Debug("OpenSession +");
      logger.Debug(string.Format("OpenSession AuthMethod: {0}", authenticationMethod.ToString()));

      if (!this.isOpen)
      {
        try
        {
          logger.Debug("Initializing authentication provider");

          // A previous provider that CloseSession(false) left running is terminated here before
          // being replaced.
          if(this.auth != null)
          {
            this.auth.Terminate();
          }

          this.auth = authenticationMethod;
          this.auth.Initialize();
        }
        catch (Exception exc)
        {
          logger.Error("IAuthentication error. ", exc);

          // On failure no provider is kept and the session stays closed, so OpenSession can be
          // retried.
          this.auth = null;
          throw new WICReaderException("Error initializing authentication provider.", exc);
        }

        this.isOpen = true;
      }
      else
      {
        logger.Error("The wic session is already open.");
        throw new WICReaderException("The wic session is already open.");
      }

      logger.Debug("OpenSession -");
    }

    /// <summary>
    /// Close a session.
    /// </summary>
    public void CloseSession(bool terminateAuthenticator)
    {
      logger.Debug("CloseSession +");

      if (this.isOpen)
      {
        logger.Debug("Cleaning cache");

        this.isOpen = false;
        this.pan = null;
        this.atr = null;
        this.csn = null;
        this.ctc = null;
        this.referenceDate = DateTime.MinValue;
        this.minorVersion = null;
        this.majorVersion = null;
        this.readAccess.Clear();
        this.updateAccess.Clear();

        // This clears the lists a second time, so the second clear does nothing.
        this.readAccess.Clear();
        this.updateAccess.Clear();

        if (this.auth != null)
        {
          // With false, the provider stays alive for reuse. The next OpenSession terminates it
          // before installing a new one.
          if (terminateAuthenticator)
          {
            logger.Debug("Finalizing authentication provider");

            this.auth.Terminate();
            this.auth = null;
          }
        }
      }

      logger.Debug("CloseSession -");
    }

    /// <summary>
    /// Get the open state of the session.
    /// </summary>
    public bool IsOpen
    {
      get { return this.isOpen; }
    }

    /// <summary>
    /// Select the file file specified by the ID parameter.
    /// </summary>
    /// <param name="fileID">The file ID to select.</param>
    public void SelectFile(FILEID fileID)
    {
      logger.Debug("SelectFile +");
      logger.Debug(string.Format("FILEID: {0}", fileID.ToString()));

      this.SelectFile(WICData.GetFile((ushort)fileID));

      logger.Debug("SelectFile -");
    }

    /// <summary>
    /// Get al file that includes personalzation data.
    /// </summary>
    /// <returns></returns>
    public byte[] GetPreissuingData()
    {
      logger.Debug("GetPreissuingData +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      byte[] result = this.ExecuteCommand(this.wicCommandsProvider.PreissuingData());

      if (logger.IsDebugEnabled)
      {
        logger.Debug("PreissuingData: " + BinaryUtils.ByteArrayToHexString(result));
        logger.Debug("GetPreissuingData -");
      }

      return result;
    }

    /// <summary>
    /// Get the application data file.
    /// </summary>
    /// <returns></returns>
    public byte[] GetApplicationData()
    {
      logger.Debug("GetApplicationData +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      byte[] result = this.ExecuteCommand(this.wicCommandsProvider.ApplicationData());

      if (logger.IsDebugEnabled)
      {
        logger.Debug(string.Format("ApplicationData: {0}", BinaryUtils.ByteArrayToHexString(result)));
        logger.Debug("GetApplicationData -");
      }

      return result;
    }

    /// <summary>
    /// Test if the wic isauthentic.
    /// </summary>
    /// <returns></returns>
    public bool InternalAuthentication()
    {
      logger.Debug("InternalAuthentication +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      //Validate the authentcity of the WIC
      byte[] inputData = new byte[8];

      new RNGCryptoServiceProvider().GetBytes(inputData);

      // Selection order matters: the DF first, then the EF the internal authenticate command runs
      // against.
      this.SelectFile(FILEID.MFDF_WIC); //16128
      this.SelectFile(FILEID.EF_PREISSUING_DATA);

      byte[] actualResult = this.ExecuteCommand(this.wicCommandsProvider.InternalAuthenticate(new AccessCode("WICSC2").Code, 0x0A, inputData));

      // The expected answer is computed off-card with the key diversified from this card's CSN.
      // Only a card holding the matching key can produce it.
      byte[] diversifiedKey = this.GetDiversifiedKeyValue(MotherKey.MKAUTH, this.CSN);

      byte[] expectedResult = WICReaderUtils.TripleDES_16(diversifiedKey, inputData);
      bool result = true;
      // Only 4 bytes are compared: card bytes 0..3 against expected bytes 4..7. A mismatch in any
      // byte fails the check, but the loop does not exit early.
      for (int i = 0; i < 4; i++)
      {
        if (expectedResult[4 + i] != actualResult[i])
        {
          result = false;
        }
      }

      logger.Debug(string.Format("InternalAuthentication Result: {0}", result));
      logger.Debug("InternalAuthentication -");

      return result;
    }

    /// <summary>
    /// Increment CTC counter.
    /// </summary>
    public void IncrementCTC()
    {
      logger.Debug("IncrementCTC +");

      // This reads the cached value, or reads it from the card if not yet cached. It may change
      // the selection, which the next line overrides.
      int counter = this.CTC;

      counter++;

      this.SelectFile(FILEID.EF_CTC);

      // The card stores the counter big-endian, so the little-endian bytes are reversed. For
      // example, 5 becomes 00 00 00 05.
      byte[] result = BitConverter.GetBytes(counter);

      if (BitConverter.IsLittleEndian)
      {
        Array.Reverse(result);
      }

      this.UpdateField("CTC", result);

      // This reads back what the card actually stored and caches it in host order, as the CTC
      // getter expects.
      this.ctc = this.ReadField("CTC");

      if (BitConverter.IsLittleEndian)
      {
        Array.Reverse(this.ctc);
      }

      logger.Debug("IncrementCTC -");
    }

    /// <summary>
    /// Presents the reader a pin number to use the commands over the specified file.
    /// </summary>
    /// <param name="file">The id of the file to be open for read.</param>
    public void PresentSecretCodeForRead(FILEID file)
    {
      logger.Debug("PresentSecretCodeForRead +");
      logger.Debug(string.Format("FILEID: {0}", file.ToString()));

      this.AccessForRead(WICData.GetFile((ushort)file));

      logger.Debug("PresentSecretCodeForRead -");
    }

    /// <summary>
    /// Presents the reader a pin number to use the commands over the specified file.
    /// </summary>
    /// <param name="file">The id of the file to be open for update.</param>
    public void PresentSecretCodeForUpdate(FILEID file)
    {
      logger.Debug("PresentSecretCodeForUpdate +");
      logger.Debug(string.Format("FILEID: {0}", file.ToString()));

      this.AccessForUpdate(WICData.GetFile((ushort)file));

      logger.Debug("PresentSecretCodeForUpdate -");
    }

    /// <summary>
    /// Allows to verify the validity of the user pin code.
    /// </summary>
    /// <param name="secretCode">The pin code to validate.</param>
    public void VerifyUserPin(byte[] secretCode)
    {
      logger.Debug("VerifyUserPin +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (secretCode == null)
      {
        // Null raises NullReferenceException, not WICReaderException. Callers catching only the
        // latter will miss it.
        throw new NullReferenceException("VerifyUserPin error. The secret code is null.");
      }
			else if (secretCode.Length > WicReader.SECRET_CODE_LEN || secretCode.Length == 0)
			{ throw new WICReaderException("Invalid pin length"); }

			// Right-aligned zero padding. For example, the PIN 31 32 33 34 becomes 00 00 00 00 31
			// 32 33 34.
			byte[] pinCode = new byte[SECRET_CODE_LEN];
			
			Array.Copy(secretCode, 0, pinCode, WicReader.SECRET_CODE_LEN - secretCode.Length, secretCode.Length);

			this.SelectFile(FILEID.MFDF_WIC);

      try
      {
				this.ExecuteCommand(this.wicCommandsProvider.Verify(0, pinCode));
      }
      catch (Exception exc)
      {
        logger.Error(exc);
        throw exc;
      }
      finally
      {
        logger.Debug("VerifyUserPin -");
      }
    }

    /// <summary>
    /// Unlock the user pin.
    /// </summary>
    /// <param name="newSecretCode">The new pin to be set.</param>
    public void ResetUserSecretCode(byte[] newSecretCode)
    {
      logger.Debug("ResetUserSecretCode +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (newSecretCode == null)
      {
        throw new NullReferenceException("VerifyUserPin error. The secret code is null.");
      }
      else if (newSecretCode.Length > WicReader.SECRET_CODE_LEN || newSecretCode.Length == 0)
      { throw new WICReaderException("Invalid pin length"); }

      byte[] pinCode = new byte[SECRET_CODE_LEN];

      Array.Copy(newSecretCode, 0, pinCode, WicReader.SECRET_CODE_LEN - newSecretCode.Length, newSecretCode.Length);

      this.SelectFile(FILEID.MFDF_WIC);

			// The unlock code is derived from the card's own CSN, so the PIN can be reset without
			// knowing the old one.
			byte[] mkcardscKeyDiversified = this.GetDiversifiedKeyValue(MotherKey.MKCARDSC1, this.CSN);
			this.UnlockCode(0, mkcardscKeyDiversified, pinCode);
			
			logger.Debug("ResetUserSecretCode -");
    }

    /// <summary>
    /// Sign a set of data.
    /// </summary>
    /// <param name="inputDataBlock">The data to sign.</param>
    /// <returns></returns>
    public byte[] GetSignature(byte[] inputDataBlock)
		{
      logger.Debug("GetSignature +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      const int LEN = 8;

      // The card signs exactly one 8-byte block. Any other length is rejected before anything is
      // sent.
      if (inputDataBlock == null || inputDataBlock.Length != LEN)
      {
        throw new WICReaderException("Invalid Input data block value.");
      }

      this.SelectFile(FILEID.EF_PREISSUING_DATA);

      byte[] result = ExecuteCommand(wicCommandsProvider.InternalAuthenticate(new AccessCode("SIGN").Code, 0x0A, inputDataBlock));

      if (logger.IsDebugEnabled)
      {
        logger.Debug(string.Format("Signature: {0}", BinaryUtils.ByteArrayToHexString(result)));
        logger.Debug("GetSignature -");
      }

      return result;
    }

    /// <summary>
    /// Get the ID of the selected file.
    /// </summary>
    public FILEID SelectedMFDFID
    {
      get
      {
        File mfdfSelected = this.SelectedMFDF;

        if (mfdfSelected != null)
        {
          return (FILEID)mfdfSelected.FileId;
        }
        else
        {
          return FILEID.NONE;
        }
      }
    }

    /// <summary>
    /// Get the ID of the selected file.
    /// </summary>
    public FILEID SelectedEFID
    {
      get
      {
        File efSelected = this.SelectedEF;

        if (efSelected != null)
        {
          return (FILEID)efSelected.FileId;
        }
        else
        {
          return FILEID.NONE;
        }
      }
    }

    /// <summary>
    /// Get the unique Card identifier.
    /// </summary>
    public byte[] PAN
    {
      get
      {
        if (!this.isOpen)
        {
          throw new WICReaderException("No session opened");
        }

        if (this.pan == null)
        {
          this.ForceReadPAN();
        }

        return this.pan;
      }
    }

    /// <summary>
    /// Force the PAN read from the Card.
    /// It will be initialiased only the firs time it's accessed otherwise it will be chached.
    /// </summary>
    public void ForceReadPAN()
    {
      logger.Debug("Reading PAN");

      // This remembers the current EF, or failing that the DF, so the caller's selection is
      // restored after the PAN is read.
      File currentFile = this.SelectedEF;
      if (currentFile == null)
      {
        currentFile = this.SelectedMFDF;
      }

      this.SelectFile(FILEID.EF_PAN);
      this.pan = this.ReadField("PAN");

      // When nothing was selected before, EF_PAN stays selected afterwards.
      if (currentFile != null)
      {
        this.SelectFile(currentFile);
      }

      if (logger.IsDebugEnabled)
      {
        logger.Debug(string.Format("PAN: {0}", BinaryUtils.ByteArrayToHexString(this.pan)));
      }
    }

    /// <summary>
    /// Get the serial number.
    /// </summary>
    public byte[] CSN
    {
      get
      {
        if (!this.isOpen)
        {
          throw new WICReaderException("No session opened");
        }

        if (this.csn == null)
        {
          logger.Debug("Reading CSN");
          File currentFile = this.SelectedEF;
          if (currentFile == null)
          {
            currentFile = this.SelectedMFDF;
          }

          this.SelectFile(FILEID.EF_CSN);
          this.csn = this.ReadField("CSN");

          if (currentFile != null)
          {
            this.SelectFile(currentFile);
          }

          if (logger.IsDebugEnabled)
          {
            logger.Debug(string.Format("CSN: {0}", BinaryUtils.ByteArrayToHexString(this.csn)));
          }
        }

        return this.csn;
      }
    }

    /// <summary>
    /// Get the ATR of the WIC.
    /// </summary>
    public byte[] ATR
    {
      get
      {
        if (!this.isOpen)
        {
          throw new WICReaderException("No session opened");
        }

        if (this.atr == null)
        {
          logger.Debug("Reading ATR");
          this.atr = this.card.GetAtr();

          if (logger.IsDebugEnabled)
          {
            logger.Debug(string.Format("ATR: {0}", BinaryUtils.ByteArrayToHexString(atr)));
          }
        }

        return this.atr;
      }
    }

    /// <summary>
      /// Get the Luhn calculated number based on the PAN.
    /// </summary>
    public int LUN
    {
      get
      {
        return WICReaderUtils.CalculateLUN(BitConverter.ToString(this.PAN).Replace("-", ""));
      }
    }

    /// <summary>
      /// Get the usage counter.
    /// </summary>
    public int CTC
    {
      get
      {
        if (!this.isOpen)
        {
          throw new WICReaderException("No session opened");
        }

        if (this.ctc == null)
        {
          logger.Debug("Reading CTC");
          File currentFile = this.SelectedEF;
          if (currentFile == null)
          {
            currentFile = this.SelectedMFDF;
          }

          this.SelectFile(FILEID.EF_CTC);
          this.ctc = this.ReadField("CTC");

          // The card bytes are big-endian. After the reversal, BitConverter reads them in host
          // order. The value needs at least 4 bytes.
          if (BitConverter.IsLittleEndian)
          {
            Array.Reverse(this.ctc);
          }

          if (currentFile != null)
          {
            this.SelectFile(currentFile);
          }

          if (logger.IsDebugEnabled)
          {
            logger.Debug(string.Format("CTC: {0}", BinaryUtils.ByteArrayToHexString(this.ctc)));
          }
        }

        return BitConverter.ToInt32(this.ctc, 0);
      }
    }

    /// <summary>
    /// Get the reference date.
    /// </summary>
    public DateTime ReferenceDate
    {
      get
      {
        if (!this.isOpen)
        {
          throw new WICReaderException("No session opened");
        }

        // MinValue is the "not yet read" marker. That is why the value is set to MinValue+1 while
        // reading.
        if (this.referenceDate == DateTime.MinValue)
        {
          logger.Debug("Reading reference date");
          File currentFile = this.SelectedEF;
          if (currentFile == null)
          {
            currentFile = this.SelectedMFDF;
          }

          this.SelectFile(FILEID.EF_WICADMIN);

          try
          {
            // The placeholder is set before the read. ReadStringField calls ReferenceDate again,
            // and without it that call would recurse here endlessly.
            this.referenceDate = DateTime.MinValue.AddDays(1);
            try
            {
              this.referenceDate = DateTime.ParseExact(this.ReadStringField(3, "REF_DATE"), "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
              // An unparsable date falls back to 2000-01-01, so the getter still returns a usable
              // base date. A card error is not caught here.
              this.referenceDate = new DateTime(2000, 1, 1);
            }
          }
          catch (Exception ex)
          {
            // On any other failure the marker is restored, so the next access tries again.
            this.referenceDate = DateTime.MinValue;
            throw ex;
          }

          if (currentFile != null)
          {
            this.SelectFile(currentFile);
          }

          logger.Debug(string.Format("ReferenceDate: {0}", this.referenceDate));
        }

        return this.referenceDate;
      }
    }

    /// <summary>
      /// Get the maximun date that can be represented with the tag ACF2{DAT2}.
      /// </summary>
      public DateTime MaximumDate
      {
        get
        {
            // 32767 is the largest signed 16-bit day offset from the reference date.
            return this.ReferenceDate.AddDays(32767);
        }
    }

    /// <summary>
      /// Get the minimun date that can be represented with the tag ACF2{DAT2}.
      /// </summary>
      public DateTime MinimumDate
      {
          get
          {
              return this.ReferenceDate.AddDays(-32767);
          }
    }

    /// <summary>
    /// Get the manor version number.
    /// </summary>
    public string MinorVersion
    {
      get
      {
        if (!this.isOpen)
        {
          throw new WICReaderException("No session opened");
        }

        if (this.minorVersion == null)
        {
          this.ReadEFWICAdmin();
        }

        return this.minorVersion;
      }
    }

    /// <summary>
    /// Get the minor version number.
    /// </summary>
    public string MajorVersion
    {
      get
      {
        if (!this.isOpen)
        {
          throw new WICReaderException("No session opened");
        }

        if (this.majorVersion == null)
        {
          this.ReadEFWICAdmin();
        }

        return this.majorVersion;
      }
    }
    #endregion

    #region Métodos Públicos por el momento

    /// <summary>
    /// Lee el campo de un fichero transparente.
    /// </summary>
    /// <param name="fieldName">Nombre del campo.</param>
    /// <returns>El valor del campo leído.</returns>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal byte[] ReadField(string fieldName)
    {
      logger.Debug("ReadField +");
      logger.Debug("FieldName: " + fieldName);

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      this.AccessForRead(this.SelectedEF);

      Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

      if (field == null)
      {
        throw new WICReaderException("Field not found");
      }

      byte[] result;

      if (this.SelectedEF.FileType == FileType.Transparent)
      {
        result = this.ExecuteCommand(this.wicCommandsProvider.ReadBinary(field.Offset, field.Length));
      }
      else
      {
        throw new WICReaderException("Incorrect file type");
      }

      logger.Debug("ReadField -");

      return result;
    }

    /// <summary>
    /// Lee el campo de un registro de un fichero lineal.
    /// </summary>
    /// <param name="recordNumber">Número del registro.</param>
    /// <param name="fieldName">Nombre del campo.</param>
    /// <returns>El valor del campo leído.</returns>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal byte[] ReadField(int recordNumber, string fieldName)
    {
      logger.Debug("ReadField +");
      logger.Debug(string.Format("RecordNumber: {0} FieldName: {1}", recordNumber, fieldName));

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      this.AccessForRead(this.SelectedEF);

      Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

      if (field == null)
      {
        throw new WICReaderException("Field not found");
      }

      byte[] result;

      if (this.SelectedEF.FileType != FileType.Transparent)
      {
        File file = WICData.GetFile(this.SelectedEF.FileName);

        if (file == null)
        {
          // Looking up the same file again by name guards against a catalogue entry missing for
          // this name.
          throw new WICReaderException("File not found");
        }

        byte[] recordData;

        // A variable record's length is the sum of the lengths of the fields tagged with that
        // record number. A fixed file uses its declared RecordLength.
        if (file.FileType == FileType.LinearVariable)
        {
          ushort recordLength = 0;

          foreach (Field recordField in WICData.GetFields(file.FileName).Values)
          {
            if (recordField.record == recordNumber)
            {
              recordLength += recordField.Length;
            }
          }

          // Record number and length are truncated to a byte. Values above 255 wrap around.
          recordData = this.ExecuteCommand(this.wicCommandsProvider.ReadRecord((byte)recordNumber, (byte)recordLength));
        }
        else
        {
          recordData = this.ExecuteCommand(this.wicCommandsProvider.ReadRecord((byte)recordNumber, (byte)file.RecordLength));
        }

        result = new byte[field.Length];
        Array.Copy(recordData, field.Offset, result, 0, field.Length);
      }
      else
      {
        throw new WICReaderException("Incorrect file type");
      }

      logger.Debug("ReadField -");

      return result;
    }

    /// <summary>
    /// Lee el campo de un fichero transparente y lo devuelve en forma de cadena.
    /// </summary>
    /// <param name="fieldName">Nombre del campo.</param>
    /// <returns>El valor del campo leído.</returns>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal string ReadStringField(string fieldName)
    {
      logger.Debug("ReadStringField +");

      byte[] data = this.ReadField(fieldName);

      Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

      if (field == null)
      {
        throw new WICReaderException("Field not found");
      }

      string result = WICReaderUtils.ConvertToString(data, field, this.ReferenceDate);

      logger.Debug("ReadStringField -");

      return result;
    }

    /// <summary>
    /// Lee el campo de un fichero lineal y lo devuelve en forma de cadena.
    /// </summary>
    /// <param name="recordNumber">Número del registro.</param>
    /// <param name="fieldName">Nombre del campo.</param>
    /// <returns>El valor del campo leído.</returns>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal string ReadStringField(int recordNumber, string fieldName)
    {
      logger.Debug("ReadStringField +");

      // The field is looked up before reading here, unlike the transparent overload, so an unknown
      // name fails without card traffic.
      Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

      if (field == null)
      {
        throw new WICReaderException("Field not found");
      }

      byte[] data = this.ReadField(recordNumber, fieldName);

      string result = WICReaderUtils.ConvertToString(data, field, this.ReferenceDate);

      logger.Debug("ReadStringField -");

      return result;
    }

    /// <summary>
    /// Lee los datos de un fichero transparente.
    /// </summary>
    /// <param name="offset">Offset de la posición desde donde se realizará la lectura.</param>
    /// <param name="len">La longitud de los datos a leer.</param>
    /// <returns>Los datos leídos.</returns>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal byte[] ReadBinary(ushort offset, byte len)
    {
      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      this.AccessForRead(this.SelectedEF);

      byte[] result;

      if (this.SelectedEF.FileType == FileType.Transparent)
      {
        result = this.ExecuteCommand(this.wicCommandsProvider.ReadBinary(offset, len));
      }
      else
      {
        throw new WICReaderException("Not implemented");
      }

      return result;
    }

    /// <summary>
    /// Actualiza el valor del campo para un fichero transparente a partir de una cadena.
    /// </summary>
    /// <param name="fieldName">El nombre del campo.</param>
    /// <param name="data">El valor del dato en formato de cadena.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal void UpdateFieldFromString(string fieldName, string data)
    {
      logger.Debug("UpdateFieldFromString +");
      logger.Debug(string.Format("FieldName: {0} Data: {1}", fieldName, data));

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

      if (field == null)
      {
        throw new WICReaderException("Field not found");
      }

      this.UpdateField(fieldName, WICReaderUtils.ConvertToByteArray(data, field, this.ReferenceDate));

      logger.Debug("UpdateFieldFromString -");
    }

    /// <summary>
    /// Actualiza el valor del campo para un fichero transparente.
    /// </summary>
    /// <param name="fieldName">Nombre del campo.</param>
    /// <param name="data">Datos a actualizar.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal void UpdateField(string fieldName, byte[] data)
    {
      if (logger.IsDebugEnabled)
      {
        logger.Debug("UpdateField +");
        logger.Debug(string.Format("FieldName: {0} Data: {1}", fieldName, BinaryUtils.ByteArrayToHexString(data)));
      }

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

      if (field == null)
      {
        throw new WICReaderException("Field not found");
      }

      if (this.SelectedEF.FileType == FileType.Transparent)
      {
        this.UpdateBinary(field.Offset, data);
      }
      else
      {
        throw new WICReaderException("Incorrect file type");
      }

      logger.Debug("UpdateField -");
    }

    /// <summary>
    /// Actualiza los datos de un fichero transparente.
    /// </summary>
    /// <param name="offset">Offset de la posion donde se realizará la Actualiza.</param>
    /// <param name="data">Los datos a Actualizar.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal void UpdateBinary(ushort offset, byte[] data)
    {
      if (logger.IsDebugEnabled)
      {
        logger.Debug("UpdateBinary +");
        logger.Debug(string.Format("Offset: {0} Data: {1}", offset, BinaryUtils.ByteArrayToHexString(data)));
      }

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      this.AccessForUpdate(this.SelectedEF);

      if (this.SelectedEF.FileType == FileType.Transparent)
      {
        this.ExecuteCommand(this.wicCommandsProvider.UpdateBinary(offset, data));
      }
      else
      {
        throw new WICReaderException("Not implemented");
      }

      logger.Debug("UpdateBinary -");
    }

    /// <summary>
    /// Lee los datos de un registro de un fichero lineal.
    /// </summary>
    /// <param name="recordNumber">El número de registro a leer.</param>
    /// <param name="len">La lognitud de los datos a leer del registro.</param>
    /// <returns>Los datos leídos.</returns>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal byte[] ReadRecord(byte recordNumber, byte len)
    {
      logger.Debug("ReadRecord +");
      logger.Debug(string.Format("RecordNumber {0} Len: {1}", recordNumber, len));

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      this.AccessForRead(this.SelectedEF);

      byte[] result;

      if (this.SelectedEF.FileType == FileType.LinearFixed || this.SelectedEF.FileType == FileType.LinearVariable)
      {
        result = this.ExecuteCommand(this.wicCommandsProvider.ReadRecord(recordNumber, len));
      }
      else
      {
        throw new WICReaderException("Not implemented");
      }

      logger.Debug("ReadRecord -");

      return result;
    }

    /// <summary>
    /// Lee los datos de varios campo de un fichero lineal.
    /// </summary>
    /// <param name="record">Record con los datos a leer.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal void ReadRecord(Record record)
    {
      logger.Debug("ReadRecord +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      byte[] recordData = this.ReadRecord((byte)record.getRecordNumber(), (byte)this.SelectedEF.RecordLength);

      foreach (string fieldName in record.OrderedFields())
      {
        Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

        if (field == null)
        {
          throw new WICReaderException("Field not found");
        }

        byte[] data = new byte[field.Length];

        int next = 0;

        for (int i = field.Offset; i < field.Offset + field.Length; i++)
        {
          data[next] = recordData[i];
          next++;
        }

        record.setFieldValue(fieldName, WICReaderUtils.ConvertToString(data, field, this.ReferenceDate));
      }

      logger.Debug("ReadRecord -");
    }

    /// <summary>
    /// Actualiza un registro.
    /// </summary>
    /// <param name="record">Registro a actualizar.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal void UpdateRecord(Record record)
    {
      logger.Debug("UpdateRecord +");

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      // Bytes not covered by any field in the record are sent as zeros and overwrite what the card
      // held.
      byte[] recordData = new byte[this.SelectedEF.RecordLength];

      foreach (string fieldName in record.OrderedFields())
      {
        Field field = WICData.GetField(this.SelectedEF.FileName, fieldName);

        if (field == null)
        {
          throw new WICReaderException("Field not found");
        }

        byte[] data = WICReaderUtils.ConvertToByteArray(record.getFieldValue(fieldName), field, this.ReferenceDate);

        int next = 0;

        // This assumes the converted data is exactly field.Length bytes long. Shorter data throws
        // an index error.
        for (ushort i = field.Offset; i < field.Offset + field.Length; i++)
        {
          recordData[i] = data[next];
          next++;
        }
      }

      this.UpdateRecord((byte)record.getRecordNumber(), recordData);

      logger.Debug("UpdateRecord -");
    }
    
    /// <summary>
    /// Actualiza un registro de un fichero lineal.
    /// </summary>
    /// <param name="recordNumber">El número del registro.</param>
    /// <param name="data">Los datos del registro.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando no haya ningún fichero seleccionado o el tipo del fichero seleccionado no sea del tipo adecuado.</exception>
    internal void UpdateRecord(byte recordNumber, byte[] data)
    {
      if (logger.IsDebugEnabled)
      {
        logger.Debug("UpdateRecord +");
        logger.Debug(string.Format("RecordNumber: {0} Data: {1}", recordNumber, BinaryUtils.ByteArrayToHexString(data)));
      }

      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      if (this.SelectedEF == null)
      {
        throw new WICReaderException("No elementary file selected");
      }

      this.AccessForUpdate(this.SelectedEF);

      if (this.SelectedEF.FileType == FileType.LinearFixed || this.SelectedEF.FileType == FileType.LinearVariable)
      {
        this.ExecuteCommand(this.wicCommandsProvider.UpdateRecord(recordNumber, data));
      }
      else
      {
        throw new WICReaderException("Not implemented");
      }


      logger.Debug("UpdateRecord -");
    }

    #endregion //Métodos Públicos por el momento

    #region Métodos privados
    private void ReadEFWICAdmin()
    {
      logger.Debug("ReadEFWICAdmin +");

      File currentFile = this.SelectedEF;
      if (currentFile == null)
      {
        currentFile = this.SelectedMFDF;
      }

      this.SelectFile(FILEID.EF_WICADMIN);

      // The version fields come from records 1 and 2. The reference date comes from record 3 of
      // this same file.
      this.minorVersion = this.ReadStringField(1, "MIN_VER");
      this.majorVersion = this.ReadStringField(2, "MAJ_VER");

      if (currentFile != null)
      {
        this.SelectFile(currentFile);
      }

      logger.Debug("ReadEFWICAdmin -");
    }

    /// <summary>
    /// Selecciona un fichero del tipo MF o DF.
    /// </summary>
    /// <param name="fileId">Tipo del fichero.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando el tipo de fichero no se corresponda con un fichero del tipo MF o DF.</exception>
    private void SelectMFDF(ushort fileId)
    {
      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      File file = WICData.GetFile(fileId);

      if (file == null)
      {
        throw new WICReaderException("File not found");
      }

      if (file.FileType == FileType.MasterFile)
      {
        // The selection mode follows the file type: 0 for the MF, 1 for a DF, 2 for an EF.
        this.ExecuteCommand(this.wicCommandsProvider.SelectFile(fileId, 0));
      }
      else if (file.FileType == FileType.Dedicated)
      {
        this.ExecuteCommand(this.wicCommandsProvider.SelectFile(fileId, 1));
      }
      else if (file.FileType == FileType.Elementary)
      {
        this.ExecuteCommand(this.wicCommandsProvider.SelectFile(fileId, 2));
      }
      else
      {
        throw new WICReaderException("Incorrect file type");
      }

      // Changing directory drops the verified access rights, which matches the card resetting
      // them.
      this.readAccess.Clear();
      this.updateAccess.Clear();

      this.selectedMFDF = file;
      // Reaching an EF through this path still leaves no EF selected, and it is recorded as the
      // directory.
      this.selectedEF = null;
    }

    /// <summary>
    /// Selecciona un fichero del tipo EF.
    /// </summary>
    /// <param name="fileId">Identificador del fichero EF.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando el tipo de fichero no se corresponda con un fichero EF.</exception>
    private void SelectEF(ushort fileId)
    {
      if (!this.isOpen)
      {
        throw new WICReaderException("No session opened");
      }

      File file = WICData.GetFile(fileId);

      if (file == null)
      {
        throw new WICReaderException("File not found");
      }

      if (file.FileType == FileType.MasterFile || file.FileType == FileType.Dedicated)
      {
        throw new WICReaderException("Incorrect file type");
      }

      this.ExecuteCommand(this.wicCommandsProvider.SelectFile(fileId, 2));

      this.selectedEF = file;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Selecciona un fichero.
    /// </summary>
		/// <param name="file">La referencia al fichero a seleccionar.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando el fichero no sea válido.</exception>
		internal void SelectFile(File file)
		{
      // Skipping a repeat selection avoids resending the command and keeps verified rights intact.
      if (this.SelectedEF != null)
      {
        if (this.SelectedEF.FileId.Equals(file.FileId))
        {
          //No es necesario seleccionar ningún fichero, el actual ya es el buscado. 
          return;
        }
      }

      if (this.SelectedMFDF != null)
      {
        if (this.SelectedMFDF.FileId.Equals(file.FileId))
        {
          //No es necesario seleccionar ningún fichero, el actual ya es el buscado. 
          return;
        }
      }

    	var _path = file.Path;
      if ((_path.Length > 0) && (this.SelectedMFDF != null))
      {
        // The parent path is walked only if the last path element is not the current DF. Otherwise
        // the target is selected directly inside it.
        if (!_path[_path.Length - 1].Equals(SelectedMFDF.FileId))
        {
          foreach (ushort p in file.Path)
          {
            // Each path element is sent as an MF/DF or an EF selection, based on its catalogue
            // entry.
            if (WICData.GetFile(p).MasterFile)
            {
              this.SelectMFDF(p);
            }
            else
            {
              this.SelectEF(p);
            }
          }
        }
      }
      else
      {
        foreach (ushort p in file.Path)
        {
          if (WICData.GetFile(p).MasterFile)
          {
            this.SelectMFDF(p);
          }
          else
          {
            this.SelectEF(p);
          }
        }
      }

      if (file.MasterFile)
      {
        this.SelectMFDF(file.FileId);
      }
      else
      {
        this.SelectEF(file.FileId);
      }
		}

    /// <summary>
    /// Obtiene el fichero MF seleccionada.
    /// </summary>
    internal File SelectedMFDF
	  {
		  get
		  {
			  return this.selectedMFDF;
		  }
	  }

    /// <summary>
    /// Obtiene el fichero EF con los datos actualmente seleccionados.
    /// </summary>
		internal File SelectedEF
	  {
		  get
		  {
			  return this.selectedEF;
		  }
	  }
    #endregion

    #region Métodos privados
    /// <summary>
    /// Comprueba si los datos de un fichero pueden ser leídos.
    /// </summary>
    /// <param name="file">Fichero a comprobar los permisos de acceso.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando el fichero no tenga los permisos de acceso adecuados.</exception>
    internal void AccessForRead(File file)
    {
      // Verification happens once per file name per directory selection. Later reads skip the
      // VERIFY command.
      if (!this.readAccess.Contains(file.FileName))
      {
        this.logger.Debug("AccessForRead +");
        this.logger.Debug(string.Format("File: {0}", file.FileId.ToString("X2")));

        // "OPEN" or "NONE" means no code is needed. Such files are never added to the list, so the
        // check repeats cheaply.
        if (file.ReadAccessCode.ToString() == "OPEN" || 
            file.ReadAccessCode.ToString() == "NONE")
        {
          return;
        }
        else
        {
          this.logger.Debug("GetDiversifiedKeyValue");

          // Reading CSN may select other files and then restore them. That happens before VERIFY,
          // so verification runs on the restored selection.
          byte[] secretkey = this.GetDiversifiedKeyValue(file.ReadAccessCode.MK, this.CSN);
          byte[] presecretkey = new byte[SECRET_CODE_LEN];
          // Only the first 8 bytes of the diversified key are presented as the secret code.
          Array.Copy(secretkey, presecretkey, SECRET_CODE_LEN);

          this.ExecuteCommand(this.wicCommandsProvider.Verify(file.ReadAccessCode.Code, presecretkey));

          this.readAccess.Add(file.FileName);

          this.logger.Debug("AccessForRead -");
        }
      }
    }

    /// <summary>
    /// Comprueba si se puede actualizar un fichero.
    /// </summary>
    /// <param name="file">Fichero a comprobar los permisos de acceso.</param>
    /// <exception cref="WICReaderException">Ocurrirá cuando el fichero no tenga los permisos de acceso adecuados.</exception>
    internal void AccessForUpdate(File file)
    {
      if (!this.updateAccess.Contains(file.FileName))
      {
        this.logger.Debug("AccessForUpdate +");
        this.logger.Debug(string.Format("File: {0}", file.FileId.ToString("X2")));

        if (file.UpdateAccessCode.ToString() == "OPEN" || 
            file.UpdateAccessCode.ToString() == "NONE")
        {
          return;
        }
        else
        {
          this.logger.Debug("GetDiversifiedKeyValue");

          byte[] secretkey = this.GetDiversifiedKeyValue(file.UpdateAccessCode.MK, this.CSN);
          byte[] presecretkey = new byte[SECRET_CODE_LEN];
          Array.Copy(secretkey, presecretkey, SECRET_CODE_LEN);

          this.ExecuteCommand(this.wicCommandsProvider.Verify(file.UpdateAccessCode.Code, presecretkey));

          this.updateAccess.Add(file.FileName);

          this.logger.Debug("AccessForUpdate -");
        }
      }
    }
    #endregion

		internal void ChangeCode(byte keyNumber, byte[] actualSecretCode, byte[] newSecretCode)
		{
			this.ExecuteCommand(this.wicCommandsProvider.ChangeCode(keyNumber, actualSecretCode, newSecretCode, false));
		}

		internal void UnlockCode(byte keyNumber, byte[] unlockSecretCode, byte[] newSecretCode)
		{
			this.ExecuteCommand(this.wicCommandsProvider.ChangeCode(keyNumber, unlockSecretCode, newSecretCode, true));
		}

		internal byte[][] GetWICSecretCodes()
		{
      // Slot i holds the first 8 bytes of the key diversified from MKWICSCi and the CSN.
      byte[][] result = new byte[8][];

			result[0] = new byte[SECRET_CODE_LEN];
			byte[] authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC0, this.CSN);
			Array.Copy(authenticationKey, result[0], SECRET_CODE_LEN);

			result[1] = new byte[SECRET_CODE_LEN];
			authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC1, this.CSN);
			Array.Copy(authenticationKey, result[1], SECRET_CODE_LEN);

			result[2] = new byte[SECRET_CODE_LEN];
			authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC2, this.CSN);
			Array.Copy(authenticationKey, result[2], SECRET_CODE_LEN);

			result[3] = new byte[SECRET_CODE_LEN];
			authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC3, this.CSN);
			Array.Copy(authenticationKey, result[3], SECRET_CODE_LEN);

			result[4] = new byte[SECRET_CODE_LEN];
			authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC4, this.CSN);
			Array.Copy(authenticationKey, result[4], SECRET_CODE_LEN);

			result[5] = new byte[SECRET_CODE_LEN];
			authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC5, this.CSN);
			Array.Copy(authenticationKey, result[5], SECRET_CODE_LEN);

			result[6] = new byte[SECRET_CODE_LEN];
			authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC6, this.CSN);
			Array.Copy(authenticationKey, result[6], SECRET_CODE_LEN);

			result[7] = new byte[SECRET_CODE_LEN];
			authenticationKey = this.GetDiversifiedKeyValue(MotherKey.MKWICSC7, this.CSN);
			Array.Copy(authenticationKey, result[7], SECRET_CODE_LEN);

      return result;
    }

    private byte[] ExecuteCommand(APDUBaseCommand command)
    {
      if (logger.IsDebugEnabled)
      {
        logger.Debug("ExecuteCommand +");
      }

			command.ExecuteOn(this);

      if (logger.IsDebugEnabled)
      {
        logger.Debug("ExecuteCommand -");
      }

			// The response data is returned. Status handling is left to the command's ExecuteOn.
			return command.APDUResponse.Data;
		}

    private byte[] GetDiversifiedKeyValue(MotherKey motherKey, byte[] data)
    {
      // Diversification always mixes in the PAN as well, so every derived key is specific to this
      // card.
      return this.auth.GetDiversifiedKeyValue( this.PAN, motherKey, data);
    }

    internal ICard Card
    {
      get { return this.card; }
    }
	}
}
