namespace UI.Helpers
{
    /// <summary>
    /// The store as the participant's PIN screen names it, taken from the terminal settings.
    /// </summary>
    public class SummaryStoreInformation
    {
        public string StoreName { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }
    }
}
