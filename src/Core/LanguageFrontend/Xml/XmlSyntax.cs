using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Xml
{
    /// <summary>
    /// Reads the values of the XML trees from the text of the file they were parsed from.
    /// </summary>
    public class XmlSyntax
    {
        /// <summary>
        /// The value of an attribute without its quotes; null when the attribute has no value.
        /// </summary>
        public string GetAttributeValueAsString(SyntaxTree ast, Node attribute)
        {
            Node value = ast.GetChildNodes(attribute).FirstOrDefault(child => ast.GetSyntaxTag(child) == XmlTags.AttributeValue);
            if (value == Node.None)
            {
                return null;
            }

            CodeSpan span = ast.GetCodeSpan(value);
            var text = new System.Text.StringBuilder();
            for (int line = span.StartLine; line <= span.EndLine; line++)
            {
                string content = ast.GetFile().GetLineContent(line);
                int start = line == span.StartLine ? span.StartColumn - 1 : 0;
                int end = line == span.EndLine ? span.EndColumn - 1 : content.Length;
                if (line > span.StartLine)
                {
                    text.Append('\n');
                }

                text.Append(content, start, System.Math.Max(0, System.Math.Min(end, content.Length) - start));
            }

            string quoted = text.ToString();
            if (quoted.Length >= 2 && (quoted[0] == '"' || quoted[0] == '\'') && quoted[quoted.Length - 1] == quoted[0])
            {
                return quoted.Substring(1, quoted.Length - 2);
            }

            return quoted;
        }
    }
}
