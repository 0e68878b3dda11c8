/*
 * Runs one test task inside a new application domain rooted at the test assembly's folder and
 * reading that assembly's own config file. The constructor builds the domain and creates a loader
 * inside it. The loader registers the executing assembly, that assembly's folder and every folder
 * under the home directory's Extensions folder. Only after that is the host object created in the
 * domain, with the runner type name, service client and log file name. ExecuteTask forwards the
 * stored task to that host, and Dispose tears down the host before unloading the domain.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security;

using Telerik.JustCode.TestRunner.Core.Common;
using Telerik.JustCode.TestRunner.Core.UnitTestRunners;

namespace Telerik.JustCode.UnitTesting.TestExecutor
{
    [Serializable]
    internal class IsolatedAppDomainHost : IDisposable
    {
        internal IsolatedAppDomainHost(UnitTestRunTask assemblyTask, string homeDirectory, string runnerAssemblyQualifiedName, TestServiceClient testServiceClient, string logFileName)
        {
            this.logFileName = logFileName;

            this.testTask = assemblyTask;
            string filePath = assemblyTask.AssemblyLocation;

            string folder = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileName(filePath);
            AppDomainSetup adSetup = CreateAppDomainSetup(folder, fileName);

            // For an assembly at C:\T\Foo.Tests.dll the domain is named "IsolatedAppDomainHost:
            // Foo.Tests".
            this.isolatedAppDomain = AppDomain.CreateDomain("IsolatedAppDomainHost: " + adSetup.ApplicationName, null, adSetup);

            Assembly last = Assembly.GetExecutingAssembly();
            AssemblyLoader assemblyLoader = (AssemblyLoader)this.isolatedAppDomain.CreateInstanceFromAndUnwrap(typeof(AssemblyLoader).Assembly.CodeBase, typeof(AssemblyLoader).FullName);

            assemblyLoader.RegisterAssembly(last.FullName, last.Location);
            assemblyLoader.RegisterPath(Path.GetDirectoryName(last.Location));
            // These registrations go in before the host is created, so they are already in place
            // when the host's type is instantiated inside the domain.
            assemblyLoader.RegisterPath(Path.Combine(homeDirectory, "Extensions"), SearchOption.AllDirectories);

            // The argument array must match a CurrentAppDomainHost constructor that takes the
            // runner type name, service client and log file name in that order, or creation fails.
            this.isolatedAppDomainHost = (CurrentAppDomainHost)this.isolatedAppDomain.CreateInstanceFromAndUnwrap(typeof(CurrentAppDomainHost).Module.FullyQualifiedName, typeof(CurrentAppDomainHost).FullName,
                false, BindingFlags.Default, null, new object[] { runnerAssemblyQualifiedName, testServiceClient, logFileName }, null, null);
        }

        private AppDomainSetup CreateAppDomainSetup(string applicationDirectory, string fileName)
        {
            // ShadowCopyFiles is a string setting, hence "false" rather than a bool. The config
            // path keeps the full file name, so Foo.Tests.dll gives Foo.Tests.dll.config.
            return new AppDomainSetup()
            {
                ApplicationBase = applicationDirectory,
                PrivateBinPath = string.Empty,
                ApplicationName = System.IO.Path.GetFileNameWithoutExtension(fileName),
                ShadowCopyFiles = "false",
                ConfigurationFile = Path.Combine(applicationDirectory, fileName) + ".config"
            };
        }

        public void ExecuteTask()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("IsolatedAppDomainHost");
            }

            this.isolatedAppDomainHost.Execute(this.testTask);
        }

        private void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // The host is disposed first because calls into it are no longer possible once its
                // domain is unloaded.
                this.isolatedAppDomainHost.Dispose();
                AppDomain.Unload(this.isolatedAppDomain);
            }

            this.disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;
        private readonly AppDomain isolatedAppDomain;
        private readonly CurrentAppDomainHost isolatedAppDomainHost;
        private readonly UnitTestRunTask testTask;
        private readonly string logFileName;
    }
}
