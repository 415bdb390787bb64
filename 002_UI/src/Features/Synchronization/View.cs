using UI.Infrastructure.GUI;

namespace UI.Features.Synchronization
{
    /// <summary>
    /// Synchronization with the back office.
    /// </summary>
    public class View : NavigableViewBase
    {
        public View()
        {
            SetNatigationKeys(NavigationKey.EscBack);
        }

        public void OnESC_Back()
        {
            CloseView();
        }
    }
}
