namespace UI.Services
{
    /// <summary>
    /// Synchronizes the terminal with the back office.
    /// </summary>
    public class SynchronizerService
    {
    }
}
