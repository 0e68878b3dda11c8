/*
 * Tests that run C# source through the formatting service and compare the output with exact text
 * or with fragments of it. Each test hands Format a source string and, optionally, a
 * CSharpCodeStyleSettings object that changes one or two options. The result is checked with
 * Assert.Equal when the whole layout matters and with Assert.Contains when only one construct
 * does. The last test does not use Format. It builds a model and a solution model itself and calls
 * AutoFormat on a file in that model, both inside and outside DoWithoutAutoFormat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests.CSharpFormatter
{
    /// <summary>
    /// C# text formatted through the formatting service of an in-process engine, as the option pages do.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class CSharpFormatterTests : FormattingServiceTests
    {
        /// <summary>
        /// Passes the settings through unchanged, so a null here reaches the base class's Format as
        /// null; tests that omit settings expect the default style.
        /// </summary>
        string Format(string text, CSharpCodeStyleSettings settings = null)
        {
            return this.Format(text, LanguageNames.CSharp, settings);
        }

        [Fact]
        public void DefaultSettingsFixIndentationBracesAndSpacing()
        {
            // The input mixes wrong indentation, missing spaces around operators and after commas,
            // and opening braces on the same line, so one run exercises indentation, spacing and
            // brace placement together.
            string text =
@"namespace Demo {
public class Sample {
      private int count;
public void Run(int a,int b){
if(a>b){
count=a;
}
  else count=b;
for(int i=0;i<a;i++){count+=i;}
}
}
}";
            string expected =
@"namespace Demo
{
    public class Sample
    {
        private int count;

        public void Run(int a, int b)
        {
            if (a > b)
            {
                count = a;
            }
            else
                count = b;
            for (int i = 0; i < a; i++)
            {
                count += i;
            }
        }
    }
}";
            // The verbatim literal takes the line endings of this source file, which may be CRLF,
            // while the formatter's output is compared with LF endings, hence the Replace.
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(text));
        }

        [Fact]
        public void SwitchKeywordIsSpacedLikeTheOtherStatementKeywords()
        {
            string text = "class C\n{\n    void M(int x)\n    {\n        switch(x)\n        {\n            case 1:\n                break;\n        }\n    }\n}";
            // The expected text differs from the input only in "switch(", so every other line of
            // the input must already be in its formatted shape.
            Assert.Equal(text.Replace("switch(", "switch ("), this.Format(text));
        }

        [Fact]
        public void BracesOfMethodsAndBlocksFollowTheirOwnSettings()
        {
            string text =
@"class Sample
{
    static Sample()
    {
    }

    void Run(bool a)
    {
        if (a)
        {
            Run(false);
        }
    }
}";
            // Each settings object changes only one brace option, so the two outputs show that
            // block braces and method braces are placed independently.
            var blocks = new CSharpCodeStyleSettings();
            blocks.BracePositionSettings.BlocksBracePosition = BracePosition.SameLine;
            var methods = new CSharpCodeStyleSettings();
            methods.BracePositionSettings.MethodBracePosition = BracePosition.SameLine;
            // With this space turned off, a method brace that is moved to the same line follows
            // ")" directly, giving "(){" as asserted below.
            methods.SpacesSettings.MethodBodySpaceBeforeOpenBrace = false;

            string blocksFormatted = this.Format(text, blocks);
            string methodsFormatted = this.Format(text, methods);
            // The static constructor is a method body, so its brace stays on the next line when
            // only the block brace setting changes.
            Assert.Contains("    static Sample()\n    {\n    }", blocksFormatted);
            Assert.Contains("    void Run(bool a)\n    {\n        if (a) {\n            Run(false);\n        }\n    }", blocksFormatted);
            Assert.Contains("    static Sample(){\n    }", methodsFormatted);
            Assert.Contains("    void Run(bool a){\n        if (a)\n        {\n", methodsFormatted);
        }

        [Fact]
        public void CommentsBetweenTokensWhoseLineBreakChangesAreKept()
        {
            // the line break goes after the comment, and the token after it at its statement's column
            string formatted = this.Format(
                "class A\n{\n    void M(int a)\n    {\n        if (a > 1) /* d */ {\n            M(1);\n        }\n" +
                "        try { M(2); } /* t */ catch (System.Exception) { }\n        do /* e */ { M(3); } while (a < 0);\n    }\n}");
            Assert.Contains("        if (a > 1) /* d */\n        {\n", formatted);
            Assert.Contains("        } /* t */\n        catch (System.Exception)\n", formatted);
            Assert.Contains("        do /* e */\n        {\n", formatted);
            formatted = this.Format("class G\n{\n    void M() /* c */ {\n        M();\n    }\n}");
            Assert.Contains("    void M() /* c */\n    {\n", formatted);

            // nothing joins across a comment
            var settings = new CSharpCodeStyleSettings();
            // A line comment runs to the end of the line, so a brace placed after it would become
            // part of the comment; the text must come back unchanged.
            settings.BracePositionSettings.MethodBracePosition = BracePosition.EndOfLine;
            string text = "class B\n{\n    void Run() // why\n    {\n        Run();\n    }\n}";
            Assert.Equal(text, this.Format(text, settings));

            // an end-of-line brace is joined after a block comment, not after a line comment that ends in */
            settings = new CSharpCodeStyleSettings();
            settings.BracePositionSettings.BlocksBracePosition = BracePosition.EndOfLine;
            text = "class C\n{\n    void M(bool a)\n    {\n        if (a) /* c */ {\n            M(a);\n        }\n        while (a) // a*/\n        {\n            M(a);\n        }\n    }\n}";
            Assert.Equal(text, this.Format(text, settings));

            // with simple blocks on one line, a comment after a block's { or on its own line keeps its place, and a second format changes nothing
            settings = new CSharpCodeStyleSettings();
            settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine = true;
            text = "class C\n{\n    void M(bool a)\n    {\n        if (a)\n        {\n            /* t */ T(a);\n        }\n    }\n\n    void T(bool a)\n    { }\n}";
            // The input collapses the if block onto one line and spreads T's empty body over two
            // lines. The output must equal text: the block with a comment after "{" is expanded,
            // and the empty body is drawn as "{ }".
            Assert.Equal(text, this.Format(text.Replace("(a)\n        {\n            /* t */ T(a);\n        }", "(a) { /* t */ T(a); }").Replace("    { }", "    {\n    }"), settings));
            // Formatting the already formatted text must give the same text back.
            Assert.Equal(text, this.Format(text, settings));
            text = "class C\n{\n    void M(bool a)\n    {\n        if (a)\n        {\n            /* c */\n        }\n    }\n}";
            Assert.Equal(text, this.Format(text, settings));

            // a block whose statement has a comment above it is not simple
            text = "class C\n{\n    void M(bool a)\n    {\n        if (a)\n        {\n            // why\n            M(a);\n        }\n    }\n}";
            Assert.Equal(text, this.Format(text, settings));
        }

        [Fact]
        public void ContinuationLinesOfCallsAndParameterListsAlignWhenTheSettingsSaySo()
        {
            string aligned =
@"class Sample
{
    void Show(string first,
              string second)
    {
        Show(""first"",
             ""second"");
    }
}".Replace("\r\n", "\n");
            // Removes the alignment spaces before the second parameter and the second argument, so
            // both continuation lines start at column 0.
            string text = aligned.Replace("\n              string", "\nstring").Replace("\n             \"second", "\n\"second");

            // With wrapping on, the lines are joined before they are indented and the wrap style lays out the ones it breaks again.
            var settings = new CSharpCodeStyleSettings();
            settings.WrappingSettings.EnableCodeWrapping = false;
            Assert.Equal(aligned, this.Format(text, settings));

            settings.Indentation.ArgumentIndent = false;
            settings.Indentation.ParameterIndent = false;
            // With both alignment options off, a continuation line gets one indent step past its
            // statement: "void Show" at column 4 continues at column 8, and "Show(" at column 8
            // continues at column 12.
            string indented = this.Format(text, settings);
            Assert.Contains("    void Show(string first,\n        string second)", indented);
            Assert.Contains("        Show(\"first\",\n            \"second\");", indented);
        }

        [Fact]
        public void ConstructorInitializerGoesOnItsOwnLineWhenTheSettingSaysSo()
        {
            // The initializer starts at column 0 in the input so that both outcomes differ from
            // it.
            string text = "class Sample : Base\n{\n    Sample(int value)\n: base(value)\n    {\n    }\n}";
            var settings = new CSharpCodeStyleSettings();
            settings.NewLines.ConstructorInitializerOnNewLine = true;

            // With the option on, the initializer stays on its own line, indented one step past
            // the constructor's column of 4, giving column 8.
            Assert.Equal(text.Replace("\n: base", "\n        : base"), this.Format(text, settings));
            // With default settings, the initializer is joined to the constructor line after a
            // single space.
            Assert.Equal(text.Replace("\n: base", " : base"), this.Format(text));
        }

        [Fact]
        public void MembersAreReorderedOnlyWhenOrderingIsOn()
        {
            string text =
@"class Sample
{
    public void Run()
    {
    }

    private int count;
}";
            var settings = new CSharpCodeStyleSettings();
            settings.Ordering.ReorderCodeElements = true;

            string reordered = this.Format(text, settings);
            // Ordinal IndexOf compares positions in the output; the formatted text is passed as
            // the failure message so a mismatch shows the whole result.
            Assert.True(reordered.IndexOf("private int count;", StringComparison.Ordinal) < reordered.IndexOf("public void Run()", StringComparison.Ordinal), reordered);
            string kept = this.Format(text);
            Assert.True(kept.IndexOf("private int count;", StringComparison.Ordinal) > kept.IndexOf("public void Run()", StringComparison.Ordinal), kept);
        }

        [Fact]
        public void BlockCommentAndRegionKeepTheirLayout()
        {
            string text =
@"class Sample
{
#region Fields
      /*
    * The count.
          */
  private int count;
#endregion
}";
            string expected =
@"class Sample
{
    #region Fields

    /*
     * The count.
     */
    private int count;

    #endregion
}";
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(text));
        }
    
        [Fact]
        public void CommentAfterCloseBraceKeepsItsSpaceAndTheFinalLineBreakStays()
        {
            // The input is already formatted and ends with a line break; equality checks both the
            // single space before "// done" after "}" and the kept final newline.
            string text = "class A\n{\n    void M()\n    {\n        if (true)\n        {\n        } // done\n        int x = 1; // one\n    }\n}\n";
            Assert.Equal(text, this.Format(text));
        }

        [Fact]
        public void RefactoringTextIsAutoFormattedExceptInsideDoWithoutAutoFormat()
        {
            // The model is built directly from the in-process module factory: file languages for
            // the file space, and modules for the solution model.
            var factory = InProcessEngineServicesFactory.Instance.ModuleFactory;
            var model = new Model();
            model.filespace.LanguageSupport = new CLMEngineLanguageSupport(factory.CreateFileLanguages(model));
            var solutionModel = new SolutionModel(model, factory.CreateModules(model));
            var file = model.filespace.AddEntry(new FilePath(Path.Combine(Path.GetTempPath(), "Changed.cs")));
            // Gives the temporary file unformatted content along with a version number.
            file.SetContent("class Changed{int a=1;}", 1);

            string content = null;
            // Inside DoWithoutAutoFormat, AutoFormat must return false and leave content
            // untouched, so it stays null.
            solutionModel.DoWithoutAutoFormat(() => Assert.False(solutionModel.AutoFormat(file, new[] { CodeSpan.Full }, ref content, null, null)));
            Assert.Null(content);

            // Outside that scope, the same call returns true and writes the formatted whole-file
            // text into content.
            Assert.True(solutionModel.AutoFormat(file, new[] { CodeSpan.Full }, ref content, null, null));
            Assert.Equal("class Changed\n{\n    int a = 1;\n}", content.Replace("\r\n", "\n"));
        }
    }
}
