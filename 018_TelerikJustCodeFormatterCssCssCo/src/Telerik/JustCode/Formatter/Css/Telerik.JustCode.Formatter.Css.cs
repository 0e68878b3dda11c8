/*
 * Formats CSS and LESS syntax trees by sending each node to a segment formatter chosen by language
 * and syntax tag. MEF supplies the Model, and once imports are satisfied the formatter builds its
 * repository and reads the indentation options. Before each run, Initialize stores the tree,
 * maintainer, spans and settings as fields that all passes share. Format walks every root node in
 * the code spans three times, for general formatting, spacing and new lines, in that order. Indent
 * walks the indentation area, and Wrap does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.Formatter.Css
{
    [Export(typeof(IFormatter))]
    public class CssCodeFormatter : CodeFormatter<CssBasedLanguagesCodeStyleSettings>,
                                    IPartImportsSatisfiedNotification
    {
        private CssCodeSegmentFormatterRepository repository;

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; set; }

        public void OnImportsSatisfied()
        {
            // The repository and options are set up only when a Model was imported. AllowDefault
            // lets the import be null, and the repository stays null until a Model arrives.
            if (Model != null)
            {
                this.model = this.Model;
                this.repository = new CssCodeSegmentFormatterRepository(this.model, this);

                var options = this.model.optionscallback.GetVSFormatterOptions();
                this.IndentationSize = options.CssIndentSize;
                this.TabSize = options.CssTabSize;
                this.KeepTabs = options.CssKeepTabs;
            }
        }

        private bool IsLessFormatter(SyntaxTree ast)
        {
            var language = ast.GetLanguage();
            var name = language.GetNameString();
            // Exact, case-sensitive match on the language name, so any language not named "LESS"
            // uses the CSS formatter table and CSS settings.
            return name.Equals("LESS", StringComparison.Ordinal);
        }

        protected override void Initialize(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            this.ast = ast;
            this.maintainer = maintainer;
            this.InitializeCodeSpans(ast, maintainer, spans);
            this.indentations = indentationMaintainer;
            this.overriddenSettings = overriddenSettings;

            // Settings must be chosen before the operation context is built, because the context
            // captures CurrentSettings. LESS files get LessCodeStyleSettings and all others get
            // CssCodeStyleSettings, looked up by file path.
            InitializeCurrentSettings(ast);
            this.FormatOperationContext = new FormatOperationContext<CssBasedLanguagesCodeStyleSettings>(ast, maintainer, this.CurrentSettings, this.indentations);
            
            // Options are read again on every run, so changes made after import take effect.
            var options = this.model.optionscallback.GetVSFormatterOptions(); 
            this.IndentationSize = options.CssIndentSize;
            this.TabSize = options.CssTabSize; 

            // KeepTabs comes from a UI-specific override only when the overridden settings contain
            // one with a value; in every other case it falls back to the editor's CssKeepTabs
            // option.
            if (overriddenSettings != null && overriddenSettings.Count > 0)
            {
                var uiSepcificSettings = overriddenSettings.FirstOrDefault(settings => settings is CodeStyleSettingsOptionsUISpecific) as CodeStyleSettingsOptionsUISpecific;
                if (uiSepcificSettings != null && uiSepcificSettings.KeepTabs.HasValue)
                {
                    this.KeepTabs = uiSepcificSettings.KeepTabs.Value;
                }
                else
                {
                    this.KeepTabs = options.CssKeepTabs;
                }
            }
            else
            {
                this.KeepTabs = options.CssKeepTabs;
            }
        }

        protected void InitializeCurrentSettings(SyntaxTree ast)
        {
            if (this.IsLessFormatter(ast))
            {
                this.CurrentSettings = (CssBasedLanguagesCodeStyleSettings)this.GetSettingsForFile<LessCodeStyleSettings>(ast.GetFile().GetFilePath());
            }
            else
            {
                this.CurrentSettings = (CssBasedLanguagesCodeStyleSettings)this.GetSettingsForFile<CssCodeStyleSettings>(ast.GetFile().GetFilePath());
            }
        }

        protected override void Format()
        {
            // Each pass finishes over all roots before the next one starts, so the spacing and
            // new-line formatters see the text after every general Format change. The boolean
            // passed to IterateNodes is false for the first pass and true for the other two.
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

        private void FormatNode(Node node, int syntaxTag)
        {
            // Synthetic nodes and nodes outside the requested code spans are skipped, and syntax
            // tags with no registered formatter get the repository's default formatter.
            if (!this.ast.IsSyntheticNode(node) && this.IsNodeInCodeSpans(node))
            { 
                bool isLess = this.IsLessFormatter(ast);
                var formatter = this.repository.GetCodeSegmentFormatter(isLess, syntaxTag);
                if (formatter != null)
                {
                    formatter.Format(this.ast, this.maintainer, node);
                }
            }
        }

        private void SpaceNode(Node node, int syntaxTag)
        {
            if (!this.ast.IsSyntheticNode(node) && this.IsNodeInCodeSpans(node))
            {
                bool isLess = this.IsLessFormatter(ast);
                var formatter = this.repository.GetCodeSegmentFormatter(isLess, syntaxTag);
                if (formatter != null)
                {
                    formatter.Space(node, this.ast, this.maintainer);
                }
            }
        }

        private void NewLineNode(Node node, int syntaxTag)
        {
            if (!this.ast.IsSyntheticNode(node) && this.IsNodeInCodeSpans(node))
            {
                bool isLess = this.IsLessFormatter(ast);
                var formatter = this.repository.GetCodeSegmentFormatter(isLess, syntaxTag);
                if (formatter != null)
                {
                    formatter.NewLine(node, this.ast, this.maintainer);
                }
            }
        }

        protected override void Indent()
        {
            // Only roots in the indentation area are visited, and each child goes through
            // IndentNode, which recurses through the segment formatters' Indent.
            foreach (var node in this.rootNodesInIndentationArea)
            {
                this.ast.ApplyActionToChildrenIfNotSynthetic(node, IndentNode);             
            }
        }

        public override void IndentNode(Node node)
        {
            // Indentation through this override always passes true for indentBlockChildren.
            this.IndentNode(node, true);
        }

        internal void IndentNode(Node node, bool indentBlockChildren)
        {
            // Filters the same way as the other passes, but by indentation area instead of code
            // spans; the segment formatter receives the indentation maintainer's UpdateIndentation
            // callback.
            if (!this.ast.IsSyntheticNode(node) && this.IsInIndentationArea(node))
            {
                var nodeSyntaxTag = ast.GetSyntaxTag(node);
                bool isLess = this.IsLessFormatter(ast);
                var formatter = repository.GetCodeSegmentFormatter(isLess, nodeSyntaxTag);
                if (formatter != null)
                {
                    formatter.Indent(ast, maintainer, node, indentations.UpdateIndentation);
                }
            }  
        }

        protected override void Wrap()
        {
            // no wrapping
        }

        public override IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            // Returns the settings chosen for the last initialized file without reading the given
            // tree or maintainer.
            return this.CurrentSettings;
        }

        public override IEnumerable<string> SupportedLanguages
        {
            // These names match the language name that IsLessFormatter compares against, so only
            // "LESS" selects the LESS tables and settings.
            get
            {
                yield return "CSS";
                yield return "LESS";
            }
        }
    }
}
