/*
 * Listens to shell solution callbacks and re-raises opening, closing and project upgrades as plain
 * .NET events. Initialize must run first: it stores the DTE and seeds isSolutionOpened from
 * whether a solution is already open. Which callback raises SolutionOpened depends on the host
 * check IsVisualStudio10: OnAfterOpenSolution when it is true,
 * OnAfterBackgroundSolutionLoadComplete when it is false. Closing clears the flag and raises
 * SolutionClosed. The remaining callbacks return S_OK and do nothing.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel.Composition;
using System;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Telerik.JustCode.VS10Integration;
using Telerik.JustCode.Services.SolutionExplorer;

namespace Telerik.JustCode.Services
{
    [Export(typeof(ISolutionEventListener))]
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.Lazy)]
    public class SolutionEventListener10 : ISolutionEventListener, IVsSolutionEvents, IVsSolutionLoadEvents, IVsSolutionEventsProjectUpgrade
    {
        public event EventHandler SolutionOpened;
        public event EventHandler SolutionClosed;
        public event EventHandler ProjectUpgraded;

        /// <summary>
        /// Set once an open is reported or detected, and cleared on close. OnAfterOpenSolution
        /// raises nothing while it is true.
        /// </summary>
        bool isSolutionOpened;
        EnvDTE.DTE dte;

        /// <summary>
        /// The stored DTE is dereferenced by both open callbacks for the host check, so Initialize
        /// must run before any solution event arrives.
        /// </summary>
        public void Initialize(EnvDTE.DTE dte)
        {
            dte.MustNotBeNull("dte");

            this.dte = dte;

            // Reading the solution may throw. The failure is logged silently and leaves the flag
            // false.
            try
            {
                this.isSolutionOpened = dte.Solution != null && dte.Solution.IsOpen;
            }
            catch (Exception ex)
            {
                Logger.LogSilently(ex);
            }
        }
        #region Implementation of IVsSolutionEvents

        /// <summary>
        /// Less content-type handling runs on every open, before the flag check. The event is
        /// raised here only if the flag is clear and IsVisualStudio10 is true. Otherwise
        /// OnAfterBackgroundSolutionLoadComplete handles it, or nothing is raised because a
        /// solution was already open.
        /// </summary>
        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
        {
            LessContentTypeDefinitionManager.ManageLessFilesContentType();

            Logger.LogVerbose("SolutionEventListener", "OnAfterOpenSolution", "Trying to open a solution");

            if (!this.isSolutionOpened)
            {
                Logger.LogVerbose("SolutionEventListener", "OnAfterOpenSolution", "Opening a solution");

                if (this.dte.IsVisualStudio10())
                {
                    this.isSolutionOpened = true;
                    this.OnSolutionOpened();
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Always clears the flag and raises SolutionClosed, even when no open was ever reported.
        /// </summary>
        public int OnAfterCloseSolution(object pUnkReserved)
        {
            this.isSolutionOpened = false;
            this.OnSolutionClosed();
            return VSConstants.S_OK;
        }

        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseSolution(object pUnkReserved)
        {
            return VSConstants.S_OK;
        }

        #endregion

        #region IVsSolutionEventsProjectUpgrade Members


        /// <summary>
        /// Raised for every project upgrade, whatever the solution state. The upgrade details in
        /// the parameters are not passed on, so subscribers learn only that an upgrade happened.
        /// </summary>
        public int OnAfterUpgradeProject(IVsHierarchy pHierarchy, uint fUpgradeFlag, string bstrCopyLocation, SYSTEMTIME stUpgradeTime, IVsUpgradeLogger pLogger)
        {
            var copyOfProjectUpgradedEvent = this.ProjectUpgraded;
            Logger.LogVerbose("SolutionEventListener", "OnAfterUpgradeProject", "Trying to call the ProjectUpgraded event");
            if(copyOfProjectUpgradedEvent!=null)
            {
                Logger.LogVerbose("SolutionEventListener", "OnAfterUpgradeProject", "Calling the ProjectUpgraded event");
                this.ProjectUpgraded(this, EventArgs.Empty);
            }
            return VSConstants.S_OK;
        }


        #endregion

        #region Implementation of IVsSolutionLoadEvents
        public int OnBeforeOpenSolution(string pszSolutionFilename)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeBackgroundSolutionLoadBegins()
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returning false tells the shell to load this batch now instead of deferring it to the
        /// next idle.
        /// </summary>
        public int OnQueryBackgroundLoadProjectBatch(out bool pfShouldDelayLoadToNextIdle)
        {
            pfShouldDelayLoadToNextIdle = false;
            return VSConstants.S_OK;
        }

        public int OnBeforeLoadProjectBatch(bool fIsBackgroundIdleBatch)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterLoadProjectBatch(bool fIsBackgroundIdleBatch)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Counterpart of OnAfterOpenSolution, raising SolutionOpened only when IsVisualStudio10 is
        /// false. It sets the flag without checking it first, so the event fires every time
        /// background loading completes.
        /// </summary>
        public int OnAfterBackgroundSolutionLoadComplete()
        {
            LessContentTypeDefinitionManager.ManageLessFilesContentType();

            Logger.LogVerbose("SolutionEventListener10 - OnAfterBackgroundSolutionLoadComplete");

            if (!this.dte.IsVisualStudio10())
            {
                this.isSolutionOpened = true;
                this.OnSolutionOpened();
            }

            return VSConstants.S_OK;
        }
        #endregion

        /// <summary>
        /// The delegate is copied to a local, so the null check and the call use the same handler
        /// list even if subscribers change in between.
        /// </summary>
        private void OnSolutionClosed()
        {
            var copyOfSolutionClosedEvent = this.SolutionClosed;
            Logger.LogVerbose("SolutionEventListener", "OnSolutionClosed", "Trying to call the OnSolutionClosed event");
            if (copyOfSolutionClosedEvent == null)
                Logger.LogVerbose("SolutionEventListener", "OnSolutionClosed", "No event handler attached to the OnSolutionClosed event");
            if (copyOfSolutionClosedEvent != null)
            {
                Logger.LogVerbose("SolutionEventListener", "OnSolutionClosed", "Calling the OnSolutionClosed event");
                copyOfSolutionClosedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Uses the same copy-then-check pattern as OnSolutionClosed; when nothing is subscribed it
        /// only logs.
        /// </summary>
        private void OnSolutionOpened()
        {
            var copyOfSolutionOpenedEvent = this.SolutionOpened;
            Logger.LogVerbose("SolutionEventListener", "OnSolutionOpened", "Trying to call the SolutionOpened event");
            if (copyOfSolutionOpenedEvent == null)
                Logger.LogVerbose("SolutionEventListener", "OnSolutionOpened", "No event handler attached to the SolutionOpened event");
            if (copyOfSolutionOpenedEvent != null)
            {
                Logger.LogVerbose("SolutionEventListener", "SolutionOpened", "Calling the SolutionOpened event");
                copyOfSolutionOpenedEvent(this, EventArgs.Empty);
            }
        }
    }
}
