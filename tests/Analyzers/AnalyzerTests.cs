/*
 * Runs the in-process engine over one file written to a per-test temporary folder and registered
 * as open, and checks the data the engine sends back for it: to-do entries, test entities of
 * several test frameworks, identifier and token colour spans, complexity markers, structural block
 * lines, and naming markers with their renames. A test editor serves the file's text and records
 * what comes back. Its settings switch on identifier colouring and cyclomatic complexity, and a
 * chosen index answers quick-fix menus. Analyze is the shared path: write, open the folder as a
 * solution, register the file, request a context, run an optional step, shut down and filter the
 * received data by type. Spans are one-based with an exclusive end column, which the tests'
 * substring arithmetic relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeAnalysers.CodeColorization.SyntaxColorization;
using Telerik.BlackDragon.Client.CodeAnalysis.CodeColorization;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.ModuleSettings;
using Telerik.JustCode.Settings;
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.TestRunner.Analyzers.Core;
using Xunit;

namespace Tests.Analyzers
{
    /// <summary>
    /// The engine's analyzers run over a file open in the editor, with what they send to the IDE.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class AnalyzerTests : IDisposable
    {
        /// <summary>
        /// Serves open-file text, records every datum the engine sends and, when SelectedFix is
        /// set, answers quick-fix data with that index.
        /// </summary>
        class Editor : IOpenFileInterface, IEngineDataHandler<IEngineData>, ISettingsProvider
        {
            public readonly Dictionary<FilePath, string> Texts = new Dictionary<FilePath, string>();
            public readonly List<IEngineData> Received = new List<IEngineData>();
            /// <summary>
            /// -1 leaves quick-fix data recorded but unanswered; the naming test sets 0 to take the
            /// first entry of each menu.
            /// </summary>
            public int SelectedFix = -1;

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                content = this.Texts[path];
                version = 1;
            }

            public long GetVersion(FilePath path)
            {
                return 1;
            }

            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                // Data are kept in arrival order, and the tests filter them by type afterwards.
                lock (this.Received)
                {
                    this.Received.Add(data);
                }

                var fixes = data as QuickFixesData;
                if (fixes != null && this.SelectedFix >= 0)
                {
                    // as the quick-fix menu answers when the user picks a fix
                    fixes.SelectedFix = this.SelectedFix;
                    continueInEngine(fixes);
                }
            }

            /// <summary>
            /// Default-constructed settings of the type asked for, with identifier colouring or
            /// cyclomatic complexity switched on when the type is one of those two; the colour and
            /// complexity tests depend on this. Activator.CreateInstance&lt;T&gt; throws
            /// MissingMethodException for a type without a public parameterless constructor.
            /// </summary>
            public T Get<T>() where T : IUserSettingsObject
            {
                var settings = Activator.CreateInstance<T>();
                var visual = (object)settings as VisualAnalyzerSettings;
                var complexity = (object)settings as CyclomaticComplexitySettings;
                if (visual != null)
                {
                    visual.ColorIdentifiers = true;
                }
                else if (complexity != null)
                {
                    complexity.EnableCyclomaticComplexity = true;
                }

                return settings;
            }

            /// <summary>
            /// The path plays no part: every file gets the same settings.
            /// </summary>
            public T Get<T>(FilePath filePath) where T : IUserSettingsObject
            {
                return this.Get<T>();
            }
        }

        /// <summary>
        /// A fresh folder per test, as xUnit builds one instance of the class per test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "AnalyzerTests-" + Guid.NewGuid());
        readonly Editor editor = new Editor();
        readonly IToolEngine engine;

        /// <summary>
        /// Runs once per class and sets the same shared static JustCodeConfig directories as the
        /// server tests, hence the shared collection.
        /// </summary>
        static AnalyzerTests()
        {
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(AnalyzerTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "AnalyzerTests-MefCache-" + Guid.NewGuid());
        }

        public AnalyzerTests()
        {
            Directory.CreateDirectory(this.folder);
            // A new in-process engine per test, with the one Editor as its open-file interface,
            // data handler and settings provider.
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine("AnalyzerTests", null);
            this.engine.SetOpenFileInterface(this.editor);
            this.engine.SetDataHandler(this.editor);
            this.engine.SetSettingsProvider(this.editor);
        }

        public void Dispose()
        {
            // Analyze has already shut the engine down once, and this call follows that in every
            // test.
            this.engine.Shutdown(false, true);
        }

        /// <summary>
        /// Opens the file in the editor, has the engine analyze it and returns the data of type T it sent.
        /// </summary>
        List<T> Analyze<T>(string name, string text, Action<FilePath> then = null)
        {
            // The same text goes to disk and to the editor, and the whole folder is opened as the
            // solution.
            string path = Path.Combine(this.folder, name);
            File.WriteAllText(path, text);
            var filePath = new FilePath(path);
            this.editor.Texts[filePath] = text;
            this.engine.OpenSolution(new EngineSolution(this.folder), false, false);
            this.engine.RegisterOpenFile(filePath);
            this.engine.RequestContext(new SelectionContext(filePath, new CodeSpan(1, 1, 1, 1)));
            if (then != null)
            {
                // The extra step runs while the engine is still up, before shutdown; the naming
                // test performs its quick-fix commands here.
                then(filePath);
            }

            // Received is read only after Shutdown returns, without taking the lock, and holds
            // whatever the engine sent up to then; T picks one data type out of it.
            this.engine.Shutdown(false, true);
            return this.editor.Received.OfType<T>().ToList();
        }

        [Fact]
        public void ToDoAndHackCommentsAreFoundAndOtherCommentsAreNot()
        {
            var data = this.Analyze<ToDoAnalysisData>("Todo.cs",
@"class Worker
{
    void Run()
    {
        /* a plain comment
           HACK: retry twice */
        // nothing to see here
        Log(""TODO is only a word here"");
    }

    void Log(string text) { }

    // TODO: handle errors
}
");

            var items = Assert.Single(data).ToDoEntities;
            Assert.Equal(new[] { "// TODO: handle errors", "HACK: retry twice " }, items.Select(e => e.Name.TrimStart()));
            Assert.Equal(new[] { new CodeSpan(13, 5, 13, 27), new CodeSpan(6, 11, 6, 30) }, items.Select(e => e.IdentifierSpan));
            // the hack is in the method, the to-do in the class
            Assert.Equal(new[] { "Worker", "Run" }, items.Select(e => e.ContainerName));
        }

        [Fact]
        public void TestClassesOfNUnitAndXUnitAreFoundWithTheirTestsAndIgnoredTestsAreFlagged()
        {
            var data = this.Analyze<TestAnalysisDataList>("Tests.cs",
@"using NUnit.Framework;
using Xunit;

namespace Demo
{
    [TestFixture]
    public class CalculatorTests
    {
        [Test]
        public void Adds() { }

        [Test, Ignore(""later"")]
        public void Subtracts() { }

        public void Helper() { }
    }

    public class ParserTests
    {
        [Fact]
        public void Parses() { }

        [Fact(Skip = ""slow"")]
        public void ParsesLargeFiles() { }
    }

    public class Plain
    {
        public void Run() { }
    }
}
");

            // Each entity becomes container.name, the runner id and an ignored flag, sorted.
            // Helper and Plain.Run carry no test attribute and are left out, while both Ignore and
            // Fact with Skip mark their test ignored.
            var tests = data.SelectMany(list => list.DataList).SelectMany(file => file.Entities)
                .Select(e => e.ContainerName + "." + e.Name + " " + e.TestData.UniqueRunnerIdentifier + (e.Ignored ? " ignored" : string.Empty)).OrderBy(t => t);
            Assert.Equal(new[]
            {
                "Demo.CalculatorTests.Adds NUnit",
                "Demo.CalculatorTests.Subtracts NUnit ignored",
                "Demo.ParserTests.Parses xUnit",
                "Demo.ParserTests.ParsesLargeFiles xUnit ignored",
            }, tests);

            var adds = data.SelectMany(list => list.DataList).SelectMany(file => file.Entities).First(e => e.Name == "Adds");
            Assert.Equal(new CodeSpan(10, 21, 10, 25), adds.IdentifierSpan);
            Assert.Equal("CalculatorTests", adds.ClassTypeEntity.Name);
        }

        [Fact]
        public void MSpecContextsGiveTheirItFieldsAndTheSpecificationsOfTheirBehaviorsButBehaviorsClassesAreNoContexts()
        {
            var data = this.Analyze<TestAnalysisDataList>("Specs.cs",
@"using Machine.Specifications;

namespace Demo
{
    [Behaviors]
    public class AdderBehaviors
    {
        It adds = () => { };
    }

    public class When_adding
    {
        Behaves_like<AdderBehaviors> an_adder;

        It keeps_the_sum = () => { };

        [Ignore(""later"")]
        It overflows = () => { };
    }
}
");

            // The behaviours class gives no context of its own: its adds field appears under
            // When_adding, which takes it in through Behaves_like, and the Behaves_like field
            // itself gives no entry.
            var tests = data.SelectMany(list => list.DataList).SelectMany(file => file.Entities);
            Assert.Equal(new[] { "Demo.When_adding.adds MSpec", "Demo.When_adding.keeps_the_sum MSpec", "Demo.When_adding.overflows MSpec ignored" },
                tests.Select(e => e.ContainerName + "." + e.Name + " " + e.TestData.UniqueRunnerIdentifier + (e.Ignored ? " ignored" : string.Empty)).OrderBy(t => t));
        }

        [Fact]
        public void QUnitTestsAndJasmineSpecsOfAScriptAreFound()
        {
            var data = this.Analyze<TestAnalysisDataList>("tests.js",
@"/// <reference path=""qunit.js"" />
module(""math"");
test(""adds"", function () { });
QUnit.skip(""divides"", function () { });
describe(""Calculator"", function () {
    it(""sums"", function () { });
    xit(""overflows"", function () { });
});
");

            // Not sorted: the entities must come in source order. The QUnit module name and the
            // Jasmine describe text become the containers, and QUnit.skip and xit mark tests
            // ignored.
            var tests = data.SelectMany(list => list.DataList).SelectMany(file => file.Entities).ToList();
            Assert.Equal(new[] { "math.adds QUnit", "math.divides QUnit ignored", "Calculator.sums Jasmine", "Calculator.overflows Jasmine ignored" },
                tests.Select(e => e.ContainerName + "." + e.Name + " " + e.TestData.UniqueRunnerIdentifier + (e.Ignored ? " ignored" : string.Empty)));
            // The framework file comes from the reference path at the top of the script, and the
            // full spec name joins the describe and it texts with a space.
            Assert.Equal("qunit.js", ((Telerik.JustCode.TestRunner.Analyzers.Core.QUnit.QUnitTestMethodData)tests[0].TestData).FrameworkFile);
            Assert.Equal("Calculator sums", ((Telerik.JustCode.TestRunner.Analyzers.Core.Jasmine.JasmineTestMethodData)tests[2].TestData).FullSpecName);
        }

        [Fact]
        public void IdentifierColoursTellFieldsLocalsParametersAndMethodCallsApart()
        {
            var data = this.Analyze<SyntaxColorizationData>("Colours.cs",
@"class Counter
{
    int total;

    int Add(int step)
    {
        int next = total + step;
        total = next;
        return Twice(next);
    }

    static int Twice(int value) { return value * 2; }
}
");

            // Spans are turned back into text: the line and start column are one-based and the end
            // column is one past the last character, so EndColumn minus StartColumn is the length.
            var text = File.ReadAllLines(Path.Combine(this.folder, "Colours.cs"));
            var spans = Assert.Single(data).ColorSpans
                .Select(s => text[s.CodeSpan.StartLine - 1].Substring(s.CodeSpan.StartColumn - 1, s.CodeSpan.EndColumn - s.CodeSpan.StartColumn) + " " + s.Kind);
            // Only references are coloured, in source order; the declarations of total, step,
            // next, Add, Twice and value give no span.
            Assert.Equal(new[]
            {
                "total PropertyOrField", "step ParameterReferenceColor",
                "total PropertyOrField", "next LocalVariableReferenceColor",
                "Twice MethodReferenceColor", "next LocalVariableReferenceColor",
                "value ParameterReferenceColor",
            }, spans);
        }

        [Fact]
        public void ObjectCreationOfAQualifiedTypeIsColouredAsOperatorNewLikeASimpleOne()
        {
            var data = this.Analyze<SyntaxColorizationData>("Creations.cs",
@"class Outer
{
    class Inner { }

    object Make() { return new Inner() ?? new Outer.Inner() ?? new System.Text.StringBuilder(); }
}
");

            var text = File.ReadAllLines(Path.Combine(this.folder, "Creations.cs"));
            var spans = Assert.Single(data).ColorSpans
                .Select(s => text[s.CodeSpan.StartLine - 1].Substring(s.CodeSpan.StartColumn - 1, s.CodeSpan.EndColumn - s.CodeSpan.StartColumn) + " " + s.Kind);
            // Each new colours its type name as a method reference, qualified or not, while the
            // qualifiers keep type and namespace colours.
            Assert.Equal(new[]
            {
                "Inner MethodReferenceColor", "Outer TypeReferenceColor", "Inner MethodReferenceColor",
                "System NamespaceReferenceColor", "Text NamespaceReferenceColor", "StringBuilder MethodReferenceColor",
            }, spans);
        }

        /// <summary>
        /// Nineteen lines. The complexity test appends to it, so its first added line is 20, and
        /// the structural test's expected spans are line numbers within it.
        /// </summary>
        const string Branching =
@"class Branching
{
    int Count(int[] values, int limit)
    {
        int count = 0;
        foreach (var value in values)
        {
            if (value > limit)
            {
                count++;
            }
        }

        if (count == 0) return -1;
        return count;
    }

    int Plain() { return 1; }
}
";

        /// <summary>
        /// Exactly one marker data set may carry the complexity appearance. Count scores 4, one
        /// plus its foreach and its two ifs, and Plain scores 1.
        /// </summary>
        [Fact]
        public void CyclomaticComplexityCountsEachBranchOfAMemberAndIsMarkedOnItsNameOrKeyword()
        {
            // explicit implementations, operators and indexers after the class, from line 20 on
            var markers = this.Analyze<CodeMarkersData>("Branching.cs", Branching +
@"struct Vec : System.IDisposable
{
    void System.IDisposable.Dispose() { }
    public static Vec operator +(Vec a, Vec b) { return a; }
    public Vec this[Vec i] { get { return i; } }
    public int this[int i] { get { return i; } }
}
").Single(m => m.Appearance.Equals(CodeMarkerAppearance.CyclomaticComplexity)).Markers;

            Assert.Equal(new[] { "3:9-3:14 4", "18:9-18:14 1", "22:29-22:36 1", "23:23-23:31 1", "24:16-24:20 1", "25:16-25:20 1" },
                markers.Select(m => m.CodeSpan.StartLine + ":" + m.CodeSpan.StartColumn + "-" + m.CodeSpan.EndLine + ":" + m.CodeSpan.EndColumn + " " + m.AppearanceData));
            Assert.All(markers, m => Assert.Equal(CodeMarkerAppearance.CyclomaticComplexity.Name, m.Appearance.Name));
        }

        [Fact]
        public void NestedBlocksGiveNestedStructuralLines()
        {
            var spans = Assert.Single(this.Analyze<StructuralHighlightingData>("Branching.cs", Branching)).ColorSpans.Select(s => s.CodeSpan).ToList();

            // the class body, the method's body, the foreach's block and the if's block inside it
            Assert.Equal(new[] { new CodeSpan(2, 1, 19, 2), new CodeSpan(4, 5, 16, 6), new CodeSpan(7, 9, 12, 10), new CodeSpan(9, 13, 11, 14) }, spans);
        }

        [Fact]
        public void TheTokensOfALessFileGetTheNamesOfTheirColourKinds()
        {
            // ToDictionary throws ArgumentException if two tokens share a span.
            var spans = Assert.Single(this.Analyze<CodeColorizationData>("site.less",
@"@base: #336699;
@media screen {
  a:hover { color: @base; width: 10px !important; }
}
")).ColorSpans.ToDictionary(s => s.CodeSpan, s => s.ColorizationTypeName);

            Assert.Equal("LessVariable", spans[new CodeSpan(1, 1, 1, 6)]);
            Assert.Equal("LessVariable", spans[new CodeSpan(3, 20, 3, 25)]);
            Assert.Equal("CssKeyword", spans[new CodeSpan(2, 1, 2, 7)]);
            Assert.Equal("CssColorHash", spans[new CodeSpan(1, 8, 1, 15)]);
            Assert.Equal("CssPseudoSelector", spans[new CodeSpan(3, 5, 3, 10)]);
            Assert.Equal("CssPropertyName", spans[new CodeSpan(3, 13, 3, 18)]);
            Assert.Equal("CssDimension", spans[new CodeSpan(3, 34, 3, 38)]);
        }

        [Fact]
        public void NamesAgainstTheirPolicyGetMarkersWhoseFixRenamesThem()
        {
            // a field, a local constant (the constant variables' policy) and each part of a dotted namespace name
            this.editor.SelectedFix = 0;
            // Marked are lower_case, the field Balance, the lower-case constant maxItems and demo;
            // count, Bank, MaxItems, Good and Fine pass.
            var markers = this.Analyze<CodeMarkersData>("Account.cs",
@"namespace Bank.lower_case
{
    class Account
    {
        private int Balance;
        private int count;

        public void Deposit(int amount)
        {
            const int MaxItems = 4;
            const int maxItems = 3;
            Balance += amount + MaxItems + maxItems;
            count++;
        }
    }
}
namespace demo.Good.Fine
{
}
", file =>
            {
                this.engine.PerformCommandAndWait("QuickFixes", new SelectionContext(file, new CodeSpan(5, 23, 5, 23)), null);
                this.engine.PerformCommandAndWait("QuickFixes", new SelectionContext(file, new CodeSpan(17, 12, 17, 12)), null);
            }).Single(m => m.Appearance.IsWarning()).Markers;

            Assert.Equal(new[] { "1:16-1:26", "5:21-5:28", "11:23-11:31", "17:11-17:15" },
                markers.Select(m => m.CodeSpan.StartLine + ":" + m.CodeSpan.StartColumn + "-" + m.CodeSpan.EndLine + ":" + m.CodeSpan.EndColumn).OrderBy(m => int.Parse(m.Split(':')[0])));
            // Each menu must offer exactly one entry; its key is compared as written, markup
            // included.
            Assert.Equal(new[] { "Rename to </C>balance<//C>", "Rename to </C>Demo<//C>" }, this.editor.Received.OfType<QuickFixesData>().Select(q => Assert.Single(q.Fixes).Key));
            // Cast throws InvalidCastException if any modification is of another kind.
            var renames = this.editor.Received.OfType<ModificationsData>().SelectMany(m => m.Modifications).Cast<ReplaceTextRegionModification>();
            Assert.Equal(new[] { "12:13-12:20 balance", "5:21-5:28 balance", "17:11-17:15 Demo" }, renames.Select(r => r.CodeSpan.StartLine + ":" + r.CodeSpan.StartColumn + "-" + r.CodeSpan.EndLine + ":" + r.CodeSpan.EndColumn + " " + r.Text));
        }
    }
}
