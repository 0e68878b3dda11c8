/*
 * Holds flags about message dialogs, exported through MEF as an IApplicationStateObject. Most of
 * them record whether a dialog should be shown next time, and all of those start as true.
 */
using System.ComponentModel.Composition;

using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Represents the state of the various message dialogs.
    /// </summary>
    [Export(typeof(IApplicationStateObject))]
    public class MessageDialogState : ApplicationStateObject, IStandardDiffMergeStrategy
    {
        public MessageDialogState()
        {
        }

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowProjectSettingsOverridingDialogNextTime = true;

        /// <summary>
        /// This is the one flag that starts as false; it is a stored choice, not a show-next-time
        /// switch.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption OverrideReadonlyProjectSettings = false;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowProjectRenamedDialogNextTime = true;

        [DataMember( EmitDefaultValue = false )]
        public BoolSettingsOption ShowSolutionRenamedDialogNextTime = true;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowFolderRenamedDialogNextTime = true;

        [DataMember(EmitDefaultValue = false)]
        public BoolSettingsOption ShowDisableJustCodeDialogNextTime = true;
    }
}
