/*
 * Declares the unit test runner's user settings as a composition export of IUserSettingsObject;
 * each option is serialized only when it holds a value other than its type's default.
 */
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.TestRunner.UserInterface.Options
{
    /// <summary>
    /// The settings of the unit test runner.
    /// </summary>
    [DataContract(Namespace = "")]
    [Export(typeof(IUserSettingsObject))]
    public class UnitTestingSettings : IUserSettingsObject
    {
        /// <summary>
        /// Starts as true through the option type's implicit conversion from bool.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShadowCopyAssemblies = true;

        /// <summary>
        /// Starts as an empty string, converted implicitly like the option above.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public StringSettingsOption PreferedBrowserPathTests = string.Empty;
    }
}
