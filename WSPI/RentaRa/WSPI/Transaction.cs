/*
 * Debits WIC food benefits from a card as one transaction. ValidateItems and ValidateUtilization
 * check the requested items against the food package record given at construction, and
 * ApplyTransaction then signs and writes the debit. ApplyTransaction reads the card's transaction
 * counter and builds a signature from it and the items. It stages the debited record in the food
 * package file's fifth entry, copies that back over the original record and clears the staged
 * entry. Applied and CTC expose the outcome afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WICReaderCE.WICFiles;
using log4net;
using SCReaderCE;

namespace RentaRa.WSPI
{
    class Transaction
    {
        private string transactionKey;
        /// <summary>
        /// Set true at the end of ApplyTransaction even when the write-back in its try block
        /// failed, but stays false if an earlier step throws.
        /// </summary>
        private bool applied = false;
        private FoodPackagesRecord foodPackageRecord;
        private byte[] inputDataBlock;
        /// <summary>
        /// One more than the card counter read in ApplyTransaction, and zero before that call.
        /// </summary>
        private Int32 ctc;

        public Transaction(string key, FoodPackagesRecord foodPackageRecord)
        {
            this.transactionKey = key;
            this.foodPackageRecord = foodPackageRecord;
        }

        public string Key
        {
            get { return transactionKey; }
        }

        public FoodPackagesRecord FoodPackageRecord
        {
            get { return foodPackageRecord; }
        }

        public bool Applied
        {
            get { return applied; }
        }

        public Int32 CTC
        {
            get { return ctc; }
        }
        
        public WSPI_RETURN_CODE ApplyTransaction(IEnumerable<WICItemStructure> items, Session session, out byte[] signature)
        {
            WSPI_RETURN_CODE wspiCode = WSPI_RETURN_CODE.WSPI_OK;
            log.Debug("Read the Transaction Counter.");
            session.ReadCTC();
            // If the card counter reads 41, this transaction uses 42, which the generator embeds
            // in the signature; the card's own counter is raised later by IncrementCTC.
            this.ctc = session.CTC + 1;
            log.Debug(String.Format("Current CTC: {0}.", ctc));
            ICCGenerator generator = new ICCGenerator(ctc);
            log.Debug("Start to generator the transaction signature.");
            foreach (WICItemStructure item in items)
            {
                // Each item is keyed by its category code followed by its subcategory code, the
                // same concatenated form ValidateUtilization looks up.
                generator.AddItem(String.Format("{0}{1}", item.CategoryCode, 
                    item.SubCategoryCode), item.Units);
            }
            inputDataBlock = generator.GetInputDataBlock();
            log.Debug(String.Format("InputDataBlock: {0}", inputDataBlock));
            
            byte[] transactionSignature = session.WicReader.GetSignature(inputDataBlock);
            log.Debug(String.Format("Transaction Signature: {0}", transactionSignature));

            log.Debug("Increment the transaction counter.");
            session.IncrementCTC();

            log.Debug("Write temporary prescription.");

            // Entry 4 of the food package file is a staging copy: the original record is copied
            // into it, debited and written before the original record is touched.
            CopyRecord(this.foodPackageRecord, session.FoodPackageFile.ElementAt(4));
            foreach (WICItemStructure item in items)
            {
            	// First throws InvalidOperationException when no benefit matches the pair, and
            	// because this is outside the try block it escapes the method, so items should
            	// pass ValidateItems first.
            	session.FoodPackageFile.ElementAt(4).Benefits
            	.First(benefit => benefit.CategoryCode.Equals(item.CategoryCode)
                    && benefit.SubcategoryCode.Equals(item.SubCategoryCode)).Units
                    -= item.Units;
            }
            session.FoodPackageFile.SetDataRecoveryFlag(false);

            log.Debug("Update temporary record.");
            session.UpdateFoodPackageRecord(session.FoodPackageFile.ElementAt(4));

            // Layout: bytes 0-3 hold the generator's CRC32, bytes 4-7 its CTC, and bytes 8-11 the
            // first four bytes of the reader's signature.
            signature = new byte[12];
            Array.Copy(generator.CRC32, signature, 4);
            Array.Copy(generator.CTC, 0, signature, 4, 4);
            Array.Copy(transactionSignature, 0, signature, 8, 4);

            // Failures from here on are not thrown; they reach the caller only as the returned
            // code.
            try
            {
                //Copy temporary record back to the original record.
                CopyRecord(session.FoodPackageFile.ElementAt(4), this.foodPackageRecord);
                session.UpdateFoodPackageRecord(this.foodPackageRecord);

                Session.Instance.FoodPackageFile.UncheckDataRecoveryFlag(false);
                // The staging entry is emptied only after the original record is written, so a
                // failure before this point leaves the debited copy in entry 4.
                FoodPackagesRecord tempFPRecord = session.FoodPackageFile.ElementAt(4);

                //Empty Temporary Record.
                EmptyRecord(session, tempFPRecord);
                session.UpdateFoodPackageRecord(tempFPRecord);

            }
            catch (CardNoPresentException)
            {

                log.Debug("Card Absent.");
                wspiCode = WSPI_RETURN_CODE.WSPI_CARD_REMOVED;

            }
            catch (Exception ex)
            {

                log.Error("Error updating food prescription.", ex);
                wspiCode = WSPI_RETURN_CODE.WSPI_UNKNOWN_ERROR;

            }
            applied = true;
            return wspiCode;

        }

        public WSPI_RETURN_CODE ValidateItems(IEnumerable<WICItemStructure> items)
        {
            foreach (WICItemStructure item in items)
            {
                // Returns at the first failing item; the category check runs before the pair
                // check, so an unknown category reports a category error, not a subcategory error.
                if (!foodPackageRecord.Benefits.Any(benefit => benefit.CategoryCode.Equals(item.CategoryCode)))
                {
                    log.Debug(String.Format("wspiDebitBalance: invalid category: {0}.", item.CategoryCode));
                    return WSPI_RETURN_CODE.WSPI_INVALID_CATEGORY;
                }
                if (!foodPackageRecord.Benefits.Any(benefit => benefit.CategoryCode.Equals(item.CategoryCode)
                    && benefit.SubcategoryCode.Equals(item.SubCategoryCode)))
                {
                    log.Debug(String.Format("wspiDebitBalance: invalid subcategory: {0}.", item.SubCategoryCode));
                    return WSPI_RETURN_CODE.WSPI_INVALID_SUBCATEGORY;
                }
                // Rejects more than 999.99 units or a fractional part above .99, e.g. 1.995 has
                // fraction .995 and is invalid, while 2.50 passes.
                if (item.Units > 999.99M || (item.Units -(int)item.Units) > .99M)
                {
                    log.Debug(String.Format("wspiDebitBalance: invalid units: {0}.", item.Units));
                    return WSPI_RETURN_CODE.WSPI_INVALID_UNIT;
                }

            }

            return WSPI_RETURN_CODE.WSPI_OK;
        }

        public bool ValidateUtilization(IEnumerable<WICItemStructure> items)
        {
            Hashtable utilizationCombinedValue = new Hashtable();

            // Hashtable.Add throws ArgumentException if two benefits share the same Code.
            foreach (FoodPackageBenefit benefit in foodPackageRecord.Benefits)
            {
                // Empty benefit slots carry codes "00" and "000" and are left out of the balance
                // table.
                if (!String.Format("{0}{1}", benefit.CategoryCode, 
                    benefit.SubcategoryCode).Equals("00000"))
                {
                    utilizationCombinedValue.Add(benefit.Code, benefit.Units);
                }
            }

            foreach (WICItemStructure item in items)
            {
                // The table holds running balances, so repeated items for one pair add up. With a
                // balance of 3 and two items of 2 units, the first leaves 1 and the second fails.
                // The cast expects each item's key to be present in the table.
                if ((decimal)utilizationCombinedValue[string.Format("{0}{1}", item.CategoryCode,
                    item.SubCategoryCode)] < item.Units)
                {
                    log.Debug(String.Format("wspiDebitBalance: insufficient balance: {0} {1} {2}", 
                        item.CategoryCode, item.SubCategoryCode, item.Units));
                    return false;
                }
                utilizationCombinedValue[string.Format("{0}{1}", item.CategoryCode,
                    item.SubCategoryCode)] = ((decimal)utilizationCombinedValue[string.Format("{0}{1}", item.CategoryCode,
                    item.SubCategoryCode)] - item.Units);
            
            }
            return true;
        }

        private void EmptyRecord(Session session, FoodPackagesRecord fpRecord)
        {
            // Blanks the record: site ID zero, all three dates set to the session reference date,
            // time zero, and every benefit given codes "00" and zero units.
            fpRecord.IssuingSiteID = 0;
            fpRecord.EndRedeemDate = session.ReferenceDate;
            fpRecord.FirstRedeemDate = session.ReferenceDate;
            fpRecord.IssuingDate = session.ReferenceDate;
            fpRecord.IssuingTime = new TimeSpan(0);

            foreach (FoodPackageBenefit benefit in fpRecord.Benefits)
            {
                benefit.CategoryCode = "00";
                benefit.SubcategoryCode = "00";
                benefit.Units = 0;
            }
        }

        private void CopyRecord(FoodPackagesRecord foodPackagesRecord,
            FoodPackagesRecord target)
        {
            target.EndRedeemDate = foodPackagesRecord.EndRedeemDate;
            target.FirstRedeemDate = foodPackagesRecord.FirstRedeemDate;
            target.IssuingDate = foodPackagesRecord.IssuingDate;
            target.IssuingSiteID = foodPackagesRecord.IssuingSiteID;
            target.IssuingTime = foodPackagesRecord.IssuingTime;
            foreach (FoodPackageBenefit benefit in foodPackagesRecord.Benefits)
            {

                // Benefit Index is one-based, so index 1 fills the target's first slot; the target
                // needs at least as many slots as the source's highest index.
                FoodPackageBenefit tempRecBenefit = target.Benefits.ElementAt(benefit.Index - 1);
                tempRecBenefit.CategoryCode = benefit.CategoryCode;
                tempRecBenefit.SubcategoryCode = benefit.SubcategoryCode;
                tempRecBenefit.Units = benefit.Units;
            }
        }

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof(Transaction));
    }
}
