/*
 * Drives the formatter's text-editing helper over small in-memory files and checks both the
 * resulting text and where syntax-tree nodes, the caret mark and moved text end up afterwards.
 * Positions are 1-based lines and columns. Edits go one after another to the same maintainer, and
 * each sees the text the previous ones left.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.LanguageFrontend.CSharp;
using Xunit;

namespace Tests.Engine
{
    public class FormatModificationsMaintainerTests
    {
        /// <summary>
        /// Puts an empty string at index 0 so that the list index of each given line equals its
        /// 1-based line number.
        /// </summary>
        static List<string> Lines(params string[] lines)
        {
            var result = new List<string> { "" };
            result.AddRange(lines);
            return result;
        }

        [Fact]
        public void EditsAndIndentationsChangeTheTextAndNodesAreFoundWhereTheirTextWent()
        {
            // class A { int x; } with the field on its own line, badly indented
            var lines = Lines("class A {", "int   x;", "", "", "}");
            var file = new FileEntry(new Model(), new FilePath("A.cs"), 1, null);
            var tree = new SyntaxTree(file.Model, file, new CSLanguage(), 200, new CodeSpan(1, 1, 5, 2));
            var type = tree.AddNode(tree.GetRootNode(), 205, new CodeSpan(1, 1, 5, 2));
            var field = tree.AddNode(type, 214, new CodeSpan(2, 1, 2, 9));
            var name = tree.AddNode(field, 1, new CodeSpan(2, 7, 2, 8));
            var close = tree.AddNode(type, 151, new CodeSpan(5, 1, 5, 2));
            var marks = new MarkMaintainer();
            marks.MarkCaretLocation(new Location(2, 7));
            var maintainer = new FormatModificationsMaintainer(new FilePath("A.cs"), lines, new List<SyntaxTree>(), marks);

            // Columns 4 to 7 of "int   x;" are the three spaces, so the line becomes "int x;".
            maintainer.ReplaceText(2, 4, 2, 7, " ");
            // IndentLine returns 5 here, which matches the column where "int" starts after an
            // indent of 4 (see the field span below).
            Assert.Equal(4, maintainer.IndentLine(2, 4, 4, false) - 1);
            maintainer.EnsureAtMostNEmptyRowBetweenNodes(tree, field, close, 1, (line, count) => { });
            maintainer.InsertText(new Location(1, 10), " // type");

            Assert.Equal("class A { // type\r\n    int x;\r\n\r\n}", maintainer.GetContent());
            Assert.Equal(new CodeSpan(2, 5, 2, 11), maintainer.GetCodeSpan(tree, field));
            // The x went from column 7 to 9 by the same +4 and -2, and both the name node and the
            // caret mark follow it.
            Assert.Equal(new Location(2, 9), maintainer.GetStartLocation(tree, name));
            Assert.Equal(4, maintainer.GetStartLine(tree, close));
            Assert.Equal(new Location(2, 9), maintainer.GetMovedCaretLocation());
        }

        [Fact]
        public void MovedTextGoesToTheNewLocationWithALineBreakAfterIt()
        {
            var lines = Lines("b();", "a();");
            var maintainer = new FormatModificationsMaintainer(new FilePath("B.cs"), lines, new List<SyntaxTree>(), new MarkMaintainer());

            var moved = maintainer.MoveText(new CodeSpan(2, 1, 2, 5), new Location(1, 1), true);

            Assert.Equal("a();\r\nb();\r\n", maintainer.GetContent());
            Assert.Equal(new CodeSpan(1, 1, 2, 1), moved);
            Assert.True(maintainer.IsEmptyLine(3, false));
        }
    }
}
