/*
 * Formats JavaScript through the inherited Format helper and compares the result with the expected
 * text, using default settings or settings with chosen brace positions. The cases cover
 * indentation, braces, comments, operator spacing and text that fails to parse, which must come
 * back unchanged. Learn takes the reverse path: it builds a model with the module factory's
 * languages and modules, finds the JavaScript syntax tree of a file, and asks the JavaScript
 * formatter of the formatter module to derive style settings from it. The learning tests check
 * which case-label and case-body indentation settings come back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests.JavaScriptFormatter
{
    /// <summary>
    /// JavaScript text formatted through the formatting service of an in-process engine, as the option pages do,
    /// and a file's style learned by the formatter that the engine's formatter module imports.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class JavaScriptFormatterTests : FormattingServiceTests
    {
        string Format(string text, JavaScriptCodeStyleSettings settings = null)
        {
            // Passes settings on as given. The tests that pass none expect the default style.
            return this.Format(text, LanguageNames.JavaScript, settings);
        }

        [Fact]
        public void DefaultSettingsFixIndentationBracesAndSpacing()
        {
            string text =
@"function total(items,factor)
{
var sum=0;
for(var i=0;i<items.length;i++){
if(items[i]>0){
sum=sum+items[i]*factor;
}
else
{
sum=sum-1;
}
}
switch(factor){
case 1:
report(sum,""one"");
break;
default:
    sum=0;
}
return sum;
}
var config={name:""demo"",
size:3};
var list=[1,2,3];
total(list,config.size);";
            // Under the defaults, no space is added after the for loop's semicolons, after
            // object-literal colons or inside the array. Only the braces and line breaks of the
            // object literal change.
            string expected =
@"function total(items, factor) {
    var sum = 0;
    for (var i = 0;i < items.length;i++) {
        if (items[i] > 0) {
            sum = sum + items[i] * factor;
        } else {
            sum = sum - 1;
        }
    }
    switch (factor) {
        case 1:
            report(sum, ""one"");
            break;
        default:
            sum = 0;
    }
    return sum;
}
var config = {
    name:""demo"",
    size:3
};
var list = [1,2,3];
total(list, config.size);";
            // The verbatim literal may carry the source file's CRLF line ends, while the formatted
            // text uses '\n'.
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(text));
        }

        [Fact]
        public void BracesGoToTheNextLineWhenTheSettingSaysSo()
        {
            string text =
@"function run(a) {
    if (a) {
        run(false);
    }
}";
            var settings = new JavaScriptCodeStyleSettings();
            // Only the function and if/else brace positions are changed. Formatting the same text
            // with the defaults below leaves it as it is, so the defaults keep braces on the same
            // line.
            settings.BracePositionSettings.FuntionBracePosition = BracePosition.NextLine;
            settings.BracePositionSettings.IfElseBracePosition = BracePosition.NextLine;

            Assert.Equal("function run(a)\n{\n    if (a)\n    {\n        run(false);\n    }\n}", this.Format(text, settings));
            Assert.Equal(text.Replace("\r\n", "\n"), this.Format(text));
        }

        [Fact]
        public void MultiLineCommentIsIndentedWithItsStarLinesAligned()
        {
            string text =
@"function run() {
        /* first
  * second
              */
    run();
}";
            string expected =
