using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Telerik.JustCode.Application;
using Telerik.JustCode.CodeNavigation;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Refactoring;
using Telerik.JustCode.Services;
using Telerik.JustCode.VSExtensions;
using Xunit;

namespace Tests.Ide
{
    public class ApplicationCoreTests
    {
        [Fact]
        public void ClientLogServiceWritesItsLogFileAndKeepsUnreportedExceptionsAside()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ide-log-" + Guid.NewGuid().ToString("N"));
            JustCodeConfig.JustCodeLogDirectory = Path.Combine(dir, "Logs");
            JustCodeConfig.JustCodeNotReportedExceptionsDirectory = Path.Combine(dir, "NotReported");
            var service = ClientSideLogService.Instance;

            service.EnsureInitialized();
            var mainLog = service.MainFileLogFullPath;
            service.EnsureInitialized();
            service.LogMessage("package initialized");
            service.LogException(new InvalidOperationException("shell not ready"));

            Assert.Equal(mainLog, service.MainFileLogFullPath);
            Assert.Equal(JustCodeConfig.JustCodeLogDirectory, Path.GetDirectoryName(mainLog));
            var log = ReadShared(mainLog);
            Assert.Contains("Client (", log);
            Assert.Contains("package initialized", log);
            var unreported = Directory.GetFiles(JustCodeConfig.JustCodeNotReportedExceptionsDirectory).Single();
            Assert.Equal(Path.GetFileNameWithoutExtension(mainLog) + "-client.txt", Path.GetFileName(unreported));
            Assert.Contains("shell not ready", File.ReadAllText(unreported));
        }

        [Fact]
        public void QAActionReporterReportsTheStartupOnlyWhenTheCommandLineNamesAHarness()
        {
            var harness = new Harness();
            var address = "http://127.0.0.1:" + FreePort() + "/qa";
            using (var host = new ServiceHost(harness))
            {
                host.AddServiceEndpoint(typeof(IActionReportingService), new BasicHttpBinding(), address);
                host.Open();

                QAActionReporter.Initialize(new[] { "/rootsuffix", "Exp" });
                QAActionReporter.Initialize(new[] { "/rootsuffix", "Exp", "-qaactionreportingaddress", address });

                Assert.True(harness.Reported.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal("Startup", harness.Action);
                Assert.Equal("/rootsuffix Exp -qaactionreportingaddress " + address, harness.Data);
                Assert.Equal(1, harness.Count);
            }
        }

        [Fact]
        public void TheChosenProfilesKeyBindingsAreWrittenAsTheIdeTakesThem()
        {
            var profiles = new KeyBindingProfilesSettings();
            KeyBindingProfile profile;

            // none chosen yet: the default profile
            Assert.True(IdeKeyBindings.TryGetChosenProfile(profiles, 17, out profile));
            Assert.Equal(KeyBindingProfile.Default, profile);
            profiles.SetProfileName(17, "Resharper");
            Assert.True(IdeKeyBindings.TryGetChosenProfile(profiles, 17, out profile));
            Assert.Equal(new object[] { "Text Editor::Ctrl+R, Ctrl+M" }, IdeKeyBindings.ToIdeBindings(new ExtractMethodCommand().GetKeyBindings(profile)));
            Assert.Equal(new object[] { "Text Editor::Ctrl+Alt+Right Arrow" }, IdeKeyBindings.ToIdeBindings(new ExpandSelectionCommand().GetKeyBindings(profile)));
            Assert.Equal(new object[] { "Global::Shift+Alt+L" }, IdeKeyBindings.ToIdeBindings(new LocateInSolutionExplorerCommand().GetKeyBindings(profile)));
            profiles.SetUserHasAppliedNoneKeyboardProfile(17, true);
            Assert.False(IdeKeyBindings.TryGetChosenProfile(profiles, 17, out profile));
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        class Harness : IActionReportingService
        {
            public readonly ManualResetEventSlim Reported = new ManualResetEventSlim();
            public string Action;
            public string Data;
            public int Count;

            public void Report(string action, string data)
            {
                Action = action;
                Data = data;
                Interlocked.Increment(ref Count);
                Reported.Set();
            }
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string ReadShared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
