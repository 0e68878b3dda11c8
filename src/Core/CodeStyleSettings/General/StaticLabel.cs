namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// A member that holds no value: an option page shows its metadata as a plain text line.
    /// </summary>
    public class StaticLabel
    {
    }
}
