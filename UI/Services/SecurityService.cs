using UI.Model;

namespace UI.Services
{
    /// <summary>
    /// Holds the cashier signed in, if any.
    /// </summary>
    public class SecurityService
    {
        public Cashier Cashier { get; set; }
    }
}
