/*
 * Composes the C# and VB typing assistants with the settings assembly, takes the assistant whose
 * LanguageName is C#, and drives it against EditorText, an in-memory editor of one file. Type,
 * Enter and Backspace copy the editor's text into the assistant's ContentSnapShot before each key,
 * then play the editor's own part. Type inserts the character and moves the caret before calling
 * the key's handler, while Backspace calls the assistant first and deletes afterwards. Each test
 * resets the shared editor with Set. The token manager test instead scans fixed strings and checks
 * token indexes, spans and bracket matching.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.TypingAssistance;
using Telerik.JustCode.TypingAssistance.TokenManagers;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The C# typing assistant composed as the typing assistance UI finds it, typing into an editor text the way
    /// the UI drives it (snapshot, the editor inserts the key, then the key's handler), and the token managers over
    /// the frontends' scanners.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class TypingAssistanceTests : IDisposable
    {
        /// <summary>
        /// Shared by EditorText's FilePath and by every token manager below.
        /// </summary>
        static readonly FilePath File = new FilePath("/src/a.cs");
        readonly string folder;
        readonly EditorText editor = new EditorText();
        readonly ITypingAssistant assistant;

        public TypingAssistanceTests()
        {
            // A fresh folder for each test instance. It is set as JustCodeRoamingUserDirectory
            // before the container is built and deleted in Dispose.
            folder = Path.Combine(Path.GetTempPath(), "typing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            JustCodeConfig.JustCodeRoamingUserDirectory = folder;
            // The catalog holds the two assistants plus every part of the settings assembly.
            var container = new CompositionContainer(new AggregateCatalog(
                new TypeCatalog(typeof(CSTypingAssistant), typeof(VBTypingAssistant)), new AssemblyCatalog(typeof(SettingsService).Assembly)));
            container.ComposeExportedValue<ICodeMarkerGroupDefinition>(new NoCodeMarkers());
            // The assistant's IEditorService is the same EditorText the tests read, so its edits
            // show up in editor.Text and editor.Caret.
            container.ComposeExportedValue<IEditorService>(editor);
            // Single fails unless exactly one composed assistant reports the language name C#.
            assistant = container.GetExportedValues<ITypingAssistant>().Single(a => a.LanguageName == "C#");
        }

        public void Dispose()
        {
            // An IOException while deleting is ignored, and the folder is left in place.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void TheCSharpAssistantClosesBracketsAndQuotesAndStepsOverTheClosingOnes()
        {
            editor.Set("class A\n{\n    void M()\n    {\n        F|\n    }\n}");

            // Typing ( and then " is expected to add both closers after the caret.
            Type("(\"");
            Assert.Equal("        F(\"|\")", editor.CaretLine);
            // The expected line has one closing quote, so typing " in front of the existing one
            // steps over it.
            Type("a\"");
            Assert.Equal("        F(\"a\"|)", editor.CaretLine);
            // ) steps over the existing closer, and [ opens a new pair.
            Type(")[");
            Assert.Equal("        F(\"a\")[|]", editor.CaretLine);
            Type("]");
            Assert.Equal("        F(\"a\")[]|", editor.CaretLine);
        }

        [Fact]
        public void TheCSharpAssistantClosesABraceAndOpensALineBetweenOnEnter()
        {
            editor.Set("class A\n{\n    void M()\n    {\n        if (b) |\n    }\n}");

            Type("{");
            Assert.Equal("        if (b) {|}", editor.CaretLine);
            // Enter inserts nothing itself, so the line break comes from the assistant. It returns
            // true, indents the new line one level deeper (12 spaces) and puts the closing brace
            // on its own line at the if's 8-space indent.
            Assert.True(Enter());
            Assert.Equal("            |", editor.CaretLine);
            Assert.Contains("\n        }\n    }\n}", editor.Text);
        }

        [Fact]
        public void BackspaceBetweenAnEmptyPairRemovesBothHalves()
        {
            editor.Set("var s = |;");
            // Type leaves "(|)". Backspace is expected to remove the closer as well as the opener;
            // the quote and apostrophe cases below work the same way.
            Type("(");
            Backspace();
            Assert.Equal("var s = |;", editor.CaretLine);

            Type("\"");
            Backspace();
            Assert.Equal("var s = |;", editor.CaretLine);

            Type("'");
            Backspace();
            Assert.Equal("var s = |;", editor.CaretLine);

            // With x after the caret the parenthesis is not an empty pair, so only ( is removed.
            editor.Set("var s = (|x);");
            Backspace();
            Assert.Equal("var s = |x);", editor.CaretLine);
        }

        [Fact]
        public void NothingIsClosedInAStringOrCommentOrBeforeCodeOrAfterAName()
        {
            // Inside a string literal, ( and " go in as typed, with no closers and no stepping
            // over.
            editor.Set("var s = \"a|b\";");
            Type("(\"");
            Assert.Equal("var s = \"a(\"|b\";", editor.CaretLine);

            editor.Set("// a\n// see |");
            Type("(");
            Assert.Equal("// see (|", editor.CaretLine);

            // The caret is right before x, so the new ( gets no closer.
            editor.Set("F(|x);");
            Type("(");
            Assert.Equal("F((|x);", editor.CaretLine);

            // Right after the name a, a quote gets no closer.
            editor.Set("var s = a|;");
            Type("\"");
            Assert.Equal("var s = a\"|;", editor.CaretLine);

            // There is no closer at the caret to step over, so ) is inserted.
            editor.Set("F(a)|");
            Type(")");
            Assert.Equal("F(a))|", editor.CaretLine);
        }

        [Fact]
        public void TheTokenManagersFindTheConstructAroundTheCaret()
        {
            using (var cs = new CSTokenManager(File, "namespace N\n{\n    class A { int this[int i] { get { return 1.5; } } }\n}"))
            {
                // The token just before A is class, so the space between them gets no index of its
                // own here.
                int className = cs.FindTokenIndexAt(new Location(3, 11));
                Assert.True(cs.IsIdentifier(className));
                Assert.Equal(cs.ClassToken, cs.GetTokenAt(className - 1));
                int openingBrace = cs.FindTokenIndexAt(new Location(3, 13));
                int closingBrace = cs.GetMatchingClosingBraceTokenIndex(openingBrace);
                // The span ends one column past the brace: (3, 55) to (3, 56).
                Assert.Equal(new CodeSpan(3, 55, 3, 56), cs.GetTokenCodeSpan(closingBrace));
                Assert.Equal(openingBrace, cs.GetMatchingBraceTokenIndex(closingBrace));
                int closingBracket = cs.FindTokenIndexAt(new Location(3, 29));
                // The [ that matches ] at column 29 is at 23, right after this.
                Assert.Equal(cs.ThisToken, cs.GetTokenAt(cs.GetMatchingOpeningBracketTokenIndex(closingBracket) - 1));
                Assert.True(cs.IsNumberLiteral(cs.FindTokenIndexAt(new Location(3, 46))));
                Assert.True(cs.AllBracesMatch() && cs.AllBracketsMatch() && cs.AllParanthesisesMatch());
            }

            // In F((a); the code tokens are F at 0, ( at 1, ( at 2, a, ) and ;. Skipping index 2
            // leaves one ( for the one ), which balances the count.
            using (var cs = new CSTokenManager(File, "// note\n/* b */ F((a);"))
            {
                Assert.Equal(1, cs.FindCommentTokenIndexAt(new Location(2, 4)));
                Assert.Equal(-1, cs.FindTokenIndexAt(new Location(2, 4)));
                Assert.False(cs.AllParanthesisesMatch());
                Assert.True(cs.AllParanthesisesMatchSkippingParanthesisWithIndex(2));
            }

            using (var cs = new CSTokenManager(File, "// only\nF();"))
            {
                // Comment indexes count from 0 in file order, so the one comment here is 0.
                Assert.Equal(0, cs.FindCommentTokenIndexAt(new Location(1, 4)));
            }

            using (var vb = new VBTokenManager(File, "Sub M()\n    F(\"a\", {1, 2})\nEnd Sub"))
            {
                int closingBrace = vb.FindLastTokenIndexOnLine(vb.ClosingBraceToken, new Location(2, 20));
                Assert.Equal(new CodeSpan(2, 17, 2, 18), vb.GetTokenCodeSpan(closingBrace));
                Assert.True(vb.IsStringLiteral(vb.FindTokenIndexAt(new Location(2, 8))));
                Assert.True(vb.AllBracesMatch());
            }

            using (var js = new JavaScriptTokenManager(File, "for (var k in o) { f('x'); }\nfor (i = 0; i < 2; i++) { }"))
            {
                Assert.True(js.IsClosingParanthesisOfForeachStatement(js.FindTokenIndexAt(new Location(1, 16))));
                int secondFor = js.FindTokenIndexAt(new Location(2, 23));
                Assert.False(js.IsClosingParanthesisOfForeachStatement(secondFor));
                Assert.Equal(js.ForToken, js.GetTokenAt(js.GetMatchingOpeningParanthesisTokenIndex(secondFor) - 1));
                Assert.True(js.IsStringLiteral(js.FindTokenIndexAt(new Location(1, 22))));
                Assert.True(js.IsSemicolon(js.FindTokenIndexAt(new Location(1, 26))));
            }

            using (var less = new LessTokenManager(File, "@c: #fff;\n.a { background: url(x.png); content: 'b'; }"))
            {
                Assert.True(less.IsWhitespaceToken(less.FindTokenIndexAt(new Location(1, 4))));
                // Column 22 is inside url(...), and the whole url(...) is expected to be one uri
                // token.
                Assert.Equal(less.UriToken, less.GetTokenAt(less.FindTokenIndexAt(new Location(2, 22))));
                Assert.True(less.IsStringLiteral(less.FindTokenIndexAt(new Location(2, 40))));
                int openingBrace = less.FindTokenIndexAt(new Location(2, 4));
                Assert.Equal(new CodeSpan(2, 44, 2, 45), less.GetTokenCodeSpan(less.GetMatchingClosingBraceTokenIndex(openingBrace)));
                // From the space at column 43, the previous token on the line is the ; at column
                // 42.
                Assert.True(less.IsSemicolon(less.FindPreviousTokenIndexOnLine(new Location(2, 43))));
            }
        }

        /// <summary>
        /// For each character the handler sees the snapshot from before the insertion and the
        /// editor text after it, as in the UI.
        /// </summary>
        void Type(string keys)
        {
            foreach (char key in keys)
            {
                assistant.ContentSnapShot = editor.Text;
                assistant.SelectionSnapShot = new CodeSpan(editor.Caret, editor.Caret);
                editor.ReplaceTextRegion(File, new CodeSpan(editor.Caret, editor.Caret), key.ToString());
                editor.Caret = new Location(editor.Caret.Line, editor.Caret.Column + 1);
                // GetKeyHandler is asked only for keys that ShouldHandle accepts. With no handler,
                // the key stays as the editor inserted it.
                Func<bool> handler = assistant.ShouldHandle(key) ? assistant.GetKeyHandler(key) : null;
                if (handler != null)
                {
                    handler();
                }
            }
        }

        /// <summary>
        /// Snapshots the text and asks the assistant; the return value says whether the assistant
        /// handled the key.
        /// </summary>
        bool Enter()
        {
            assistant.ContentSnapShot = editor.Text;
            return assistant.HandleEnterHit(new CodeSpan(editor.Caret, editor.Caret));
        }

        void Backspace()
        {
            assistant.ContentSnapShot = editor.Text;
            var caret = editor.Caret;
            assistant.HandleBackspaceHit(new CodeSpan(caret, caret));
            // After the assistant has made its change, this deletes the one character left of the
            // caret, as the editor does after the key.
            editor.ReplaceTextRegion(File, new CodeSpan(caret.Line, caret.Column - 1, caret.Line, caret.Column), string.Empty);
            editor.Caret = new Location(caret.Line, caret.Column - 1);
        }

        /// <summary>
        /// An editor of one file: its text and caret ("|" marks the caret where the text is set or shown).
        /// </summary>
        internal class EditorText : IEditorService
        {
            public FilePath FilePath = File;

            public string Text { get; private set; }

            public Location Caret { get; set; }

            /// <summary>
            /// Shows the caret's line with | inserted at the caret column. For "ab" with the caret
            /// at (1, 2) it gives "a|b".
            /// </summary>
            public string CaretLine
            {
                get
                {
                    string line = this.Text.Split('\n')[this.Caret.Line - 1];
                    return line.Insert(this.Caret.Column - 1, "|");
                }
            }

            public void Set(string text)
            {
                int offset = text.IndexOf('|');
                this.Text = text.Remove(offset, 1);
                string before = this.Text.Substring(0, offset);
                this.Caret = new Location(before.Count(c => c == '\n') + 1, offset - before.LastIndexOf('\n'));
            }

            public FilePath LastActivatedFile { get { return this.FilePath; } }

            public FilePath GetCurrentFile() { return this.FilePath; }

            public CodeSpan GetCurrentFileSelectionSpan() { return new CodeSpan(this.Caret, this.Caret); }

            public CurrentFileSelection GetCurrentFileSelection() { return new CurrentFileSelection(this.GetCurrentFileSelectionSpan(), false, false); }

            /// <summary>
            /// Moving the caret to the region's start is the only effect.
            /// </summary>
            public void HighlightRegion(FilePath filePath, CodeSpan span) { this.Caret = span.StartLocation; }

            public event EventHandler<KeyboardInputEventArgs> KeyDownEvent { add { } remove { } }

            public event EventHandler<KeyDownEventArgs> SysKeyDownEvent { add { } remove { } }

            public event EventHandler<FilePathEventArgs> FileModified { add { } remove { } }

            public event EventHandler<FilePathEventArgs> FileOpened { add { } remove { } }

            public event EventHandler<FilePathEventArgs> FileClosed { add { } remove { } }

            public string GetEditorFileContent(FilePath filePath) { return this.Text; }

            public IEnumerable<FilePath> GetOpenFilePaths() { return new[] { this.FilePath }; }

            /// <summary>
            /// No open file object is available, so callers get null.
            /// </summary>
            public IOpenFile GetOpenFileByPath(FilePath filePath) { return null; }

            public string GetPathForFullname(string fullName) { return fullName; }

            /// <summary>
            /// Returns the text between the two offsets, or an empty string when the span is empty
            /// or reversed.
            /// </summary>
            public string GetEditorFileContent(FilePath filePath, CodeSpan span)
            {
                int start = this.Offset(span.StartLocation), end = this.Offset(span.EndLocation);
                return end > start ? this.Text.Substring(start, end - start) : string.Empty;
            }

            /// <summary>
            /// Removes the text between the offsets and inserts the new text at the start. An empty
            /// span only inserts and an empty text only deletes; Type, Backspace and the assistant
            /// all edit this way.
            /// </summary>
            public void ReplaceTextRegion(FilePath filePath, CodeSpan span, string text)
            {
                int start = this.Offset(span.StartLocation);
                this.Text = this.Text.Remove(start, this.Offset(span.EndLocation) - start).Insert(start, text);
            }

            /// <summary>
            /// Adds each earlier line's length plus one for its newline, then column - 1 clamped to
            /// 0 up to the line's length. A line past the end is clamped to the last line. For
            /// "ab\ncd" and (2, 2): 3 + 1 = 4, the offset of d.
            /// </summary>
            int Offset(Location location)
            {
                string[] lines = this.Text.Split('\n');
                int line = Math.Min(location.Line, lines.Length);
                return lines.Take(line - 1).Sum(l => l.Length + 1) + Math.Max(0, Math.Min(location.Column - 1, lines[line - 1].Length));
            }
        }

        /// <summary>
        /// Supplies an empty list of marker groups, which the composition asks for.
        /// </summary>
        class NoCodeMarkers : ICodeMarkerGroupDefinition
        {
            public IEnumerable<CodeMarkerGroup> CodeMarkerGroups
            {
                get { return Enumerable.Empty<CodeMarkerGroup>(); }
            }
        }
    }
}
