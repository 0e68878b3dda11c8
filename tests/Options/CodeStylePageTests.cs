/*
 * Checks that a code style option's view model shows a preview formatted by a real in-process
 * engine, and reformats it when the option's value changes. The constructor first points the home
 * directory at the test assembly's folder and the cache at a temporary folder. It then builds the
 * settings service with ConfigurationDialogTests.CreateSettingsService and starts an engine. That
 * engine's FormattingService reaches the dialog through the Services container. Dispose shuts the
 * engine down and then removes the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Formatter.Configuration;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Xunit;

namespace Tests.Options
{
    /// <summary>
    /// A code style page's option over the options dialog's settings, its preview formatted by the in-process
    /// engine's formatter of the page's language.
    /// </summary>
    [Collection("JustCodeConfig")]
    public class CodeStylePageTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no dashes) gives each test instance its own
        /// folder, so runs never share settings or cache files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "codestyle-page-" + Guid.NewGuid().ToString("N"));
        readonly IToolEngine engine;
        readonly ConfigurationDialog dialog;

        public CodeStylePageTests()
        {
            // The CodeBase URI is turned into a local path, and its directory, the test assembly's
            // folder, becomes the home directory the engine loads from.
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(CodeStylePageTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(folder, "MefCache");
            // Runs before the dialog is built: it creates the folder and sets the process-wide
            // roaming directory to it.
            var settingsService = ConfigurationDialogTests.CreateSettingsService(folder);
            engine = InProcessEngineServicesFactory.Instance.CreateEngine("CodeStylePageTests", null);
            // GetService on Services returns only this formatting service, so the view model's
            // preview comes from this engine.
            dialog = new ConfigurationDialog(new ConfigurationDialogTests.Services(settingsService, new FormattingService(engine)));
        }

        public void Dispose()
        {
            engine.Shutdown(false, true);
            // Catching IOException also covers a folder that is already gone, because
            // DirectoryNotFoundException derives from it.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void TheShippedPreviewOfAnOptionIsFormattedByItsLanguagesFormatterWithTheValueSetOnThePage()
        {
            var blocks = new CSharpCodeStyleSettings().GetAllCodeStyleOptions().Single(o => o.GroupName == "Brace Positions" && o.Name == "Blocks");

            var viewModel = (BracePositionFormatterOptionViewModel)new CodeStyleSettingProvider().CreateOptionViewModels(dialog, blocks, Language.CSharp).Single();
            // Both sides are normalized to "\n", so the check does not depend on which line
            // endings the formatter emits.
            Assert.Equal("if (value > 0)\n{\n    value--;\n}", viewModel.Preview.Replace("\r\n", "\n"));

            // The option is toggled twice, and the asserts below expect EndOfLine with the brace
            // moved up onto the if line.
            viewModel.ToggleValue();
            viewModel.ToggleValue();

            Assert.Equal(BracePosition.EndOfLine, viewModel.Value);
            Assert.Equal("if (value > 0) {\n    value--;\n}", viewModel.Preview.Replace("\r\n", "\n"));
        }
    }
}
