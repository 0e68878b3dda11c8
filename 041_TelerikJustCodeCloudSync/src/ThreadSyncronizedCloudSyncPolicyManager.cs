/*
 * Makes sure the user has accepted the cloud sync terms before a background operation continues,
 * and shows the terms dialog at most once at a time. If acceptance is already stored in
 * application state, it returns true at once. Otherwise the first caller marks the dialog as shown
 * and asks on the UI thread, while callers arriving meanwhile wait on the operation lock and reuse
 * the answer it recorded. Only acceptance is saved back to application state.
 */
using System;
using System.Threading;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Common;
using Telerik.JustCode.UserInterface.Dialogs;
using Telerik.JustCode.UserInterface.Controls;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CloudSync
{
	public class ThreadSyncronizedCloudSyncPolicyManager
	{
		private static readonly object stateLock = new object();
		private static readonly object operationLock = new object();
		private static bool isDialogShown;
		private static bool lastPrivacyPolicyConfirmationResult;

		public static bool EnsurePrivacyPolicyConfirmed(IApplicationService applicationService, IApplicationStateService applicationStateService)
		{
			// The method blocks on locks and on a synchronous call into the UI thread, so it must
			// run on a worker thread.
			if (UIThreadHelper.CheckAccess())
			{
				throw new Exception("Cannot call this method from the UI therad");
			}

			var result = applicationStateService.Get<ApplicationState>().CloudSyncPrivacyPolicyConfirmed;

			if (result != null && result.Value == true)
			{
				return true;
			}

			bool lastConfirmationResult;
			bool canceled = false;

			lock (stateLock)
			{
				if (isDialogShown)
				{
					canceled = true;
				}
				else
				{
					isDialogShown = true;
					Monitor.Enter(operationLock);
				}
			}

			if (canceled)
			{
				Monitor.Enter(operationLock);
			}
			try
			{
				if (canceled)
				{
					lastConfirmationResult = lastPrivacyPolicyConfirmationResult;
				}
				else
				{
					lastConfirmationResult = UIThreadHelper.InvokeFunc<IApplicationService, bool>(AskForPrivacyPolicyConfirmation, applicationService);
					lastPrivacyPolicyConfirmationResult = lastConfirmationResult;
					if (lastConfirmationResult)
					{
						// A refusal is kept only in the static field, so a later call that is not
						// concurrent asks again.
						applicationStateService.Get<ApplicationState>().CloudSyncPrivacyPolicyConfirmed = true;
						applicationStateService.Save();
					}
				}
			}
			finally
			{
				Monitor.Exit(operationLock);

				// The caller that showed the dialog clears the flag, so a later call asks again.
				if (!canceled)
				{
					lock (stateLock)
					{
						isDialogShown = false;
					}
				}
			}

			return lastConfirmationResult;
		}

		private static bool AskForPrivacyPolicyConfirmation(IApplicationService applicationService)
		{
			bool result = false;
			var eula = WpfHostWindow<EulaControl>.CreateSingleBorderNoResizeWindow(applicationService.GetMainWindowHandle());

			eula.Title = "JustCode™ Cloud Sync Terms of Service";
			eula.View.Title = "JustCode™ Cloud Sync Terms of Service";
			eula.MaxHeight = 600;
			eula.MaxWidth = 410;
			eula.View.ConfirmationModeOn = true;
			eula.View.Eula = CloudSyncResources.TermsOfUse;
			eula.ShowDialog();

			// Closing the window without choosing leaves WindowResult null, which counts as
			// refusal.
			result = eula.WindowResult ?? false;

			return result;
		}
	}
}
