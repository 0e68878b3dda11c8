using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Core;

namespace Telerik.JustCode.Formatter.JavaScript
{
    /// <summary>
    /// Represents the core for formatting JavaScript code.
    /// </summary>
    [Export(typeof(IFormatter))]
    public class JavaScriptCodeFormatter : CodeFormatter<JavaScriptCodeStyleSettings>, IPartImportsSatisfiedNotification
    {
        private JavaScriptCodeSegmentFormatterRepository repository = null;

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; private set; }

        /// <summary>
        /// Called when the composition is finished.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (this.Model != null)
            {
                this.model = this.Model;
                this.repository = new JavaScriptCodeSegmentFormatterRepository(this.model, this);
                VSFormatterOptions jsFormatterOptions = this.model.optionscallback.GetVSFormatterOptions();
                this.IndentationSize = jsFormatterOptions.JavaScriptTabSize;
                this.TabSize = jsFormatterOptions.JavaScriptTabSize;
                this.KeepTabs = jsFormatterOptions.JavaScriptKeepTabs;
            }
        }

        /// <summary>
        /// Initializes the specified AST.
        /// </summary>
        /// <param name="ast">The AST.</param>
        /// <param name="maintainer">The maintainer.</param>
        /// <param name="indentationMaintainer">The indentation maintainer.</param>
        /// <param name="spans">The spans.</param>
        /// <param name="overriddenSettings">If not null, default settings stored in the code formatter are overridden with the values from <paramref name="overriddenSettings"/> collection.</param>
        protected override void Initialize(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            base.Initialize(ast, maintainer, indentationMaintainer, spans, overriddenSettings);
            VSFormatterOptions jsFormatterOptions = this.model.optionscallback.GetVSFormatterOptions();
            this.IndentationSize = jsFormatterOptions.JavaScriptTabSize;
            this.TabSize = jsFormatterOptions.JavaScriptTabSize;

            if (overriddenSettings != null && overriddenSettings.Count > 0)
            {
                var uiSettings = overriddenSettings.FirstOrDefault(settings => settings is CodeStyleSettingsOptionsUISpecific) as CodeStyleSettingsOptionsUISpecific;
                if (uiSettings != null && uiSettings.KeepTabs.HasValue)
                {
                    this.KeepTabs = uiSettings.KeepTabs.Value;
                }
                else
                {
                    this.KeepTabs = jsFormatterOptions.JavaScriptKeepTabs;
                }
            }
            else
            {
                this.KeepTabs = jsFormatterOptions.JavaScriptKeepTabs;
            }
        }

        /// <summary>
        /// Gets the supported languages.
        /// </summary>
        /// <value>
        /// The supported languages.
        /// </value>
        public override IEnumerable<string> SupportedLanguages
        {
            get
            {
                yield return LanguageNames.JavaScript;
            }
        }

        /// <summary>
        /// Learns the specified AST.
        /// </summary>
        /// <param name="ast">The AST.</param>
        /// <param name="maintainer">The maintainer.</param>
        /// <param name="indentationMaintainer">The indentation maintainer.</param>
        /// <returns></returns>
        public override IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            this.Initialize(ast, maintainer, indentationMaintainer, new List<CodeSpan> { CodeSpan.Full }, null);
            CurrentSettings = SettingsDifferMerger.DeepClone(CurrentSettings);

            Dictionary<int, int> lineIndentations = new Dictionary<int, int>();
            FunctionOfIntInt indentationInfo = ast.GetFile().GetLineIndentations(IndentationSize);
            indentationInfo.DEFAULT_ITERATOR.Init();
            int origLine, origIndent;
            while (indentationInfo.DEFAULT_ITERATOR.HasMoreElements())
            {
                origLine = indentationInfo.DEFAULT_ITERATOR.NextKey();
                origIndent = indentationInfo.DEFAULT_ITERATOR.NextValue();
                lineIndentations.Add(origLine, origIndent);
            }
            
            this.IterateNodes(ast.GetRootNode(), (node, syntaxTag) =>
            {
                this.LearnNode(node, syntaxTag, lineIndentations);
            });
            CurrentSettings.SetAllLearnedValues();
            return CurrentSettings;
        }

        /// <summary>
        /// Formats the code.
        /// </summary>
        protected override void Format()
        {
            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.IterateNodes(rootNode, this.FormatNode, false);
            }

            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.IterateNodes(rootNode, this.SpaceNode, true);
            }

            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.IterateNodes(rootNode, this.NewLineNode, true);
            }
        }

        /// <summary>
        /// Indents the code.
        /// </summary>
        protected override void Indent()
        {
            foreach (var rootNode in this.rootNodesInIndentationArea)
            {
                this.ast.ApplyActionToChildrenIfNotSynthetic(rootNode, this.IndentNode);
            }
        }

        /// <summary>
        /// Wraps the code.
        /// </summary>
        protected override void Wrap()
        {
            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.WrapNode(rootNode, indentations);
            }
        }

        /// <summary>
        /// Unwraps the code.
        /// </summary>
        protected override void UnWrap()
        {
            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.UnWrapNode(rootNode, indentations);
            }
        }

        /// <summary>
        /// Wraps the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="indentations">The indentations.</param>
        private void WrapNode(Node node, IndentationMaintainer indentations)
        {
            if (this.ast.IsSyntheticNode(node))
            {
                return;
            }

            if (this.IsNodeInCodeSpans(node))
            {
                int syntaxTag = this.ast.GetSyntaxTag(node);
                JavaScriptCodeSegmentFormatter segmentFormatter = this.repository.GetCodeSegmentFormatter(syntaxTag);
                if (segmentFormatter != null)
                {
                    segmentFormatter.Wrap(this.ast, this.maintainer, node, indentations, this.WrapNode);
                }
            }
            else
            {
                foreach (var child in this.ast.GetChildNodes(node))
                {
                    this.WrapNode(child, indentations);
                }
            }
        }

        /// <summary>
        /// Unwraps the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="indentations">The indentations.</param>
        private void UnWrapNode(Node node, IndentationMaintainer indentations)
        {
            if (this.ast.IsSyntheticNode(node))
            {
                return;
            }

            if (this.IsNodeInCodeSpans(node))
            {
                int syntaxTag = this.ast.GetSyntaxTag(node);
                JavaScriptCodeSegmentFormatter segmentFormatter = this.repository.GetCodeSegmentFormatter(syntaxTag);
                if (segmentFormatter != null)
                {
                    segmentFormatter.UnWrap(this.ast, this.maintainer, node, indentations, this.UnWrapNode);
                }
            }
            else
            {
                foreach (var child in this.ast.GetChildNodes(node))
                {
                    this.UnWrapNode(child, indentations);
                }
            }
        }

        /// <summary>
        /// Gets the string literal syntax tag.
        /// </summary>
        /// <value>
        /// The string literal syntax tag.
        /// </value>
        protected override int StringLiteralSyntaxTag
        {
            get { return JavaScriptTags.StringLiteral; }
        }

        /// <summary>
        /// Formats the node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="syntaxTag">The syntax tag.</param>
        private void FormatNode(Node node, int syntaxTag)
        {
            if (this.ast.IsSyntheticNode(node) || !this.IsNodeInCodeSpans(node))
            {
                return;
            }

            JavaScriptCodeSegmentFormatter segmentFormatter = this.repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                segmentFormatter.Format(this.ast, this.maintainer, node);
            }
        }

        /// <summary>
        /// Separates the node from its siblings.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="syntaxTag">The syntax tag.</param>
        private void SpaceNode(Node node, int syntaxTag)
        {
            if (this.ast.IsSyntheticNode(node) || !this.IsNodeInCodeSpans(node))
            {
                return;
            }

            JavaScriptCodeSegmentFormatter segmentFormatter = this.repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                segmentFormatter.Space(node, this.ast, this.maintainer);
            }
        }

        /// <summary>
        /// Separates the node from its siblings.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="syntaxTag">The syntax tag.</param>
        private void NewLineNode(Node node, int syntaxTag)
        {
            if (this.ast.IsSyntheticNode(node) || !this.IsNodeInCodeSpans(node))
            {
                return;
            }

            JavaScriptCodeSegmentFormatter segmentFormatter = this.repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                segmentFormatter.NewLine(node, this.ast, this.maintainer);
            }
        }

        /// <summary>
        /// Indents the node.
        /// </summary>
        /// <param name="node">The node.</param>
        internal void IndentNode(Node node, bool indentBlockChildren)
        {
            if (this.ast.IsSyntheticNode(node))
            {
                return;
            }

            int syntaxTag = this.ast.GetSyntaxTag(node);
            JavaScriptCodeSegmentFormatter segmentFormatter = this.repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                if (!indentBlockChildren && segmentFormatter is BlockFormatter)
                {
                    (segmentFormatter as BlockFormatter).IndentWithoutChildren(this.ast, this.maintainer, node, this.indentations.UpdateIndentation);
                    return;
                }

                segmentFormatter.Indent(this.ast, this.maintainer, node, this.indentations.UpdateIndentation);
            }
        }

        /// <summary>
        /// Indents the node.
        /// </summary>
        /// <param name="node">The node.</param>
        public override void IndentNode(Node node)
        {
            this.IndentNode(node, true);
        }

        /// <summary>
        /// Learns the code style settings from the unformatted code with the specified option.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <param name="yes">if set to <c>true</c> the unformatted code has the specified option.</param>
        private void Learn(LearnableBoolCodeStyleOption option, bool yes)
        {
            option.Learn(yes);
        }

        /// <summary>
        /// Learns the code style settings from the specified node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="syntaxTag">The syntax tag.</param>
        /// <param name="lineIndentations">Contains indentations of all lines of Node. They are calculated dynamically while maintining indentations.</param>
        private void LearnNode(Node node, int syntaxTag, Dictionary<int, int> lineIndentations)
        {
            JavaScriptCodeSegmentFormatter segmentFormatter = this.repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                segmentFormatter.Learn(this.ast, this.maintainer, node, this.Learn, lineIndentations);
            }
        }
    }
}
