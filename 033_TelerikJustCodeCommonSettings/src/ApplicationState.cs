using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Represents the state of the application.
    /// </summary>
    [DataContract(Namespace = "")]
    [Export(typeof(IApplicationStateObject))]
    public class ApplicationState : ApplicationStateObject, IStandardDiffMergeStrategy
    {
        public ApplicationState()
        {
        }

        /// <summary>
        /// Gets or sets the last found version of the extension.
        /// </summary>
        /// <value>The last found version.</value>
        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption LastFoundVersion = "1.0.0.0";

        /// <summary>
        /// THIS MEMBER IS DEPREICATED and should not be used. Since version 4.0 we are using the AuthenticationService's temporary license key
        /// instead (we don't need to save this permanently in the settings).
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [Obsolete("Do not use anymore. See AuthenticationService for more information.")]
        public StringSettingsOption ReportingTelerikKey
        {
            get
            {
                return reportingTelerikKey;
            }
            set
            {
                reportingTelerikKey = value;
            }
        }

        private StringSettingsOption reportingTelerikKey = string.Empty;

        /// <summary>
        /// Gets or sets a uniq id which represents the installation id for the current user Id.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid InstallationId
        {
            get
            {
                return installationId;
            }
            set
            {
                if (installationId == value || value == Guid.Empty) return;

                installationId = value;
            }
        }

        private Guid installationId = Guid.NewGuid();

        /// <summary>
        /// THIS MEMBER IS DEPREICATED and should not be used. Since version 4.0 we are using the AuthenticationService's temporary license key
        /// instead (we don't need to save this permanently in the settings).
        /// </summary>
        [Obsolete("Do not use anymore. See AuthenticationService for more information.")]
        public static readonly string TempTelerikKey = "ThisIsTempKey";

        /// <summary>
        /// Gets or sets the contact e-mail used when sending a bug report.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption ReportingEmail = string.Empty;

        /// <summary>
        /// Gets or sets whether the contact info (telerik account) should be included when sending a bug report.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ReportingUseTelerikAccount = false;

        /// <summary>
        /// Gets or sets the current product version.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption CurrentProductVersion = string.Empty;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption VS2010StatusBarHasBeenEnabled = false;

        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption VS2010ErrorCheckingHasBeenDisabled = string.Empty;

        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption CodeCleanerSelectedProfile = string.Empty;

        [Obsolete( "Do not use anymore. Please use the KeyBindingProfilesSettings instead." )]
        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption KeybindingProfile;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption CloudSyncPrivacyPolicyConfirmed;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption DismissDecompileForDebuggingWarning = false;

        [IgnoreDataMember]
        private Dictionary<int, Dictionary<string, bool>> vsTypingAssistanceInitialOptionsState;

        [DataMember(EmitDefaultValue = true)]
        public Dictionary<int, Dictionary<string, bool>> VsTypingAssistanceInitialOptionsState
        {
            get
            {
                if (vsTypingAssistanceInitialOptionsState == null)
                {
                    vsTypingAssistanceInitialOptionsState = new Dictionary<int, Dictionary<string, bool>>();
                }

                return vsTypingAssistanceInitialOptionsState;
            }
            set
            {
                vsTypingAssistanceInitialOptionsState = value;
            }
        }

        [IgnoreDataMember]
        private Dictionary<int, Dictionary<string, bool>> vsTypingAssistanceDisabledOptionsState;

        [DataMember(EmitDefaultValue = true)]
        public Dictionary<int, Dictionary<string, bool>> VsTypingAssistanceDisabledOptionsState
        {
            get
            {
                if (vsTypingAssistanceDisabledOptionsState == null)
                {
                    vsTypingAssistanceDisabledOptionsState = new Dictionary<int, Dictionary<string, bool>>();
                }

                return vsTypingAssistanceDisabledOptionsState;
            }
            set
            {
                vsTypingAssistanceDisabledOptionsState = value;
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public FindResultsDialogState FindResultsDialogState = new FindResultsDialogState();

        [DataMember(EmitDefaultValue = false)]
        public ToDoNavigatorDialogState ToDoNavigatorDialogState = new ToDoNavigatorDialogState();

        [DataMember(EmitDefaultValue = false)]
        public TestRunnerState TestRunnerState = new TestRunnerState();

        [DataMember(EmitDefaultValue = false)]
        public TestExplorerDialogState TestExplorerDialogState = new TestExplorerDialogState();

        [DataMember(EmitDefaultValue = false)]
        public TestResultsDialogState TestResultsDialogState = new TestResultsDialogState();

        [DataMember(EmitDefaultValue = false)]
        public KeyBindingProfilesSettings KeyBindingProfilesSettings = new KeyBindingProfilesSettings();

        [DataMember(EmitDefaultValue = false)]
        public GettingStartedWizardSettings GettingStartedWizardSettings = new GettingStartedWizardSettings();

        [DataMember(EmitDefaultValue = false)]
        public CustomerExperienceImprovementProgramSettings CustomerExperienceImprovementProgramSettings = new CustomerExperienceImprovementProgramSettings();

        [DataMember(EmitDefaultValue = false)]
        public ErrorsViewDialogState ErrorsViewDialogState = new ErrorsViewDialogState();
    }
}
