using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Syntax tags of the JavaScript code tree under the names of the new-line providers. The catch, finally and else blocks are the keywords that start them.
    /// </summary>
    internal static class SyntaxTags
    {
        public const int BLOCK_STATEMENT = JSTags.Block;
        public const int CATCH_BLOCK = JSTags.CatchKeyword;
        public const int ELSE_BLOCK = JSTags.ElseKeyword;
        public const int FINALLY_BLOCK = JSTags.FinallyKeyword;
        public const int IF_STATEMENT = JSTags.IfStatement;
        public const int SWITCH_STATEMENT = JSTags.SwitchStatement;
        public const int WHILE_STATEMENT = JSTags.WhileStatement;
    }
}
