namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The product's strip in the IDE's status bar: the errors the analysis found, whether the engine is
    /// busy, and whether exceptions wait to be reported. The application core shows it while a solution is open.
    /// </summary>
    public interface IProgressBarService
    {
        void Show();

        void Hide();
    }
}