@"function run() {
    /* first
     * second
     */
    run();
}";
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(text));
        }

        [Fact]
        public void ACommentAfterATopLevelStatementStaysOnItsLineBeforeTheBlankLine()
        {
            string expected = "if (a) {\n    a++;\n} // done\n\nfunction g() {\n    return a;\n}";
            // The formatter also inserts a blank line between the top-level statement and the
            // function that follows it.
            Assert.Equal(expected, this.Format("if (a) { a++; } // done\nfunction g(){return a;}"));
        }

        [Fact]
        public void ElseAndCatchAreNotJoinedToTheBraceAcrossAComment()
        {
            string text = "function f(a) {\n    if (a) {\n        f(1);\n    } // then\n    else {\n        f(2);\n    }\n    try {\n    } /* t */\n    catch (e) {\n    }\n}";
            // A comment between `}` and else or catch keeps them on separate lines, so the text
            // comes back unchanged.
            Assert.Equal(text, this.Format(text));

            // a comment after a brace that an earlier line's join moved up
            Assert.Contains("var h = function () /* m */ {", this.Format("var g = function (a)\n{\n    return 1;\n};\nvar h = function () /* m */ {\n    return 2;\n};"));
        }

        [Fact]
        public void ACompoundAssignmentIsSpacedAsAnInfixOperator()
        {
            // Both sides of `*=` get a space, as with a binary operator.
            Assert.Equal("r *= 2;", this.Format("r*=2;"));
        }

        [Fact]
        public void TextThatDoesNotParseIsLeftAsItIs()
        {
            // The parameter list is never closed, so the text does not parse and the odd
            // indentation stays.
            string text = "function run( {\n      return 1;\n}";
            Assert.Equal(text, this.Format(text));
        }

        [Fact]
        public void LearningAFileGivesBackTheIndentationOfItsCaseLabels()
        {
            var flat = this.Learn(
@"switch (a) {
case 1:
    run();
    break;
default:
    stop();
}");
            // Case labels at the switch's own indentation give CaseLabelIndent false, while
            // statements indented under a label give CaseIndent true.
            Assert.False(flat.Indentation.CaseLabelIndent.Value);
            Assert.True(flat.Indentation.CaseIndent.Value);

            var indented = this.Learn(
@"switch (a) {
    case 1:
        run();
        break;
    default:
        stop();
}");
            Assert.True(indented.Indentation.CaseLabelIndent.Value);

            var spaced = this.Learn(
@"switch (a) {
    case 1:
        run();

        break;
}");
            // A blank line inside a case body still leaves the body learned as indented.
            Assert.True(spaced.Indentation.CaseIndent.Value);
        }

        /// <summary>
        /// Learns the style of the file as the formatter module does: the trees of the file, each with the
        /// formatter of its language.
        /// </summary>
        JavaScriptCodeStyleSettings Learn(string text)
        {
            var factory = InProcessEngineServicesFactory.Instance.ModuleFactory;
            var model = new Model();
            // The filespace gets the languages that the factory creates for this model before the
            // modules are created and the file is added.
            model.filespace.LanguageSupport = new CLMEngineLanguageSupport(factory.CreateFileLanguages(model));
            var modules = factory.CreateModules(model);
            // Single throws unless exactly one Formatter module exists. Its Formatters are
            // searched below for the JavaScript one.
            var formatters = modules.OfType<Telerik.JustCode.Formatter.Formatter>().Single().Formatters;
            var file = model.filespace.AddEntry(new FilePath(Path.Combine(Path.GetTempPath(), "Learned.js")));
            // Line ends are reduced to '\n', and the content is given version 1.
            file.SetContent(text.Replace("\r\n", "\n"), 1);

            var trees = model.trees.GetSyntaxTrees(file);
            // A file can yield several syntax trees. Exactly one of them must be JavaScript, and
            // only that one is handed to the maintainer and to Learn.
            var code = trees.Single(tree => tree.GetLanguage().GetNameString() == LanguageNames.JavaScript);
            var formatter = formatters.Single(f => f.SupportedLanguages.Contains(LanguageNames.JavaScript));
            var maintainer = new FormatModificationsMaintainer(file.GetFilePath(), file.GetLineContents(), new List<SyntaxTree> { code }, new MarkMaintainer());
            // The cast fails unless the JavaScript formatter returns JavaScriptCodeStyleSettings.
            return (JavaScriptCodeStyleSettings)formatter.Learn(code, maintainer, new IndentationMaintainer(file.GetLineCount()));
        }
    }
}
