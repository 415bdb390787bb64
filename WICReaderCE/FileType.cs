/*
 * Lists kinds of card file; MasterFile equals Master (0), so Dedicated is 1.
 */
namespace WICReaderCE
{
    internal enum FileType
    {
        Master,
        MasterFile = Master,
        Dedicated,
        Elementary,
        Transparent,
        LinearFixed,
        LinearVariable
    }
}
