/*
 * Formats if/else statements by child position: child 2 is the condition, child 3 marks its end,
 * child 4 is the if body, child 5 the else keyword and child 6 the else body. LearnIndentaions
 * reads the existing layout to vote on the NextLineIndent option. Indent moves condition
 * continuation lines and unbraced bodies one indentation step past the if line. Operate and Wrap
 * place line breaks around the bodies and the else keyword, and Wrap calls Indent again after each
 * break it adds, so the new lines follow the same rules. Spacing and new-line placement go to
 * aspect formatters built once per instance.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Model = Telerik.JustCode.CommonLanguageModel.Core.Model;
using Node = Telerik.JustCode.CommonLanguageModel.Core.Node;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class IfElseStatementFormatter : CSCodeSegmentFormatter
    {
        /// <summary>
        /// Combines the if/else spacing rules with the C# spacing helper; Space forwards each node
        /// here.
        /// </summary>
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        /// <summary>
        /// Combines the if/else new-line rules with the owning formatter and the C# new-line
        /// helper; NewLine forwards each node here.
        /// </summary>
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public IfElseStatementFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>
                (
                    new IfElseStatementSpacesProvider(),
                    new CSharpSpacesHelper()
                );

            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>
                (
                    new IfElseNewLinesProvider(),
                    this.formatter,
                    new CSharpNewLinesHelper()
                );
        }

        /// <summary>
        /// Only runs when the condition does not start on the line where child 1 ends. Each line
        /// from the condition's start through the start of child 3 that has a recorded indentation
        /// casts one vote for NextLineIndent. The vote is true when that line sits deeper than the
        /// if line. For example, with the if at 8, a condition line at 12 votes true and one at 8
        /// votes false.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            if (ast.GetEndLine(ast.GetChildNode(node, 1)) != ast.GetStartLine(ast.GetChildNode(node, 2)))
            {
                Node condition = ast.GetChildNode(node, 2);
                Node end = ast.GetChildNode(node, 3);

                int conditionStartLine = ast.GetStartLine(condition);
                int endLine = ast.GetStartLine(end);
                int ifStartLine = ast.GetStartLine(node);
                for (int conditionIndex = conditionStartLine; conditionIndex <= endLine; ++conditionIndex)
                {
                    if (lineIndentations.ContainsKey(conditionIndex))
                    {
                        learnAction(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[conditionIndex] > lineIndentations[ifStartLine]);
                    }
                }
            }
        }

        /// <summary>
        /// Each adjustment passes updateIndentation a line range and a delta. The delta is the
        /// desired indentation minus the current indentation of the range's first line, so lines
        /// within a range keep their offsets from one another.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            if (this.formatter.IsInIndentationArea(node))
            {
                int startLine = maintainer.GetStartLine(ast, node);
                int ifLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);

                // The condition is re-indented when ArgumentIndent is off, or when the condition
                // starts on a new line after child 1.
                if (!this.CurrentSettings.Indentation.ArgumentIndent || maintainer.GetEndLine(ast, ast.GetChildNode(node, 1)) != maintainer.GetStartLine(ast, ast.GetChildNode(node, 2)))
                {
                    Node conditionNode = ast.GetChildNode(node, 2);
                    Node endNode = ast.GetChildNode(node, 3);
                    int conditionStartLine = maintainer.GetStartLine(ast, conditionNode);
                    int endNodeStartLine = maintainer.GetStartLine(ast, endNode);
                    // Example: the if line is indented 8, IndentationSize is 4 and the condition
                    // sits at 20, so the delta is 8 + 4 - 20 = -8. This moves the lines from the
                    // condition to the start of child 3 to 12.
                    if (this.CurrentSettings.Indentation.NextLineIndent && startLine != conditionStartLine)
                    {
                        int conditionLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                            conditionStartLine);
                        updateIndentation(
                            conditionStartLine,
                            endNodeStartLine,
                            ifLineIndentation + IndentationSize - conditionLineIndentation);
                    }
                }

                Node endOfCondition = ast.GetChildNode(node, 3);
                int conditionEndLine = maintainer.GetEndLine(ast, endOfCondition);
                Node innerBlock = ast.GetChildNode(node, 4);
                int innerBlockStartLine = maintainer.GetStartLine(ast, innerBlock);
                int innerBlockEndLine = maintainer.GetEndLine(ast, innerBlock);
                // An unbraced body that starts below the end of child 3 is shifted from the next
                // line through the body's end, so its first line lands one step deeper than the if
                // line. Braced blocks are not shifted here.
                if (!ast.IsBlockNode(innerBlock) && innerBlockStartLine != conditionEndLine)
                {
                    int innerBlockLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(innerBlockStartLine);
                    updateIndentation(
                        conditionEndLine + 1,
                        innerBlockEndLine,
                        ifLineIndentation + IndentationSize - innerBlockLineIndentation);
                }

                Node elseToken = ast.GetChildNode(node, 5);
                int elseTokenLine = maintainer.GetStartLine(ast, elseToken);
                Node elseBlock = ast.GetChildNode(node, 6);
                int elseBlockStartLine = maintainer.GetStartLine(ast, elseBlock);
                int elseBlockEndLine = maintainer.GetEndLine(ast, elseBlock);
                // Else bodies that are another if or a using statement are not shifted here. Any
                // other unbraced else body starting below the else keyword gets the same one-step
                // indent, beginning on the line after else.
                if (!ast.IsBlockNode(elseBlock) && ast.GetSyntaxTag(elseBlock) != CSNode.If &&
                    ast.GetSyntaxTag(elseBlock) != CSNode.UsingStatement && elseBlockStartLine != elseTokenLine)
                {
                    int elseBlockLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(elseBlockStartLine);
                    updateIndentation(
                        elseTokenLine + 1,
                        elseBlockEndLine,
                        ifLineIndentation + IndentationSize - elseBlockLineIndentation);
                }
            }

            // base.Indent runs whether or not this node was inside the indentation area.
            base.Indent(ast, maintainer, node, updateIndentation);
        }

        /// <summary>
        /// Requests breaks only next to braced bodies. It handles else and a braced else body
        /// first, then a braced if body and else, using ElseNewline as the flag, then child 3 and
        /// the braced if body.
        /// </summary>
        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
        {
            if (ast.IsBlockNode(ast.GetChildNode(node, 6)))
            {
                codeFormattingActions.Wrap(ast.GetChildNode(node, 5), ast.GetChildNode(node, 6), true);
            }

            if (ast.IsBlockNode(ast.GetChildNode(node, 4)))
            {
                codeFormattingActions.Wrap(ast.GetChildNode(node, 4), ast.GetChildNode(node, 5), this.CurrentSettings.NewLines.ElseNewline);
                codeFormattingActions.Wrap(ast.GetChildNode(node, 3),  ast.GetChildNode(node,4), true);
            }
        }

        /// <summary>
        /// Tries a length-driven wrap at three gaps in order: condition end to body, body to else,
        /// and else to else body. Whenever EnsureWrapIfExceedMaxLenght returns true, the whole
        /// statement is indented again before the next gap is checked.
        /// </summary>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            Node expression = ast.GetChildNode(node, 3);
            Node block = ast.GetChildNode(node, 4);
            Node elseToken = ast.GetChildNode(node, 5);
            Node elseBlock = ast.GetChildNode(node, 6);

            if (this.EnsureWrapIfExceedMaxLenght(ast, maintainer, expression, block, indentations))
            {
                this.Indent(ast, maintainer, node, indentations.UpdateIndentation);
            }

            if (this.EnsureWrapIfExceedMaxLenght(ast, maintainer, block, elseToken, indentations))
            {
                this.Indent(ast, maintainer, node, indentations.UpdateIndentation);
            }

            // As in Indent, an else followed by an if or a using statement is not wrapped here.
            if (ast.GetSyntaxTag(elseBlock) != CSNode.If && ast.GetSyntaxTag(elseBlock) != CSNode.UsingStatement && this.EnsureWrapIfExceedMaxLenght(ast, maintainer, elseToken, elseBlock, indentations))
            {
                this.Indent(ast, maintainer, node, indentations.UpdateIndentation);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            FormatOperationContext<CSharpCodeStyleSettings> context = this.formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, context);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            FormatOperationContext<CSharpCodeStyleSettings> context = this.formatter.FormatOperationContext;
            this.newLineFormatter.Format(node, context, false);
        }
    }
}
