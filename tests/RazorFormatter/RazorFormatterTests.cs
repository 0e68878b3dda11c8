/*
 * Checks Razor view formatting by calling the inherited Format with the Razor language name and
 * optional RazorCodeStyleSettings. It compares the result with expected text. The shared View
 * mixes markup with a code block, a section, a functions block and a Razor comment. Its code holds
 * closing braces inside a string, a char literal and a line comment, and the expected output shows
 * those do not close blocks. One test also formats its own output again to check that nothing
 * changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests.RazorFormatter
{
    /// <summary>
    /// Razor views formatted through the formatting service of an in-process engine, as the option pages do.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class RazorFormatterTests : FormattingServiceTests
    {
        const string View =
@"<div>
      <h1>@Model.Title</h1> @{
var s = ""}"";
if (s != null) {
    s += '}'; // }
}
}
  <p>Mail me@example.org</p> @* @{ not code } *@
</div> @section Scripts {
<script>
    function f() { return 1; }
</script>
}
<span>x</span> @functions {
public int Twice(int x) {
    return 2 * x;
}
}";

        string Format(string text, RazorCodeStyleSettings settings = null)
        {
            // Settings may be null; the default-settings test passes none.
            return this.Format(text, LanguageNames.Razor, settings);
        }

        [Fact]
        public void DefaultSettingsPutBlocksOnTheirLinesAndIndentTheirBodiesButLeaveTheMarkup()
        {
            string expected =
@"<div>
      <h1>@Model.Title</h1>
      @{
          var s = ""}"";
          if (s != null) {
              s += '}'; // }
          }
      }
  <p>Mail me@example.org</p> @* @{ not code } *@
</div>
@section Scripts {
    <script>
        function f() { return 1; }
    </script>
}
<span>x</span>
@functions {
    public int Twice(int x) {
        return 2 * x;
    }
}";
            string formatted = this.Format(View);
            // Only the expected text is normalized, so the formatter's output must use "\n" line
            // endings.
            Assert.Equal(expected.Replace("\r\n", "\n"), formatted);
            // Formatting already formatted text must leave it unchanged.
            Assert.Equal(formatted, this.Format(formatted));
        }

        [Fact]
        public void CodeLinesStayInTheMarkupWhenTheNewLineSettingIsOff()
        {
            var settings = new RazorCodeStyleSettings();
            settings.NewLines.CodeLineNewline = false;

            string formatted = this.Format(View, settings);
            // With CodeLineNewline off, "@{" stays after the h1 markup, but its body is still
            // indented. "@section" still moves to its own line because this setting does not
            // govern it.
            Assert.Contains("      <h1>@Model.Title</h1> @{\n          var s", formatted);
            Assert.Contains("</div>\n@section Scripts {\n    <script>", formatted);
            // The setting also joins a block that began on its own line back onto the preceding
            // markup line.
            Assert.Contains("<p>a</p> @{\n    var b = 1;\n}", this.Format("<p>a</p>\n@{\nvar b = 1;\n}", settings));
        }

        [Fact]
        public void AHelperGoesOnALineOfItsOwnUnlessTheHelperSettingIsOff()
        {
            const string Helper = "<p>a</p> @helper Show(string t) { <b>@t</b> }";
            var settings = new RazorCodeStyleSettings();
            settings.NewLines.HelperNewline = false;

            Assert.Equal("<p>a</p>\n@helper Show(string t) { <b>@t</b> }", this.Format(Helper));
            // With HelperNewline off, the helper is left exactly as written.
            Assert.Equal(Helper, this.Format(Helper, settings));
        }

        [Fact]
        public void SingleLineBlocksAreExpandedWhenTheSettingSaysSo()
        {
            var settings = new RazorCodeStyleSettings();
            settings.NewLines.ExpandSingleLineBlockNewline = true;

            // With expansion on, the one-line block is broken over lines and indented. By default
            // (the next assert) it only moves to its own line.
            Assert.Equal("<p>a</p>\n@{\n    var b = 1;\n}", this.Format("<p>a</p> @{ var b = 1; }", settings));
            Assert.Equal("<p>a</p>\n@{ var b = 1; }", this.Format("<p>a</p> @{ var b = 1; }"));
        }
    }
}
