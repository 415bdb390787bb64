using UI.Infrastructure.GUI;

namespace UI.Features.Reports
{
    /// <summary>
    /// The reports menu.
    /// </summary>
    public class MainView : NavigableViewBase
    {
        public MainView()
        {
            SetNatigationKeys(NavigationKey.EscBack);
        }

        public void OnESC_Back()
        {
            CloseView();
        }
    }
}
