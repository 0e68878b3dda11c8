/*
 * Formats CSS and LESS text through the formatting service and compares the result with expected
 * text whose line breaks are normalised to \n. The shared stylesheet holds a rule with a selector
 * list, a media query and a page rule. Passing a settings object changes brace placement and
 * single-line rule handling. Without one, the defaults apply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests.CssFormatter
{
    /// <summary>
    /// CSS and LESS text formatted through the formatting service of an in-process engine, as the option pages do.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class CssFormatterTests : FormattingServiceTests
    {
        /// <summary>
        /// A verbatim string, so its line breaks are those of the source file. Only the expected
        /// texts are normalised; the input is not.
        /// </summary>
        const string StyleSheet =
@"h1,h2 , .title{color:red;
margin:0 auto;font-family:Arial,sans-serif}
@media screen and (max-width:600px){.a{display:none;
}
}
@page :first{margin:1in;
}";

        [Fact]
        public void DefaultSettingsLayOutRulesMediaAndPageRules()
        {
            string expected =
@"h1, h2, .title
{
    color: red;
    margin: 0 auto; font-family: Arial, sans-serif
}
@media screen and (max-width: 600px)
{
    .a
    {
        display: none;
    }
}
@page :first
{
    margin: 1in;
}";
            // Declarations that already share a line stay on it, as margin and font-family show.
            // Only spacing after colons and commas is added.
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(StyleSheet, LanguageNames.Css));
        }

        [Fact]
        public void BracesStayOnTheLineOfTheSelectorWhenTheSettingSaysSo()
        {
            var settings = new CssCodeStyleSettings();
            // Same puts each opening brace after its selector instead of on a line of its own.
            settings.BracePositionSettings.BlocksBracePosition = BracePosition.Same;

            string expected =
@"h1, h2, .title {
    color: red;
    margin: 0 auto; font-family: Arial, sans-serif
}
@media screen and (max-width: 600px) {
    .a {
        display: none;
    }
}
@page :first {
    margin: 1in;
}";
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(StyleSheet, LanguageNames.Css, settings));
        }

        [Fact]
        public void RulesOnOneLineAreLaidOutOnlyWhenTheSettingSaysSo()
        {
            string text = "a{color:red;margin:0}\nb,i{x:1}";
            var settings = new CssCodeStyleSettings();
            settings.BracePositionSettings.FormatRulesOnSingleLine = true;
            settings.NewLines.DeclarationsFormattingOption = CssRulesetDeclarationFormatting.PlaceOnNewLine;

            // With both options set, each rule and declaration goes on its own line. Without them,
            // rules written on one line stay on one line with spacing added, and no space comes
            // before the closing brace.
            Assert.Equal("a\n{\n    color: red;\n    margin: 0\n}\nb, i\n{\n    x: 1\n}", this.Format(text, LanguageNames.Css, settings));
            Assert.Equal("a { color: red; margin: 0}\nb, i { x: 1}", this.Format(text, LanguageNames.Css));
        }

        [Fact]
        public void CommentsStayWhereTheyAre()
        {
            // A trailing comment, a comment between rules, and the blank lines around it are kept.
            // The double slash inside url() is not taken for a comment.
            string text = "a{color:red; /* why */\n}\n\n/* between */\n\nb{background:url(//cdn.example.org/x.png);\n}";
            string expected = "a\n{\n    color: red; /* why */\n}\n\n/* between */\n\nb\n{\n    background: url(//cdn.example.org/x.png);\n}";

            Assert.Equal(expected, this.Format(text, LanguageNames.Css));
        }

        [Fact]
        public void LessNestedRulesVariablesMixinsWithGuardsAndOperations()
        {
            string text =
@"@base:10px;
// line comment
.bordered(@width:2px;@style:solid) when (@width>1px) and (@style=solid){border:@width @style black;
}
#header{width:@base*2+5px;background:url(http://example.org/a.png) no-repeat;
margin:0 -1px;
.nav{height:(@base + 2)*3;
}
.bordered(4px;dashed);
}";
            // Guards get spaces around comparison operators and arithmetic gets spaces around its
            // operators, but separators inside mixin parameter lists stay unspaced. A blank line
            // is added between the nested rule and the mixin call after it.
            string expected =
@"@base: 10px;
// line comment
.bordered(@width: 2px;@style: solid) when (@width > 1px) and (@style = solid)
{
    border: @width @style black;
}
#header
{
    width: @base * 2 + 5px; background: url(http://example.org/a.png) no-repeat;
    margin: 0 -1px;
    .nav
    {
        height: (@base + 2) * 3;
    }

    .bordered(4px;dashed);
}";
            Assert.Equal(expected.Replace("\r\n", "\n"), this.Format(text, LanguageNames.Less));
        }

        [Fact]
        public void LessOperationsInAValueOfSeveralPartsAreSpaced()
        {
            // Each part of a value of several parts is spaced on its own: @pad*2 and @pad+1px both
            // gain spaces.
            Assert.Equal("a { padding: @pad * 2 @pad + 1px; }", this.Format("a { padding: @pad*2 @pad+1px; }", LanguageNames.Less));
            // in a list separated by commas and in mixin arguments
            Assert.Equal("a { box-shadow: @a * 2 0 red, 0 @b + 1 blue; .m(@a * 2;@b + 1); }", this.Format("a { box-shadow: @a*2 0 red, 0 @b+1 blue; .m(@a*2;@b+1); }", LanguageNames.Less));
        }
    }
}
