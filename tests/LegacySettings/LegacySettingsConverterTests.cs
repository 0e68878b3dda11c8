/*
 * Converts a settings file of the older format, written into a temporary roaming folder, into the
 * settings services that MEF composes from the SettingsService assembly. The constructor points
 * JustCodeRoamingUserDirectory at a fresh folder before anything runs, so the converter finds the
 * old file there, or finds none. Convert writes the file, checks that the converter wants to run
 * and then runs it, after which the test reads each setting back from the same container. The
 * converter's renaming of the old file is checked as well, along with the case where there is no
 * old file at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CodeNavigation.Options;
using Telerik.JustCode.CodeTemplates.Options;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.LegacySettingsConverter.LegacySettings;
using Telerik.JustCode.Settings;
using Xunit;
using Converter = Telerik.JustCode.LegacySettingsConverter.LegacySettingsConverter;

namespace Tests.LegacySettings
{
    /// <summary>
    /// The settings file of the older version converted into the settings services that the application core composes.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class LegacySettingsConverterTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "legacy-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The hint's DisplaySettingKey names both the element in the old file and the key looked
        /// up in the new hint settings.
        /// </summary>
        readonly CodeMarkerGroup hint = CodeMarkerGroup.Define("C#", "RedundantThis", CodeMarkerAppearance.Hint, "Redundant this", true, "this");
        readonly CompositionContainer container;

        public LegacySettingsConverterTests()
        {
            Directory.CreateDirectory(folder);
            JustCodeConfig.JustCodeRoamingUserDirectory = folder;
            // The container is built in each test's constructor, so each test gets its own
            // composed services.
            container = new CompositionContainer(new AssemblyCatalog(typeof(SettingsService).Assembly));
        }

        public void Dispose()
        {
            // Removing the folder is skipped if it fails with an IOException.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        static string Serialize<T>(T value)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            // Escaping turns the serialized XML's markup characters into entities, so the value
            // sits inside its element as text rather than as child elements.
            return System.Security.SecurityElement.Escape(writer.ToString());
        }

        void Convert(string settingsFileContent)
        {
            File.WriteAllText(Path.Combine(folder, "userConfiguration.xml"), settingsFileContent);
            var converter = new Converter();
            // The converter only agrees to run because the old file now exists in the roaming
            // folder.
            Assert.True(converter.ShouldConvert());
            // No marker group definitions are passed, and only the one hint is.
            converter.ConvertSettings(container.GetExportedValue<ISettingsService>(), container.GetExportedValue<IApplicationStateService>(), new List<ICodeMarkerGroupDefinition>(), new[] { hint });
        }

        [Fact]
        public void OldValuesBecomeTheNewSettingsAndTheOldFileIsRenamed()
        {
            var templates = new TemplateOptions();
            templates.CodeTemplates.Clear();
            templates.CodeTemplates.Add("C#", new TemplateDefinitionList<TemplateDefinition> { new TemplateDefinition("Console.WriteLine($1$);", new TemplateAcronym("cw")) });
            var hack = new ToDoItemPattern("Hack", "HACK", true) { SearchInComments = true };

            Convert("<settings Version=\"2.0\"><category name=\"Editor\">" +
                "<UseTypingAssistance>true</UseTypingAssistance>" +
                "<FindResultsTabsCount>many</FindResultsTabsCount>" +
                "<GoToUsageNavigateOnOneResult>false</GoToUsageNavigateOnOneResult>" +
                "<CodeTemplates version=\"5\">" + Serialize(templates) + "</CodeTemplates>" +
                "<ToDoItemPatterns version=\"4\">" + Serialize(new List<ToDoItemPattern> { hack }) + "</ToDoItemPatterns>" +
                "<" + hint.DisplaySettingKey + ">false</" + hint.DisplaySettingKey + ">" +
                "<ShowNameSuggestions>false</ShowNameSuggestions>" +
                "</category></settings>");

            var settings = container.GetExportedValue<ISettingsService>();
            Assert.True(settings.Get<TypingAssistanceSettings>().CSharpUseTypingAssistance.Value);
            Assert.False(settings.Get<RefactoringsSettings>().ShowNameSuggestions.Value);
            // The old value "many" comes back as a count of 5.
            Assert.Equal(5, settings.Get<NavigationSettings>().FindResultsTabsCount.Value);
            Assert.False(settings.Get<NavigationSettings>().GoToUsageNavigateOnOneResult.Value);
            var template = Assert.Single(settings.Get<TemplateSettings>().CodeTemplates.Value);
            Assert.Equal("Console.WriteLine($1$);", template.Text);
            // The template's "C#" key in the old list becomes the language in its availability.
            Assert.Equal("C#", template.Availability.Single().Language);
            var pattern = Assert.Single(settings.Get<ToDoItemPatternSettings>().ToDoItemPatterns.Value);
            Assert.Equal("HACK", pattern.RegexPattern);
            Assert.False(settings.Get<HintsSettings>().Hints.Value[hint.DisplaySettingKey].Value);

            // After conversion, the old file survives only under the .old.xml name, so a new
            // converter finds nothing more to convert.
            Assert.False(File.Exists(Path.Combine(folder, "userConfiguration.xml")));
            Assert.True(File.Exists(Path.Combine(folder, "userConfiguration.old.xml")));
            Assert.False(new Converter().ShouldConvert());
        }

        [Fact]
        public void WithoutAnOldFileThereIsNothingToConvert()
        {
            Assert.False(new Converter().ShouldConvert());
            // Checking for an old file creates nothing in the empty roaming folder.
            Assert.Empty(Directory.GetFiles(folder));
        }
    }
}
