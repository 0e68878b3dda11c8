/*
 * Stores the customer experience improvement program choices that ApplicationState keeps as one
 * member. The program state starts as Undefined and both reporting flags start as false.
 */
using System.Runtime.Serialization;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace="")]
    public class CustomerExperienceImprovementProgramSettings : IStandardDiffMergeStrategy
    {
        [DataMember(EmitDefaultValue = false)]
        public EnumSettingsOption<CustomerExperienceImprovementProgramState> State = CustomerExperienceImprovementProgramState.Undefined;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ReportExceptionsAutomatically = false;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption AssociateTelerikAccountToReportedExceptions = false;
    }
}
