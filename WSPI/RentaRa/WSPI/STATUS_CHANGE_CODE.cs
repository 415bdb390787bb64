/*
 * Byte-backed status codes that run from OK at 0x00 to UNKNOWN at 0xFF.
 */
namespace RentaRa.WSPI
{
    public enum STATUS_CHANGE_CODE : byte
    {
        OK = 0x00,
        PIN_ALREADY_BLOCKED = 0x01,
        CSN_READ_FAILURE = 0x02,
        DFSYSTEM_READ_FAILURE = 0x03,
        CRYPT_AUTH_FAILURE = 0x04,
        DFWIC_READ_FAILURE = 0x05,
        SECRET_CODE_PRESENTATION_FAILURE = 0x06,
        BIN_NOT_AUTHORIZED = 0x07,
        INVALID_PIN_LOCK = 0x08,
        INVALID_DATA_VERSION = 0x09,
        /// <summary>
        /// Values jump from 0x09 to 0x10, that is from 9 to 16, so a byte from 10 to 15 cast to
        /// this enum has no name.
        /// </summary>
        FOOD_PRESCRIPTION_CONFLICT = 0x10,
        NO_FOOD_BENEFITS_AVAILABLE = 0x11,
        PIN_PRESENTATION_FAILURE = 0x12,
        CARD_HOTCARDED_BY_GROCER = 0x13,
        CARD_ALREADY_HOTCARDED = 0x14,
        PSAMERROR_CONEX_RECHAZADA = 0x15,
        INTERNAL_ERROR = 0x16,
        /// <summary>
        /// 0xFF is the largest value a byte can hold.
        /// </summary>
        UNKNOWN = 0xFF
    }
}
