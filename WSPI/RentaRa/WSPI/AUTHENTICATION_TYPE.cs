/*
 * Lists authentication kinds as a ulong-backed enum whose only member, PIN, has value 0.
 */
namespace RentaRa.WSPI
{
    public enum AUTHENTICATION_TYPE : ulong
    {
        PIN,
    }
}
