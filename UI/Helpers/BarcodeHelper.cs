namespace UI.Helpers
{
    /// <summary>
    /// Check digits of typed UPC/EAN codes (the GS1 rule: weights 3 and 1 from the rightmost
    /// digit, and the digit that brings the sum to a multiple of 10).
    /// </summary>
    public static class BarcodeHelper
    {
        /// <summary>
        /// Of the 11 digits of a UPC-A code.
        /// </summary>
        public static int UPCA_CheckDigit(string digits)
        {
            return CheckDigit(digits);
        }

        /// <summary>
        /// Of 13 digits, making the 14-digit GTIN.
        /// </summary>
        public static int EAN13_CheckDigit(string digits)
        {
            return CheckDigit(digits);
        }

        private static int CheckDigit(string digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
                sum += (digits[digits.Length - 1 - i] - '0') * (i % 2 == 0 ? 3 : 1);
            return (10 - sum % 10) % 10;
        }
    }
}
