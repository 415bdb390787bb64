namespace WICReaderCE.Controllers.Comparer
{
    /// <summary>
    /// A field whose value differs between two compared objects (IWICDataComparer).
    /// </summary>
    internal class Difference
    {
    }
}
