namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Hands out the IDE's automation object, which is also its service provider.
    /// </summary>
    public interface IApplicationObjectProvider
    {
        object ApplicationObject { get; }
    }
}
