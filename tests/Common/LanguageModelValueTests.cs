/*
 * Checks the value types of the language model: locations that shift when text is inserted or
 * removed, code spans that move and compare, and keyboard shortcuts parsed from text and printed
 * back to it.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using Xunit;

namespace Tests.Common
{
    public class LanguageModelValueTests
    {
        [Fact]
        public void LocationFollowsInsertedAndRemovedText()
        {
            var location = new Location(4, 10);

            Assert.Equal(new Location(4, 15), location.InsertText(new Location(4, 3), "12345".GetInsertedLines(), "12345".GetInsertedColumns(), false));
            Assert.Equal(new Location(6, 14), location.InsertText(new Location(4, 3), "x\r\ny\nabcdef".GetInsertedLines(), "x\r\ny\nabcdef".GetInsertedColumns(), false));
            Assert.Equal(new Location(3, 14), new Location(5, 20).RemoveCodeSpan(new CodeSpan(3, 4, 5, 10)));
        }

        [Fact]
        public void CodeSpanMovesWithReplacedTextAndTestsContainment()
        {
            var span = new CodeSpan(2, 5, 2, 9);

            // Replacing 1:1–2:1 with two lines keeps the line count. The span moves right by the
            // two characters of "bc", from 5–9 to 7–11.
            Assert.Equal(new CodeSpan(2, 7, 2, 11), span.ReplaceCodeSpan(new CodeSpan(1, 1, 2, 1), "a\nbc"));
            Assert.True(new CodeSpan(1, 1, 3, 1).Contains(span));
            Assert.False(span.Intersects(new CodeSpan(2, 10, 2, 12)));
            Assert.Equal(new CodeSpan(2, 5, 4, 3), new Location(2, 5).MakeAbsolute("ab\ncd\nxy"));
        }

        [Fact]
        public void KeyCombinationParsesAndPrintsAShortcut()
        {
            var combination = KeyCombination.CreateFromString("Ctrl+Shift+M");

            Assert.Equal(new KeyCombination(KeyboardModifierKeys.Control | KeyboardModifierKeys.Shift, KeyboardKey.M), combination);
            Assert.Equal("Ctrl+Shift+M", combination.ToString());
            // A trailing plus after the separator is read as the Plus key.
            Assert.Equal(new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.Plus), KeyCombination.CreateFromString("Ctrl++"));
            Assert.Equal("Alt+.", new KeyCombination(KeyboardModifierKeys.Alt, KeyboardKey.Period).ToString());
            // The Try form returns null for an unknown modifier rather than failing.
            Assert.Null(KeyCombination.TryCreateFromString("Hyper+Q"));
        }
    }
}
