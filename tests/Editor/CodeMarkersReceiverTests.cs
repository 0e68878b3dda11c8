using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The UI module that turns the engine's code markers into the underlinings the editor's tag providers read.
    /// </summary>
    public class CodeMarkersReceiverTests
    {
        static readonly FilePath File = new FilePath("/src/a.cs");

        [Fact]
        public void CodeMarkersBecomeUnderliningsOfTheirAppearanceReplacingOnlyThatAppearance()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(CodeMarkersUI), typeof(UnderliningsManager)));
            var module = (CodeMarkersUI)container.GetExportedValues<IUIModule>().Single();
            var manager = container.GetExportedValue<IUnderliningsManager>();
            module.Initialize();

            module.HandleData(Markers(CodeMarkerAppearance.CyclomaticComplexity, Marker(1, CodeMarkerAppearance.CyclomaticComplexity, "4")), null);
            module.HandleData(Markers(CodeMarkerAppearance.Warning, Marker(2, CodeMarkerAppearance.Warning, null), Marker(3, CodeMarkerAppearance.Warning, null)), null);
            module.HandleData(Markers(CodeMarkerAppearance.Warning, Marker(5, CodeMarkerAppearance.Warning, null)), null);
            module.HandleData(Markers(CodeMarkerAppearance.DeadCodeError, Marker(6, CodeMarkerAppearance.DeadCodeError, null)), null);

            var underlinings = manager.GetUnderlinings(File, null).ToList();
            var complexity = underlinings.OfType<CyclomaticComplexityUnderlining>().Single();
            Assert.Equal("4", complexity.AppearanceData);
            Assert.Equal(EditorUnderliningKind.CyclomaticComplexity, complexity.Kind);
            var warning = underlinings.Single(u => u.IsWarning);
            Assert.Equal(5, warning.CodeSpan.StartLine);
            Assert.Equal("marker 5", warning.Text);
            Assert.False(warning.IsError || warning.IsDeadCodeWarning);
            Assert.True(underlinings.Single(u => u.CodeSpan.StartLine == 6).IsDeadCodeError);
            Assert.Equal(3, underlinings.Count);
        }

        static CodeMarkersData Markers(CodeMarkerAppearance appearance, params CodeMarker[] markers)
        {
            return new CodeMarkersData(File, appearance, markers.ToList());
        }

        static CodeMarker Marker(int line, CodeMarkerAppearance appearance, string appearanceData)
        {
            return new CodeMarker(File, new CodeSpan(line, 1, line, 5), "group", appearance) { Description = "marker " + line, AppearanceData = appearanceData };
        }
    }
}
