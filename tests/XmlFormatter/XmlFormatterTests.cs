/*
 * Formats short XML, HTML and XAML texts through the inherited Format helper and compares the
 * result with expected text, either whole or by fragments. Each test builds settings objects where
 * a default is not wanted, changes one or two options, and passes them with the text and a
 * language name. The tests cover element and attribute layout, content under xml:space="preserve"
 * and HTML pre and textarea, language-specific settings, and malformed nesting. The last test
 * skips Format: it builds an engine model by hand, parses a file and asks the XML formatter to
 * learn settings back from the file's layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Html;
using Telerik.JustCode.CodeStyleSettings.Xaml;
using Telerik.JustCode.CodeStyleSettings.Xml;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Xml;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests.XmlFormatter
{
    /// <summary>
    /// XML, HTML and XAML text formatted through the formatting service of an in-process engine, as the option pages do.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class XmlFormatterTests : FormattingServiceTests
    {
        /// <summary>
        /// Joins with "\n" only and adds no trailing break, so Lines("a", "b") is "a\nb".
        /// Assert.Contains with a Lines fragment therefore matches those lines only when they are
        /// consecutive in the output.
        /// </summary>
        static string Lines(params string[] lines)
        {
            return string.Join("\n", lines);
        }

        /// <summary>
        /// A one-line document with a three-attribute book and two text-only children, reused so
        /// that the attribute and text-content tests work on the same input.
        /// </summary>
        const string Catalog = "<catalog><book id=\"b1\" lang=\"en\" year=\"2001\"><title>First</title><author>Ann</author></book></catalog>";

        [Fact]
        public void DefaultSettingsPutElementsOnTheirOwnLinesAndIndentThem()
        {
            // Defaults indent four spaces per level, and a text-only element such as title stays
            // on one line.
            string expected = Lines(
                "<catalog>",
                "    <book id=\"b1\" lang=\"en\" year=\"2001\">",
                "        <title>First</title>",
                "        <author>Ann</author>",
                "    </book>",
                "</catalog>");
            Assert.Equal(expected, this.Format(Catalog, LanguageNames.Xml));

            // Mixed content: the empty d and the text "tail" after it share one line, while c is
            // opened because it has an element child; e holds only text and stays inline.
            expected = Lines(
                "<root>",
                "    <c>",
                "        <d/>tail",
                "    </c>",
                "    <e>only text</e>",
                "</root>");
            Assert.Equal(expected, this.Format("<root><c><d/>tail</c><e>only text</e></root>", LanguageNames.Xml));

            var settings = new XmlCodeStyleSettings();
            // Separate moves plain text onto its own line, one level deeper than its tags: title
            // sits at 8 spaces, so First goes to 12.
            settings.General.ElementsPlainTextualContentFormattingOption = XmlElementFormatting.Separate;
            Assert.Contains(Lines("        <title>", "            First", "        </title>"), this.Format(Catalog, LanguageNames.Xml, settings));
            // OneLine collapses a text-only element across lines, dropping the line breaks and
            // leading spaces around the text.
            settings.General.ElementsPlainTextualContentFormattingOption = XmlElementFormatting.OneLine;
            Assert.Equal("<e>text</e>", this.Format(Lines("<e>", "  text", "</e>"), LanguageNames.Xml, settings));
        }

        [Fact]
        public void AttributesGoOnePerLineAlignedByTheFirstWhenTheSettingSaysSo()
        {
            var settings = new XmlCodeStyleSettings();
            // The layout is aligned by the first attribute unless told otherwise: "    <book " is
            // 10 characters, so lang and year start at column 10.
            settings.General.AttributesFormattingOption = XmlAttributeFormatting.PutEachAttributeOnSeparateLine;

            Assert.Contains(Lines(
                "    <book id=\"b1\"",
                "          lang=\"en\"",
                "          year=\"2001\">"), this.Format(Catalog, LanguageNames.Xml, settings));

            // Without alignment, continuation attributes get one level beyond the element's own
            // indentation: 4 + 4 = 8 spaces.
            settings.Indentation.AlignByFirstAttribute = false;
            Assert.Contains(Lines(
                "    <book id=\"b1\"",
                "        lang=\"en\""), this.Format(Catalog, LanguageNames.Xml, settings));
        }

        [Fact]
        public void ContentOfAnElementThatPreservesSpaceKeepsItsIndentation()
        {
            string text = Lines(
                "<root>",
                "<code xml:space=\"preserve\">",
                "  keep   this",
                "      as it is",
                "</code>",
                "<other>",
                "  moved",
                "</other>",
                "</root>");
            // Only the preserved element's start tag is re-indented. Its content and end tag stay
            // byte for byte, while the sibling other is laid out normally.
            string expected = Lines(
                "<root>",
                "    <code xml:space=\"preserve\">",
                "  keep   this",
                "      as it is",
                "</code>",
                "    <other>",
                "        moved",
                "    </other>",
                "</root>");
            Assert.Equal(expected, this.Format(text, LanguageNames.Xml));
        }

        [Fact]
        public void PreservedContentStaysAsWrittenAndOnlyItsStartTagIsLaidOut()
        {
            // Several preserved elements are packed onto shared lines, so the result is checked by
            // fragments, each bounded by line breaks to prove the element got a line of its own.
            string formatted = this.Format(Lines(
                "<root><kept xml:space=\"preserve\">  a  <b/>  </kept><k2 xml:space=\"preserve\">   </k2><kept xml:space=\"preserve\">",
                "first   line",
                "<b>  bold  </b>   <i/>",
                "last  </kept><outer xml:space=\"preserve\"><inner xml:space=\"default\">  x  </inner>   <z/></outer>",
                "<kept xml:space=\"preserve\">  a  <kept>inner</kept>  tail  </kept><k xml:space=\"preserve\"> <kx>1</kx>  b  </k><kept xml:space=\"preserve\">   ",
                "  a",
                "</kept></root>"), LanguageNames.Xml);

            // each start tag that begins a line is indented under root
            Assert.Contains("\n    <kept xml:space=\"preserve\">  a  <b/>  </kept>\n", formatted);
            Assert.Contains("\n    <k2 xml:space=\"preserve\">   </k2>\n", formatted);
            // Multi-line preserved content keeps its breaks and inner spacing, and the end tag
            // stays where it was written.
            Assert.Contains(Lines("    <kept xml:space=\"preserve\">", "first   line", "<b>  bold  </b>   <i/>", "last  </kept>"), formatted);
            // An inner xml:space="default" does not reopen layout: the whole of outer, including
            // inner's spaces and the spaces before z, is kept.
            Assert.Contains("\n    <outer xml:space=\"preserve\"><inner xml:space=\"default\">  x  </inner>   <z/></outer>\n", formatted);

            // the content ends at its own end tag, not at a nested one of the same name nor at one whose name begins with
            // its name, and the white space that opens and closes it stays
            Assert.Contains("\n    <kept xml:space=\"preserve\">  a  <kept>inner</kept>  tail  </kept>\n", formatted);
            Assert.Contains("\n    <k xml:space=\"preserve\"> <kx>1</kx>  b  </k>\n", formatted);
            // Spaces after the start tag and the line break after them stay, as does the end tag's
            // column 0.
            Assert.Contains(Lines("    <kept xml:space=\"preserve\">   ", "  a", "</kept>"), formatted);

            // a start tag of its name in a comment is no nested one, and what follows the content is laid out
            Assert.Equal(Lines("<root>", "    <k xml:space=\"preserve\">a  <!-- <k> -->  b  </k>", "    <n>", "        <m/>", "    </n>", "</root>"),
                this.Format("<root><k xml:space=\"preserve\">a  <!-- <k> -->  b  </k><n><m/></n></root>", LanguageNames.Xml));

            // in HTML pre and textarea are one text too: the spaces within a line and the line breaks stay
            formatted = this.Format(Lines("<div><pre>  two  spaces  </pre>", "<textarea>", "  first", "</textarea></div>"), LanguageNames.Html);
            // pre keeps its runs of spaces. The textarea lines still take indentation from their
            // depth, going from 2 to 8 spaces.
            Assert.Contains("<pre>  two  spaces  </pre>", formatted);
            Assert.Contains(Lines("    <textarea>", "        first", "    </textarea>"), formatted);
            // HTML reads no markup in a textarea: its content ends at the first end tag of its name
            Assert.Equal(Lines("<div>", "    <textarea>a <textarea> b</textarea>", "    <p>after</p>", "</div>"),
                this.Format("<div><textarea>a <textarea> b</textarea><p>after</p></div>", LanguageNames.Html));
            // nor in a script inside a pre
            Assert.Equal(Lines("<div>", "    <pre><script>\"<!--\"</script></pre>", "    <p>a</p>", "</div>"),
                this.Format("<div><pre><script>\"<!--\"</script></pre><p>a</p></div>", LanguageNames.Html));
        }

        [Fact]
        public void HtmlIsFormattedByItsOwnSettingsWithVoidElementsAndUnquotedValues()
        {
            var xml = new XmlCodeStyleSettings();
            // The one-per-line XML option is passed along, but the expected HTML keeps class and
            // id on one line, so HTML layout follows the HtmlCodeStyleSettings here.
            xml.General.AttributesFormattingOption = XmlAttributeFormatting.PutEachAttributeOnSeparateLine;
            string text = "<html><body><div class=main id=\"d1\"><br><span>inline</span><input type=text disabled></div></body></html>";
            // br and input are void: they take no end tag and do not deepen indentation. The
            // unquoted values and the bare disabled attribute are kept as written.
            string expected = Lines(
                "<html>",
                "    <body>",
                "        <div class=main id=\"d1\">",
                "            <br><span>inline</span>",
                "            <input type=text disabled>",
                "        </div>",
                "    </body>",
                "</html>");
            Assert.Equal(expected, this.Format(text, LanguageNames.Html, xml, new HtmlCodeStyleSettings()));
            // A p holding text and an inline b gets its content on a line of its own, one level
            // in.
            Assert.Equal(Lines("<p>", "    Hello <b>world</b>", "</p>"), this.Format("<p>Hello <b>world</b></p>", LanguageNames.Html));
        }

        [Fact]
        public void XamlIsFormattedByItsOwnSettings()
        {
            var xml = new XmlCodeStyleSettings();
            xml.General.AttributesFormattingOption = XmlAttributeFormatting.PutEachAttributeOnSeparateLine;
            var xaml = new XamlCodeStyleSettings();
            // The two settings disagree on purpose: XAML's single-line choice wins, so Window's
            // attributes, written on two lines, are joined.
            xaml.General.AttributesFormattingOption = XmlAttributeFormatting.PutAllAttributesOnSingleLine;
            string text = Lines(
                "<Window x:Class=\"Demo.Main\"",
                "  Title=\"Main\"><Grid><Button Content=\"OK\"",
                "  Width=\"80\"/><TextBlock><Run Text=\"a\"/><Bold>b</Bold></TextBlock></Grid></Window>");
            string expected = Lines(
                "<Window x:Class=\"Demo.Main\" Title=\"Main\">",
                "    <Grid>",
                "        <Button Content=\"OK\" Width=\"80\"/>",
                "        <TextBlock>",
                "            <Run Text=\"a\"/><Bold>b</Bold>",
                "        </TextBlock>",
                "    </Grid>",
                "</Window>");
            // Run and Bold stay together on one line inside TextBlock, as span and br do in the
            // HTML test.
            Assert.Equal(expected, this.Format(text, FileLanguageNames.Xaml, xml, xaml));
        }

        [Fact]
        public void AnElementLeftOpenEndsWithItsParentAndAnEndTagThatClosesNothingStaysText()
        {
            // The unclosed items end with list: the text and the second item stay at the first
            // item's depth. The stray </extra> closes nothing and stays as text after </list>.
            string expected = Lines(
                "<root>",
                "    <list>",
                "        <item>",
                "        one",
                "        <item>two",
                "    </list></extra>",
                "    <last/>",
                "</root>");
            Assert.Equal(expected, this.Format("<root><list><item>one<item>two</list></extra><last/></root>", LanguageNames.Xml));
        }

        [Fact]
        public void LearningGivesBackTheAttributeLayoutOfTheFile()
        {
            // Builds the model and language support by hand so that Learn can be called on a
            // parsed tree. Single() fails unless exactly one Formatter module and one
            // XmlCodeFormatter exist.
            var factory = InProcessEngineServicesFactory.Instance.ModuleFactory;
            var model = new Model();
            model.filespace.LanguageSupport = new CLMEngineLanguageSupport(factory.CreateFileLanguages(model));
            var formatter = factory.CreateModules(model).OfType<Telerik.JustCode.Formatter.Formatter>().Single().Formatters.OfType<XmlCodeFormatter>().Single();
            var file = model.filespace.AddEntry(new FilePath(Path.Combine(Path.GetTempPath(), "Learned.xml")));
            file.SetContent(Lines(
                "<root>",
                "    <a first=\"1\"",
                "        second=\"2\"",
                "        third=\"3\"/>",
                "    <b one=\"1\"",
                "        two=\"2\">",
                "    </b>",
                "</root>"), 1);

            var trees = model.trees.GetSyntaxTrees(file);
            // The modifications maintainer takes the file's path, lines and trees, and the
            // indentation maintainer is sized to the file's line count. Learn reads the first tree
            // only.
            var maintainer = new FormatModificationsMaintainer(file.GetFilePath(), file.GetLineContents(), trees, new MarkMaintainer());
            var learned = (XmlCodeStyleSettings)formatter.Learn(trees[0], maintainer, new IndentationMaintainer(file.GetLineCount()));

            // Both a and b put each attribute after the first on its own line, so one-per-line is
            // learned.
            Assert.Equal(XmlAttributeFormatting.PutEachAttributeOnSeparateLine, learned.General.AttributesFormattingOption.Value);
            // "    <a " is 7 characters, so an aligned attribute would start at column 7. The file
            // indents them to 8 instead, so alignment by the first attribute is learned as false.
            Assert.False(learned.Indentation.AlignByFirstAttribute.Value);
        }
    }
}
