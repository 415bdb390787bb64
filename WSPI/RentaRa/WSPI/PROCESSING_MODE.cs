/*
 * Byte-backed processing modes; NORMAL and REDEMPTION share value 0x00, so they compare equal.
 */
namespace RentaRa.WSPI
{
    public enum PROCESSING_MODE : byte
    {
        REDEMPTION = 0x00,
        NORMAL = REDEMPTION,
        TRAINING = 0x01,
        CERTIFICATION = 0x02,
    }
}
