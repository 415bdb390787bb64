/*
 * Return codes backed by ulong, where WSPI_OK is zero and every other name but its aliases is
 * nonzero; the numbering has gaps and runs into a separate high block.
 */
namespace RentaRa.WSPI
{
    public enum WSPI_RETURN_CODE : ulong
    {
        /// <summary>
        /// CORRECTLY_EXECUTED, APPROVED and ENTIRE_UTILIZATION_DEBITED equal this value, so a
        /// switch cannot list any two of them as separate cases, and ToString on zero may print any
        /// of the four names.
        /// </summary>
        WSPI_OK = 0UL,
        WSPI_ACCESS_DENIED = 1UL,
        WSPI_BAD_AID = 2UL,
        WSPI_BAD_PARAM = 4UL,
        WSPI_CARD_ABSENT = 5UL,
        WSPI_CARD_REMOVED = 6UL,
        WSPI_PIN_LOCKED = 10UL,
        WSPI_READ_ERROR = 11UL,
        WSPI_TIMEOUT_ERROR = 12UL,
        WSPI_UNKNOWN_ERROR = 14UL,
        WSPI_UNKNOWN_READER = 15UL,
        WSPI_UNKNOWN_CARD = 16UL,
        /// <summary>
        /// Numbering jumps here from 16 to 129, and casting a number that is not listed gives a
        /// value with no name.
        /// </summary>
        WSPI_INVALID_CATEGORY = 129UL,
        WSPI_INVALID_SUBCATEGORY = 130UL,
        WSPI_INVALID_UNIT = 131UL,
        WSPI_INSUFFICIENT_BALANCE = 132UL,
        WSPI_EXCEEDS_MAX_BALANCE = 133UL,
        WSPI_CARD_BLOCKED = 134UL,
        WSPI_BENEFITS_EXPIRED = 135UL,
        WSPI_BENEFITS_CONFLICT = 136UL,
        WSPI_ALREADY_APPLIED = 137UL,
        WSPI_INVALID_PIN = 144UL,
        WSPI_NOT_PERIOD_ON_CARD = 147UL,
        WSPI_CSNREAD_ERROR = 149UL,
        WSPI_CARDNUMREAD_ERROR = 150UL,
        WSPI_WICADMINREAD_ERROR = 151UL,
        WSPI_CRYPTOAUTH_ERROR = 152UL,
        WSPI_BIN_ERROR = 153UL,
        WSPI_GROCER_BLOCKED = 156UL,
        WSPI_PINALREADY_BLOCKED = 157UL,
        /// <summary>
        /// Codes from 36865 upward form a separate, higher block.
        /// </summary>
        WSPI_SETUP_ERROR = 36865UL,
        WSPI_NO_SESSION = 36880UL,
        WSPI_NO_CARDCONNECTION = 36881UL,
        WSPI_IRN_ERROR = 36882UL,
        WSPI_PAN_NOTREAD = 36883UL,
        WSPI_EXCEEDS_PIN_RETRY = 36885UL,
        WSPI_CARD_NOAUTH = 36886UL,
        WSPI_ENTER_PIN_CANCELLED = 36887UL,
        WSPI_INVALID_TRAINING_CARD = 36888UL,
        WSPI_SCODE_FAILURE = 36889UL,
        WSPI_ZERO_BENEFITS = 36890UL,
        WSPI_NO_BENEFITS = 36891UL,
        /// <summary>
        /// The names the program uses: the first three are success, the others it tests for.
        /// </summary>
        CORRECTLY_EXECUTED = WSPI_OK, APPROVED = WSPI_OK, ENTIRE_UTILIZATION_DEBITED = WSPI_OK,
        /// <summary>
        /// These continue that block after WSPI_NO_BENEFITS at 36891 and run to 36898, so each one
        /// is distinct from every code above.
        /// </summary>
        PARTIAL_UTILIZATION_DEBITED = 36892UL, MANUAL_INTERVENTION_REQUIRED = 36893UL,
        TWO_FAILURES_REQUIRE_EBT_VOUCHER = 36894UL, BAD_BIN = 36895UL, BIN_NOT_FOUND = 36896UL,
        CARDREADER_FAILURE = 36897UL, WIC_CARD_ERROR = 36898UL,
    }
}
