namespace RentaRa.WSPI
{
    /// <summary>
    /// A benefit balance or a utilization: units of a food category and subcategory.
    /// </summary>
    public class WICItemStructure
    {
        public WICItemStructure(string categoryCode, string subCategoryCode, decimal units)
        {
            this.CategoryCode = categoryCode;
            this.SubCategoryCode = subCategoryCode;
            this.Units = units;
        }

        public string CategoryCode { get; set; }
        public string SubCategoryCode { get; set; }
        public decimal Units { get; set; }
    }
}
