namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// A part of the IDE side's user interface that the application initializes once it is composed.
    /// </summary>
    public interface IUIModule
    {
        void Initialize();
    }
}
