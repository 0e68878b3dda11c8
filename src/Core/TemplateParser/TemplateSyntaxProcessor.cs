namespace Telerik.JustCode.TemplateParser
{
    /// <summary>
    /// Tells the kind of a template from the variables its text holds.
    /// </summary>
    public static class TemplateSyntaxProcessor
    {
        /// <summary>
        /// The variable a surround template puts the selected statements in.
        /// </summary>
        private const string StatementSelectionVariable = "$STATEMENT_SELECTION$";

        /// <summary>
        /// The variable that marks the position of the new file in the text of a file template.
        /// </summary>
        private const string NewFileVariable = "$NEW_FILE$";

        public static bool IsSurroundTemplate(string text)
        {
            return text != null && text.Contains(StatementSelectionVariable);
        }

        public static bool IsFileTemplate(string text)
        {
            return text != null && text.Contains(NewFileVariable);
        }
    }
}
