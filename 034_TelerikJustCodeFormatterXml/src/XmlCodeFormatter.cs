/*
 * Formats XML, HTML and web.config markup by handing per-node work to segment formatters looked up
 * by syntax tag. OnImportsSatisfied must run with a non-null Model before any other member,
 * because it builds the repository that Learn, Format, Indent and NewLineNode dereference without
 * a check. Initialize stores the tree, maintainer, spans and settings, and picks XAML, HTML/Razor
 * or XML sizes and settings. If no nodes were collected yet, it also gathers the element nodes
 * that touch the spans. Format walks the span roots twice, first formatting and then applying new
 * lines. Indent walks the indentation roots, and Learn walks the whole tree to derive settings
 * from the existing layout.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.Html;
using Telerik.JustCode.CodeStyleSettings.Xaml;
using Telerik.JustCode.CodeStyleSettings.Xml;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters;
using Telerik.JustCode.LanguageFrontend.Xml;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Core;

#endregion

namespace Telerik.JustCode.Formatter.Xml
{
    /// <summary>
    /// Exported as an IFormatter so a MEF container can create it; Model is imported on the same
    /// instance.
    /// </summary>
    [Export(typeof(IFormatter))]
    public class XmlCodeFormatter : CodeFormatter<XmlBasedLanguagesCodeStyleSettings>, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// ShouldPreserveSpaces treats ancestors with this tag as candidates and looks for
        /// xml:space attributes among the children of their first child.
        /// </summary>
        private const int ElementSyntaxTag = 210;

        /// <summary>
        /// Only nodes with this tag can have their spaces preserved through xml:space.
        /// </summary>
        private const int ContentSyntaxTag = 211;

        private const int AttributeSyntaxTag = 203;

        /// <summary>
        /// Initialize collects non-synthetic nodes with this tag into nodesInCodeSpans when they
        /// intersect a span; GetAdditionalNodesToFinallyIndent filters them by containment.
        /// </summary>
        private const int ElementNodeSyntaxTag = 46;

        /// <summary>
        /// Nodes with this tag inside nodesInCodeSpans are excluded from indentation unless their
        /// trimmed lines fit inside one span.
        /// </summary>
        private const int CharDataSyntaxTag = 15;

        /// <summary>
        /// Checked only in GetAdditionalNodesToFinallyIndent, where it is filtered like
        /// ElementNodeSyntaxTag.
        /// </summary>
        private const int CharDataEvaluatedSyntaxTag = 48;

        /// <summary>
        /// Stays null until OnImportsSatisfied sees a non-null Model.
        /// </summary>
        private XmlCodeSegmentFormatterRepository codeSegmentFormatterRepository;

        /// <summary>
        /// AllowDefault lets composition succeed without a Model, leaving it null;
        /// AllowRecomposition lets MEF replace it later and call OnImportsSatisfied again.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Model Model { get; private set; }

        /// <summary>
        /// Copies the imported Model into the base model field and builds a fresh repository; with
        /// a null Model, both the field and the repository are left as they were.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (Model != null)
            {
                this.model = this.Model;
                this.codeSegmentFormatterRepository = new XmlCodeSegmentFormatterRepository(this.model, this);
            }
        }

        public override IEnumerable<string> SupportedLanguages
        {
            get
            {
                yield return "XML";
                yield return "HTML";
                yield return "web.config";
            }
        }

        /// <summary>
        /// Initializes over the whole file with no overrides, then clones the settings so learned
        /// values go into a copy rather than the object Initialize loaded. Each node's segment
        /// formatter then records what it observes, and SetAllLearnedValues commits the result.
        /// </summary>
        public override IUserSettingsObject Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer)
        {
            this.Initialize(ast, maintainer, indentationMaintainer, new List<CodeSpan> { CodeSpan.Full }, null);
            this.CurrentSettings = this.CurrentSettings.DeepClone();
            // The indentations are measured with the IndentationSize that Initialize just set, so
            // this call must follow Initialize.
            var lineIndentations = this.GetLineIndentations();
            this.IterateNodes(ast.GetRootNode(),
                (node, syntaxTag) =>
                {
                    this.LearnNode(node, syntaxTag, lineIndentations);
                });

            this.CurrentSettings.SetAllLearnedValues();
            return this.CurrentSettings;
        }

        /// <summary>
        /// A non-null KeepTabs on the first CodeStyleSettingsOptionsUISpecific among the overrides
        /// wins. Otherwise, including for a null or empty list, the Visual Studio value for the
        /// language is used.
        /// </summary>
        private void InitializeKeepTabs(bool keepTabsLanguageSpecificValue, List<IUserSettingsObject> overriddenSettings)
        {
            if (overriddenSettings != null && overriddenSettings.Count > 0)
            {
                var uiSettings = overriddenSettings.FirstOrDefault(settings => settings is CodeStyleSettingsOptionsUISpecific);
                if (uiSettings != null && ((CodeStyleSettingsOptionsUISpecific)uiSettings).KeepTabs != null)
                {
                    this.KeepTabs = ((CodeStyleSettingsOptionsUISpecific)uiSettings).KeepTabs.Value;
                }
                else
                {
                    this.KeepTabs = keepTabsLanguageSpecificValue;
                }
            }
            else
            {
                this.KeepTabs = keepTabsLanguageSpecificValue;
            }
        }

        /// <summary>
        /// Order matters here. The code spans are set up before the node scan because the scan
        /// reads spans and nodesInCodeSpans, and the settings are loaded before
        /// FormatOperationContext captures CurrentSettings.
        /// </summary>
        protected override void Initialize(SyntaxTree ast, FormatModificationsMaintainer maintainer, IndentationMaintainer indentationMaintainer, List<CodeSpan> spans, List<IUserSettingsObject> overriddenSettings)
        {
            this.ast = ast;
            this.maintainer = maintainer;
            this.InitializeCodeSpans(ast, maintainer, spans);
            this.indentations = indentationMaintainer;
            this.overriddenSettings = overriddenSettings;
            this.InitializeCurrentSettings(ast, overriddenSettings);

            // The scan runs only when InitializeCodeSpans left nodesInCodeSpans empty. It visits
            // every node after the root until Node.None and keeps the non-synthetic element nodes
            // whose span intersects any requested span.
            if (this.nodesInCodeSpans.Count == 0)
            {
                for (Node node = ast.GetNextNode(ast.GetRootNode()); node != Node.None; node = ast.GetNextNode(node))
                {
                    CodeSpan nodeCodeSpan = maintainer.GetCodeSpan(ast, node);
                    var nodeSyntaxTag = ast.GetSyntaxTag(node);
                    if (nodeSyntaxTag == ElementNodeSyntaxTag && !ast.IsSyntheticNode(node) && this.spans.Any(span => span.Intersects(nodeCodeSpan)))
                    {
                        this.nodesInCodeSpans.Add(node);
                    }
                }
            }

            this.FormatOperationContext = new FormatOperationContext<XmlBasedLanguagesCodeStyleSettings>(ast, maintainer, this.CurrentSettings, this.indentations);
        }

        /// <summary>
        /// XAML markup is tested first, then HTML or a language named exactly "Razor" (ordinal,
        /// case-sensitive), and XML is the fallback. Each branch sets the indent size, tab size and
        /// KeepTabs, then loads the settings type for the file path. For example, a Razor file
        /// whose language is not an XmlLanguage still takes the HTML branch.
        /// </summary>
        private void InitializeCurrentSettings(SyntaxTree ast, List<IUserSettingsObject> overriddenSettings)
        {
            ILanguage language = ast.GetLanguage();
            string languageName = language.GetNameString();
            XmlLanguage xmlLanguage = language as XmlLanguage;
            VSFormatterOptions vsOptions = this.model.optionscallback.GetVSFormatterOptions();
            if (xmlLanguage != null && xmlLanguage.IsXamlMarkup)
            {
                this.IndentationSize = vsOptions.XamlIndentSize;
                this.TabSize = vsOptions.XamlTabSize;

                this.InitializeKeepTabs(vsOptions.XamlKeepTabs, overriddenSettings);
                this.CurrentSettings = (XmlBasedLanguagesCodeStyleSettings)this.GetSettingsForFile<XamlCodeStyleSettings>(ast.GetFile().GetFilePath());
            }
            else
            {
                if ((xmlLanguage != null && xmlLanguage.IsHtmlLanguage) || languageName.Equals("Razor", StringComparison.Ordinal))
                {
                    this.IndentationSize = vsOptions.HtmlIndentSize;
                    this.TabSize = vsOptions.HtmlTabSize;

                    this.InitializeKeepTabs(vsOptions.HtmlKeepTabs, overriddenSettings);
                    this.CurrentSettings = (XmlBasedLanguagesCodeStyleSettings)this.GetSettingsForFile<HtmlCodeStyleSettings>(ast.GetFile().GetFilePath());
                }
                else
                {
                    this.IndentationSize = vsOptions.XmlIndentSize;
                    this.TabSize = vsOptions.XmlTabSize;

                    this.InitializeKeepTabs(vsOptions.XmlKeepTabs, overriddenSettings);
                    this.CurrentSettings = (XmlBasedLanguagesCodeStyleSettings)this.GetSettingsForFile<XmlCodeStyleSettings>(ast.GetFile().GetFilePath());
                }
            }
        }

        /// <summary>
        /// Every FormatNode call over all roots finishes before the first NewLineNode call, so new
        /// lines are applied to already formatted nodes.
        /// </summary>
        protected override void Format()
        {
            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.IterateNodes(rootNode, this.FormatNode, false);
            }

            foreach (var rootNode in this.rootNodesInCodeSpans)
            {
                this.IterateNodes(rootNode, this.NewLineNode, true);
            }
        }

        /// <summary>
        /// Mirrors FormatNode: synthetic nodes and nodes outside the spans are skipped, and the
        /// rest get their segment formatter's NewLine.
        /// </summary>
        private void NewLineNode(Node node, int syntaxTag)
        {
            if (!this.ast.IsSyntheticNode(node) && this.IsNodeInCodeSpans(node))
            {
                var codeSegmentFormatter = this.codeSegmentFormatterRepository.GetCodeSegmentFormatter(syntaxTag);
                if (codeSegmentFormatter != null)
                {
                    codeSegmentFormatter.NewLine(this.ast, this.maintainer, node);
                }
            }
        }

        /// <summary>
        /// Only non-synthetic children of each indentation root are passed to IndentNode.
        /// </summary>
        protected override void Indent()
        {
            foreach (var rootNode in this.rootNodesInIndentationArea)
            {
                this.ast.ApplyActionToChildrenIfNotSynthetic(rootNode, this.IndentNode);
            }
        }

        protected override bool ShouldExcludeNodeFromIndentation(SyntaxTree ast, Node node, int tag)
        {
            if (tag == CharDataSyntaxTag && this.nodesInCodeSpans.Contains(node))
            {
                CodeSpan nodeCodeSpan = this.maintainer.GetCodeSpan(ast, node);
                this.FixCodeSpan(ref nodeCodeSpan, node);
                return !this.spans.Any(
                    span => nodeCodeSpan.StartLine >= span.StartLine && nodeCodeSpan.EndLine <= span.EndLine);
            }

            return this.ShouldPreserveSpaces(ast, node);
        }

        /// <summary>
        /// Returns false for non-content nodes and for languages without XmlSyntax. Otherwise it
        /// climbs from the node toward the root, but not onto the root itself, checking element
        /// ancestors for an attribute whose identifiers are xml and space. The nearest "preserve"
        /// returns true and the nearest "default" returns false, so inner elements override outer
        /// ones. Any other value keeps climbing, and reaching the root returns false.
        /// </summary>
        private bool ShouldPreserveSpaces(SyntaxTree ast, Node contentNode)
        {
            var contentNodeSyntaxTag = ast.GetSyntaxTag(contentNode);
            if (contentNodeSyntaxTag != ContentSyntaxTag)
            {
                return false;
            }

            var currentNode = contentNode;
            var xmlSyntax = ast.GetLanguage().GetSyntax() as XmlSyntax;
            if (xmlSyntax == null)
            {
                return false;
            }

            while (currentNode != ast.GetRootNode())
            {
                int currentNodeSyntaxTag = ast.GetSyntaxTag(currentNode);
                if (currentNodeSyntaxTag == ElementSyntaxTag)
                {
                    var startTag = ast.GetChildNode(currentNode, 0);
                    for (int i = 0; i < ast.GetChildCount(startTag); i++)
                    {
                        var child = ast.GetChildNode(startTag, i);
                        var childSyntaxTag = ast.GetSyntaxTag(child);
                        if (childSyntaxTag == AttributeSyntaxTag)
                        {
                            var attribute = ast.GetChildNode(child, 0);
                            var idNode = ast.GetChildNode(attribute, 0);
                            var id = ast.GetIdentifier(idNode);
                            // Identifiers are compared through the model's identifier table rather
                            // than as strings.
                            if (id == this.model.identifiers.Get("xml"))
                            {
                                // Child 2 of the attribute, not child 1, is compared with space.
                                var idNode2 = ast.GetChildNode(attribute, 2);
                                var id2 = ast.GetIdentifier(idNode2);
                                if (id2 == this.model.identifiers.Get("space"))
                                {
                                    var attributeValue = xmlSyntax.GetAttributeValueAsString(ast, child);
                                    if (attributeValue == "preserve")
                                    {
                                        return true;
                                    }

                                    if (attributeValue == "default")
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }

                currentNode = ast.GetParentNode(currentNode);
            }

            return false;
        }

        public override void IndentNode(Node node)
        {
            if (this.ast.IsSyntheticNode(node) || this.ast.GetStartLine(node) == 0 || !this.IsInIndentationArea(node))
            {
                return;
            }

            int tag = this.ast.GetSyntaxTag(node);
            var codeSegmentFormatter = this.codeSegmentFormatterRepository.GetCodeSegmentFormatter(tag);
            if (codeSegmentFormatter != null)
            {
                codeSegmentFormatter.Indent(this.ast, this.maintainer, node, this.indentations.UpdateIndentation);
            }
        }

        private void FormatNode(Node node, int syntaxTag)
        {
            if (this.ast.IsSyntheticNode(node) || !this.IsNodeInCodeSpans(node))
            {
                return;
            }

            var codeSegmentFormatter = this.codeSegmentFormatterRepository.GetCodeSegmentFormatter(syntaxTag);
            if (codeSegmentFormatter != null)
            {
                codeSegmentFormatter.Format(this.ast, this.maintainer, node);
            }
        }

        private void LearnNode(Node node, int syntaxTag, Dictionary<int, int> lineIndentations)
        {
            var codeSegmentFormatter = this.codeSegmentFormatterRepository.GetCodeSegmentFormatter(syntaxTag);
            if (codeSegmentFormatter != null && this.ast.GetStartLine(node) != 0)
            {
                codeSegmentFormatter.Learn(this.ast, this.maintainer, node, lineIndentations);
            }
        }

        /// <summary>
        /// Copies the file's line-to-indentation function into a Dictionary. The iterator must be
        /// initialized and read as NextKey then NextValue on each step, and a repeated key would
        /// make Add throw.
        /// </summary>
        private Dictionary<int, int> GetLineIndentations()
        {
            Dictionary<int, int> lineIndentations = new Dictionary<int, int>();
            FunctionOfIntInt lineIndentat = this.ast.GetFile().GetLineIndentations(this.IndentationSize);
            lineIndentat.DEFAULT_ITERATOR.Init();
            while (lineIndentat.DEFAULT_ITERATOR.HasMoreElements())
            {
                int key = lineIndentat.DEFAULT_ITERATOR.NextKey();
                int ind = lineIndentat.DEFAULT_ITERATOR.NextValue();
                lineIndentations.Add(key, ind);
            }

            return lineIndentations;
        }

        /// <summary>
        /// Wrapping is not performed for these languages.
        /// </summary>
        protected override void Wrap()
        {
        }

        /// <summary>
        /// Trims a span to whole lines so that partial first and last lines do not count. The start
        /// moves to column 1 of the next line when its line is shorter than the start column or has
        /// non-blank text before it. Example: "x &lt;a&gt;" with start column 3 has the prefix "x
        /// ", so the start moves down, while "  &lt;a&gt;" keeps its start.
        /// </summary>
        public override void FixCodeSpan(ref CodeSpan codeSpan, Node node)
        {
            // check the start line
            if (codeSpan.LinesCount > 1 || codeSpan.StartColumn > 1)
            {
                // start line whitespace check: the line belongs to the node only when the node begins it
                string lineContent = this.maintainer.GetLineContent(codeSpan.StartLine);
                // The length test runs first, so Substring is never asked for more characters than
                // the line holds.
                if (codeSpan.StartColumn > lineContent.Length || lineContent.Substring(0, codeSpan.StartColumn - 1).Trim().Length > 0)
                {
                    codeSpan.StartLine++;
                    codeSpan.StartColumn = 1;
                }

                // end line whitespace check
                lineContent = this.maintainer.GetLineContent(codeSpan.EndLine);
                if (!string.IsNullOrEmpty(lineContent))
                {
                    // get the start column of the last line
                    int lastWhitespaces = 0;
                    // Ends as the 1-based column of the first non-blank character, or Length + 1
                    // on a line of only spaces and tabs.
                    int columnMinus = 1;
                    for (lastWhitespaces = 0; lastWhitespaces < lineContent.Length; lastWhitespaces++)
                    {
                        if (lineContent[lastWhitespaces] != ' ' && lineContent[lastWhitespaces] != '\t')
                        {
                            break;
                        }
                        else
                        {
                            columnMinus++;
                        }
                    }

                    // A multi-line span that ends at or before the first non-blank column only
                    // covers indentation on its last line, so the end moves back to the end of the
                    // previous line unless spaces are preserved. Example: with "    </a>"
                    // columnMinus is 5, so an EndColumn of 5 is pulled back.
                    if (codeSpan.LinesCount > 1 && codeSpan.EndColumn <= columnMinus && !this.ShouldPreserveSpaces(this.ast, node))
                    {
                        codeSpan.EndLine--;
                        lineContent = this.maintainer.GetLineContent(codeSpan.EndLine);
                        codeSpan.EndColumn = lineContent.Length + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Yields nodes from nodesInCodeSpans. Those tagged ElementNodeSyntaxTag or
        /// CharDataEvaluatedSyntaxTag must also lie inside some span according to
        /// IsNodeInsideCodeSpan, while all others are yielded unconditionally.
        /// </summary>
        protected override IEnumerable<Node> GetAdditionalNodesToFinallyIndent()
        {
            foreach (var node in this.nodesInCodeSpans)
            {
                int nodeSyntaxTag = this.ast.GetSyntaxTag(node);
                if (nodeSyntaxTag != ElementNodeSyntaxTag && nodeSyntaxTag != CharDataEvaluatedSyntaxTag)
                {
                    yield return node;
                    continue;
                }

                if (this.spans.Any(span => this.maintainer.IsNodeInsideCodeSpan(this.ast, node, span)))
                {
                    yield return node;                    
                }
            }
        }
    }
}
