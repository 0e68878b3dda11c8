/*
 * Records, per major IDE version number, the getting-started wizard version last shown, and
 * decides from it whether the wizard should appear again. The dictionary stays null until a setter
 * runs, and the getters treat a null map or a missing key as never shown. Only the dictionary is
 * serialized, and it is omitted when null.
 */
#region Using Directives

using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace Telerik.JustCode.CommonSettings
{
	[DataContract(Namespace = "")]
	public class GettingStartedWizardSettings
	{
        /// <summary>
        /// Raising this value makes ShouldShowGettingStartedWizard return true again for every
        /// version whose stored entry holds the old number.
        /// </summary>
        public const int CurrentGettingStartedWizardVersion = 1;

        [DataMember(EmitDefaultValue = false)]
        private IDictionary<int, int> lastShownGSWVersionPerVSVersion;

        private void CreateGSWData()
        {
            // Seeds the four known version keys with -1, the same value the getter reports for an
            // unknown key, so seeded and missing entries read alike.
            if (this.lastShownGSWVersionPerVSVersion == null)
            {
                this.lastShownGSWVersionPerVSVersion = new Dictionary<int, int>();
                this.lastShownGSWVersionPerVSVersion[(int) VSMajorVersion.VS2005] = -1;
                this.lastShownGSWVersionPerVSVersion[(int)VSMajorVersion.VS2008] = -1;
                this.lastShownGSWVersionPerVSVersion[(int)VSMajorVersion.VS2010] = -1;
                this.lastShownGSWVersionPerVSVersion[(int)VSMajorVersion.VS2012] = -1;
            }
        }

        public bool ShouldShowGettingStartedWizard(int majorVSVersion)
        {
            if (this.lastShownGSWVersionPerVSVersion == null || !this.lastShownGSWVersionPerVSVersion.ContainsKey(majorVSVersion))
            {
                return true;
            }
            else
            {
                // Any stored value other than the current one, including the -1 seed, means show;
                // a stored 1 with current 1 gives false.
                return (this.lastShownGSWVersionPerVSVersion[majorVSVersion] != GettingStartedWizardSettings.CurrentGettingStartedWizardVersion);
            }
        }

        public int GetLastShownGettingStartedWizardVersion(int majorVSVersion)
        {
            if (this.lastShownGSWVersionPerVSVersion == null || !this.lastShownGSWVersionPerVSVersion.ContainsKey(majorVSVersion))
            {
                return -1;
            }
            else
            {
                return this.lastShownGSWVersionPerVSVersion[majorVSVersion];
            }
        }

        public void SetLastShownGettingStartedWizardVersion(int majorVSVersion, int lastShownVersion)
        {
            if (this.lastShownGSWVersionPerVSVersion == null)
            {
                CreateGSWData();
            }
            this.lastShownGSWVersionPerVSVersion[majorVSVersion] = lastShownVersion;
        }

        public void SetLastShownGettingStartedWizardVersionToCurrent(int majorVSVersion)
        {
            if (this.lastShownGSWVersionPerVSVersion == null)
            {
                CreateGSWData();
            }
            this.lastShownGSWVersionPerVSVersion[majorVSVersion] = GettingStartedWizardSettings.CurrentGettingStartedWizardVersion;
        }
	}
}
