namespace Telerik.JustCode.Services.Theme
{
    /// <summary>
    /// Whether the IDE redraws images for its colour theme.
    /// </summary>
    public interface IImageThemingUtilities
    {
        bool SupportImageTheming { get; }
    }
}
