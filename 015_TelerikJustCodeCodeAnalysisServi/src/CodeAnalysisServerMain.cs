using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CodeAnalysisService.Common;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Implementation;
using Telerik.JustCode.Logging;
using System.Runtime.InteropServices;

namespace Telerik.JustCode.CodeAnalysisService.Server
{
    class CodeAnalysisServerMain
    {
        /// <summary>
        /// When a service process is running in a desktop that is shutting down the OS sends a CTRL_SHUTDOWN_EVENT to the process. After 20(?) seconds the
        /// operationg system terminates the process. To prevent the operating system from waiting for this 20 seconds one must call SetProcessShutdownParameters
        /// and set the level to initial or less. See: http://msdn.microsoft.com/en-us/library/windows/desktop/ms686214%28v=vs.85%29.aspx
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int SetProcessShutdownParameters(int dwLevel, int dwFlags);

        static void Main(string[] args)
        {
            SetProcessShutdownParameters(0x100 /*initial level*/, 0 /*all flags off*/);

            AssemblyLocator.Init();

            string currentDialect = "Engine";
            IEngineModuleFactory resolver = InProcessEngineServicesFactory.Instance.ModuleFactory;
            resolver.SetExtensionModules(GetJustCodeExtensions());

            var settingsService = new EngineSettingsService();

            resolver.ConfigureSettingsService(settingsService);
            
            IToolEngine engine = InProcessEngineServicesFactory.Instance.CreateEngine(currentDialect,null);

            CodeAnalysisServer.Run(resolver, engine, InProcessEngineServicesFactory.Instance.MetadataReader, settingsService);

            Environment.Exit(0);
        }

        private static List<string> GetJustCodeExtensions()
        {
            try
            {
                string options = Environment.GetEnvironmentVariable("JUSTCODE_ANALYSIS_OPTIONS");
                EngineServiceOptions serviceOptions = EngineServiceOptions.FromEncodedString(options);

                return new List<string>(serviceOptions.ExtensionModules);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Error getting justcode extensions from the environment variable of the process");
            }

            return null;
        }
    }
}
