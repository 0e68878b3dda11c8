/*
 * Exports a VB.NET formatter to a MEF composition and handles each syntax node by dispatching it
 * to a per-tag segment formatter from VBCodeSegmentFormatterRepository. Model must be supplied
 * first, because OnImportsSatisfied builds the repository from it and reads the editor's VB
 * indent, tab and keep-tabs options. Formatting makes three full passes over the code-span roots:
 * format, then space, then new line. Indentation dispatches each child of the indentation-area
 * roots, with indentations.UpdateIndentation as the callback. Learn walks the whole tree so that
 * every segment formatter can vote on learnable options.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.Formatter.VB.CodeSegmentFormatters;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Settings.Core;

namespace Telerik.JustCode.Formatter.VB
{
    [Export(typeof(IFormatter))]
    public class VBCodeFormatter : CodeFormatter<VBCodeStyleSettings>, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The import is optional and recomposable, so it may be null or replaced. It is copied
        /// into the base model field only when non-null.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public CommonLanguageModel.Core.Model Model { get; set; }

        private VBCodeSegmentFormatterRepository repository;

        public void OnImportsSatisfied()
        {
            // When Model is null the repository stays unset, and the node handlers below all
            // dereference it.
            if (Model != null)
            {
                this.model = Model;
                this.repository = new VBCodeSegmentFormatterRepository(this.model, this);

                var formatterOptions = this.model.optionscallback.GetVSFormatterOptions();
                this.IndentationSize = formatterOptions.VisualBasicIndentSize;
                this.TabSize = formatterOptions.VisualBasicTabSize;
                this.KeepTabs = formatterOptions.VisualBasicKeepTabs;
            }
        }

        protected override void Initialize(SyntaxTree ast,
                                           FormatModificationsMaintainer maintainer,
                                           IndentationMaintainer indentationMaintainer,
                                           List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            // Base initialisation runs first. The VB indent and tab sizes are then re-read so that
            // each run uses the editor's current options.
            base.Initialize(ast, maintainer, indentationMaintainer, spans, overriddenSettings);

            var formatterOptions = this.model.optionscallback.GetVSFormatterOptions();
            this.IndentationSize = formatterOptions.VisualBasicIndentSize;
            this.TabSize = formatterOptions.VisualBasicTabSize;

            // A CodeStyleSettingsOptionsUISpecific entry whose KeepTabs has a value overrides the
            // editor's keep-tabs option. With no overrides, no such entry or no value, the editor
            // option is used.
            if (overriddenSettings != null && overriddenSettings.Count > 0)
            {
                var uiSpecific =
                    overriddenSettings.FirstOrDefault(settings => settings is CodeStyleSettingsOptionsUISpecific);

                if (uiSpecific != null && ((CodeStyleSettingsOptionsUISpecific)uiSpecific).KeepTabs.HasValue)
                {
                    this.KeepTabs = ((CodeStyleSettingsOptionsUISpecific)uiSpecific).KeepTabs.Value;
                }
                else
                {
                    this.KeepTabs = formatterOptions.VisualBasicKeepTabs;
                }
            }
            else
            {
                this.KeepTabs = formatterOptions.VisualBasicKeepTabs;
            }
        }

        public override IEnumerable<string> SupportedLanguages
        {
            get { yield return "VB.NET"; }
        }

        protected override void Format()
        {
            // Each pass finishes on every root before the next one starts, so spacing sees nodes
            // that are already formatted and new lines come last.
            foreach (var node in rootNodesInCodeSpans)
            {
                IterateNodes(node, FormatNode, false);
            }

            foreach (var node in rootNodesInCodeSpans)
            {
                IterateNodes(node, SpaceNode, true);
            }

            foreach (var node in rootNodesInCodeSpans)
            {
                IterateNodes(node, NewLineNode, true);
            }
        }

        private void FormatNode(Node node, int syntaxTag)
        {
            // Synthetic nodes and nodes outside the requested spans are left alone. SpaceNode,
            // NewLineNode and IndentNode use the same kind of filter.
            if (ast.IsSyntheticNode(node) || !IsNodeInCodeSpans(node))
            {
                return;
            }

            var segmentFormatter = repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                segmentFormatter.Format(ast, maintainer, node);
            }
        }

        private void SpaceNode(Node node, int syntaxTag)
        {
            if (ast.IsSyntheticNode(node) || !IsNodeInCodeSpans(node))
            {
                return;
            }

            var segmentFormatter = repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                segmentFormatter.Space(node, ast, maintainer);
            }
        }

        protected override int StringLiteralSyntaxTag
        {
            get { return 2; }
        }

        protected override void Indent()
        {
            foreach (var node in rootNodesInIndentationArea)
            {
                // Only the non-synthetic children of each indentation-area root are passed to
                // IndentNode.
                ast.ApplyActionToChildrenIfNotSynthetic(node, IndentNode);
            }
        }

        public override void IndentNode(Node node)
        {
            if (ast.IsSyntheticNode(node) || !IsInIndentationArea(node))
            {
                return;
            }

            var syntaxTag = ast.GetSyntaxTag(node);
            var segmentFormatter = repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                // indentations.UpdateIndentation becomes the updateIndentation callback that
                // segment formatters call with a start line, an end line and an offset.
                segmentFormatter.Indent(ast, maintainer, node, indentations.UpdateIndentation);
            }
        }

        public override IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            // Learning always covers the full file with no overridden settings, so KeepTabs comes
            // from the editor option.
            var span = new List<CodeSpan>() { CodeSpan.Full };
            Initialize(ast, maintainer, indentationMaintainer, span, null);

            // Votes are recorded on the object DeepClone returns, and that same object is
            // returned.
            this.CurrentSettings = this.CurrentSettings.DeepClone<VBCodeStyleSettings>();

            var lineIndentations = new Dictionary<int, int>();
            // Collects each line's indentation, measured with the current IndentationSize, into a
            // map handed to every segment formatter. Dictionary.Add throws if a line number
            // repeats. For each entry, NextKey is read before NextValue.
            var iterator = ast.GetFile().GetLineIndentations(this.IndentationSize);
            iterator.DEFAULT_ITERATOR.Init();
            while (iterator.DEFAULT_ITERATOR.HasMoreElements())
            {
                var lineNumber = iterator.DEFAULT_ITERATOR.NextKey();
                var indentation = iterator.DEFAULT_ITERATOR.NextValue();

                lineIndentations.Add(lineNumber, indentation);
            }


            // Unlike Format, learning is not limited to code spans or filtered for synthetic
            // nodes.
            IterateNodes(ast.GetRootNode(), (node, syntaxTag) => LearnNode(node, syntaxTag, lineIndentations));

            // Turns the collected votes into settled option values before the settings are
            // returned.
            this.CurrentSettings.SetAllLearnedValues();
            return this.CurrentSettings;
        }

        private void LearnNode(Node node, int syntaxTag, Dictionary<int, int> lineIndentations)
        {
            var formatter = repository.GetCodeSegmentFormatter(syntaxTag);
            if (formatter != null)
            {
                formatter.Learn(ast, maintainer, node, Learn, lineIndentations);
            }
        }

        /// <summary>
        /// Passed to each segment formatter as its vote callback. Each call records one
        /// observation, for or against the option.
        /// </summary>
        private void Learn(LearnableBoolCodeStyleOption option, bool yes)
        {
            option.Learn(yes);
        }

        /// <summary>
        /// VB formatting has no wrapping step.
        /// </summary>
        protected override void Wrap()
        {
        }

        private void NewLineNode(Node node, int syntaxTag)
        {
            if (ast.IsSyntheticNode(node) || !IsNodeInCodeSpans(node))
            {
                return;
            }

            var segmentFormatter = repository.GetCodeSegmentFormatter(syntaxTag);
            if (segmentFormatter != null)
            {
                segmentFormatter.NewLine(node, ast, maintainer);
            }
        }
    }
}
