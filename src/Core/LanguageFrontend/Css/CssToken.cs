namespace Telerik.JustCode.LanguageFrontend.Css
{
    /// <summary>
    /// A token of a CSS or LESS file: its tag, its offsets in the text (the end is exclusive) and whether
    /// whitespace or a comment comes before it.
    /// </summary>
    internal class CssToken
    {
        public int Tag;
        public int Start;
        public int End;
        public bool SpaceBefore;
    }
}
