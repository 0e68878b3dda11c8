/*
 * Declares user-configurable code analysis settings, exported through MEF as an
 * IUserSettingsObject; two instance options are serialized and shown in the CodeAnalysis UI group,
 * while three static size limits stay outside serialization.
 */
using System.Runtime.Serialization;
using System.ComponentModel.Composition;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;

namespace Telerik.JustCode.CommonSettings
{
    [DataContract (Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class AnalysisSettings :
        IUserSettingsObject
    {

        /// <summary>
        /// Being static, this is skipped by DataContract serialization; the int literal converts
        /// implicitly to IntSettingsOption.
        /// </summary>
        public static readonly IntSettingsOption ParseStandaloneFileSizeLimit = 1000000;
        public static readonly IntSettingsOption ParseFileSizeLimit = 20000000;
        public static readonly IntSettingsOption AnalysisFileSizeLimit = 1000000;

        /// <summary>
        /// EmitDefaultValue false leaves this member out of serialized output whenever it holds its
        /// type's default value.
        /// </summary>
        [DataMember (EmitDefaultValue = false)]
        [OptionUIMetadata("CodeAnalysis", "Use 64-bit process for code analysis if possible")]
        public BoolSettingsOption Use64BitAnalysisProcess = false;

        [OptionUIMetadata("CodeAnalysis", "Code analysis refresh interval:")]
        [DataMember (EmitDefaultValue = false)]
        public IntSettingsOption RecheckDelayMilliseconds = 50;
    }
}
