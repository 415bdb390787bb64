using System;

namespace RentaRa.WSPI
{
    public class HotCardRecord
    {
        public String PAN { get; private set; }
        public DateTime EffectiveDate { get; private set; }
        public String MRC { get; private set; }

        // Hot Card Reason Codes
        private const String c3000 = "3000";
        private const String c3001 = "3001";
        private const String c3002 = "3002";
        private const String c3003 = "3003";

        // Lost and Stolen Card Reason Codes
        private const String c3700 = "3700";
        private const String c3701 = "3701";
        private const String c3702 = "3702";
        private const String c3703 = "3703";
        private const String c3704 = "3704";
        private const String c3705 = "3705";
        private const String c3706 = "3706";
        private const String c3707 = "3707";

        public HotCardRecord(String pan, DateTime effectiveDate, String mrc)
        {
            this.PAN = pan;
            this.EffectiveDate = effectiveDate;
            this.MRC = mrc;
        }

        /// <summary>
        /// Returns true when the MRC is one of 3000, 3001, 3003, 3700, 3702, 3703 or 3704, and for
        /// any MRC when the card was authorized on or before the effective date and today is past
        /// it. Only calendar dates are compared; time of day is ignored.
        /// </summary>
        public Boolean LockCard(DateTime authorizationDate)
        {
            // If the authorization date is after the Effective Date and the MRC
            //      is in our list the card should be locked.
            if (authorizationDate.Date > this.EffectiveDate.Date)
            {
                // Authorization is later than the effective date, so only the reason code decides
                // the result.
                if (c3000.Equals(this.MRC) || c3001.Equals(this.MRC)
                    || c3003.Equals(this.MRC) || c3700.Equals(this.MRC)
                    || c3702.Equals(this.MRC) || c3703.Equals(this.MRC)
                    || c3704.Equals(this.MRC))
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (WindowsCE.DateTime.Now.Date < this.EffectiveDate.Date)
            {
                if (c3000.Equals(this.MRC) || c3001.Equals(this.MRC)
                    || c3003.Equals(this.MRC) || c3700.Equals(this.MRC)
                    || c3702.Equals(this.MRC) || c3703.Equals(this.MRC)
                    || c3704.Equals(this.MRC))
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (WindowsCE.DateTime.Now.Date == this.EffectiveDate.Date)
            {
                if (c3000.Equals(this.MRC) || c3001.Equals(this.MRC)
                    || c3003.Equals(this.MRC) || c3700.Equals(this.MRC)
                    || c3702.Equals(this.MRC) || c3703.Equals(this.MRC)
                    || c3704.Equals(this.MRC))
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Otherwise, return true and hotcard the card.
            return true;
        }
    }
}
