/*
 * Formats C# preprocessor directives. Region start and end nodes get their line breaks from a
 * RegionFormatter, and nodes with the disabled-code tag are kept out of indentation.
 * FormatAndIndent runs the base pipeline, which calls the Initialize, Format and Indent overrides
 * here. It then deletes from the indentation table every line that the indentations object reports
 * as non-indentable, which drops any entries recorded for those lines. Wrap does nothing and Learn
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.CSharp
{
    [Export(typeof(IFormatter))]
    public class CSPreprocessorCodeFormatter : CodeFormatter<CSharpCodeStyleSettings>, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Syntax tags for disabled code and for region start and end nodes, as this formatter's
        /// tree reports them.
        /// </summary>
        private const int DisabledCodeSyntaxTag = 1;
        private const int RegionStartSyntaxTag = 3;
        private const int RegionEndSyntaxTag = 4;

        /// <summary>
        /// Created only when a Model is imported; NewLineNode depends on it.
        /// </summary>
        private RegionFormatter regionFormatter;

        #region Composition

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; private set; }

        #endregion Composition

        #region Composition import

        public void OnImportsSatisfied()
        {
            if (this.Model != null)
            {
                // Copies the import into the base class's model field, which Initialize reads.
                this.model = this.Model;
                var optionsPage = this.model.optionscallback.GetVSFormatterOptions();
                this.IndentationSize = optionsPage.CSharpIndentSize;
                this.TabSize = optionsPage.CSharpTabSize;
                this.KeepTabs = optionsPage.CSharpKeepTabs;

                this.regionFormatter = new RegionFormatter(this.model, this);
            }
        }

        #endregion Composition import

        public override IEnumerable<string> SupportedLanguages
        {
            get { yield return "C# Preprocessor"; }
        }

        #region overriden base functionality

        protected override void Initialize(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            base.Initialize(ast, maintainer, indentationMaintainer, spans, overriddenSettings);
            // The options are read again on every run, so size settings changed after composition
            // still take effect.
            var settings = this.model.optionscallback.GetVSFormatterOptions();
            this.IndentationSize = settings.CSharpIndentSize;
            this.TabSize = settings.CSharpTabSize;

            // Precedence: the first overridden CodeStyleSettingsOptionsUISpecific whose KeepTabs
            // is non-null wins; any other case falls back to the CSharpKeepTabs option.
            if (overriddenSettings != null && overriddenSettings.Count > 0)
            {
                var localSettings = overriddenSettings.FirstOrDefault(setting => setting is CodeStyleSettingsOptionsUISpecific);
                if (localSettings != null && ((CodeStyleSettingsOptionsUISpecific)localSettings).KeepTabs != null)
                {
                    this.KeepTabs = ((CodeStyleSettingsOptionsUISpecific)localSettings).KeepTabs.Value;
                }
                else
                {
                    this.KeepTabs = settings.CSharpKeepTabs;
                }
            }
            else
            {
                this.KeepTabs = settings.CSharpKeepTabs;
            }
        }

        public override HashtableOfInt<LineIndentation> FormatAndIndent(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, HashtableOfInt<LineIndentation> indentationsHashTable, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            base.FormatAndIndent(ast, maintainer, indentationMaintainer, indentationsHashTable, spans, overriddenSettings);

            // This has to run after the base pipeline, because the non-indentable lines are only
            // collected during Indent.
            RemoveDisabledCodeFromIndentation(indentationsHashTable);

            return indentationsHashTable;
        }

        protected override void Format()
        {
            // Only nodes under roots that lie in the code spans are visited.
            foreach (Node n in rootNodesInCodeSpans)
            {
                IterateNodes(n, NewLineNode, true);
            }
        }

        protected override void Indent()
        {
            foreach (Node n in rootNodesInIndentationArea)
            {
                ast.ApplyActionToChildrenIfNotSynthetic(n, IndentNode);
            }
        }

        private void IndentNode(Node node)
        {
            // A node is excluded when it has the disabled-code tag or when the base rule excludes
            // it, and only inside the indentation area.
            if (IsInIndentationArea(node) && ShouldExcludeNodeFromIndentation(ast, node, ast.GetSyntaxTag(node)))
            {
                var span = maintainer.GetCodeSpan(ast, node);
                FormatOperationContext.IndentationsMaintainer.AddNonIndentableLines(span.StartLine, span.EndLine - span.StartLine + 1);
            }
        }

        protected override bool ShouldExcludeNodeFromIndentation(SyntaxTree ast, Node node, int tag)
        {
            return tag == DisabledCodeSyntaxTag || base.ShouldExcludeNodeFromIndentation(ast, node, tag);
        }

        protected override void Wrap()
        {
        }

        public override IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            return null;
        }

        #endregion overriden base functionality

        public void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
        }

        private void NewLineNode(Node node, int syntaxTag)
        {
            // Synthetic nodes and nodes outside the code spans get no new-line changes.
            if (this.ast.IsSyntheticNode(node) || !this.IsNodeInCodeSpans(node))
            {
                return;
            }

            // Only region start and end tags are handled; every other tag is ignored.
            switch (syntaxTag)
            {
                case RegionStartSyntaxTag:
                case RegionEndSyntaxTag:
                    this.regionFormatter.NewLine(node, this.ast, this.maintainer);
                    break;
            }
        }

        private void RemoveDisabledCodeFromIndentation(HashtableOfInt<LineIndentation> indentationsHashTable)
        {
            foreach (int line in this.indentations.NonIndentableLines)
            {
                // The Contains check skips lines that have no entry in the table.
                if (indentationsHashTable.Contains(line))
                {
                    indentationsHashTable.Remove(line);
                }
            }
        }
    }
}
