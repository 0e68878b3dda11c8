namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// A tag that the editor shows as an adornment drawn over its span (structural highlighting lines, colour hints).
    /// </summary>
    public interface IJustCodeAdornmentTag : IJustCodeTag
    {
    }
}
