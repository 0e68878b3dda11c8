/*
 * Formats and learns the layout of XML start tags. Format reads the attribute-formatting option
 * from the current settings and either wraps each pair of neighbouring attributes onto separate
 * lines or unwraps them onto one line, then drops the text between the tag's last two children.
 * Learn infers that option, and whether continuation lines align with the first attribute, from
 * existing code by comparing attribute lines and columns. Indent shifts the continuation lines of
 * a multi-line start tag, then always delegates to the base formatter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Xml.SegmentFormatters
{
    class StartTagFormatter : XmlCodeSegmentFormatter
    {
        /// <summary>
        /// Children whose syntax tag equals this value are the ones GetAttributes and
        /// GetFirstAttribute treat as attributes.
        /// </summary>
        private const int AttributeSyntaxTag = 203;

        /// <summary>
        /// Built from this formatter in the constructor and used by Format for every wrap and
        /// unwrap.
        /// </summary>
        private readonly XmlAspectFormatterInteropHelper formatterHelper;

        public StartTagFormatter(Model model, XmlCodeFormatter formatter)
            : base(model, formatter)
        {
            this.formatterHelper = new XmlAspectFormatterInteropHelper(this);
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var option = XmlAspectFormatterInteropHelper.GetAttributesFormattingOption(this.CurrentSettings);
            // With no option in the settings the method returns before any change, including the
            // bracket step at the end.
            if (option == null)
                return;
            if (option.Value == XmlAttributeFormatting.DoNotChange)
                return;

            var format = formatter.FormatOperationContext;            

            if (option.Value == XmlAttributeFormatting.PutEachAttributeOnSeparateLine)
            {
                var attributes = GetAttributes(ast, node);
                // Starting at 1 pairs each attribute with its predecessor: three attributes give
                // two wraps, (0,1) and (1,2); with zero or one attribute nothing happens.
                for (int i = 1; i < attributes.Length; i++)
                {
                    formatterHelper.WrapNodes(attributes[i - 1], attributes[i], format.Ast, format.ModificationsMaintainer);
                }
            }
            else if (option.Value == XmlAttributeFormatting.PutAllAttributesOnSingleLine)
            {
                var attributes = GetAttributes(ast, node);
                if (attributes.Length > 0)
                {
                    for (int i = 1; i < attributes.Length; i++)
                    {
                        formatterHelper.UnwrapNodes(attributes[i - 1], attributes[i], format.Ast, format.ModificationsMaintainer);
                    }
                    // Child 1 of the tag is also unwrapped against the first attribute, so the
                    // first attribute joins the line of that child.
                    var openTag = ast.GetChildNode(node, 1);
                    formatterHelper.UnwrapNodes(openTag, attributes[0], format.Ast, format.ModificationsMaintainer);
                }
            }

            // The last two children are taken by position, so the tag needs at least two children
            // here.
            var childcount = ast.GetChildCount(node);
            var bracket = ast.GetChildNode(node, childcount - 2);
            var nextToBracket = ast.GetChildNode(node, childcount - 1);

            // The text between them is removed only when neither node is synthetic.
            if (!ast.IsSyntheticNode(nextToBracket) && !ast.IsSyntheticNode(bracket))
            {
                maintainer.RemoveText(maintainer.GetEndLocation(ast, bracket), maintainer.GetStartLocation(ast, nextToBracket));
            }
        }

        public override void Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IDictionary<int, int> lineIndentations)
        {
            this.LearnAlignByFirstAttribute(node, ast, lineIndentations);
            this.LearnAttributesFormatting(node, ast);
        }

        private void LearnAttributesFormatting(Node node, SyntaxTree ast)
        {
            var attributes = GetAttributes(ast, node);
            // Zero or one attribute gives no evidence for either layout.
            if (attributes.Length <= 1)
                return;
            var distinctCount = attributes.GroupBy(n => ast.GetStartLine(n)).Select(g => g.Key).Count();
            var learnable = XmlAspectFormatterInteropHelper.GetAttributesFormattingOption(this.CurrentSettings);
            if (distinctCount == 1)
            {
                learnable.Learn(XmlAttributeFormatting.PutAllAttributesOnSingleLine);
            }
            else if(distinctCount == attributes.Length)
            {
                learnable.Learn(XmlAttributeFormatting.PutEachAttributeOnSeparateLine);
            }
        }

        private void LearnAlignByFirstAttribute(Node node, SyntaxTree ast, IDictionary<int, int> lineIndentations)
        {
            // Learning happens only for a tag spanning several lines, with more than two
            // attributes, whose first attribute starts on the tag's first line.
            var nodeStartLine = ast.GetStartLine(node);
            var nodeEndLine = ast.GetEndLine(node);
            // check if the attributes are on separate lines

            if (nodeStartLine < nodeEndLine)
            {
                var attributes = GetAttributes(ast, node);
                if (attributes.Length > 2)
                {
                    var first = attributes[0];
                    if (nodeStartLine == ast.GetStartLine(first))
                    {
                        var firstRealColumn = this.CalculateRealColumn(ast, first, lineIndentations);
                        for (int i = 1; i < attributes.Length; i++)
                        {
                            var current = attributes[i];
                            // Only an attribute that starts on a later line than its predecessor
                            // ends counts as one vote; true when its real column matches the first
                            // attribute's.
                            if (ast.GetEndLine(attributes[i - 1]) < ast.GetStartLine(current))
                            {
                                var align = this.CalculateRealColumn(ast, current, lineIndentations);
                                var isAlignByFirst = align == firstRealColumn;
                                XmlAspectFormatterInteropHelper.GetAttributeIndentationOption(this.CurrentSettings).Learn(isAlignByFirst);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each unit of the line's leading indentation counts as one column and is expanded to
        /// IndentationSize; e.g. column 3, indentation 8, size 4 gives indents 2 and 3 - 2 + 8 = 9.
        /// A remainder of the integer division is dropped, and the line must have an entry in
        /// lineIndentations.
        /// </summary>
        private int CalculateRealColumn(SyntaxTree ast, Node node, IDictionary<int, int> lineIndentations)
        {
            var column = ast.GetStartColumn(node);
            var indentation = lineIndentations[ast.GetStartLine(node)];
            var indents = indentation / this.IndentationSize;
            var realColumn = column - indents + indents * IndentationSize;
            return realColumn;
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            var nodeStartLine = maintainer.GetStartLine(ast, node);
            var nodeEndLine = maintainer.GetEndLine(ast, node);
            // check if the attributes are on separate lines
            if (nodeStartLine < nodeEndLine)
            {
                // A start tag with more than three children is treated as having attributes.
                bool hasAtributes = ast.GetChildCount(node) > 3;
                if (hasAtributes)
                {
                    int nodeIndentationForLine = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeStartLine);
                    int nodeIndentationForLine1 = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeStartLine + 1);
                    int indent = IndentationSize;

                    var firstAttribute = GetFirstAttribute(ast, node);
                    if (nodeStartLine == maintainer.GetStartLine(ast, firstAttribute) && XmlAspectFormatterInteropHelper.GetAttributeIndentationOption(CurrentSettings).Value)
                    {
                        // When aligning by the first attribute, the indent becomes its distance
                        // from the first node on its line.
                        indent = CalculateTheDistanceFromFirstNodeOnLine(ast, maintainer, firstAttribute);
                    }

                    // Shifts lines after the first by the wanted indentation minus the current
                    // one; e.g. start line at 4, indent 4, next line at 12 gives -4.
                    updateIndentation(nodeStartLine + 1, nodeEndLine, nodeIndentationForLine + indent - nodeIndentationForLine1);
                }
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        private static Node GetFirstAttribute(SyntaxTree ast, Node node)
        {
            // Returns null when no child carries the attribute tag.
            return ast.GetChildNodes(node).FirstOrDefault(n => ast.GetSyntaxTag(n) == AttributeSyntaxTag);
        }

        private static Node[] GetAttributes(SyntaxTree ast, Node node)
        {
            return ast.GetChildNodes(node).Where(n => ast.GetSyntaxTag(n) == AttributeSyntaxTag).ToArray();
        }

        /// <summary>
        /// Returns the column of the given node minus that of the first node on its line, or 0 when
        /// the node is itself first.
        /// </summary>
        internal static int CalculateTheDistanceFromFirstNodeOnLine(SyntaxTree ast, FormatModificationsMaintainer mod, Node openParanthesis)
        {
            var first = mod.GetFirstNodeOnLine(ast, openParanthesis);

            var openParanthesisColumn = mod.GetStartColumn(ast, openParanthesis);
            var firstaColumn = mod.GetStartColumn(ast, first);

            return openParanthesisColumn - firstaColumn;
        }
    }
}
