namespace Telerik.JustCode.CommonLanguageModel.Settings
{
    /// <summary>
    /// An analyzer whose results depend on settings: the digest changes when those settings change,
    /// and then the files it analyzed must be analyzed again.
    /// </summary>
    public interface ISupportsReanalysisDigestForSettings
    {
        long ComputeReanalysisDigestForSettings(UserSettingsObjectProvider settings);
    }
}
