namespace Telerik.JustCode.Settings.Options
{
    /// <summary>
    /// An option held in a collection of options (one per code marker group), shown on the page of its language.
    /// </summary>
    public interface ISubOption : ISettingsOption, IDeepCloneable
    {
        string Language { get; }

        string UIPageKey { get; }
    }
}
