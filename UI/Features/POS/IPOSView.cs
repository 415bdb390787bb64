using System;

namespace UI.Features.POS
{
    /// <summary>
    /// A card screen as its presenter drives it.
    /// </summary>
    public interface IPOSView
    {
        void Initialize();

        void ShowOnStack();

        void LockUntilEnter();

        void Close();

        void ShowMessage(string title, string message);

        void ShowErrorMessage(string message, Exception ex);
    }
}
