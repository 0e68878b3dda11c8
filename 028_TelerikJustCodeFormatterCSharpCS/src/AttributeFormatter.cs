/*
 * Adds, on top of base attribute formatting, a break between consecutive attributes when the
 * AttributesOnSingleLine new-line setting is on, handling both attributes inside one list and the
 * gap between adjacent attribute lists.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>
    /// A formatter for formatting the attributes
    /// </summary>
    internal class AttributeFormatter : CSCodeSegmentFormatter
    {
        /// <summary>
        /// Constructs AttributeFormatter
        /// </summary>
        /// <param name="model">The Language model</param>
        /// <param name="formatter">The formatter</param>
        public AttributeFormatter(Model model, CSCodeFormatter formatter) 
            : base(model, formatter)
        {

        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            base.Format(ast, maintainer, node);

            var currentSettings = CurrentSettings;
            // The setting value is cast to bool, so when it is off only base formatting applies.
            if ((bool) currentSettings.NewLines.AttributesOnSingleLine)
            {
                Node nextSibling = ast.GetRightSisterNode(node);

                if (nextSibling != Node.None)
                {
                    EnsureWrapIfNot(ast, maintainer, node, nextSibling);
                }
                else
                {
                    // For the last attribute of a list, the check moves up to its parent list and
                    // compares it with the next list instead.
                    var attributeList = ast.GetParentNode(node);

                    var nextAttributeList = ast.GetRightSisterNode(attributeList);

                    // Synthetic sister nodes are skipped so the next real attribute list is found;
                    // if none remains, nothing is wrapped.
                    while (ast.IsSyntheticNode(nextAttributeList))
                    {
                        nextAttributeList = ast.GetRightSisterNode(nextAttributeList);
                    }

                    if (nextAttributeList != Node.None)
                    {
                        EnsureWrapIfNot(ast, maintainer, attributeList, nextAttributeList);
                    }
                }
            }
        }
    }
}
