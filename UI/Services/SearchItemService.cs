/*
 * Looks up a product code in two steps through the injected RepositoryService: first an APL record
 * valid for the bin on the transaction date, then the item record for the same code. The result
 * either flags which step found nothing or carries both records. Repository errors in either step
 * are logged and rethrown, wrapped with the step's name.
 */
using System;
using OpenNETCF.IoC;
using UI.Model;
using log4net;
using UI.Helpers;

namespace UI.Services {
    public class SearchItemService {

        RepositoryService repository;

        #region Logger
        private static ILog logger = LogManager.GetLogger(typeof(SearchItemService));
        #endregion

        /// <summary>
        /// The IoC container builds this service and supplies the shared RepositoryService.
        /// </summary>
        [InjectionConstructor]
        public SearchItemService([ServiceDependency] RepositoryService repository) {
            this.repository = repository;
        }

        public SearchItemResult SearchItem(string bin, string upcplu, DateTime transactionDate, bool scannedItem) {

            logger.DebugFormat("ScanItem Start: {0} {1} {2}", bin, upcplu, scannedItem ? "YES" : "NO");
        
            APLRecord record;
            Item item;
            SearchItemResult result = new SearchItemResult();

            #region Search APL Record

            try {

                logger.Debug("Search APL Record");

                // Only typed codes get a check digit, and the code itself stays unpadded; padding
                // applies only to the digit calculation. A typed 12-digit code passes unchanged,
                // and so does a 13-digit EAN that ends in its check digit; any other 13-digit one
                // becomes 14 characters.
                if (!scannedItem && upcplu.Length <= 11) {

                    // Example: a typed "12345" is padded to "00000012345" only for the digit
                    // calculation, and the digit is appended to "12345", giving a 6-character
                    // code.
                    upcplu = upcplu + BarcodeHelper.UPCA_CheckDigit(upcplu.PadLeft(11, '0'));

                } else if (!scannedItem && upcplu.Length == 13 && BarcodeHelper.EAN13_CheckDigit(upcplu.Substring(0, 12)) != upcplu[12] - '0') {

                    upcplu = upcplu + BarcodeHelper.EAN13_CheckDigit(upcplu.PadLeft(13, '0'));
                }


                record = repository.SearchAPLRecord(bin, upcplu, transactionDate);

                if (record == null || record.IsEmpty) {

                    logger.DebugFormat("APL NOT FOUND: {0}", upcplu);

                    // The fallback code is built with the custom format: the leading '1' is a
                    // literal and the 16 zeros pad the number, so "12345" becomes
                    // "10000000000012345". A non-numeric code makes decimal.Parse throw, which the
                    // catch below wraps.
                    string tmpUpc = decimal.Parse(upcplu).ToString("10000000000000000");

                    record = repository.SearchAPLRecord(bin, tmpUpc, transactionDate);
                }

                // Dates are compared without time, so a record that starts or ends on the
                // transaction date still counts. The check applies to whichever lookup produced
                // the record.
                if (record == null || record.IsEmpty || 
                   (record.StartDate.HasValue && record.StartDate.Value.Date > transactionDate.Date) ||
                   (record.EndDate.HasValue && record.EndDate.Value.Date < transactionDate.Date)) {

                    logger.DebugFormat("APL NOT FOUND: {0}", upcplu);

                    // APL Record not found for item
                    result.APLRecordNotFound = true;

                    return result;
                }

                logger.DebugFormat("Apl record found: {0} {1} {2}", record.UPCPLU, record.CategoryCode, record.SubcategoryCode);

            } catch (Exception ex) {

                logger.Error("Search apl record error", ex);

                // A missing record is reported through the flag, not an exception; only repository
                // or parsing failures reach this catch.
                throw new Exception("Search APL Record error", ex);
            }
            
            #endregion


            #region Search Item Record

            try {

                logger.Debug("Search Item Record"); 

                // The item lookup uses the typed or check-digit-extended code, never the padded
                // fallback code.
                item = repository.SearchItem(upcplu);

                if (item == null || item.IsEmpty) {

                    logger.WarnFormat("ITEM NOT FOUND: {0}", upcplu);

                    // Item not found
                    result.ItemNotFound = true;

                    // The APLRecord found above is not copied into the result in this case.
                    return result;
                }

                logger.DebugFormat("Item record found: {0}", item.ItemNumber);

            } catch (Exception ex) {

                logger.Error("Search item record error", ex);

                throw new Exception("Search Item Record error", ex);
            }

            #endregion


            // All found
            result.APLRecord = record;
            result.Item = item;

            return result;
        }


        #region SearchItemResult class

        /// <summary>
        /// Search Item Result class
        /// </summary>
        public class SearchItemResult {
            /// <summary>
            /// At most one flag is set. When both are false, both records are non-null.
            /// </summary>
            public bool APLRecordNotFound { get; set; }
            public bool ItemNotFound { get; set; }
            public APLRecord APLRecord { get; set; }
            public Item Item { get; set; }
        }

        #endregion
    }
}
