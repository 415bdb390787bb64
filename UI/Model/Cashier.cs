/*
 * Describes the cashier record kept by SimpleFileDB: three text fields, an emptiness test on the
 * number, and an order by number then password that lets a sign-in be matched against stored
 * cashiers.
 */
using SimpleFileDB;

namespace UI.Model
{
    public class Cashier : SimpleFileDBEntity<Cashier>
    {
        [PersistentFieldString("CashierNumber", 1, 10)]
        public string CashierNumber { get; set; }

        [PersistentFieldString("Name", 2, 30)]
        public string Name { get; set; }

        [PersistentFieldString("Password", 3, 10)]
        public string Password { get; set; }

        public override bool IsEmpty
        {
            get { return string.IsNullOrEmpty(CashierNumber); }
        }

        /// <summary>
        /// A sign-in matches a cashier with the same number and password.
        /// </summary>
        public override int CompareTo(Cashier other)
        {
            int result = string.CompareOrdinal(CashierNumber, other.CashierNumber);
            // Null passwords compare as empty, so a cashier stored with no password matches a
            // sign-in with an empty one.
            return result != 0 ? result : string.CompareOrdinal(Password ?? "", other.Password ?? "");
        }
    }
}
