namespace Telerik.JustCode.Services.Decompilation
{
    /// <summary>
    /// Decompiles the members that have no source, for the navigation to show them. The navigation
    /// receives it; none of its members is called yet.
    /// </summary>
    public interface IDecompilationService
    {
    }
}
