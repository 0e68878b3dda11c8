/*
 * Collects colour kinds for the tokens of open CSS and LESS files during an analysis pass and
 * sends them to the user interface as one CodeColorizationData. AnalysisStarted clears the list,
 * each Analyze(SyntaxTree) call appends the spans of its tree's leaf tokens, and AnalysisCompleted
 * sends them. Kind picks a token's colour from its own syntax tag, its parent's tag and whether it
 * is the parent's first child. The other module methods do nothing.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.LanguageFrontend.Css;

namespace Telerik.BlackDragon.Client.CodeAnalysis.CodeColorization
{
    /// <summary>
    /// Sends, when code colorization is on, the colour kinds of the tokens of an open CSS or LESS file:
    /// at-rule keywords, LESS variables, property names and values, selectors (and pseudo-class
    /// names), strings, colours, numbers, dimensions and !important.
    /// </summary>
    [Export(typeof(IEngineModule))]
    public class CodeColorizationAnalyzer : IAnalyzerModule
    {
        /// <summary>
        /// Parent tags whose first at-keyword child is the rule's own keyword.
        /// </summary>
        private static readonly int[] atRules = { CssTags.AtRule, CssTags.MediaRule, CssTags.PageRule, CssTags.FontFaceRule, CssTags.KeyFramesRule };

        private List<CodeColorizationCodeSpan> spans;

        [Import]
        public Model Model { get; set; }

        public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged)
        {
        }

        public void AnalysisStarted(FileEntry file)
        {
            // Null rather than empty, so a file in which no tree qualified sends no data at all.
            this.spans = null;
        }

        public void Analyze(FileEntry file)
        {
        }

        public void Analyze(SyntaxTree ast)
        {
            string language = ast.GetLanguage().GetNameString();
            var file = ast.GetFile();
            // && binds tighter than ||, so the tree is skipped when the file is not open, when it
            // is neither CSS nor LESS, or when colorization is off.
            if (!file.AnalyzeAsOpenFile || language != FileLanguageNames.Css && language != FileLanguageNames.Less
                || !file.FileModel().UserSettings.Get<VisualAnalyzerSettings>().CodeColorization)
            {
                return;
            }

            // Several trees in one pass append to the same list.
            this.spans = this.spans ?? new List<CodeColorizationCodeSpan>();
            // Only leaf nodes, which are the tokens, are coloured; synthetic nodes have no text of
            // their own.
            foreach (var node in ast.Where(n => ast.GetChildCount(n) == 0 && !ast.IsSyntheticNode(n)))
            {
                string kind = Kind(ast, node, file);
                if (kind != null)
                {
                    this.spans.Add(new CodeColorizationCodeSpan(ast.GetCodeSpan(node), kind));
                }
            }
        }

        public void AnalysisCompleted(FileEntry file)
        {
            if (this.spans != null)
            {
                this.Model.userinterface.SendUserData(new CodeColorizationData(file.GetFilePath(), this.spans));
            }
        }

        public void AnalysisCompleted()
        {
        }

        public void Load(EngineDataStream stream)
        {
        }

        public void Store(EngineDataStream stream)
        {
        }

        private static string Kind(SyntaxTree ast, Node token, FileEntry file)
        {
            var parent = ast.GetParentNode(token);
            int parentTag = ast.GetSyntaxTag(parent);
            bool first = ast.GetFirstChildNode(parent) == token;
            bool inSelector = parentTag == CssTags.Selector || parentTag == CssTags.SelectorList;
            switch (ast.GetSyntaxTag(token))
            {
                case CssTags.AtKeyword:
                    // "@media" as the first child of a MediaRule is a keyword; any other
                    // at-keyword, such as "@base" in a declaration, counts as a LESS variable.
                    return first && atRules.Contains(parentTag) ? "CssKeyword" : "LessVariable";
                case CssTags.Important:
                    return "CssImportant";
                case CssTags.String:
                case CssTags.Url:
                    return "CssString";
                case CssTags.Hash:
                    // "#main" inside a selector is a selector, while "#fff" elsewhere is a colour.
                    return inSelector ? "CssSelector" : "CssColorHash";
                case CssTags.ClassName:
                    return inSelector ? "CssSelector" : null;
                case CssTags.Number:
                    var span = ast.GetCodeSpan(token);
                    // The text is cut from the token's start line, beginning at StartColumn
                    // (1-based) for EndColumn - StartColumn characters. For "12px" at columns 5 to
                    // 9 that is Substring(4, 4), "12px".
                    string text = file.GetLineContent(span.StartLine).Substring(span.StartColumn - 1, span.EndColumn - span.StartColumn);
                    // A letter or '%' marks a dimension, so "12px" and "50%" are dimensions and
                    // "1.5" is a number.
                    return text.Any(c => char.IsLetter(c) || c == '%') ? "CssDimension" : "CssNumber";
                case CssTags.Identifier:
                    if (inSelector)
                    {
                        // An identifier right after a colon, such as "hover" in "a:hover", is a
                        // pseudo-class.
                        return ast.GetSyntaxTag(ast.GetLeftSisterNode(token)) == CssTags.Colon ? "CssPseudoSelector" : "CssSelector";
                    }

                    // "color" in "color: red" is the property name, being the declaration's first
                    // child; "red" is a value.
                    return first && parentTag == CssTags.Declaration ? "CssPropertyName" : "CssPropertyValue";
                default:
                    return null;
            }
        }
    }
}
