/*
 * Computes a complexity number for each member of an open C# file and sends the numbers as
 * markers. The calls must come in order: AnalysisStarted creates the markers list,
 * Analyze(SyntaxTree) adds one marker per member node, and AnalysisCompleted sends the whole list.
 * Without AnalysisStarted first, Analyze would find no list. Each number comes from the recursive
 * Complexity, and each marked span is the member's name token.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.LanguageFrontend.CSharp;
using Telerik.JustCode.ModuleSettings;

namespace Telerik.JustCode.CodeMetrics
{
    /// <summary>
    /// Sends, when the setting is on, the cyclomatic complexity of each method, constructor, operator,
    /// property and indexer of an open C# file: 1, plus one for each branch its code takes (if, loop,
    /// case label, catch, conditional expression, ?? and each &amp;&amp; and ||). It is a marker on the
    /// member's name whose appearance data is the number.
    /// </summary>
    [Export(typeof(IEngineModule))]
    public class CyclomaticComplexityAnalyzer : IAnalyzerModule
    {
        /// <summary>
        /// A property or indexer counts as one member here, so the branches in all of its accessors
        /// add up to its single number.
        /// </summary>
        private static readonly int[] members = { CSTags.Method, CSTags.Constructor, CSTags.StaticConstructor, CSTags.Destructor, CSTags.Operator, CSTags.ConversionOperator, CSTags.Property, CSTags.Indexer };

        /// <summary>
        /// Each non-synthetic node with one of these tags adds exactly one. Case labels count one
        /// by one, so 'case 1: case 2:' over one body adds two.
        /// </summary>
        private static readonly int[] branches =
        {
            CSTags.IfStatement, CSTags.WhileStatement, CSTags.DoStatement, CSTags.ForStatement, CSTags.ForEachStatement, CSTags.CaseLabel,
            CSTags.CatchClause, CSTags.ConditionalPart, CSTags.QuestionQuestion, CSTags.AmpersandAmpersand, CSTags.BarBar
        };

        private List<CodeMarker> markers;

        [Import]
        public Model Model { get; set; }

        public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged)
        {
        }

        public void AnalysisStarted(FileEntry file)
        {
            this.markers = new List<CodeMarker>();
        }

        public void Analyze(FileEntry file)
        {
        }

        public void Analyze(SyntaxTree ast)
        {
            var file = ast.GetFile();
            // Leaves the list empty for files that aren't open, other languages or a disabled
            // setting, and AnalysisCompleted still sends that empty list for an open file.
            if (!file.AnalyzeAsOpenFile || !(ast.GetLanguage() is CSLanguage) || !file.FileModel().UserSettings.Get<CyclomaticComplexitySettings>().EnableCyclomaticComplexity)
            {
                return;
            }

            foreach (var member in ast.Where(node => members.Contains(ast.GetSyntaxTag(node))))
            {
                // Operators and indexers are named by their operator or this keyword, so that
                // token is marked instead of an identifier.
                var keyword = ast.GetChildNodes(member).FirstOrDefault(child => ast.GetSyntaxTag(child) == CSTags.OperatorKeyword || ast.GetSyntaxTag(child) == CSTags.ThisKeyword);
                var name = keyword != Node.None ? keyword : ast.GetChildNodes(member).LastOrDefault(child => ast.IsIdentifierNode(child) || ast.GetSyntaxTag(child) == CSTags.QualifiedName);
                // An explicit implementation such as IFoo.Bar is a qualified name, and only its
                // last part, Bar, gets the marker. If the lookup gives Node.None, the whole member
                // is marked.
                name = ast.GetSyntaxTag(name) == CSTags.QualifiedName ? ast.GetLastChildNode(name) : name;
                var marker = new CodeMarker(file.GetFilePath(), ast.GetCodeSpan(name == Node.None ? member : name), "CyclomaticComplexity", CodeMarkerAppearance.CyclomaticComplexity);
                marker.AppearanceData = Complexity(ast, member).ToString(CultureInfo.InvariantCulture);
                this.markers.Add(marker);
            }
        }

        public void AnalysisCompleted(FileEntry file)
        {
            if (file.AnalyzeAsOpenFile)
            {
                this.Model.userinterface.SendUserData(new CodeMarkersData(file.GetFilePath(), CodeMarkerAppearance.CyclomaticComplexity, this.markers));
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

        /// <summary>
        /// Returns one plus the number of branch nodes in the subtree. Each child gives back its
        /// own count minus one, so only the branches add up. For 'if (a &amp;&amp; b) x();' in a
        /// method, the if and the &amp;&amp; each add one, so the result is 3.
        /// </summary>
        private static int Complexity(SyntaxTree ast, Node node)
        {
            int childBranches = ast.GetChildNodes(node).Sum(child => Complexity(ast, child) - 1);
            return 1 + childBranches + (!ast.IsSyntheticNode(node) && branches.Contains(ast.GetSyntaxTag(node)) ? 1 : 0);
        }
    }
}
