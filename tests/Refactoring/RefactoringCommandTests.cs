/*
 * Runs the extract method, create mock and arrange mock commands in an in-process engine on a
 * selection within a one-file solution, and checks the resulting text. The nested Editor is both
 * the open-file interface and the data handler. The engine reads the file's text and version from
 * it. It sends ModificationsData, whose text replacements the Editor applies to its Text one after
 * another. It also sends ArrangeMockData, which the Editor answers by checking the named members
 * and continuing in the engine. Perform writes the text to disk and the editor, bumps the version,
 * opens the folder as the solution and waits for the command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Integration.JustMock;
using Telerik.JustCode.ModuleFactory;
using Xunit;

namespace Tests.Refactoring
{
    /// <summary>
    /// Extract method and the mocking commands performed through the engine on an editor selection,
    /// with their changes applied to the editor's text in the order the engine sends them.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class RefactoringCommandTests : IDisposable
    {
        const string Calculator =
@"using System;

class Calculator
{
    public int Compute(int a, int b)
    {
        int c = a + b;
        c = c * 2;
        Console.WriteLine(c);
        return a * b;
    }
}
";

        const string Service =
@"using System;

interface IRepository
{
    int Count(string filter);
    string Name { get; set; }
    void Save();
}

class ServiceTests
{
    void Test()
    {
        IRepository repository;
        Console.WriteLine(repository);
    }
}
";

        const string Members =
@"using System;
using System.Collections.Generic;
using System.Linq;

class Members
{
    int count;

    IEnumerable<int> Positive(int[] values)
    {
        return values.Where(v => v > 0);
    }

    int Count()
    {
        return count;
    }

    T First<T>(T first, T second)
    {
        return first;
    }

    int Range()
    {
        int lo = 1, hi = 2;
        Console.WriteLine(lo);
        return lo + hi;
    }

    string Build()
    {
        var sb = new System.Text.StringBuilder();
        return sb.ToString();
    }

    string Me()
    {
        return ""me: "" + this;
    }

    static List<T> Kept<T>(IEnumerable<T> source, Func<T, bool> keep) where T : IComparable<T>
    {
        var result = source.Where(keep).ToList();
        result.Reverse();
        return result;
    }

    void Assigned(int a, int b)
    {
        int total;
        total = a + b;
        Console.WriteLine(total);
    }

    static void Both<T, U>(T a, U b) where T : IEquatable<U>
    {
        Console.WriteLine(a);
    }

    static int Some(int a)
    {
        int total = 5;
        if (a > 0) total = a;
        return total;
    }

    static int Two(int a, int b)
    {
        int lo, hi;
        lo = a;
        hi = b;
        return lo + hi;
    }
}
";

        /// <summary>
        /// The editor, and the arrange mock dialog that checks the members of the given names.
        /// </summary>
        class Editor : IOpenFileInterface, IEngineDataHandler<IEngineData>
        {
            /// <summary>
            /// Set by Perform but never read by the Editor: FillSnapshot and GetVersion ignore
            /// their path argument.
            /// </summary>
            public FilePath Path;
            public string Text;
            /// <summary>
            /// Counts the replacements applied since Perform reset it; zero shows the engine sent
            /// none.
            /// </summary>
            public int Changes;
            /// <summary>
            /// Perform raises this before each command, so the engine sees a version that differs
            /// from the one it read for the previous text.
            /// </summary>
            public long Version;
            /// <summary>
            /// FullName strings of the members to check in the arrange dialog; the default empty
            /// array checks none.
            /// </summary>
            public string[] MembersToArrange = new string[0];

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                // Every path the engine asks for gets this single text and version.
                content = this.Text;
                version = this.Version;
            }

            public long GetVersion(FilePath path)
            {
                return this.Version;
            }

            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                var arrange = data as ArrangeMockData;
                if (arrange != null)
                {
                    // Members whose FullName matches are checked; continueInEngine then hands the
                    // answered data back so the engine can write the arrange statements.
                    arrange.Members.Where(m => this.MembersToArrange.Contains(m.FullName)).ToList().ForEach(m => m.ShouldArrange = true);
                    continueInEngine(arrange);
                }

                var modifications = data as ModificationsData;
                // Data of neither kind falls through both checks. Only
                // ReplaceTextRegionModification entries are applied, and any other modification
                // type is skipped.
                foreach (var replace in modifications == null ? new ReplaceTextRegionModification[0] : modifications.Modifications.OfType<ReplaceTextRegionModification>())
                {
                    // Both ends are resolved against Text as already changed by earlier
                    // replacements, so each span must refer to the text after the ones before it.
                    // The end location is exclusive.
                    int start = this.Offset(replace.CodeSpan.StartLocation);
                    this.Text = this.Text.Substring(0, start) + replace.Text + this.Text.Substring(this.Offset(replace.CodeSpan.EndLocation));
                    this.Changes++;
                }
            }

            int Offset(Location location)
            {
                int offset = 0;
                for (int line = 1; line < location.Line; line++)
                {
                    offset = this.Text.IndexOf('\n', offset) + 1;
                }

                return offset + location.Column - 1;
            }
        }

        readonly string folder = Path.Combine(Path.GetTempPath(), "RefactoringCommandTests-" + Guid.NewGuid());
        readonly Editor editor = new Editor();
        readonly IToolEngine engine;

        /// <summary>
        /// Runs once for the class: all instances share the home directory and one cache folder,
        /// while each instance has its own solution folder.
        /// </summary>
        static RefactoringCommandTests()
        {
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(RefactoringCommandTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "RefactoringCommandTests-MefCache-" + Guid.NewGuid());
        }

        public RefactoringCommandTests()
        {
            Directory.CreateDirectory(this.folder);
            // A one-line static Mock class in its namespace is compiled with the solution
            // alongside Code.cs.
            File.WriteAllText(Path.Combine(this.folder, "Mock.cs"), "namespace Telerik.JustMock { public static class Mock { } }");
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine("RefactoringCommandTests", null);
            // Both roles go to the same Editor, so the text the engine reads is the text the
            // replacements change.
            this.engine.SetOpenFileInterface(this.editor);
            this.engine.SetDataHandler(this.editor);
        }

        public void Dispose()
        {
            this.engine.Shutdown(false, true);
        }

        /// <summary>
        /// Opens the solution file with the text, performs the command on the selection and gives the
        /// editor's text afterwards.
        /// </summary>
        string Perform(string text, string command, CodeSpan selection)
        {
            string path = Path.Combine(this.folder, "Code.cs");
            File.WriteAllText(path, text);
            this.editor.Path = new FilePath(path);
            this.editor.Text = text;
            // Reset so a test can tell whether this command applied any replacement.
            this.editor.Changes = 0;
            this.editor.Version++;
            // The folder is opened as the solution, so it holds Code.cs and the Mock.cs stub.
            this.engine.OpenSolution(new EngineSolution(this.folder), false, false);
            this.engine.RegisterOpenFile(this.editor.Path);
            // Editor.Text is read right after this call, so the replacements must already be
            // handled when it returns.
            this.engine.PerformCommandAndWait(command, new SelectionContext(this.editor.Path, selection), null);
            return this.editor.Text;
        }

        [Fact]
        public void ExtractingStatementsMakesAMethodOfTheLocalsTheyReadThatReturnsTheVariableUsedAfterThem()
        {
            // Example with the selection covering two statements: c is declared and changed in the
            // selection and read in the next statement, so NewMethod returns it. a and b are read,
            // so they become parameters. The new method is static only where the enclosing method
            // is, as Some and Two show below.
            string result = this.Perform(Calculator, "ExtractMethod", new CodeSpan(7, 9, 8, 19));

            Assert.Equal(Calculator.Replace(
@"        int c = a + b;
        c = c * 2;
        Console.WriteLine(c);
        return a * b;
    }
", @"        int c = NewMethod(a, b);
        Console.WriteLine(c);
        return a * b;
    }

    private int NewMethod(int a, int b)
    {
        int c = a + b;
        c = c * 2;
        return c;
    }
"), result);

            // a variable the statements only assign is not passed in
            result = this.Perform(Members, "ExtractMethod", new CodeSpan(52, 9, 52, 23));
            // The new method declares its own local, assigns it and returns it, while the caller
            // keeps its declaration and assigns the result.
            Assert.Contains("total = NewMethod(a, b);", result);
            Assert.Contains("private int NewMethod(int a, int b)\n    {\n        int total;\n        total = a + b;\n        return total;\n    }", result);

            // one they assign on some paths only keeps its value on the others
            result = this.Perform(Members, "ExtractMethod", new CodeSpan(64, 9, 64, 30));
            // Some selects "if (a > 0) total = a;". total is passed in and returned, so it stays 5
            // when a is not positive.
            Assert.Contains("total = NewMethod(a, total);", result);
            Assert.Contains("private static int NewMethod(int a, int total)\n    {\n        if (a > 0)", result);

            // others they assign on every path without reading the value before are passed by out
            result = this.Perform(Members, "ExtractMethod", new CodeSpan(71, 9, 72, 16));
            // With two values to hand back, the method returns void and assigns lo and hi through
            // out parameters.
            Assert.Contains("NewMethod(a, b, out lo, out hi);", result);
            Assert.Contains("private static void NewMethod(int a, int b, out int lo, out int hi)\n    {\n        lo = a;", result);
        }

        [Fact]
        public void ExtractingAnExpressionMakesAMethodThatReturnsItStaticUnlessItUsesAnInstanceMemberOrThis()
        {
            // Example: "a * b" reads only parameters and no instance member, so the method is
            // static and takes a and b.
            string result = this.Perform(Calculator, "ExtractMethod", new CodeSpan(10, 16, 10, 21));

            Assert.Equal(Calculator.Replace(
@"        return a * b;
    }
", @"        return NewMethod(a, b);
    }

    private static int NewMethod(int a, int b)
    {
        return a * b;
    }
"), result);
            // an extension method call is a static member use
            Assert.Contains("private static IEnumerable<int> NewMethod(int[] values)", this.Perform(Members, "ExtractMethod", new CodeSpan(11, 16, 11, 40)));
            // an instance field alone, or this
            Assert.Contains("private int NewMethod()\n    {\n        return count;", this.Perform(Members, "ExtractMethod", new CodeSpan(16, 16, 16, 21)));
            // The selection covers the concatenation that reads "this", so the method stays an
            // instance method.
            Assert.Contains("private string NewMethod()\n    {\n        return \"me: \" + this;", this.Perform(Members, "ExtractMethod", new CodeSpan(39, 16, 39, 29)));
        }

        [Fact]
        public void ExtractingStatementsWithAReturnMakesABoolMethodThatHandsTheValueOut()
        {
            const string Code =
@"class Counter
{
    int Sum(int[] values)
    {
        int total = 0;
        foreach (int value in values)
        {
            if (value < 0)
            {
                return -1;
            }
        }

        return total;
    }
}
";
            // The selection is the if inside the loop, and its return leaves Sum. returnValue = 0
            // comes first because C# requires an out parameter to be assigned on every path,
            // including the false one.
            string result = this.Perform(Code, "ExtractMethod", new CodeSpan(8, 13, 11, 14));

            // The caller declares returnValue just before the call and passes the loop variable
            // value in.
            Assert.Contains("int returnValue;\n            if (NewMethod(value, out returnValue))\n            {\n                return returnValue;\n            }", result);
            Assert.Contains("private bool NewMethod(int value, out int returnValue)\n    {\n        returnValue = 0;\n        if (value < 0)\n        {\n            returnValue = -1;\n            return true;\n        }\n\n        return false;\n    }", result);
        }

        [Fact]
        public void ExtractingStatementsOfAnIteratorMakesAnIteratorWhoseItemsTheCallYields()
        {
            const string Code =
@"using System.Collections.Generic;

class Numbers
{
    IEnumerable<int> Evens(int max)
    {
        for (int i = 0; i < max; i++)
        {
            if (i % 2 == 0)
            {
                yield return i;
            }
        }
        yield break;
    }
}
";
            // The selection is the if holding "yield return i". It becomes an iterator of the same
            // element type, and the loop yields each of its items. The yield break after the loop
            // stays where it was.
            string result = this.Perform(Code, "ExtractMethod", new CodeSpan(9, 13, 12, 14));

            Assert.Contains("            foreach (int item in NewMethod(i))\n                yield return item;\n        }\n        yield break;", result);
            Assert.Contains("    private IEnumerable<int> NewMethod(int i)\n    {\n        if (i % 2 == 0)", result);
        }

        [Fact]
        public void ExtractMethodIsRefusedForASelectionThatCutsAStatement()
        {
            // The selection starts inside "int c = a + b;" and ends inside the next statement. The
            // text is unchanged and no replacement arrives at all.
            Assert.Equal(Calculator, this.Perform(Calculator, "ExtractMethod", new CodeSpan(7, 17, 8, 10)));
            Assert.Equal(0, this.editor.Changes);
        }

        [Fact]
        public void ExtractingCodeOfMethodTypeParametersMakesAGenericMethodOfThemAndOfThoseTheirWhereClausesName()
        {
            // Only first is read, and its type is T, so NewMethod is generic in T and takes only
            // first. It is static as no instance member is used.
            string result = this.Perform(Members, "ExtractMethod", new CodeSpan(21, 16, 21, 21));

            Assert.Contains("return NewMethod<T>(first);", result);
            Assert.Contains("private static T NewMethod<T>(T first)", result);

            // statements whose variables' types are made of the type parameter, which keeps its constraint
            result = this.Perform(Members, "ExtractMethod", new CodeSpan(44, 9, 45, 26));
            // result is declared in the selection and returned afterwards, so NewMethod returns
            // List<T>, and T keeps its IComparable<T> constraint.
            Assert.Contains("List<T> result = NewMethod<T>(source, keep);", result);
            Assert.Contains("private static List<T> NewMethod<T>(IEnumerable<T> source, Func<T, bool> keep)\n        where T : IComparable<T>\n    {", result);

            // a type parameter that a where clause names is taken too
            result = this.Perform(Members, "ExtractMethod", new CodeSpan(58, 9, 58, 30));
            // Only a is used, but T's constraint names U, so U becomes a type parameter too,
            // though no parameter has type U.
            Assert.Contains("NewMethod<T, U>(a);", result);
            Assert.Contains("private static void NewMethod<T, U>(T a)\n        where T : IEquatable<U>\n    {", result);
        }

        [Fact]
        public void ExtractingADeclarationOfSeveralVariablesUsedAfterItAssignsEachAsAnOutParameter()
        {
            // "int lo = 1, hi = 2;" declares two variables read later. The caller splits it into
            // two declarations, and the initializers move into the method as out assignments.
            string result = this.Perform(Members, "ExtractMethod", new CodeSpan(26, 9, 26, 28));

            Assert.Contains("int lo;\n        int hi;\n        NewMethod(out lo, out hi);\n", result);
            Assert.Contains("private void NewMethod(out int lo, out int hi)\n    {\n        lo = 1;\n        hi = 2;\n    }", result);
        }

        [Fact]
        public void ExtractingAVariableWhoseTypeIsOfANamespaceNotInUseQualifiesTheParameterType()
        {
            // sb's type lives in System.Text, which Members does not import, so the parameter
            // keeps the full name.
            Assert.Contains("NewMethod(System.Text.StringBuilder sb)", this.Perform(Members, "ExtractMethod", new CodeSpan(34, 16, 34, 29)));
        }

        [Fact]
        public void CreateMockInitializesTheDeclarationWithAMockOfItsTypeAndAddsTheUsingOnce()
        {
            // The empty span sits inside the name on the declaration "IRepository repository;".
            // Example: the caret is at column 22 because the name starts at column 21.
            string result = this.Perform(Service, "CreateMock", new CodeSpan(14, 22, 14, 22));

            Assert.Equal(Service.Replace("using System;\n", "using System;\nusing Telerik.JustMock;\n").Replace("IRepository repository;", "IRepository repository = Mock.Create<IRepository>();"), result);
            // once more where the using is in the file already
            Assert.Equal(result, this.Perform(result.Replace("Mock.Create<IRepository>()", "null"), "CreateMock", new CodeSpan(15, 22, 15, 22)));
        }

        [Fact]
        public void ArrangeMockWritesOneArrangeStatementForEachMemberTheDialogChecked()
        {
            // Name is not listed, so the property gets no arrange statement.
            this.editor.MembersToArrange = new[] { "int Count(string filter)", "void Save()" };

            string result = this.Perform(Service, "ArrangeMock", new CodeSpan(14, 22, 14, 22));

            // The int method gets Arg.AnyString for its string parameter and Returns(0); the void
            // method gets DoNothing.
            Assert.Equal(Service.Replace("using System;\n", "using System;\nusing Telerik.JustMock;\n").Replace(
                "        IRepository repository;\n",
                "        IRepository repository = Mock.Create<IRepository>();\n" +
                "        Mock.Arrange(() => repository.Count(Arg.AnyString)).Returns(0);\n" +
                "        Mock.Arrange(() => repository.Save()).DoNothing();\n"), result);

            // the comment that ends the declaration's line stays on it
            result = this.Perform(Service.Replace("IRepository repository;", "IRepository repository; // the mock"), "ArrangeMock", new CodeSpan(14, 22, 14, 22));
            // The arrange statements start on the line after the comment, not between the
            // declaration and it.
            Assert.Contains("        IRepository repository = Mock.Create<IRepository>(); // the mock\n        Mock.Arrange(() => repository.Count(Arg.AnyString)).Returns(0);\n", result);
        }
    }
}
