using Telerik.JustCode.Settings.Collections;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// The ignored problems of one file.
    /// </summary>
    public class IgnoredProblemsSet : StringSet
    {
    }
}
