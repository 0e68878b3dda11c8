using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.QuickFixesUI;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The UI module that turns the engine's code markers into underlinings (an ignored problem's left out),
    /// as 004's Fix command finds them near the caret.
    /// </summary>
    public class CodeMarkersReceiverTests
    {
        static readonly FilePath File = new FilePath("/src/a.cs");

        [Fact]
        public void TheFixCommandGoesToTheWarningOfTheCaretsLineThatTheLastDataOfItsAppearanceHolds()
        {
            // Only these two types come from the catalog; the marker service is supplied as a
            // ready value.
            var container = new CompositionContainer(new TypeCatalog(typeof(CodeMarkersUI), typeof(UnderliningsManager)));
            container.ComposeExportedValue<ICodeMarkerService>(new ProgressBarServiceTests.Markers());
            var module = (CodeMarkersUI)container.GetExportedValues<IUIModule>().Single();
            var editor = new TypingAssistanceTests.EditorText { FilePath = File };
            // The quick fix object is built by hand and given the same manager the module fills,
            // so both work on one set of underlinings.
            var quickFixes = new QuickFixesUI { UnderliningsManager = container.GetExportedValue<IUnderliningsManager>(), EditorService = editor, ErrorService = new ProgressBarServiceTests.Markers() };
            module.Initialize();

            module.HandleData(ProgressBarServiceTests.Data(File.Path, CodeMarkerAppearance.Warning, 2, 3), null);
            // A warning on the line the helper markers treat as ignored.
            module.HandleData(ProgressBarServiceTests.Data(File.Path, CodeMarkerAppearance.Warning, 5, ProgressBarServiceTests.Markers.IgnoredLine), null);
            module.HandleData(ProgressBarServiceTests.Data(File.Path, CodeMarkerAppearance.CyclomaticComplexity, 3), null);

            Assert.Equal(new Location(5, 1), FixAt(quickFixes, editor, new Location(5, 8)));
            Assert.Equal(new Location(3, 8), FixAt(quickFixes, editor, new Location(3, 8)));
            // The ignored warning left no underlining, so the caret does not move.
            Assert.Equal(new Location(ProgressBarServiceTests.Markers.IgnoredLine, 8), FixAt(quickFixes, editor, new Location(ProgressBarServiceTests.Markers.IgnoredLine, 8)));
            Assert.Equal(new[] { 5, 3 }, quickFixes.UnderliningsManager.GetUnderlinings(File, (f, u) => true).Select(u => u.CodeSpan.StartLine));
        }

        /// <summary>
        /// Places the caret, runs the fix command, and returns where the caret ends up.
        /// </summary>
        static Location FixAt(QuickFixesUI quickFixes, TypingAssistanceTests.EditorText editor, Location caret)
        {
            editor.Caret = caret;
            quickFixes.FixError();
            return editor.Caret;
        }
    }
}
