/*
 * Keeps, for each integer version key, a keyboard profile name and a flag for whether the none
 * profile was applied. The data lives in one private dictionary that is serialized as a data
 * member. Getters only read the dictionary and fall back to an empty name or false. Setters first
 * rebuild the dictionary if it is null and then create the entry for a missing key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
    public class KeyBindingProfilesSettings
    {
        public KeyBindingProfilesSettings()
        {
            // Seeds keys 8 through 11, each with an empty name and the flag false.
            this.CreateNewProfilesData();
        }

        [DataMember]
        private IDictionary<int, ApplicationStateProfileData> profileDataPerVisualStudioVersion;

        private void CreateNewProfilesData()
        {
            this.profileDataPerVisualStudioVersion = new Dictionary<int, ApplicationStateProfileData>();
            this.profileDataPerVisualStudioVersion[8] = new ApplicationStateProfileData() { ProfileName = string.Empty, UserHasAppliedNoneKeyboardProfile = false };
            this.profileDataPerVisualStudioVersion[9] = new ApplicationStateProfileData() { ProfileName = string.Empty, UserHasAppliedNoneKeyboardProfile = false };
            this.profileDataPerVisualStudioVersion[10] = new ApplicationStateProfileData() { ProfileName = string.Empty, UserHasAppliedNoneKeyboardProfile = false };
            this.profileDataPerVisualStudioVersion[11] = new ApplicationStateProfileData() { ProfileName = string.Empty, UserHasAppliedNoneKeyboardProfile = false };
        }

        public string GetProfileName(int vsMajorVersion)
        {
            // The null check covers a dictionary that is absent after deserialization, because
            // data contract deserialization does not run this constructor. A missing key returns
            // an empty string and does not add an entry.
            if (this.profileDataPerVisualStudioVersion != null && this.profileDataPerVisualStudioVersion.ContainsKey(vsMajorVersion))
            {
                return this.profileDataPerVisualStudioVersion[vsMajorVersion].ProfileName;
            }

            return string.Empty;
        }

        public void SetProfileName(int vsMajorVersion, string profile)
        {
            // Recreating the dictionary puts back the four seeded keys before the requested key is
            // looked up. So SetProfileName(12, "X") on a null dictionary ends with five entries.
            if (this.profileDataPerVisualStudioVersion == null)
            {
                this.CreateNewProfilesData();
            }

            ApplicationStateProfileData profileData;
            if (this.profileDataPerVisualStudioVersion.ContainsKey(vsMajorVersion))
            {
                profileData = this.profileDataPerVisualStudioVersion[vsMajorVersion];
            }
            else
            {
                // A new entry starts with an empty name and the flag false, and the entry is
                // stored before it is changed below.
                profileData = new ApplicationStateProfileData() { ProfileName = string.Empty };
                this.profileDataPerVisualStudioVersion[vsMajorVersion] = profileData;
            }

            // Changes the stored object in place; entries held for other keys are not touched.
            profileData.ProfileName = profile;
        }

        public bool GetUserHasAppliedNoneKeyboardProfile(int vsMajorVersion)
        {
            return this.profileDataPerVisualStudioVersion != null && this.profileDataPerVisualStudioVersion.ContainsKey(vsMajorVersion) && this.profileDataPerVisualStudioVersion[vsMajorVersion].UserHasAppliedNoneKeyboardProfile;
        }

        public void SetUserHasAppliedNoneKeyboardProfile(int vsMajorVersion, bool noneProfileApplied)
        {
            if (this.profileDataPerVisualStudioVersion == null)
            {
                this.CreateNewProfilesData();
            }

            ApplicationStateProfileData profileData;
            if (this.profileDataPerVisualStudioVersion.ContainsKey(vsMajorVersion))
            {
                profileData = this.profileDataPerVisualStudioVersion[vsMajorVersion];
            }
            else
            {
                profileData = new ApplicationStateProfileData() { ProfileName = string.Empty };
                this.profileDataPerVisualStudioVersion[vsMajorVersion] = profileData;
            }

            // Only the flag is changed, so a profile name stored earlier for this key is kept.
            profileData.UserHasAppliedNoneKeyboardProfile = noneProfileApplied;
        }
    }

    [DataContract(Namespace = "")]
    public class ApplicationStateProfileData
    {
        [DataMember]
        public string ProfileName { get; set; }

        [DataMember]
        public bool UserHasAppliedNoneKeyboardProfile { get; set; }
    }
}
