namespace Telerik.JustCode.StructuralHighlighting
{
    /// <summary>
    /// Where a structural line is drawn among the lines of its kind that start on the same line.
    /// </summary>
    public enum StructuralHighlightingType
    {
        FirstLineOfKind,
        NextLineOfKind,
        FirstOrNextLineOfKind
    }
}
