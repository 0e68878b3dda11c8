/*
 * Serves as the IDE package: it registers option pages and tool windows, starts the application
 * once the shell is ready, routes menu commands, and shuts down with the IDE. Initialize sets up
 * logging and subscribes to shell property events, keeping the subscription cookie.
 * OnShellPropertyChange waits for the shell to leave the zombie state, calls Startup, drops the
 * subscription and asks JustCodeApplication to start. Exec and QueryStatus hand every command to
 * JustCodeApplication.Instance and copy back its status and label. Dispose stops the UI thread
 * helper and notifies the application that the IDE is closing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interactivity;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.Application;
using Telerik.JustCode.Application.Options;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Dialogs;
using Telerik.JustDecompiler.External;

namespace Telerik.JustCode
{
    /// <summary>
    /// Represents the JustCode - entry point of the add-in
    /// </summary>
    [ProvideOptionPage(typeof(JustCodeOptions), "JustCode", "General", 0, 0, true)]
    [ProvideToolWindow(typeof(FindUsagesToolWindow), Transient = true, PositionX = 260, PositionY = 110, Width = 700, Height = 400)]
    [ProvideToolWindow(typeof(ErrorListToolWindow), Transient = true, PositionX = 280, PositionY = 130, Width = 800, Height = 350)]
    [ProvideToolWindow(typeof(CompilationListToolWindow), Transient = true, PositionX = 300, PositionY = 150, Width = 700, Height = 400)]
    [ProvideToolWindow(typeof(AssemblyBrowserToolWindow), Transient = true, PositionX = 320, PositionY = 170, Width = 550, Height = 600)]
    [ProvideToolWindow(typeof(TestRunnerToolWindow), Transient = true, PositionX = 340, PositionY = 190, Width = 1100, Height = 400)]
    [ProvideToolWindow(typeof(ToDoNavigatorToolWindow), Transient = true, PositionX = 360, PositionY = 210, Width = 1000, Height = 400)]
    [ProvideToolWindow(typeof(SendFeedbackToolWindow), Transient = true, PositionX = 380, PositionY = 230, Width = 700, Height = 400)]
    [ProvideToolWindow(typeof(UpdaterToolWindow), Transient = true, PositionX = 400, PositionY = 250, Width = 550, Height = 600)]
    // This attribute registers our Add-In with Visual Studio so VS knows that some resources must be loaded on startup.
    // Removing it will break our Add-In
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}")]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]
    // The following attributes are needed in order for the package to be registered in the 
    // Visual Studio Extension experience (a.k.a. Customization Indicator for Add-Ins (CIAO)) 
    [ProvideMenuResource(1000, 1)]
    [ProvideLoadKey("Standard", "1.0", "JustCode", "Telerik", 106)]
    [InstalledProductRegistration(false, "#100", "#102", "1.0", IconResourceID = 400)]
    [Guid("90d8d596-d6ea-40e5-816f-e74f21c92bbc")]
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\9.0")]
    public sealed class JustCode : Package, IVsPackage, IVsShellPropertyEvents, IOleCommandTarget
    {
        /// <summary>
        /// Kept solely to prevent sideeffects; If the assembly is not loaded too early, this might break our assembly
        /// </summary>
        public MemberIdentifier Dummy { get { throw new Exception("Do NOT use this property!!! It's a hack to make the clr load JustDecompile.DebugInfoGenerator.dll really early. Otherwise JustTrace load another version of this dll and break us!"); } }

        //Used to force early assembly load
        public System.Windows.Interactivity.EventTrigger Dummy1 { get { throw new Exception("Do NOT use this property! It's a hack to make the clr load our System.Windows.Interactivity early"); } }

        // Set by AdviseShellPropertyChanges in Initialize and needed to unsubscribe in
        // OnShellPropertyChange, after which it is reset to 0.
        private uint cookie;

        #region IVsShellPropertyEvents Members

        // Startup runs only on the change to a zombie value of false, and because the subscription
        // is dropped afterwards it runs at most once.
        public int OnShellPropertyChange(int propid, object var)
        {
            try
            {
                // when zombied is false, the environment is initialized
                if ((int)__VSSPROPID.VSSPROPID_Zombie == propid)
                {
                    // For VSSPROPID_Zombie the value arrives as a boxed bool.
                    if (false == (bool)var)
                    {
                        DTE applicationObject = this.GetService<DTE>();
                        Logger.LogVerbose("JustCode", "OnShellPropertyChange", "Calling Startup");
                        this.Startup(applicationObject);

                        // cleanup
                        IVsShell shellService = this.GetService<SVsShell, IVsShell>();
                        if (null != shellService)
                        {
                            // Unsubscribing here keeps later property changes from running Startup
                            // again.
                            shellService.UnadviseShellPropertyChanges(this.cookie);
                        }

                        this.cookie = 0;
                        JustCodeApplication.Instance.JustCodeStateManager.AddState(JustCodeStartupState.PackageLoaded);

                        JustCodeApplication.Instance.TryStartApplication();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and S_OK is still returned to the shell.
                Logger.LogException(ex);
            }

            return VSConstants.S_OK;
        }

        #endregion

        // The expiry notice and initialization are decided separately: a product that expires soon
        // gets the notice and still initializes, while an expired one is never handed to
        // JustCodeApplication.
        private void Startup(DTE applicationObject)
        {
            Stopwatch sw = Stopwatch.StartNew();
            QAActionReporter.Initialize(JustCodeApplication.SplitArguments(applicationObject.CommandLineArguments));

            if (TrialVersionManager.WillExpireSoon())
            {
                // The IDE's main window handle becomes the owner, so the notice opens over the
                // IDE.
                WpfHostWindow<ProductExpiredWindow> productWindow = new WpfHostWindow<ProductExpiredWindow>(applicationObject.MainWindow.HWnd);
                productWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                productWindow.WindowStyle = System.Windows.WindowStyle.None;
                // This later assignment replaces the CenterScreen set above, so the window is
                // centered on its owner.
                productWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                productWindow.ResizeMode = ResizeMode.NoResize;

                // Show does not block, so startup goes on while the notice is open.
                productWindow.Show();
            }
 
            //// initialize the addin
            if (!TrialVersionManager.IsExpired())
            {
                JustCodeApplication.Instance.OnPackageLoaded(this, applicationObject);

                // Elapsed time is logged only on the path that initializes the application.
                Logger.LogSilently("Package Startup elapsed: {0}ms", sw.ElapsedMilliseconds);
                sw.Stop();
            }
        }

        #region IOleCommandTarget Members

        // Every command in every group is forwarded by group GUID and id, and S_OK is returned
        // even when PerformCommand throws.
        int IOleCommandTarget.Exec(ref Guid guidGroup, uint nCmdId, uint nCmdExcept, IntPtr pIn, IntPtr vOut)
        {
            try
            {
                JustCodeApplication.Instance.PerformCommand(new VSUniqueGuidId(guidGroup, (int)nCmdId));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);     
            }

            return VSConstants.S_OK;
        }

        // nCmdId is the number of entries in cmds to fill, one status per entry.
        int IOleCommandTarget.QueryStatus(ref Guid guidGroup, uint nCmdId, OLECMD[] cmds, IntPtr vCmdText)
        {
            if (cmds == null)
            {
                // Returns E_POINTER without touching any command when cmds is null.
                return VSConstants.E_POINTER;
            }

            try
            {
                int returnCode = VSConstants.S_OK;

                for (uint i = 0; i < nCmdId; i++)
                {
                    string commandText = null;
                    vsCommandStatus commandStatus = JustCodeApplication.Instance.QueryCommandStatus(new VSUniqueGuidId(guidGroup, (int)cmds[i].cmdID), ref commandText);
                    // The raw cast relies on the vsCommandStatus bits (supported 1, enabled 2,
                    // latched 4) having the same values as the OLECMDF flags the shell reads.
                    cmds[i].cmdf = (uint)commandStatus;
                    
                    // A label is written only when the caller gave a text buffer, the application
                    // returned a label, the command is supported, and the buffer asks for the name
                    // rather than status text.
                    if (IntPtr.Zero != vCmdText &&
                        commandText != null &&
                        (commandStatus & vsCommandStatus.vsCommandStatusSupported) != 0 &&
                        NativeMethods.OLECMDTEXT.GetFlags(vCmdText) == NativeMethods.OLECMDTEXT.OLECMDTEXTF.OLECMDTEXTF_NAME)
                    {
                        NativeMethods.OLECMDTEXT.SetText(vCmdText, commandText);
                    }

                    // One unsupported command makes the whole call return
                    // OLECMDERR_E_NOTSUPPORTED, but the loop still fills in the remaining entries.
                    if (commandStatus == vsCommandStatus.vsCommandStatusUnsupported)
                    {
                        returnCode = (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
                    }
                }

                return returnCode;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // Entries filled before the exception keep their values.
                return VSConstants.E_FAIL;
            }
        }

        #endregion     

        #region Package Members

        /// <summary>
        /// Close aggregated package class.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The managed shutdown runs only on an explicit dispose, and the UI thread helper is
            // stopped before the application is told the IDE is closing.
            if (disposing)
            {
                GC.SuppressFinalize(this);
                UIThreadHelper.ShutDown();
                JustCodeApplication.Instance.OnVSClosing();                
            }
            
            // The base package is disposed on both paths.
            base.Dispose(disposing);
        }

        /////////////////////////////////////////////////////////////////////////////
        // Initialization of the package; this method is called right after the package is sited, so this is the place
        // where you can put all the initialization code that rely on services provided by VisualStudio.
        protected override void Initialize()
        {
            // The base call comes first so that IDE services can be reached through GetService.
            base.Initialize();
            try
            {
                // The log service is set before any other step so that later steps, and failures
                // caught below, are recorded.
                Logger.LogService = ClientSideLogService.Instance;
                ClientSideLogService.Instance.EnsureInitialized();
                Logger.LogVerbose("JustCode Initialize Initializing JustCode");
                Logger.LogSilently("Framework Version:" + Environment.Version.ToString());
                // The home directory is the folder holding this package's assembly.
                JustCodeConfig.JustCodeHomeDirectory = System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);
                AssemblyLocator.Init();

                IVsShell shellService = this.GetService<SVsShell, IVsShell>();
                if (shellService != null)
                {
                    // Without a shell service no events arrive, so Startup never runs; a failed
                    // subscription throws and is only logged by the catch below.
                    ErrorHandler.ThrowOnFailure(shellService.AdviseShellPropertyChanges(this, out cookie));
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }            
        }
     
        #endregion

        #region Private Methods

        private T GetService<T>()
        {
            // A direct cast throws if the service has another type; a missing service gives null
            // for reference types.
            return (T)this.GetService(typeof(T));
        }

        private T2 GetService<T1, T2>()
            where T2 : class
        {
            // The as cast gives null instead of throwing, which is why callers check the result
            // for null.
            return this.GetService(typeof(T1)) as T2;
        }

        #endregion Private Methods            
    }
}
