using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.LanguageFrontend.JavaScript;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    /// <summary>
    /// Finds the tests of a JavaScript framework whose tests are calls with the test's name as their
    /// first argument (<c>test("name", function () {...})</c>). The script file is the tests' class; it
    /// has no members to check, so every test is found at once.
    /// </summary>
    public abstract class ScriptTestAnalyzer : IAdvancedUnitTestAnalyzer
    {
        private static readonly Regex reference = new Regex(@"^\s*///\s*<reference\s+path\s*=\s*[""']([^""']+)[""']");

        protected ScriptTestAnalyzer(string uniqueRunnerIdentifier)
        {
            this.UniqueRunnerIdentifier = uniqueRunnerIdentifier;
        }

        public string UniqueRunnerIdentifier { get; private set; }

        public IEnumerable<string> SupportedLanguageNames
        {
            get { return new[] { LanguageNames.JavaScript }; }
        }

        /// <summary>
        /// The engine reads no project references, so the framework is always looked for.
        /// </summary>
        public bool IsActiveTestFramework()
        {
            return true;
        }

        /// <summary>
        /// A script's tests are calls, not members.
        /// </summary>
        public bool IsTestMethod(Member method, out bool isIgnored)
        {
            isIgnored = false;
            return false;
        }

        public bool IsTestClass(Classtype classtype, out bool isIgnored)
        {
            isIgnored = false;
            return this.GetTestMethods(classtype, null).Any();
        }

        public IEnumerable<TestMethodData> GetTestMethods(Classtype classtype, Member method)
        {
            var file = classtype.GetFile();
            if (method != null || file == null)
            {
                return Enumerable.Empty<TestMethodData>();
            }

            var trees = file.Model.trees.GetSyntaxTrees(file);
            try
            {
                var tree = trees.FirstOrDefault(t => t.GetLanguage().GetNameString() == LanguageNames.JavaScript);
                var references = file.GetLineContents().Select(line => reference.Match(line)).Where(m => m.Success).Select(m => m.Groups[1].Value).ToList();
                return tree == null ? Enumerable.Empty<TestMethodData>() : this.FindTests(new Script(tree, classtype, references)).ToList();
            }
            finally
            {
                trees.ForEach(file.Model.trees.ReleaseSyntaxTree);
            }
        }

        protected abstract IEnumerable<TestMethodData> FindTests(Script script);

        /// <summary>
        /// The test data of a call, in the script's class named className.
        /// </summary>
        protected T Create<T>(Script script, Node call, string className, string testName, bool isIgnored) where T : TestMethodData, new()
        {
            var file = script.Classtype.GetFile();
            return new T
            {
                UniqueRunnerIdentifier = this.UniqueRunnerIdentifier,
                FilePath = file.GetFilePath(),
                MethodFilePath = file.GetFilePath(),
                ClassCodeSpan = script.Classtype.GetCodeSpan(),
                ClassNameCodeSpan = script.Classtype.GetIdentifierSpan(),
                ClassName = className,
                OwnerClassName = className,
                FullyQualifiedClassName = className,
                NamespaceName = string.Empty,
                OwnerNamespaceName = string.Empty,
                MethodName = testName,
                MethodCodeSpan = script.Tree.GetCodeSpan(call),
                MethodNameCodeSpan = script.Tree.GetCodeSpan(script.FirstArgument(call)),
                ProjectName = file.ProjectName,
                ProjectFilePath = file.ProjectIdentifier,
                IsMethodIgnored = isIgnored
            };
        }

        /// <summary>
        /// The code tree of a script and its calls.
        /// </summary>
        protected class Script
        {
            public Script(SyntaxTree tree, Classtype classtype, List<string> references)
            {
                this.Tree = tree;
                this.Classtype = classtype;
                this.References = references;
            }

            public SyntaxTree Tree { get; private set; }

            public Classtype Classtype { get; private set; }

            /// <summary>
            /// The paths of the script's /// &lt;reference path="..." /&gt; comments.
            /// </summary>
            public List<string> References { get; private set; }

            /// <summary>
            /// The calls of the script in the order of the text.
            /// </summary>
            public IEnumerable<Node> Calls
            {
                get { return this.Tree.Where(node => this.Tree.GetSyntaxTag(node) == JSTags.Call); }
            }

            /// <summary>
            /// What is called, as written (<c>QUnit.test</c>).
            /// </summary>
            public string Callee(Node call)
            {
                return this.Text(this.Tree.GetFirstChildNode(call));
            }

            /// <summary>
            /// The string literal that is the call's first argument; None when it has none.
            /// </summary>
            public Node FirstArgument(Node call)
            {
                var arguments = this.Tree.GetChildNodes(call).FirstOrDefault(n => this.Tree.GetSyntaxTag(n) == JSTags.Arguments);
                var first = arguments == Node.None ? Node.None : this.Tree.GetChildNodes(arguments).Skip(1).FirstOrDefault();
                return this.Tree.GetSyntaxTag(first) == JSTags.StringLiteral ? first : Node.None;
            }

            /// <summary>
            /// The text of the call's first argument without its quotes; null when it is no string literal.
            /// </summary>
            public string Name(Node call)
            {
                var argument = this.FirstArgument(call);
                string text = argument == Node.None ? null : this.Text(argument);
                return text == null || text.Length < 2 ? null : text.Substring(1, text.Length - 2);
            }

            /// <summary>
            /// The calls around the call (innermost first).
            /// </summary>
            public IEnumerable<Node> EnclosingCalls(Node call)
            {
                for (var node = this.Tree.GetParentNode(call); node != Node.None; node = this.Tree.GetParentNode(node))
                {
                    if (this.Tree.GetSyntaxTag(node) == JSTags.Call)
                    {
                        yield return node;
                    }
                }
            }

            private string Text(Node node)
            {
                var span = this.Tree.GetCodeSpan(node);
                var file = this.Tree.GetFile();
                if (node == Node.None || span.StartLine != span.EndLine)
                {
                    return string.Empty;
                }

                string line = file.GetLineContent(span.StartLine);
                return line.Substring(span.StartColumn - 1, System.Math.Min(line.Length, span.EndColumn - 1) - span.StartColumn + 1);
            }
        }
    }
}
