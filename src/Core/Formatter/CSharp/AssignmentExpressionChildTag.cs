namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the parts of an assignment in the C# code tree.
    /// </summary>
    internal enum AssignmentExpressionChildTag
    {
        OpenSquare = 33,
        CloseSquare = 34,
        Infix = 256,
    }
}
