/*
 * Asks the employee, through a modal ScanItemForm, for the price and quantity of an item already
 * looked up, returning them or null when not confirmed. The OpenNETCF IoC container builds the
 * service and supplies the repository, and each call creates, shows and disposes its own dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using OpenNETCF.IoC;
using UI.Model;
using log4net;

namespace UI.Services.ScanItem
{
    public class ScanItemService
    {
        RepositoryService repository;

        [InjectionConstructor]
        public ScanItemService([ServiceDependency] RepositoryService repository)
        {
            this.repository = repository;
        }

        private static ILog logger = LogManager.GetLogger(typeof(ScanItemService));

        /// <summary>
        /// Shows a dialog that allows the employee to enter a price/quantity for the specified item.
        /// </summary>
        /// <param name="item">Item to scan that has already been retrieved from the repository</param>
        public ScanItemResult ScanItem(APLRecord aplRecord, Item item)
        {
            logger.Debug("ScanItem Start");

            ScanItemResult result = new ScanItemResult();
            var dialog = new ScanItemForm();

            // The item number is rounded to zero decimals, so 1234.00 shows as "1234"; the CVV
            // flag comes from the APL record.
            dialog.SetItem(Decimal.Round(item.ItemNumber, 0).ToString(), item.Description, item.SecondDescription, item.Price, item.RequirePriceEntry, item.ScaleMerchandise, aplRecord.IsCVV );
            

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    result.Price = dialog.Price;
                    result.Quantity = dialog.Quantity;
                }
                else
                {
                    // Any result other than OK gives null, so callers must check for it.
                    result = null;
                }

            dialog.Dispose();

            return result;
        }

        /// <summary>
        /// Filled only when the dialog returns OK.
        /// </summary>
        public class ScanItemResult
        {
            public decimal Price { get; set;}

            public int Quantity { get; set; }
        }


    }
}
