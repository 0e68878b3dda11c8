namespace Telerik.JustCode.StructuralHighlighting
{
    /// <summary>
    /// How the lines of structural highlighting are drawn.
    /// </summary>
    public enum LineType
    {
        SingleVerticalLine,
        Double,
        Square,
        Rounded,
        DiagonalLines,
        HorizontalVerticalLines
    }
}
