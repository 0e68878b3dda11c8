/*
 * Serializes requests for sign-in credentials from background sync threads so that only one
 * sign-in dialog is shown at a time. The first caller claims a flag under stateLock and shows the
 * dialog on the UI thread while holding operationLock. Callers that arrive while the flag is set
 * wait on operationLock, then take the credentials the dialog last produced. Both locks, the flag
 * and the last result are static, so all callers share them.
 */
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Telerik.JustCode.Services;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Common;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Dialogs;
using Telerik.JustCode.UserInterface.Theme;

namespace Telerik.JustCode.CloudSync
{
    public class ThreadSyncronizedLoginManager
    {
        /// <summary>
        /// stateLock guards only isDialogShown. operationLock is held for as long as the dialog is
        /// open, so waiting callers block until it closes.
        /// </summary>
        private static readonly object stateLock = new object();
        private static readonly object operationLock = new object();

        private static bool isDialogShown = false;
        private static NetworkCredential lastNetworkCredentials;

        /// <summary>
        /// Shorthand for a first attempt with no previous logon result, so the dialog shows the
        /// initial prompt.
        /// </summary>
        public static NetworkCredential GetUserCredentials(IApplicationService applicationService, IApplicationStateService applicationStateService, IAuthenticationService authenticationService)
        {
            return GetUserCredentials(null, applicationService, applicationStateService, authenticationService);
        }
        
        public static NetworkCredential GetUserCredentials(OperationResult? previousLogonResult, IApplicationService applicationService, IApplicationStateService applicationStateService, IAuthenticationService authenticationService)
        {
            // The caller blocks until the dialog is done, so this method is for worker threads
            // only; on the UI thread it throws instead.
            if (UIThreadHelper.CheckAccess())
            {
                throw new System.Exception("Cannot call this method from the UI therad");
            }

            NetworkCredential credentials = null;

            // Example: threads A and B ask at once. A sets isDialogShown and shows the dialog. B
            // sees the flag, waits on operationLock until A's dialog closes, then returns the same
            // credentials, or null if none were entered.
            bool showNoDialog = false;
            lock (stateLock)
            {
                if (isDialogShown)
                {
                    showNoDialog = true;
                }
                else
                {
                    isDialogShown = true;
                    Monitor.Enter(operationLock);
                }
            }

            if (showNoDialog)
            {
                Monitor.Enter(operationLock);
            }
            try
            {
                if (showNoDialog)
                {
                    credentials = lastNetworkCredentials;
                }
                else
                {
                    UIThreadHelper.InvokeFunc(() => credentials = ContinueGetUserCredentials(applicationService, applicationStateService, authenticationService, previousLogonResult));
                }
            }
            finally
            {
                Monitor.Exit(operationLock);

                // The caller that showed the dialog clears the flag, so a request made after that
                // shows a fresh dialog.
                if (!showNoDialog)
                {
                    lock (stateLock)
                    {
                        isDialogShown = false;
                    }
                }
            }
            
            return credentials;
        }

        /// <summary>
        /// Runs on the UI thread. The view model's callback stores the entered credentials,
        /// disposes the login view model and closes the window. Closing the window any other way
        /// leaves null.
        /// </summary>
        private static NetworkCredential ContinueGetUserCredentials(IApplicationService applicationService, IApplicationStateService applicationStateService, IAuthenticationService authenticationService, OperationResult? previousLogonResult)
        {
            NetworkCredential credentials = null;
            var logonView = WpfHostWindow<CloudSyncLogonView>.CreateSingleBorderNoResizeWindow(applicationService.GetMainWindowHandle());
            CloudSyncLogonViewModel viewModel = new CloudSyncLogonViewModel(logonView.View, applicationStateService, authenticationService, previousLogonResult, (logonCredentials) =>
            {
                credentials = logonCredentials;

                if (logonView.View.TelerikLoginViewModel != null)
                {
                    logonView.View.TelerikLoginViewModel.Dispose();
                }

                logonView.Close();
            });

            logonView.Title = "JustCode Settings Sync";

            // The message depends on the previous attempt. No attempt shows the initial prompt. A
            // rejected password or a canceled attempt shows an error in the validation color. Any
            // other result shows no message.
            if (previousLogonResult.HasValue)
            {
                if (previousLogonResult.Value == OperationResult.InvalidUsernameOrPassword)
                {
                    viewModel.Message = "Invalid email or password.";
                    viewModel.ShowMessage = true;
                    viewModel.MessageColor = new SolidColorBrush(ThemePalette.Instance.ValidationColor);
                }
                else if (previousLogonResult.Value == OperationResult.Canceled)
                {
                    viewModel.Message = "Error occurred while trying to log in!";
                    viewModel.ShowMessage = true;
                    viewModel.MessageColor = new SolidColorBrush(ThemePalette.Instance.ValidationColor);
                }
            }
            else
            {
                viewModel.Message = "Please enter your Telerik Credentials.";
                viewModel.ShowMessage = true;
                viewModel.MessageColor = new SolidColorBrush(ThemePalette.Instance.MarkerColor);
            }

            logonView.ShowDialog();

            // Stored for the callers waiting on operationLock, including a null when nothing was
            // entered.
            lastNetworkCredentials = credentials;
            return credentials;
        }
    }
}
