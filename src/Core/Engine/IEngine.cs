using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.Engine
{
    /// <summary>
    /// What the editor integration asks of the engine.
    /// </summary>
    public interface IEngine
    {
        void PerformCommand(string commandIdentifier, SelectionContext context);
    }
}
