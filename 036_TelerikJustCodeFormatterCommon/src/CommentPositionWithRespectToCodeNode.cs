/*
 * Names where a comment lies relative to a code node: on any side, or on one given side.
 */
namespace Telerik.JustCode.Formatter.Common
{
    public enum CommentPositionWithRespectToCodeNode
    {
        AllSides,
        Left,
        Right,
        Top,
        Bottom
    }
}
