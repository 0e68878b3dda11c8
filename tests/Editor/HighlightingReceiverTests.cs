/*
 * Composes the UI modules that receive highlighting data from the engine together with the
 * underlinings manager, and checks which underlinings each kind of data leaves for a file. The
 * second batch of structural data for a file replaces the first. Colorization spans become typed
 * underlinings for a LESS file, while the same spans for a CSS file give none. Each instance
 * points the roaming user directory at its own temporary folder and removes it in Dispose, because
 * the colorization test also composes the settings assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Telerik.BlackDragon.Client.CodeAnalysis.CodeColorization;
using Telerik.JustCode.CodeColorization;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.UserInterface;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The underlinings store and the UI modules that turn the engine's highlighting data into underlinings,
    /// composed as the application core composes the IDE side's parts.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class HighlightingReceiverTests : IDisposable
    {
        /// <summary>
        /// The file that the structural helpers below attach their data to.
        /// </summary>
        static readonly FilePath File = new FilePath("/src/a.cs");
        readonly string folder;

        public HighlightingReceiverTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Set before any test body composes the settings parts.
            JustCodeConfig.JustCodeRoamingUserDirectory = folder;
        }

        public void Dispose()
        {
            // Cleanup that ignores an IOException so that it cannot fail a test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void StructuralHighlightingDataBecomesOneUnderliningPerSpan()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(StructuralHighlightingUI), typeof(UnderliningsManager)));
            var module = (StructuralHighlightingUI)container.GetExportedValues<IUIModule>().Single();
            var manager = container.GetExportedValue<IUnderliningsManager>();
            module.Initialize();

            // The first batch holds two spans, the second holds one. Afterwards the manager holds
            // a single underlining, so the newer data for the file replaced the older.
            module.HandleData(Structure(Span(1, 5, StructuralHighlightingKind.EmbeddedStatements), Span(2, 4, StructuralHighlightingKind.IfElseConnector)), null);
            module.HandleData(Structure(Span(2, 3, StructuralHighlightingKind.IfElseConnector)), null);

            var underlining = (StructuralEditorUnderlining)manager.GetUnderlinings(File, null).Single();
            Assert.Equal(EditorUnderliningKind.StructuralHighlighting, underlining.Kind);
            Assert.Equal(StructuralHighlightingKind.IfElseConnector, underlining.HighlightingKind);
            Assert.Equal(new CodeSpan(2, 1, 3, 2), underlining.CodeSpan);
        }

        [Fact]
        public void LessColorizationDataBecomesColourUnderliningsForLessFilesOnly()
        {
            var container = new CompositionContainer(new AggregateCatalog(
                new TypeCatalog(typeof(CodeColorizationUI), typeof(UnderliningsManager)), new AssemblyCatalog(typeof(SettingsService).Assembly)));
            container.ComposeExportedValue<ICodeMarkerGroupDefinition>(new NoCodeMarkers());
            // The engine and the editor service are exported as null; the test hands data to the
            // module directly.
            container.ComposeExportedValue<Telerik.JustCode.Engine.IToolEngine>(null);
            container.ComposeExportedValue<IEditorService>(null);
            var module = container.GetExportedValues<IUIModule>().OfType<CodeColorizationUI>().Single();
            var manager = container.GetExportedValue<IUnderliningsManager>();
            module.Initialize();
            var less = new FilePath("/src/site.less");
            var css = new FilePath("/src/site.css");
            var spans = new List<CodeColorizationCodeSpan>
            {
                new CodeColorizationCodeSpan(new CodeSpan(1, 1, 1, 7), "LessVariable"),
                new CodeColorizationCodeSpan(new CodeSpan(1, 9, 1, 12), "CssKeyword"),
                new CodeColorizationCodeSpan(new CodeSpan(1, 13, 1, 15), "Unknown"),
            };

            module.HandleData(new CodeColorizationData(less, spans), null);
            module.HandleData(new CodeColorizationData(css, spans), null);

            // For the LESS file, LessVariable maps to its own kind and CssKeyword maps to
            // LessKeyword. The Unknown span gives no underlining.
            Assert.Equal(new[] { EditorUnderliningKind.LessVariable, EditorUnderliningKind.LessKeyword }, manager.GetUnderlinings(less, null).Select(u => u.Kind).ToArray());
            // The same spans for a CSS file leave nothing.
            Assert.Empty(manager.GetUnderlinings(css, null));
        }

        static StructuralHighlightingData Structure(params StructuralHighlightingCodeSpan[] spans)
        {
            return new StructuralHighlightingData(File, spans.ToList());
        }

        /// <summary>
        /// Builds a span from column 1 of the start line to column 2 of the end line, marked as the
        /// first line of its kind.
        /// </summary>
        static StructuralHighlightingCodeSpan Span(int startLine, int endLine, StructuralHighlightingKind kind)
        {
            return new StructuralHighlightingCodeSpan { CodeSpan = new CodeSpan(startLine, 1, endLine, 2), HighlightingKind = kind, HighlightingType = StructuralHighlightingType.FirstLineOfKind };
        }

        /// <summary>
        /// Supplies an empty set of code marker groups for the settings composition.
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
