namespace Telerik.JustCode.Formatter.CSharp
{
    /// <summary>
    /// Syntax tags of the C# code tree read by the initializer wrapping provider.
    /// </summary>
    internal enum CSharpSynthTags
    {
        OPEN_BRACE = 150,
        CLOSE_BRACE = 151,
        COMMA = 157,
        FIELD_INITIALIZER = 265,
    }
}
