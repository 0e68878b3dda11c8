using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Razor
{
    /// <summary>
    /// Represents the core for formatting Razor code: it places the code blocks on their lines and indents their
    /// bodies (the segment formatters), and leaves the markup outside the blocks as it is. The lines of a body
    /// keep their indentation relative to each other, and a block in markup starts at the indentation of the
    /// line it stands on. The code of a @functions block is indented one level more than the block's brace, as
    /// members within their class.
    /// </summary>
    [Export(typeof(IFormatter))]
    public class RazorCodeFormatter : CodeFormatter<RazorCodeStyleSettings>, IPartImportsSatisfiedNotification
    {
        private RazorCodeSegmentFormatterRepository repository;

        /// <summary>
        /// The indentation of the line on which each block starts, before formatting.
        /// </summary>
        private readonly Dictionary<Node, int> blockLineIndentations = new Dictionary<Node, int>();

        /// <summary>
        /// The least indentation among the lines of each block's body.
        /// </summary>
        private readonly Dictionary<Node, int> bodyIndentations = new Dictionary<Node, int>();

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; private set; }

        public void OnImportsSatisfied()
        {
            if (this.Model != null)
            {
                this.model = this.Model;
                this.repository = new RazorCodeSegmentFormatterRepository(this.model, this);
            }
        }

        public override IEnumerable<string> SupportedLanguages
        {
            get
            {
                yield return LanguageNames.Razor;
            }
        }

        protected override void Initialize(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            base.Initialize(ast, maintainer, indentationMaintainer, spans, overriddenSettings);
            VSFormatterOptions options = this.model.optionscallback.GetVSFormatterOptions();
            this.IndentationSize = options.CSharpIndentSize;
            this.TabSize = options.CSharpTabSize;
            this.KeepTabs = options.CSharpKeepTabs;
        }

        /// <summary>
        /// The Razor segment formatters learn nothing.
        /// </summary>
        public override IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            return null;
        }

        protected override void Format()
        {
            this.blockLineIndentations.Clear();
            foreach (Node node in this.ast.Where(node => this.ast.GetSyntaxTag(node) == RazorSyntaxTag.BLOCK))
            {
                this.blockLineIndentations[node] = this.GetLineIndentation(this.maintainer.GetStartLine(this.ast, node));
            }

            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.IterateNodes(rootNode, this.FormatNode, false);
            }

            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.IterateNodes(rootNode, this.NewLineNode, true);
            }
        }

        protected override void Indent()
        {
            this.bodyIndentations.Clear();
            foreach (var rootNode in this.rootNodesInIndentationArea)
            {
                this.ast.ApplyActionToChildrenIfNotSynthetic(rootNode, this.IndentNode);
            }
        }

        protected override void Wrap()
        {
        }

        private void FormatNode(Node node, int syntaxTag)
        {
            if (this.ast.IsSyntheticNode(node) || !this.IsNodeInCodeSpans(node))
            {
                return;
            }

            this.repository.GetCodeSegmentFormatter(syntaxTag).Format(this.ast, this.maintainer, node);
        }

        private void NewLineNode(Node node, int syntaxTag)
        {
            if (this.ast.IsSyntheticNode(node) || !this.IsNodeInCodeSpans(node))
            {
                return;
            }

            this.repository.GetCodeSegmentFormatter(syntaxTag).NewLine(node, this.ast, this.maintainer);
        }

        public override void IndentNode(Node node)
        {
            if (this.ast.IsSyntheticNode(node))
            {
                return;
            }

            int syntaxTag = this.ast.GetSyntaxTag(node);
            this.IndentOwnLines(node, syntaxTag);
            this.repository.GetCodeSegmentFormatter(syntaxTag).Indent(this.ast, this.maintainer, node, this.indentations.UpdateIndentation);
        }

        /// <summary>
        /// Markup outside the blocks keeps its indentation.
        /// </summary>
        protected override bool ShouldExcludeNodeFromIndentation(SyntaxTree ast, Node node, int tag)
        {
            return this.IsMarkupOutsideBlocks(node);
        }

        /// <summary>
        /// The line on which markup follows a block's closing brace is the block's, and so is the line on which
        /// markup ends before a block that starts the line.
        /// </summary>
        public override void FixCodeSpan(ref CodeSpan codeSpan, Node node)
        {
            if (!this.IsMarkupOutsideBlocks(node))
            {
                return;
            }

            if (this.ast.GetLeftSisterNode(node) != Node.None)
            {
                codeSpan.StartLine++;
            }

            Node block = this.ast.GetRightSisterNode(node);
            if (block != Node.None && this.maintainer.GetStartLine(this.ast, block) == codeSpan.EndLine && this.IsFirstOnLine(block))
            {
                codeSpan.EndLine--;
            }
        }

        private bool IsMarkupOutsideBlocks(Node node)
        {
            return this.ast.GetSyntaxTag(node) == RazorSyntaxTag.TEXT && this.ast.GetParentNode(node) == this.ast.GetRootNode();
        }

        /// <summary>
        /// Gives a block the indentation of the line it started on, and the lines that a body's text starts the
        /// indentation they have beyond the body's least indented line.
        /// </summary>
        private void IndentOwnLines(Node node, int syntaxTag)
        {
            Node parent = this.ast.GetParentNode(node);
            bool inBlock = this.ast.GetSyntaxTag(parent) == RazorSyntaxTag.BLOCK;
            int bodyIndentation = inBlock ? this.GetBodyIndentation(parent) : 0;
            if (syntaxTag == RazorSyntaxTag.BLOCK)
            {
                int lineIndentation;
                if (this.blockLineIndentations.TryGetValue(node, out lineIndentation))
                {
                    int startLine = this.maintainer.GetStartLine(this.ast, node) + (this.IsFirstOnLine(node) ? 0 : 1);
                    this.indentations.UpdateIndentation(startLine, this.maintainer.GetEndLine(this.ast, node), lineIndentation - bodyIndentation);
                }
            }
            else if (inBlock && this.IsBody(node))
            {
                int levels = syntaxTag == RazorSyntaxTag.MEMBERDECLARATION ? this.IndentationSize : 0;
                foreach (int line in this.GetLinesStartedBy(node))
                {
                    this.indentations.UpdateIndentation(line, line, this.GetLineIndentation(line) - bodyIndentation + levels);
                }
            }
        }

        private bool IsBody(Node node)
        {
            Node parent = this.ast.GetParentNode(node);
            return node != this.ast.GetChildNode(parent, 0) && node != this.ast.GetChildNode(parent, 1) && node != this.ast.GetLastChildNode(parent);
        }

        private int GetBodyIndentation(Node block)
        {
            int indentation;
            if (!this.bodyIndentations.TryGetValue(block, out indentation))
            {
                var lineIndentations = new List<int>();
                foreach (Node child in this.ast.GetChildNodes(block).Where(this.IsBody))
                {
                    int blockLineIndentation;
                    if (this.blockLineIndentations.TryGetValue(child, out blockLineIndentation))
                    {
                        lineIndentations.Add(blockLineIndentation);
                    }
                    else
                    {
                        lineIndentations.AddRange(this.GetLinesStartedBy(child).Select(this.GetLineIndentation));
                    }
                }

                indentation = lineIndentations.Count > 0 ? lineIndentations.Min() : 0;
                this.bodyIndentations[block] = indentation;
            }

            return indentation;
        }

        /// <summary>
        /// The lines whose first text belongs to the node.
        /// </summary>
        private IEnumerable<int> GetLinesStartedBy(Node node)
        {
            Location start = this.maintainer.GetStartLocation(this.ast, node);
            Location end = this.maintainer.GetEndLocation(this.ast, node);
            for (int line = start.Line; line <= end.Line && line > 0; line++)
            {
                string content = this.maintainer.GetLineContent(line);
                int column = content.Length - content.TrimStart(' ', '\t').Length + 1;
                var first = new Location(line, column);
                if (column <= content.Length && start <= first && first < end)
                {
                    yield return line;
                }
            }
        }

        private bool IsFirstOnLine(Node node)
        {
            Location start = this.maintainer.GetStartLocation(this.ast, node);
            string content = this.maintainer.GetLineContent(start.Line);
            return content.Substring(0, System.Math.Min(start.Column - 1, content.Length)).Trim(' ', '\t').Length == 0;
        }

        private int GetLineIndentation(int line)
        {
            int indentation = 0;
            foreach (char c in this.maintainer.GetLineContent(line))
            {
                if (c == ' ')
                {
                    indentation++;
                }
                else if (c == '\t')
                {
                    indentation += this.TabSize - (indentation % this.TabSize);
                }
                else
                {
                    break;
                }
            }

            return indentation;
        }
    }
}
