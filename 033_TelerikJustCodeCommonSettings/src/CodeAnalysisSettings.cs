/*
 * Holds the shared code analysis settings: which languages to ignore and which files and projects
 * to exclude. After deserialization, OnDeserialized checks a stored version number. Data that has
 * no version gets its file filter list rewritten to the newer pattern form. The version is then
 * stamped as current. The three static options are not data members, so they stay fixed and are
 * never persisted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Represents the code analysis settings for JustCode.
    /// </summary>
    [Export(typeof(IUserSettingsObject)), Export(typeof(ISharedSettingObject))]
    [DataContract(Namespace = "")]
    public class CodeAnalysisSettings : ISharedSettingObject
    {
        /// <summary>
        /// Static readonly fields are shared by every instance and are not written with the data
        /// contract.
        /// </summary>
        public static readonly BoolSettingsOption StopCodeAnalysisOnBuild = true;
        public static readonly BoolSettingsOption StopCodeAnalysisOnVcsGet = true;
        public static readonly BoolSettingsOption StopCodeAnalysisWhenWindowDeactivated = false;

        [DataMember(EmitDefaultValue = false, Name = "UserVersion")]
        private IntSettingsOption userVersion = -1;

        [IgnoreDataMember]
        private static readonly int currentVersion = 2;

        [DataMember(EmitDefaultValue = false)]
        [OptionUIMetadata("CodeAnalysis", "Show errors from the following file types")]
        public IgnoredLanguagesOption IgnoredLanguages = new List<IgnoredLanguage>();

        [DataMember(EmitDefaultValue = false)]
        [OptionUIMetadata("CodeAnalysis", "Exclude file filters:")]
        public StringSettingsOption FileFilters = "*.designer.cs;*.designer.vb;\\Reference.cs;\\Reference.vb;*.generated.cs;*.generated.vb";

        [DataMember(EmitDefaultValue = false)]
        [OptionUIMetadata("CodeAnalysis", "Exclude project filters:")]
        public StringSettingsOption ProjectFilters = string.Empty;

        public CodeAnalysisSettings()
        {
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A null userVersion stands for stored data that had no UserVersion element. Only such
            // data is migrated, because the -1 from the initializer is not what the check looks
            // for.
            if (this.userVersion == null && CodeAnalysisSettings.currentVersion == 2)
            {
                if (FileFilters != null)
                {
                    string[] oldFilters = this.FileFilters.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    var b = new StringBuilder();
                    foreach (var oldFilter in oldFilters.Select(f => f.Trim()).Where(f => !string.IsNullOrEmpty(f)))
                    {
                        // Only a bare extension gets a leading '*'. For example ".designer.cs ;
                        // \Reference.cs;;" becomes "*.designer.cs;\Reference.cs;". Entries are
                        // trimmed, empty entries are dropped, and every entry ends with ';'.
                        if (oldFilter[0] == '.' && !oldFilter.Contains('\\'))
                        {
                            b.Append("*");
                        }
                        b.Append(oldFilter);
                        b.Append(";");
                    }

                    this.FileFilters.Value = b.ToString();
                }   
            }

            // Stamping the version after every load means that data saved from this instance
            // carries UserVersion 2, so the filter rewrite does not run on it again.
            this.userVersion = CodeAnalysisSettings.currentVersion;
        }
    }
}
