using System;
using System.Globalization;

namespace WICReaderCE.WICFiles
{
    /// <summary>
    /// The food-package access file (EFWICFPACCESS, one record): the grocer's lock and the
    /// hot-card mark, with their dates, and the authorization date. A date equal to the card's
    /// reference date means none.
    /// </summary>
    public class FoodPackageAccess : Record
    {
        public FoodPackageAccess(WicReader reader) : base("EFWICFPACCESS", 1)
        {
            this.WICReader = reader;
        }

        public WicReader WICReader { get; set; }

        public void Read()
        {
            Read(WICReader);
        }

        public void Update()
        {
            Write(WICReader);
        }

        /// <summary>
        /// A status code kept in BCD: 0x12 reads as 12.
        /// </summary>
        public ushort GrocerStatusReason
        {
            get { return ushort.Parse(getFieldValue("GROCER_STATUS_REASON"), CultureInfo.InvariantCulture); }
            set { setFieldValue("GROCER_STATUS_REASON", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public DateTime GrocerStatusDate
        {
            get { return GetDate("GROCER_STATUS_DATE"); }
            set { SetDate("GROCER_STATUS_DATE", value); }
        }

        /// <summary>
        /// Empty when the card is not hot-carded.
        /// </summary>
        public string HotCardReason
        {
            get { return getFieldValue("HOT_CARD_REASON").TrimStart('0'); }
            set { setFieldValue("HOT_CARD_REASON", value); }
        }

        public DateTime HotCardDate
        {
            get { return GetDate("HOT_CARD_DATE"); }
            set { SetDate("HOT_CARD_DATE", value); }
        }

        public DateTime AuthorizationDate
        {
            get { return GetDate("AUTHORIZATION_DATE"); }
        }
    }
}
