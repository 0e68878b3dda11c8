/*
 * Checks template settings four ways: lookup by language and acronym, the merge of default and
 * user templates, a round trip through the settings service, and migration of legacy per-language
 * XML. SaveAndReadBack edits the user settings of a service rooted in a per-test temp folder and
 * saves them. It then reads them back through a second service, so assertions see what was stored
 * rather than the edited object. Read bypasses the service and feeds raw XML straight to
 * TemplateSettings.ReadXml. Dispose removes the folder after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Telerik.JustCode.CodeTemplates.Options;
using Telerik.JustCode.Settings.Core;
using Tests.Options;
using Xunit;

namespace Tests.Templates
{
    /// <summary>
    /// Template settings, stored through the settings service (the roaming folder is process-wide, hence the collection).
    /// </summary>
    [Collection("JustCodeConfig")]
    public class TemplateSettingsTests : IDisposable
    {
        /// <summary>
        /// ID that the built-in C# "cw" template is expected to carry; the migration test expects a
        /// legacy "cw" entry to end up with it too.
        /// </summary>
        private static readonly Guid ConsoleWriteLineId = Guid.Parse("{CE713E15-0AA2-4530-8708-993A8B124769}");

        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own folder and stored
        /// settings never carry over.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // DirectoryNotFoundException derives from IOException, so a test that never wrote the
            // folder still disposes quietly.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Saves the user's template settings, changed as given, and reads them back through a new settings service.
        /// </summary>
        private TemplateSettings SaveAndReadBack(Action<TemplateSettings> change)
        {
            var service = ConfigurationDialogTests.CreateSettingsService(folder);
            var user = service.GetUserSettings();
            change(user.GetSettingObject<TemplateSettings>());
            service.SaveUserSettings(user);
            // A second service over the same folder makes the result come from what
            // SaveUserSettings wrote, not from the first service's cached copy.
            return ConfigurationDialogTests.CreateSettingsService(folder).GetUserSettings().GetSettingObject<TemplateSettings>();
        }

        private static TemplateSettings Read(string xml)
        {
            var settings = new TemplateSettings();
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                // Moves past any declaration or whitespace onto the root TemplateSettings element
                // before ReadXml starts.
                reader.MoveToContent();
                settings.ReadXml(reader);
            }

            return settings;
        }

        [Fact]
        public void TemplateIsFoundByAcronymInItsLanguageOnly()
        {
            var settings = new TemplateSettings();

            // Acronyms are looked up per language: "cw" exists for C# but not for JavaScript, and
            // a blank acronym matches nothing.
            Assert.Equal(ConsoleWriteLineId, settings.GetCodeTemplateDefinition("C#", "cw").ID);
            Assert.Null(settings.GetCodeTemplateDefinition("JavaScript", "cw"));
            Assert.Null(settings.GetCodeTemplateDefinition("C#", " "));
            Assert.Equal("Class", settings.GetTemplateById<FileTemplateDefinition>(Guid.Parse("{C707A054-14A8-4CC7-A21E-F74CA7132092}")).Acronym.Text);
        }

        [Fact]
        public void UserTemplateOverridesItsDefaultByIdAndVersion()
        {
            var defaults = new TemplateSettings().CodeTemplates;
            // An empty change still saves and reloads, giving a stored user copy of the defaults
            // that does not contain the two templates added below.
            var user = SaveAndReadBack(settings => { }).CodeTemplates;
            var newerDefault = new TemplateDefinition("x", new TemplateAcronym("new"), Guid.NewGuid(), null, TemplateTypes.Insert, 2, null);
            var deletedByUser = new TemplateDefinition("y", new TemplateAcronym("old"), Guid.NewGuid(), null, TemplateTypes.Insert, 1, null);
            defaults.Value.Add(newerDefault);
            defaults.Value.Add(deletedByUser);
            // The user is marked as having seen version 1. A default of version 2 counts as new
            // and is added. A version-1 default missing from the user list counts as deleted by
            // the user and stays out.
            user.Value.CurrentTemplateDefinitionsVersion = 1;
            user.Value.Single(t => t.ID == ConsoleWriteLineId).Text = "Debug.WriteLine(|);";

            var merged = (TemplateOption<TemplateDefinition>)SettingsDifferMerger.Merge(defaults, user);

            Assert.Equal("Debug.WriteLine(|);", merged.Value.Single(t => t.ID == ConsoleWriteLineId).Text);
            Assert.Contains(merged.Value, t => t.ID == newerDefault.ID);
            Assert.DoesNotContain(merged.Value, t => t.ID == deletedByUser.ID);
            // Traced: the user list, plus newerDefault, minus nothing else, gives user.Value.Count
            // + 1.
            Assert.Equal(user.Value.Count + 1, merged.Value.Count);
        }

        [Fact]
        public void SettingsAreReadBackAsSavedThroughTheSettingsService()
        {
            // A surround template available in two HTML scopes at once, combined as flags.
            var bold = new TemplateDefinition(
                "<b>$STATEMENT_SELECTION$|</b>", new TemplateAcronym("b"), Guid.NewGuid(), "Bold", TemplateTypes.Surround,
                new TemplateScope("HTML", TemplateScopes.HtmlElementContent | TemplateScopes.HtmlTag));
            TemplateSettings saved = null;

            var read = SaveAndReadBack(settings =>
            {
                settings.CodeTemplates.Value.Add(bold);
                settings.TemplateAcronymExpansionTrigger = TemplateExpansionShortcut.Tab;
                settings.ShowSuggestionsInTemplates.Value = false;
                saved = settings;
            });

            // saved and read come from different services, so this relies on TemplateSettings
            // comparing by value.
            Assert.Equal(saved, read);
            Assert.Equal("<b>$STATEMENT_SELECTION$|</b>", read.GetTemplateById<TemplateDefinition>(bold.ID).Text);
            Assert.Equal(TemplateExpansionShortcut.Tab, read.TemplateAcronymExpansionTrigger.Value);
            // File templates that were not touched come back at the default count.
            Assert.Equal(new TemplateSettings().FileTemplates.Value.Count, read.FileTemplates.Value.Count);
        }

        [Fact]
        public void LegacyPerLanguageTemplatesAreMigrated()
        {
            // Legacy format: templates sit under a per-language element with numeric IDs and no
            // scope or type, so both must be inferred on reading.
            var settings = Read(
                "<TemplateSettings><CSharpCodeTemplates>" +
                "<TemplateDefinition><Acronym><Text>cw</Text></Acronym><ID>1</ID><Text>Console.WriteLine($1=SELECT_VARIABLE()$);|</Text></TemplateDefinition>" +
                "<TemplateDefinition><Acronym><Text>tc</Text></Acronym><ID>2</ID><Text>try { $STATEMENT_SELECTION$| } catch { }</Text></TemplateDefinition>" +
                "<TemplateDefinition><Acronym><Text>nf</Text></Acronym><ID>3</ID><Text>$NEW_FILE$class A { }</Text></TemplateDefinition>" +
                "</CSharpCodeTemplates><TemplateAcronymExpansionTrigger>Space</TemplateAcronymExpansionTrigger></TemplateSettings>");

            var known = settings.GetCodeTemplateDefinition("C#", "cw");
            Assert.Equal(ConsoleWriteLineId, known.ID);
            // The known "cw" acronym is mapped onto the built-in template's ID and gets the
            // type-member scope.
            Assert.Equal(TemplateScopes.TypeMember, known.Availability.Single().Scopes);

            var surround = settings.GetCodeTemplateDefinition("C#", "tc");
            // $STATEMENT_SELECTION$ in the text turns the template into a surround template with
            // wider scopes.
            Assert.Equal(TemplateTypes.Surround, surround.Type);
            Assert.Equal(TemplateScopes.CompilationUnit | TemplateScopes.Type | TemplateScopes.TypeMember, surround.Availability.Single().Scopes);

            // $NEW_FILE$ moves the template into the file templates, so it is no longer found
            // among the code templates.
            var file = settings.GetTemplatesByLanguage<FileTemplateDefinition>("C#").Single();
            Assert.Equal("nf", file.Acronym.Text);
            Assert.Equal(TemplateTypes.File, file.Type);
            Assert.Null(settings.GetCodeTemplateDefinition("C#", "nf"));
            Assert.Equal(TemplateExpansionShortcut.Space, settings.TemplateAcronymExpansionTrigger.Value);
        }
    }
}
