/*
 * Formats WIC benefit receipts, cashier receipts and two diagnostic reports as 32-column text and
 * sends them to a printer through StmPrinterControl. Each public print method opens the printer
 * with InitPrinter and builds the page from shared static helpers in a fixed order: header, title,
 * item lines, footer, trailer. Once the printer is open, a finally block calls ClosePrinter, so
 * the port is released whether printing succeeds or throws. Every text line goes through
 * PrintString, which appends CRLF and turns a non-OK printer return code into an exception that
 * unwinds the whole job. Terminal settings, BEN records and WIC authorities are fetched from
 * services registered in RootWorkItem.Services, and ParseLargeString wraps descriptions so that a
 * fixed-width prefix plus the text fits LINE_SIZE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.IoC;
using RentaRa.WSPI;
using UI.Model;
using UI.Services;
using UI.Features.Redemption;
using UI.Features.Redemption.FoodBasket;
using log4net;

namespace UI.Helpers
{
    public class ReceiptPrinter
    {
        /// <summary>
        /// Printable columns per line. PrintLine fills exactly this width, and ParseLargeString and
        /// PrintKeyValue measure their text against it.
        /// </summary>
        private const int LINE_SIZE = 32;
        private const string BENEFIT_BALANCE = "WIC Benefit Balance";
        private const string BEGINNING_BALANCE = "WIC Beginning Balance";
        private const string ENDING_BALANCE = "WIC Ending Balance";
        private const string UTILIZATION_RECEIPT = "WIC Utilization Receipt";
        private const string CASHIER_RECEIPT = "Cashier Receipt";

        /// <summary>
        /// Status codes returned by StmPrinterControl calls. InitPrinter and PrintString compare
        /// results against PRINTER_OK, and PrintString reports PRINTER_ERROR_SERIAL_DATA as an
        /// out-of-paper error.
        /// </summary>
        public const int PRINTER_OK = 999;
        public const int PRINTER_ERROR = 1000;
        public const int PRINTER_ERROR_POWERON = 1001;
        public const int PRINTER_ERROR_POWEROFF = 1002;
        public const int PRINTER_ERROR_SERIAL_OPEN = 1010; //OpenPort
        public const int PRINTER_ERROR_SERIAL_CLOSE = 1011; //ClosePort
        public const int PRINTER_ERROR_SERIAL_CLEAR = 1012; //ClearBuffer
        public const int PRINTER_ERROR_SERIAL_DATA = 1013; //TXDATA
        public const int PRINTER_ERROR_FILE_SETTING = 1014;
        public const int PRINTER_ERROR_BARCODE = 1015;

        public const int PRINTER_FONT = 2000;
        public const int PRINTER_FONT_NORMAL = 2000;
        public const int PRINTER_FONT_SMALL = 2001;
        public const int PRINTER_FONT_BOLD = 2002; // 굵게
        public const int PRINTER_FONT_UNDERLINE = 2003; // 밑줄
        public const int PRINTER_FONT_DOUBLEWIDTH = 2004;
        public const int PRINTER_FONT_DOUBLEHEIGHT = 2005;
        public const int PRINTER_FONT_INVERT = 2006;
        public const int PRINTER_FONT_FLIP = 2007;
        public const int PRINTER_FONT_ROTATE = 2008;
        public const int PRINTER_UNDERLINE = 2050; // 밑줄 코드 없음...
        public const int PRINTER_UNDERLINE_NONE = 2050;
        public const int PRINTER_UNDERLINE_NORMAL = 2051;
        public const int PRINTER_UNDERLINE_THICK = 2052;

        /// <summary>
        /// PrintCentered switches to PRINTER_ALIGN_CENTER for one line and then restores
        /// PRINTER_ALIGN_LEFT, so left alignment is the state every other line relies on.
        /// </summary>
        public const int PRINTER_ALIGN = 2100; // 왼쪽정렬 코드
        public const int PRINTER_ALIGN_LEFT = 2100;
        public const int PRINTER_ALIGN_CENTER = 2101;
        public const int PRINTER_ALIGN_RIGHT = 2102;

        public const int PRINTER_BARCODE = 2200;
        public const int PRINTER_BARCODE_W_UPCA = 65;
        public const int PRINTER_BARCODE_W_UPCE = 66;
        public const int PRINTER_BARCODE_W_JAN13 = 67;
        public const int PRINTER_BARCODE_W_JAN8 = 68;
        public const int PRINTER_BARCODE_W_CODE39 = 69;
        public const int PRINTER_BARCODE_W_ITF = 70;
        public const int PRINTER_BARCODE_W_CODEBAR = 71;
        public const int PRINTER_BARCODE_W_CODE93 = 72;
        public const int PRINTER_BARCODE_W_CODE128 = 73;

        public const int PRINTER_BARCODE_S_UPCA = 0;
        public const int PRINTER_BARCODE_S_UPCE = 1;
        public const int PRINTER_BARCODE_S_JAN13 = 2;
        public const int PRINTER_BARCODE_S_JAN8 = 3;
        public const int PRINTER_BARCODE_S_CODE39 = 4;
        public const int PRINTER_BARCODE_S_ITF = 5;
        public const int PRINTER_BARCODE_S_CODEBAR = 6;

        public const int PRINTER_BARCODE_WIDTH = 2210;
        public const int PRINTER_BARCODE_WIDTH_THIN = 2210;
        public const int PRINTER_BARCODE_WIDTH_NORMAL = 2211;
        public const int PRINTER_BARCODE_WIDTH_THICK = 2212;
        public const int PRINTER_BARCODE_WIDTH_MORETHICK = 2213;
        public const int PRINTER_BARCODE_WIDTH_MOSTTHICK = 2214;
        public const int PRINTER_BARCODE_POSITION = 2220;
        public const int PRINTER_BARCODE_POSITION_NORMAL = 2220;
        public const int PRINTER_BARCODE_POSITION_ABOVE = 2221;
        public const int PRINTER_BARCODE_POSITION_BELOW = 2222;
        public const int PRINTER_BARCODE_POSITION_BOTH = 2223;

        public const int MAX_IMAGE_SIZE = 1024 * 1024;
        public const int PRINTER_IMAGE = 2300;
        public const int PRINTER_IMAGE_NORMAL = 2300;
        public const int PRINTER_IMAGE_DOUBLEWIDTH = 2301;
        public const int PRINTER_IMAGE_DOUBLEHEIGHT = 2302;
        public const int PRINTER_IMAGE_QUADRUPLE = 2303;
        public const int PRINTER_COUNTRY = 2400;
        public const int PRINTER_COUNTRY_USA = 2400;
        public const int PRINTER_COUNTRY_KOREA = 2411;
        /// <summary>
        /// InitPrinter selects this font for every job right after opening the port.
        /// </summary>
        public const int PRINTER_FONT_KS5601_32 = 2013; // 한국 16*32 폰트
        public const int PRINTER_FONT_KS5601_42 = 2012; // 한국 24*42 폰트

        /// <summary>
        /// Shared by all instances. Only PrintTerminalSettings writes to it, with one debug trace
        /// before each report section.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(ReceiptPrinter));

        /// <summary>
        /// Page order is header, title with masked PAN, benefit lines followed by the expiry notice
        /// for endDateToSpend, footer with transaction and trace numbers plus lane and merchant id,
        /// then trailer. InitPrinter runs before the try block, so if opening fails the exception
        /// propagates and ClosePrinter is not called.
        /// </summary>
        public void PrintWICBeginningBalance(Cashier cashier, DateTime transactionDate, int transactionNumber, int traceAuditNumber, WICAuthority wicAuthority, string PAN, DateTime firstDateToSpend, DateTime endDateToSpend, List<WICItemStructure> items)
        {
            Exception exception = null;
            TerminalSettings terminalSettings = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            this.InitPrinter();
            try
            {
                PrintHeader(terminalSettings);
                ReceiptPrinter.PrintTitle(BEGINNING_BALANCE, transactionDate, PAN);
                StartPrint();
                this.PrintLines(wicAuthority, items, new DateTime?(endDateToSpend));
                StartPrint();
                ReceiptPrinter.PrintFooter(cashier, new int?(transactionNumber), new int?(traceAuditNumber), terminalSettings.TerminalId, wicAuthority.MerchantID);
                this.PrintTrailer(terminalSettings);
                StartPrint();
            }
            catch (System.Exception ex)
            {
                exception = ex;
                // `throw ex` resets the stack trace; `exception` only tells ClosePrinter that an
                // error happened.
                throw ex;
            }
            finally
            {
                // Any exception from ClosePrinter is swallowed here, so a failed close cannot
                // replace the exception already being rethrown from the catch block.
                try
                {
                    this.ClosePrinter(exception != null);
                }
                catch
                {
                }
            }
        }

        public void PrintWICEndingBalance(Cashier cashier, DateTime transactionDate, int transactionNumber, int traceAuditNumber, WICAuthority wicAuthority, string PAN, DateTime? endDateToSpend, string errorMessage, List<WICItemStructure> items)
        {
            Exception exception = null;
            TerminalSettings terminalSettings = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            this.InitPrinter();
            try
            {
                PrintHeader(terminalSettings);
                ReceiptPrinter.PrintTitle(ENDING_BALANCE, transactionDate, PAN);
                StartPrint();
                // A non-empty errorMessage replaces the benefit lines with the message and a
                // "Balance is not available" notice. In that case no expiry line is printed, but
                // the footer still prints and reads wicAuthority.MerchantID.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    ReceiptPrinter.PrintCentered(errorMessage);
                    ReceiptPrinter.PrintCentered("** Balance is not available **");
                }
                else
                    this.PrintLines(wicAuthority, items, endDateToSpend);
                StartPrint();
                ReceiptPrinter.PrintFooter(cashier, new int?(transactionNumber), new int?(traceAuditNumber), terminalSettings.TerminalId, wicAuthority.MerchantID);
                StartPrint();
                this.PrintTrailer(terminalSettings);
                StartPrint();
            }
            catch (System.Exception ex)
            {
                exception = ex;
                throw ex;
            }
            finally
            {
                this.ClosePrinter(exception != null);
            }
        }

        /// <summary>
        /// Same page order as the balance receipts, but the body comes from PrintUtilizationLines.
        /// That method prints only items with positive units and, for each one, the per-line
        /// descriptions from UtilizationItem.GetLines.
        /// </summary>
        public void PrintUtilizationReceipt(Cashier cashier, DateTime transactionDate, int transactionNumber, int traceAuditNumber, WICAuthority wicAuthority, string PAN, DateTime firstDateToSpend, DateTime endDateToSpend, List<UtilizationItem> items, IEnumerable<TransactionItem> trxitems)
        {
            Exception exception = null;
            TerminalSettings terminalSettings = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            this.InitPrinter();
            try
            {
                PrintHeader(terminalSettings);
                StartPrint();
                ReceiptPrinter.PrintTitle(UTILIZATION_RECEIPT, transactionDate, PAN);
                StartPrint();
                this.PrintUtilizationLines(wicAuthority, items, trxitems, new DateTime?(endDateToSpend));
                StartPrint();
                ReceiptPrinter.PrintFooter(cashier, new int?(transactionNumber), new int?(traceAuditNumber), terminalSettings.TerminalId, wicAuthority.MerchantID);
                StartPrint();
                this.PrintTrailer(terminalSettings);
                StartPrint();
            }
            catch (System.Exception ex)
            {
                exception = ex;
                throw ex;
            }
            finally
            {
                this.ClosePrinter(exception != null);
            }
        }

        /// <summary>
        /// No transaction has taken place for this receipt, so the title uses the current
        /// WindowsCE.DateTime time, and the three-argument PrintFooter overload leaves out the
        /// transaction and trace lines.
        /// </summary>
        public void PrintWICBenefitBalance(Cashier cashier, WICAuthority wicAuthority, string PAN, DateTime firstDateToSpend, DateTime endDateToSpend, List<WICItemStructure> items)
        {
            Exception exception = null;
            TerminalSettings terminalSettings = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            this.InitPrinter();
            try
            {
                StartPrint();
                PrintHeader(terminalSettings);
                ReceiptPrinter.PrintTitle(BENEFIT_BALANCE, WindowsCE.DateTime.Now, PAN);
                StartPrint();
                this.PrintLines(wicAuthority, items, new DateTime?(endDateToSpend));
                StartPrint();
                ReceiptPrinter.PrintFooter(cashier, terminalSettings.TerminalId, wicAuthority.MerchantID);
                StartPrint();
                this.PrintTrailer(terminalSettings);
                StartPrint();
            }
            catch (System.Exception ex)
            {
                exception = ex;
                throw ex;
            }
            finally
            {
                this.ClosePrinter(exception != null);
            }
        }

        /// <summary>
        /// The int arguments convert implicitly to int? for PrintFooter. Because cardAcceptorId is
        /// null, the CAID line is left out of this receipt.
        /// </summary>
        public void PrintCashierReceipt(Cashier cashier, DateTime transactionDate, int transactionNumber, int traceAuditNumber, FoodBasket foodBasket, decimal surcharge)
        {
            Exception exception = null;
            TerminalSettings ts = RootWorkItem.Services.Get<RepositoryService>().CurrentTerminalSettings;
            InitPrinter();
            try
            {
                PrintHeader(ts);
                StartPrint();
                PrintTitle(CASHIER_RECEIPT, transactionDate);
                PrintTransactionLines(foodBasket.TransactionItems);
                StartPrint();
                // PrintTotals comes after all item lines, so its item count and amounts cover
                // every TransactionItem in the basket.
                PrintTotals(foodBasket, surcharge);
                PrintFooter(cashier, transactionNumber, traceAuditNumber, ts.TerminalId, null);
                PrintTrailer(ts);
                StartPrint();
            }
            catch (Exception ex)
            {
                exception = ex;
                throw ex;
            }
            finally
            {
                ClosePrinter(exception != null);
            }
        }

        /// <summary>
        /// InitPrinter sits inside the try block here, unlike in the receipt methods. If opening
        /// the printer fails, the finally block still issues the line feed and the close.
        /// </summary>
        public void PrintTerminalSettings()
        {
            try
            {
                RepositoryService repository = RootWorkItem.Services.Get<RepositoryService>();
                TerminalSettings terminalSettings = repository.CurrentTerminalSettings;
                UserSettingsService usersettings = RootWorkItem.Services.Get<UserSettingsService>();
                InitPrinter();
                logger.Debug("PrintTerminalSettings printheader");
                PrintLine('=');
                PrintCentered("Terminal Settings Report");
                PrintLine('=');
                logger.Debug("PrintTerminalSettings Device SN");
                // The key is printed with an empty value, so this emits "Device SN: " on its own
                // line, and the formatted serial follows on the next line.
                PrintKeyValue("Device SN", "");
                // The ID is split as 8-4-4-4-rest characters. A 32-character ID prints as groups
                // of 8, 4, 4, 4 and 12. Substring throws ArgumentOutOfRangeException if the ID has
                // fewer than 20 characters.
                String terminalCode = usersettings.PreferencesSettings.TerminalID;
                logger.Debug("PrintTerminalSettings ParseSN SN");
                PrintString(String.Format("{0}-{1}-{2}-{3}-{4}",
                    terminalCode.Substring(0,8),
                    terminalCode.Substring(8,4),
                    terminalCode.Substring(12,4),
                    terminalCode.Substring(16,4),
                    terminalCode.Substring(20)));
                logger.Debug("PrintTerminalSettings OS Version");
                logger.Debug("PrintTerminalSettings Soft Version");
                PrintKeyValue("Soft Version", ApplicationHelper.GetSoftwareVersion());
                logger.Debug("PrintTerminalSettings Terminal Date");
                // Two clocks are printed side by side: System.DateTime.Now under "Terminal Date"
                // and WindowsCE.DateTime.Now under "OS Date".
                PrintKeyValue("Terminal Date", System.DateTime.Now.ToString("MM/dd/yyyy HH:mm"));
                logger.Debug("PrintTerminalSettings OS Date");
                PrintKeyValue("OS Date", WindowsCE.DateTime.Now.ToString("MM/dd/yyyy HH:mm"));
                StartPrint();
                PrintLine('-');
                // Store details are printed only when settings exist and are not empty; otherwise
                // the report ends with "Not yet synchronized".
                if (terminalSettings != null && !terminalSettings.IsEmpty)
                {
                    logger.Debug("PrintTerminalSettings Store Id");
                    PrintKeyValue("Store Id", terminalSettings.SiteId.ToString());
                    logger.Debug("PrintTerminalSettings Store Name");
                    PrintKeyValue("Store Name", terminalSettings.StoreName);
                    logger.Debug("PrintTerminalSettings Lane #");
                    PrintKeyValue("Lane #", terminalSettings.TerminalId);
                    logger.Debug("PrintTerminalSettings WIC Keys");
                    PrintKeyValue("WIC Keys", terminalSettings.TestKeys ? "Test Keys" : "Prod Keys");
                    logger.Debug("PrintTerminalSettings WIC Mode");
                    if (terminalSettings.GetMode() == TerminalSettings.ModeEnum.Training)
                        PrintKeyValue("WIC Mode", "Training");
                    else if (terminalSettings.GetMode() == TerminalSettings.ModeEnum.Certification)
                        PrintKeyValue("WIC Mode", "Certification");
                    else
                        PrintKeyValue("WIC Mode", "Normal");
                    logger.Debug("PrintTerminalSettings Sync Date");
                    if (terminalSettings.LastSynchronizationTime != null)
                        PrintKeyValue("Last Sync", terminalSettings.LastSynchronizationTime.Value.ToString("MM/dd/yyyy HH:mm"));
                    else
                        PrintKeyValue("Last Sync", "-");
                    logger.Debug("PrintTerminalSettings Next Trx");
                    // The "000" format pads to at least three digits, so transaction 7 prints as
                    // "007" and 1234 as "1234".
                    PrintKeyValue("Next Trx #", usersettings.TransactionsSettings.CurrentTrxNumber.ToString("000"));
                    StartPrint();
                    logger.Debug("PrintTerminalSettings WIC Files");
                    PrintString("WIC Files:");
                    // Prints two lines per WIC authority, keyed by its BIN: the last APL file name
                    // and the last HCL file name.
                    foreach (var wicAuthority in repository.GetWICAuthorities())
                    {
                        PrintKeyValue(string.Format("{0} APL", wicAuthority.BIN), wicAuthority.LastAPLFile);
                        PrintKeyValue(string.Format("{0} HCL", wicAuthority.BIN), wicAuthority.LastHCLFile);
                    }
                    StartPrint();
                    PrintLine(' ');
                    PrintLine(' ');
                    PrintLine(' ');
                    StartPrint();
                }
                else
                {
                    PrintString("Not yet synchronized");
                    StartPrint();
                }
            }
            finally
            {
                // These two feeds come on top of the three that ClosePrinter adds. Passing true
                // makes the report always wait for printing to complete before the port is closed.
                StmPrinterControl.PrinterLineFeed(2);
                ClosePrinter(true);
            }
        }

        /// <summary>
        /// Lists one cashier's transactions grouped by calendar date, with a subtotal per date and
        /// a grand total. Only transactions with a positive TransactionAmount are counted. The
        /// caller supplies the repository and terminal settings instead of this method fetching
        /// them from services.
        /// </summary>
        public void PrintCashierTransactions(string cashierNumber, RepositoryService repository, TerminalSettings terminalSettings)
        {
            InitPrinter();
            try
            {
                PrintLine('=');
                PrintCentered("Transactions Report");
                PrintLine('=');
                PrintKeyValue("Date/Time", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));
                PrintKeyValue("Store Name", terminalSettings.StoreName);
                PrintKeyValue("Lane", terminalSettings.TerminalId);
                PrintKeyValue("Cashier#", cashierNumber);
                PrintLine('-');
                PrintCentered("Transactions");
                StartPrint();

                var numberOfTransactions = 0;
                var numberOfTotalTransactions = 0;
                decimal totalAmount = 0;
                decimal totalOfTotalAmount = 0;
                // Holds the date of the group being printed. It stays null until the first
                // matching transaction, so null at the end means nothing matched and "No records
                // found" is printed.
                DateTime? currentDate = null;
                foreach (Transaction transaction in repository.ReadTransactions())
                {
                    if (transaction.CashierNumber.Equals(cashierNumber)
                        && transaction.TransactionAmount.HasValue && transaction.TransactionAmount.Value > 0)
                    {
                        // A new group starts whenever the date differs from the previous matching
                        // record. Only consecutive records are merged, so a date that appears
                        // again later in ReadTransactions' order gets a second group with its own
                        // subtotal.
                        if (!currentDate.HasValue || !currentDate.Value.Equals(transaction.TransactionDate.Date))
                        {
                            // The subtotal of the finished group is printed only when there was a
                            // previous group. The very first transaction therefore goes straight
                            // to the date header.
                            if (currentDate.HasValue)
                            {
                                PrintLine('*');
                                PrintCentered(String.Format("Total: {0}", currentDate.Value.ToString("MM/dd/yyyy")));
                                PrintLine(' ');
                                PrintKeyValue("# Transactions", numberOfTransactions.ToString());
                                PrintKeyValue("Total Amount", totalAmount.ToString("$ 0.00"));
                                PrintLine(' ');
                                PrintLine(' ');
                            }
                            numberOfTransactions = 0;
                            totalAmount = 0;
                            currentDate = transaction.TransactionDate.Date;
                            PrintKeyValue("Date", currentDate.Value.ToString("MM/dd/yyyy"));
                            PrintLine('-');
                            // The 11 spaces put "#" in column 12, matching the 12-wide trace
                            // number printed in each row below.
                            PrintString("           # Time     Amount");
                            PrintLine('-');
                            StartPrint();
                        }
                        // A row reads trace number right-aligned in 12 columns, then time, then
                        // amount. For example, trace 4521 at 14:03:09 for 12.5 prints "
                        // 4521 14:03:09 $  12.50"; the "$  0.00" format writes the dollar sign and
                        // two spaces literally.
                        PrintString(String.Format("{0} {1} {2}", transaction.TraceAuditNumber.ToString().PadLeft(12),
                            transaction.TransactionDate.ToString("HH:mm:ss"),
                            transaction.TransactionAmount.Value.ToString("$  0.00")));
                        numberOfTotalTransactions++;
                        numberOfTransactions++;
                        totalAmount += transaction.TransactionAmount.Value;
                        totalOfTotalAmount += transaction.TransactionAmount.Value;
                    }

                    if (numberOfTotalTransactions % 3 == 0)
                        StartPrint();
                }
                PrintLine('-');
                StartPrint();
                // The last group never meets a date change inside the loop, so its subtotal is
                // printed here, followed by the totals across all dates.
                if (currentDate.HasValue)
                {
                    PrintLine('*');
                    PrintCentered(String.Format("Total: {0}", currentDate.Value.ToString("MM/dd/yyyy")));
                    PrintLine(' ');
                    PrintKeyValue("# Transactions", numberOfTransactions.ToString());
                    PrintKeyValue("Total Amount", totalAmount.ToString("$ 0.00"));

                    PrintLine(' ');
                    PrintLine(' ');

                    PrintCentered("*** Total ***");
                    PrintLine(' ');
                    PrintKeyValue("# Transactions", numberOfTotalTransactions.ToString());
                    PrintKeyValue("Total Amount", totalOfTotalAmount.ToString("$ 0.00"));
                    PrintLine('*');
                }
                else
                {
                    PrintCentered("No records found");
                }
                PrintLine(' ');
                PrintLine(' ');
                PrintLine(' ');
                StartPrint();
            }
            finally
            {
                ClosePrinter(true);
            }
        }

        /// <summary>
        /// Prints fixed-layout total lines: 5 prefix characters, an 18-column label, a space, and a
        /// 6-column amount, 30 columns in all. PadLeft does not truncate, so amounts wider than 6
        /// characters push the line past that width.
        /// </summary>
        private void PrintTotals(FoodBasket foodBasket, decimal surcharge)
        {
            PrintLine(' ');
            PrintLine('=');
            PrintLine(' ');
            StartPrint();
            PrintString(string.Format("     {0} {1}", "TAX".PadRight(18), "  0.00"));
            // BALANCE is the WIC amount plus the split amount paid by other tender, and it is
            // marked with five asterisks instead of spaces. TAX and CHANGE are always printed as
            // 0.00.
            PrintString(string.Format("*****{0} {1}", "BALANCE".PadRight(18), (foodBasket.TransactionAmount + foodBasket.SplittedAmount).ToString("0.00").PadLeft(6)));
            // The surcharge is a fraction shown as a percentage: 0.05 prints "COST PLUS 5.00%".
            // The surcharge line and the extra TOTAL line appear only when surcharge is above
            // zero.
            if (surcharge > 0)
            {
                PrintString(string.Format("     {0} {1}", string.Format("COST PLUS {0}%", (surcharge * 100).ToString("0.00")).PadRight(18), foodBasket.SurchargeAmount.ToString("0.00").PadLeft(6)));
                PrintString(string.Format("     {0} {1}", "TOTAL".PadRight(18), (foodBasket.TransactionAmount + foodBasket.SurchargeAmount).ToString("0.00").PadLeft(6)));
            }
            // The WIC line always includes SurchargeAmount. OTHER TENDER shows the split part, so
            // without a surcharge WIC plus OTHER TENDER equals BALANCE.
            PrintString(string.Format("     {0} {1}", "WIC".PadRight(18), (foodBasket.TransactionAmount + foodBasket.SurchargeAmount).ToString("0.00").PadLeft(6)));
            PrintString(string.Format("     {0} {1}", "OTHER TENDER".PadRight(18), foodBasket.SplittedAmount.ToString("0.00").PadLeft(6)));
            PrintString(string.Format("     {0} {1}", "CHANGE".PadRight(18), "  0.00"));
            StartPrint();
            // Voided units are subtracted per item, so an item sold 3 times with 1 void counts as
            // 2.
            PrintString(string.Format("TOTAL NUMBER OF ITEMS SOLD: {0}", foodBasket.TransactionItems.Sum(i => i.Multiplier - i.VoidMultiplier)));
            StartPrint();
        }

        private void PrintTransactionLines(IEnumerable<TransactionItem> items)
        {
            int counter = 0;
            foreach (TransactionItem i in items)
            {
                PrintTransactionLine(i);
                counter++;
                if (counter % 3 == 0)
                    StartPrint();
            }
        }

        /// <summary>
        /// Wraps the description at 22 characters (offset 10) so that the padded first line, a
        /// 7-wide amount and " W" fill 32 columns. Any continuation lines follow unindented.
        /// </summary>
        private static void PrintTransactionLine(TransactionItem item)
        {
            var descLines = ParseLargeString(item.StoreItemDescription.Trim(), 10);
            // When the item is not voided, the split amount is taken out of the unit price before
            // multiplying. For example, price 3.50, split 1.00 and multiplier 2 print 5.00 here,
            // and the split line further down shows 2.00 F. When VoidMultiplier is nonzero, the
            // full price is used.
            PrintString(String.Format("{0} {1} W", descLines[0].PadRight(22),
                ((item.ItemPrice - (item.VoidMultiplier == 0 ? item.SplittedAmount : 0))*item.Multiplier).ToString("0.00").PadLeft(7)));
            descLines.Skip(1).ForEach(l => PrintString(l));
            if (item.Multiplier > 1)
                PrintString(string.Format("{0} @ {1}", item.Multiplier, item.ItemPrice.ToString("0.00")));
            if (item.VoidMultiplier > 0)
            {
                // Void lines carry the "V " prefix, so the description is rewrapped at 20
                // characters (offset 12) and the amount is negated. For example, price 3.50 with 2
                // voids prints -7.00.
                descLines = ParseLargeString(item.StoreItemDescription.Trim(), 12);
                PrintString(string.Format("V {0} {1} W", descLines[0].PadRight(20),
                    (item.ItemPrice*item.VoidMultiplier*-1).ToString("0.00").PadLeft(7)));
                descLines.Skip(1).ForEach(l => PrintString(l));
                if (item.VoidMultiplier > 1)
                    PrintString(string.Format("{0} @ {1}", item.VoidMultiplier,
                        item.ItemPrice.ToString("0.00")));
            }
            else if (item.SplittedAmount > 0) 
            {
                PrintString(string.Format("{0} {1} F", descLines[0].PadRight(22), 
                    (item.SplittedAmount*item.Multiplier).ToString("0.00").PadLeft(7)));
                descLines.Skip(1).ForEach(l => PrintString(l));
            }
        }

        /// <summary>
        /// The trailer is followed by three blank lines. When the current trailer is null or empty,
        /// nothing is printed at all.
        /// </summary>
        private void PrintTrailer(TerminalSettings ts)
        {
            if (!string.IsNullOrEmpty(ts.GetCurrentTrailer()))
            {
                PrintString(ts.GetCurrentTrailer());
                PrintString(" ");
                PrintString(" ");
                PrintString(" ");
            }
        }

        /// <summary>
        /// Passes null transaction and trace numbers, so those two lines are left out of the
        /// footer.
        /// </summary>
        private static void PrintFooter(Cashier cashier, string laneID, string cardAcceptorId)
        {
            PrintFooter(cashier, null, null, laneID, cardAcceptorId);
        }

        /// <summary>
        /// Labels are padded so that every colon sits in column 10, lining up the values. Lines for
        /// a missing transaction or trace number, or an empty lane id or card acceptor id, are
        /// skipped.
        /// </summary>
        private static void PrintFooter(Cashier cashier, int? transactionNumber, int? traceAuditNumber, string laneId, string cardAcceptorId)
        {
            PrintLine(' ');
            PrintLine(' ');
            PrintLine('=');
            PrintString(String.Format("Cashier #: {0}", cashier.CashierNumber));
            if (transactionNumber.HasValue)
                PrintString(String.Format("  Trans #: {0}", transactionNumber));
            if (traceAuditNumber.HasValue)
                PrintString(String.Format("  Trace #: {0}", traceAuditNumber));
            if(!string.IsNullOrEmpty(laneId))
                PrintString(String.Format("  Lane Id: {0}", laneId));
            if (!string.IsNullOrEmpty(cardAcceptorId))
                PrintString(String.Format("     CAID: {0}", cardAcceptorId));
            PrintLine(' ');
            PrintLine(' ');
            PrintLine(' ');
        }
        
        /// <summary>
        /// Passes no expiry date, so the expiry notice is not printed.
        /// </summary>
        private void PrintLines(WICAuthority wicAuthority, List<WICItemStructure> items)
        {
            PrintLines(wicAuthority, items, null);
        }

        /// <summary>
        /// Items with zero or negative Units are skipped. Unlike PrintLines, this method prints no
        /// "No WIC Benefits Available" line when nothing remains.
        /// </summary>
        private void PrintUtilizationLines(WICAuthority wicAuthority, List<UtilizationItem> items, IEnumerable<TransactionItem> trxitems, DateTime? endDateToSpend)
        {
            RepositoryService repository = RootWorkItem.Services.Get<RepositoryService>();
            int count = 0;
            items.Where(i => i.Units > 0)
                .ForEach(i =>
                {
                    // The BEN record is looked up by category code followed by subcategory code.
                    // When no record is found, the unit is blank and the description reads
                    // "unknown item".
                    var ben = new BENRecord {CatSubcatCode = string.Format("{0}{1}", i.CategoryCode, i.SubCategoryCode)};
                    ben = repository.SearchBENRecord(ben, wicAuthority);
                    var nombreUnidad = ben != null ? ben.BenefitUnit.Trim() : "";
                    // The unit name is forced to exactly 6 characters. The amount (6), unit (6)
                    // and two spaces then make a 14-column prefix, which matches the wrap offset
                    // of 14 and the 14-space indent of continuation lines.
                    if (nombreUnidad.Length > 6)
                    {
                        nombreUnidad = nombreUnidad.Substring(0, 6);
                    }
                    else if (nombreUnidad.Length < 6)
                    {
                        nombreUnidad = nombreUnidad.PadRight(6);
                    }

                    var descLines = ParseLargeString(ben == null ? "unknown item" : ben.SubcategoryDescription.Trim(), 14);

                    PrintString(string.Format("{0} {1} {2}",
                        i.Units.ToString("0.00").PadLeft(6), nombreUnidad, descLines[0]));
                    descLines.Skip(1).ForEach(str => PrintString(string.Format("{0}{1}", " ".PadLeft(14), str)));

                    var lines = new List<string>();
                    // The lines list is created per item, so duplicate descriptions are suppressed
                    // only within one item's lines.
                    i.GetLines().ForEach(l =>
                        {
                            var desc = l.Descripcion.Trim();
                            // Category "19" lines are printed every time and each one carries its
                            // amount, indented to the same 14 columns. For other categories, each
                            // distinct description is printed once with no amount.
                            if (i.CategoryCode == "19")
                            {
                                descLines = ParseLargeString(desc, 14);
                                PrintString(string.Format("{0} {1} {2}", " ".PadLeft(6), l.Amount.ToString("0.00").PadLeft(6), descLines[0]));
                                if (descLines.Length > 1)
                                    descLines.Skip(1).ForEach(d => 
                                        PrintString(string.Format("{0}{1}", " ".PadLeft(14), d)));
                            }
                            else if (!lines.Contains(desc))
                            {
                                descLines = ParseLargeString(desc, 14);
                                descLines.ForEach(d =>
                                        PrintString(string.Format("{0}{1}", " ".PadLeft(14), d)));
                                lines.Add(desc);
                            };
                        });

                    count++;
                    if (count % 3 == 0)
                        StartPrint();
                });

            StartPrint();
            if (endDateToSpend.HasValue)
            {
                PrintLine(' ');
                PrintString(string.Format("These benefits expire at "));
                PrintString(string.Format("MIDNIGHT on {0}", endDateToSpend.Value.ToString("MM/dd/yyyy")));
            }
        }

        /// <summary>
        /// Prints one line per item, including items with zero units, and runs the same BEN lookup
        /// and 6-character unit formatting as PrintUtilizationLines. The fallback message appears
        /// only when the list is empty.
        /// </summary>
        private void PrintLines(WICAuthority wicAuthority, List<WICItemStructure> items, DateTime? endDateToSpend)
        {
            RepositoryService repository = RootWorkItem.Services.Get<RepositoryService>();
            int count = 0;
            foreach (WICItemStructure i in items)
            {
                var ben = new BENRecord {CatSubcatCode = string.Format("{0}{1}", i.CategoryCode, i.SubCategoryCode)};
                ben = repository.SearchBENRecord(ben, wicAuthority);
                var nombreUnidad = ben != null ? ben.BenefitUnit.Trim() : "";
                if (nombreUnidad.Length > 6)
                {
                    nombreUnidad = nombreUnidad.Substring(0, 6);
                }
                else if (nombreUnidad.Length < 6)
                {
                    nombreUnidad = nombreUnidad.PadRight(6);
                }

                var descLines = ParseLargeString(ben == null ? "unknown item" : ben.SubcategoryDescription.Trim(), 14);

                PrintString(string.Format("{0} {1} {2}",
                                          i.Units.ToString("0.00").PadLeft(6), nombreUnidad, descLines[0]));
                descLines.Skip(1).ForEach(str => PrintString(string.Format("{0}{1}", " ".PadLeft(14), str)));
                count++;
                if (count % 3 == 0)
                    StartPrint();
            }
            if (count == 0)
                PrintCentered("No WIC Benefits Available");
            if (endDateToSpend.HasValue)
            {
                PrintLine(' ');
                PrintString(string.Format("These benefits expire at "));
                PrintString(string.Format("MIDNIGHT on {0}", endDateToSpend.Value.ToString("MM/dd/yyyy")));
            }
        }

        /// <summary>
        /// Splits value into pieces of LINE_SIZE - offset characters. The result always has at
        /// least one element, so callers can index [0] safely. For example, 26 characters with
        /// offset 10 give a 22-character piece followed by a 4-character piece. An empty or null
        /// value returns one empty string.
        /// </summary>
        private static String[] ParseLargeString(String value, int offset)
        {
            var output = new List<String>();
            if (String.IsNullOrEmpty(value))
            {
                output.Add(String.Empty);
                return output.ToArray();
            }
            // Text that fits (length + offset below 32) is returned whole. Text where length +
            // offset equals exactly 32 also ends up as a single piece, because the loop condition
            // below is a strict greater-than.
            if (value.Length + offset < LINE_SIZE)
            {
                output.Add(value);
                return output.ToArray();
            }
            String tmp = value;
            while (tmp.Length+offset > LINE_SIZE)
            {
                output.Add(tmp.Substring(0, LINE_SIZE-offset));
                tmp = tmp.Remove(0, LINE_SIZE-offset);
            }
            if (tmp.Length > 0)
                output.Add(tmp);
            return output.ToArray();
        }

        private static void PrintTitle(String title, DateTime transactionDate)
        {
            PrintTitle(title, transactionDate, null);
        }

        private static void PrintTitle(String title, DateTime transactionDate, String PAN)
        {
            PrintLine('=');
            PrintCentered(title);
            // The 12-hour hh with tt prints times like "02:05 PM".
            PrintString(transactionDate.ToString("MM/dd/yyyy hh:mm tt"));
            if (!string.IsNullOrEmpty(PAN))
                PrintPAN(PAN);
            PrintLine(' ');
            PrintLine(' ');
        }

        /// <summary>
        /// Keeps only the last four digits. A 16-digit PAN prints 9 padded asterisks, then "***",
        /// then the last four, 16 characters in all. A PAN shorter than 7 characters makes PadLeft
        /// throw.
        /// </summary>
        private static void PrintPAN(string PAN)
        {
            PrintString(String.Format("PAN: {0}***{1}", "*".PadLeft(PAN.Length-7, '*'), PAN.Substring(PAN.Length-4, 4)));
        }

        /// <summary>
        /// The header is sent as a single string, so any line breaks in it come from the header
        /// text itself.
        /// </summary>
        private static void PrintHeader(TerminalSettings ts)
        {
            if (!string.IsNullOrEmpty(ts.GetCurrentHeader()))
                PrintString(ts.GetCurrentHeader());
        }

        /// <summary>
        /// PadLeft on a one-character string yields LINE_SIZE copies of car. A space therefore
        /// prints a blank line.
        /// </summary>
        private static void PrintLine(char car)
        {
            PrintString(car.ToString().PadLeft(LINE_SIZE, car));
        }

        /// <summary>
        /// Key and value share one line when the key, the value and ": " fit in 32 columns.
        /// Otherwise the key is printed with a colon and the value goes on the next line. Each part
        /// is printed without wrapping.
        /// </summary>
        private void PrintKeyValue(string key, string value)
        {
            if (key.Length + value.Length + 2 <= LINE_SIZE)
            {
                PrintString(String.Format("{0}: {1}", key, value));
            }
            else
            {
                PrintString(String.Format("{0}:", key));
                PrintString(value);
            }
        }

        private static void PrintCentered(String value)
        {
            StmPrinterControl.PrinterSetAlign(PRINTER_ALIGN_CENTER);
            PrintString(value);
            StmPrinterControl.PrinterSetAlign(PRINTER_ALIGN_LEFT);
        }

        /// <summary>
        /// The font is set before the open result is checked. Any result other than PRINTER_OK
        /// throws ApplicationException. The receipt methods call this before their try block, so no
        /// close follows a failed open in those methods.
        /// </summary>
        private void InitPrinter()
        {
            uint result = StmPrinterControl.PrinterOpen();

            StmPrinterControl.PrinterSetFontLang(PRINTER_FONT_KS5601_32);
            if (result != PRINTER_OK)
                throw new ApplicationException("Printer not initialized");
        }

        /// <summary>
        /// The three line feeds come before the close. The receipt methods pass true only when an
        /// exception was caught, while both report methods always pass true to wait for completion.
        /// </summary>
        private void ClosePrinter(bool waitComplete)
        {
            StmPrinterControl.PrinterLineFeed(3);
            if (waitComplete)
                StmPrinterControl.PrinterWaitComplete();
            StmPrinterControl.PrinterClose();
        }

        void StartPrint()
        {
        }

        /// <summary>
        /// Each call sends one line terminated with CRLF. Code PRINTER_ERROR_SERIAL_DATA is
        /// reported as out of paper, and any other non-OK code is reported with its number. The
        /// exception ends the current print job.
        /// </summary>
        static void PrintString(string value)
        {
            uint retCode = StmPrinterControl.PrinterPrint(value + "\r\n");
            if (retCode != PRINTER_OK)
            {
                if (retCode == PRINTER_ERROR_SERIAL_DATA)
                    throw new Exception("Printer error: Out of paper");
                else
                    throw new Exception(string.Format("STM Printer Error: {0}", retCode));
            }
        }
    }
}
