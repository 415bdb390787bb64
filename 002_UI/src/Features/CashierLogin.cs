using UI.Infrastructure.GUI;

namespace UI.Features
{
    /// <summary>
    /// Cashier sign-in before a redemption or a balance inquiry.
    /// </summary>
    public class CashierLogin : NavigableViewBase
    {
        public enum Mode { Redemption, Balance }

        /// <summary>
        /// Where the cashier goes once signed in; set after the push.
        /// </summary>
        public Mode ToMode { get; set; }

        public CashierLogin()
        {
            SetNatigationKeys(NavigationKey.EscBack);
        }

        public void OnESC_Back()
        {
            CloseView();
        }
    }
}
