/*
 * Tests the code style settings objects in four ways: how they list their options, how learned
 * samples become values, how values survive a save and a reload through a composed settings
 * service, and how the cross-language accessors answer for each language. Each test instance
 * points the static roaming user directory at its own new temporary folder and deletes that folder
 * in Dispose. The xUnit collection attribute keeps these tests from running in parallel with the
 * other tests that set the same static directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Common.IntroduceHeader;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.General.BlankLines;
using Telerik.JustCode.CodeStyleSettings.Html;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CodeStyleSettings.Xaml;
using Telerik.JustCode.CodeStyleSettings.Xml;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Xunit;

namespace Tests.CodeStyle
{
    /// <summary>
    /// The code style settings objects: their options as the option pages list them, learned from code, stored
    /// through the settings store (composed from Core as the program composes it), kept in range, and read across
    /// languages.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class CodeStyleSettingsTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, because the GUID is formatted with "N" (no dashes). It is used
        /// as the roaming user directory, so anything written there stays separate from other tests
        /// and is removed in Dispose.
        /// </summary>
        readonly string folder;

        public CodeStyleSettingsTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "codestyle-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The directory is set in the constructor, before any test body composes a settings
            // service. xUnit creates a new instance for each test, so each test gets its own
            // folder.
            JustCodeConfig.JustCodeRoamingUserDirectory = folder;
        }

        public void Dispose()
        {
            // The folder is deleted recursively. An IOException, such as one from a file still
            // held open, is swallowed so that cleanup does not turn a passed test into a failure.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Composes every part exported by the assembly that holds SettingsService, and adds an
        /// empty code marker group definition as a ready value for that import. Each call builds a
        /// new container, so a second call gives a separate service. The round-trip test uses that
        /// to read back stored settings rather than objects still held in memory.
        /// </summary>
        static ISettingsService CreateSettingsService()
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(SettingsService).Assembly));
            container.ComposeExportedValue<ICodeMarkerGroupDefinition>(new NoCodeMarkers());
            return container.GetExportedValue<ISettingsService>();
        }

        [Fact]
        public void SettingsObjectListsEveryOptionWithItsPageAndPreview()
        {
            // No settings service is involved; the settings object is created directly with its
            // initial values.
            var settings = new CSharpCodeStyleSettings();

            // Listing throws for an option that wants a preview and has none.
            var options = settings.GetAllCodeStyleOptions().ToList();

            Assert.NotEmpty(options);
            // Keys are unique: the number of distinct keys equals the number of options.
            Assert.Equal(options.Count, options.Select(o => o.Key).Distinct().Count());
            // The page key is built only from the fixed prefix and the group name, so options of
            // one group share one page.
            Assert.All(options, o => Assert.Equal("C#CodeStyles/" + o.GroupName, o.PageKey));
            // A static label holds no value; every other key leads to its option.
            Assert.All(options.Where(o => o.Type != typeof(StaticLabel)), o => Assert.IsType(o.Type, settings.GetCodeStyleOption(o.Key)));
            // At least one option shows the formatting placeholder when selected and an empty
            // preview when deselected.
            Assert.Contains(options, o => o.SelectedPreview.Contains("TO_FORMAT_PREVIEW") && o.DeselectedPreview == string.Empty);
        }

        [Fact]
        public void LearnedValuesAreApplied()
        {
            var csharp = new CSharpCodeStyleSettings();
            // Two false samples against one true sample: the majority, false, is expected once the
            // learned values are applied.
            csharp.General.AdjustSpaces.Learn(false);
            csharp.General.AdjustSpaces.Learn(false);
            csharp.General.AdjustSpaces.Learn(true);
            // One sample each for three positions is also a tie, and SameLine is what the test
            // expects.
            csharp.BracePositionSettings.TypeBracePosition.Learn(BracePosition.EndOfLine);
            csharp.BracePositionSettings.TypeBracePosition.Learn(BracePosition.SameLine);
            csharp.BracePositionSettings.TypeBracePosition.Learn(BracePosition.NextLine);
            // A tie leaves the value as it is.
            csharp.BracePositionSettings.MethodBracePosition.Learn(BracePosition.SameLine);
            csharp.BracePositionSettings.MethodBracePosition.Learn(BracePosition.NextLineIndented);
            var javaScript = new JavaScriptCodeStyleSettings();
            javaScript.BlankLines.ClosingBraceNoEmptyLine.Learn(false);

            // The recorded samples are turned into values here, separately for each settings
            // object. Values are checked only after this call.
            csharp.SetAllLearnedValues();
            javaScript.SetAllLearnedValues();

            Assert.False(csharp.General.AdjustSpaces.Value);
            Assert.Equal(BracePosition.SameLine, csharp.BracePositionSettings.TypeBracePosition.Value);
            Assert.Equal(BracePosition.NextLine, csharp.BracePositionSettings.MethodBracePosition.Value);
            // AdjustNewlines received no samples and is expected to be true.
            Assert.True(csharp.General.AdjustNewlines.Value);
            // A single sample is enough to set a value: JavaScript's ClosingBraceNoEmptyLine reads
            // false.
            Assert.False(javaScript.BlankLines.ClosingBraceNoEmptyLine.Value);
        }

        [Fact]
        public void SettingsRoundTripThroughTheSettingsStore()
        {
            var service = CreateSettingsService();
            // The objects changed below are taken from this user settings instance, which
            // SaveUserSettings then stores.
            var user = service.GetUserSettings();

            var csharp = user.GetSettingObject<CSharpCodeStyleSettings>();
            // The list is built from string literals, so StringSettingsOption must convert
            // implicitly from string.
            csharp.UsingDirectivesSettings.NamespacesThatAlwaysShouldBeImported = new List<StringSettingsOption> { "System.Text", "System.IO" };
            // An empty list must come back empty after the round trip.
            csharp.UsingDirectivesSettings.NamespacesThatNeverShouldBeRemoved = new List<StringSettingsOption>();
            csharp.NamingConventionsSettings.MethodsNamingOption = new List<NamingPolicy>
            {
                new NamingPolicy { Prefix = "Do", RuleIdentifier = "PascalCase", IsPrimary = true, IsEnabled = true },
                new NamingPolicy { RuleIdentifier = "CamelCase", IsEnabled = true },
            };
            // Acronyms are entered as one comma-separated string; after reload they read back as
            // the separate items IO and XML, with the space dropped.
            csharp.NamingConventionsSettings.AllowedAcronyms.Value = "IO, XML";
            // Minimum and maximum blank lines for the similar case (2, 3) and the different case
            // (1, 4). Both lie inside the range the coercion test shows, so the stored numbers are
            // the ones read back.
            csharp.BlankLines.BlankLinesAfterField = new ComplexBlankLinesCodeStyleOption(
                new SimpleBlankLinesCodeStyleOption("similar", 2, 3), new SimpleBlankLinesCodeStyleOption("different", 1, 4));
            // A combination of flags must come back with all three flags.
            csharp.WrappingSettings.WrapMethodChainingCalls = WrapStyle.Indent | WrapStyle.WrapAllWhenNeeded | WrapStyle.FirstIncluded;
            csharp.BracePositionSettings.TypeBracePosition = BracePosition.SameLine;
            // The order list is reversed in place; after reload it is compared element by element
            // through each element's text.
            csharp.Ordering.TypeElementOrder.Reverse();
            user.GetSettingObject<HtmlCodeStyleSettings>().General.ExclusionsOption = new List<StringSettingsOption> { "b", "em" };
            user.GetSettingObject<VBCodeStyleSettings>().General.ArrangeMeQualifier = ArrangeThisQualifierBehavior.RemoveIfNotNeeded;
            user.GetSettingObject<IntroduceHeaderSettings>().HeaderText = "// (c) Sample";
            service.SaveUserSettings(user);

            // A second, independently composed service reads what was saved.
            var reopened = CreateSettingsService();
            var read = reopened.Get<CSharpCodeStyleSettings>();
            Assert.Equal(new[] { "System.Text", "System.IO" }, read.UsingDirectivesSettings.NamespacesThatAlwaysShouldBeImported.Value.Select(x => x.Value));
            Assert.Empty(read.UsingDirectivesSettings.NamespacesThatNeverShouldBeRemoved.Value);
            Assert.Equal(csharp.NamingConventionsSettings.MethodsNamingOption.Value, read.NamingConventionsSettings.MethodsNamingOption.Value);
            Assert.Equal(new[] { "IO", "XML" }, read.NamingConventionsSettings.AllowedAcronyms.Acronyms);
            Assert.Equal(4, read.BlankLines.BlankLinesAfterField.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter);
            Assert.Equal(2, read.BlankLines.BlankLinesAfterField.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter);
            Assert.Equal(WrapStyle.Indent | WrapStyle.WrapAllWhenNeeded | WrapStyle.FirstIncluded, read.WrappingSettings.WrapMethodChainingCalls.Value);
            Assert.Equal(BracePosition.SameLine, read.BracePositionSettings.TypeBracePosition.Value);
            // MethodBracePosition was never assigned, yet it reads back as NextLine.
            Assert.Equal(BracePosition.NextLine, read.BracePositionSettings.MethodBracePosition.Value);
            Assert.Equal(csharp.Ordering.TypeElementOrder.Select(x => x.ToString()), read.Ordering.TypeElementOrder.Select(x => x.ToString()));
            Assert.Equal(new[] { "b", "em" }, reopened.Get<HtmlCodeStyleSettings>().General.ExclusionsOption.Value.Select(x => x.Value));
            Assert.Equal(ArrangeThisQualifierBehavior.RemoveIfNotNeeded, reopened.Get<VBCodeStyleSettings>().General.ArrangeMeQualifier.Value);
            Assert.Equal("// (c) Sample", reopened.Get<IntroduceHeaderSettings>().HeaderText.Value);
            // User settings read straight after a reload report no modified settings, so reading
            // alone marks nothing as changed.
            Assert.Empty(reopened.GetModifiedSettingsUIInfo(reopened.GetUserSettings()));
        }

        [Fact]
        public void BlankLinesOutOfRangeAreCoerced()
        {
            var less = new LessCodeStyleSettings();
            // In the similar case the minimum -3 and maximum 500 are expected to clamp to 0 and
            // 100. In the different case the minimum 7 is above the maximum 2, and the minimum
            // comes back as 2.
            less.BlankLines.BlankLinesAfterRule = new ComplexBlankLinesCodeStyleOption(
                new SimpleBlankLinesCodeStyleOption("similar", -3, 500), new SimpleBlankLinesCodeStyleOption("different", 7, 2));

            // The assignment does not throw; the coerced numbers are visible in the stored value.
            var value = less.BlankLines.BlankLinesAfterRule.Value;
            Assert.Equal(0, value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter);
            Assert.Equal(100, value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter);
            Assert.Equal(2, value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter);
        }

        [Fact]
        public void CrossLanguageAccessAnswersForCSharpAndVisualBasic()
        {
            var service = CreateSettingsService();
            var user = service.GetUserSettings();
            user.GetSettingObject<CSharpCodeStyleSettings>().UsingDirectivesSettings.NamespacesThatAlwaysShouldBeImported = new List<StringSettingsOption> { "System.Text" };
            user.GetSettingObject<VBCodeStyleSettings>().General.ArrangeMeQualifier = ArrangeThisQualifierBehavior.RemoveIfNotNeeded;
            user.GetSettingObject<VBCodeStyleSettings>().NamingConventionsSettings.AllowedAcronyms.Value = "UI;DB";
            service.SaveUserSettings(user);
            // The service itself is handed to the static accessors as the provider they read
            // settings from.
            IUserSettingsObjectProvider settings = service;

            // Each accessor takes a language name and reads that language's settings object. VB
            // was set above to remove Me when it is not needed, so its qualifier answer is false
            // while C# answers true.
            Assert.True(CrossLanguageCodeStyleAccess.UseThisQualifier(settings, "C#"));
            Assert.False(CrossLanguageCodeStyleAccess.UseThisQualifier(settings, "VB.NET"));
            Assert.True(CrossLanguageCodeStyleAccess.UseImplicitlyTypedVariablesIfTypeIsObvious(settings, "C#"));
            Assert.False(CrossLanguageCodeStyleAccess.UseImplicitlyTypedVariables(settings, "C#"));
            Assert.True(CrossLanguageCodeStyleAccess.UseImplicitlyTypedVariables(settings, "VB.NET"));
            Assert.True(CrossLanguageCodeStyleAccess.PutSystemNamespacesOnTop(settings, "VB.NET"));
            // System.Text was added above. System and System.Linq are also expected, although this
            // test never sets them.
            Assert.Equal(new[] { "System", "System.Linq", "System.Text" }, CrossLanguageCodeStyleAccess.GetAllDirectives(settings, "C#").OrderBy(x => x));
            // VB's primary method naming policy is expected to be PascalCase, though nothing above
            // sets it.
            Assert.Equal("PascalCase", CrossLanguageCodeStyleAccess.GetMethodsNamingPolicies(settings, "VB.NET").Single(p => p.IsPrimary).RuleIdentifier);
            // AllowedAcronyms takes no language name and returns the VB value "UI;DB", split at
            // the semicolon.
            Assert.Equal(new[] { "UI", "DB" }, CrossLanguageCodeStyleAccess.AllowedAcronyms(settings));

            // A language that neither C# nor VB handles gets fallbacks: no qualifier, no
            // directives, and only the default naming policy.
            Assert.False(CrossLanguageCodeStyleAccess.UseThisQualifier(settings, "JavaScript"));
            Assert.Empty(CrossLanguageCodeStyleAccess.GetAllDirectives(settings, "JavaScript"));
            Assert.Equal(NamingPolicy.DefaultNamingPolicy, CrossLanguageCodeStyleAccess.GetTypesNamingPolicies(settings, "JavaScript").Single());
        }

        /// <summary>
        /// Supplies an empty set of code marker groups for the composition import.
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
