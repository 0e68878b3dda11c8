using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
    /// <summary>
    /// Represents the VB using directives settings.
    /// </summary>
    [DataContract(Namespace = "")]
    public class VBUsingDirectivesSettings : IStandardDiffMergeStrategy
    {
        public const string UsingDirectivesGroupName = "Using Directives";

        /// <summary>
        /// Represents indicator if System.* namespaces should be declared on top.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", UsingDirectivesGroupName, "Put System.* namespaces on top", AllowEmptyPreview = true)]
        public LearnableBoolCodeStyleOption PutSystemNamespacesOnTop = true;

        /// <summary>
        /// Represents list of namespaces that should always be imported.
        /// </summary>
        [CodeStyleOptionUIMetadata("VBCodeStyles", UsingDirectivesGroupName, "Using directives that should always be imported", AllowEmptyPreview = true)]
        [DataMember(EmitDefaultValue = false)]
        public UsingDirectivesToBeImportedCodeStyleOption NamespacesThatAlwaysShouldBeImported 
            = new List<StringSettingsOption>();

        /// <summary>
        ///     Represents list of namespaces that should never be removed.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [CodeStyleOptionUIMetadata("VBCodeStyles", UsingDirectivesGroupName, "Using directives that should never be removed", AllowEmptyPreview = true)]
        public UsingDirectivesNotToBeRemovedCodeStyleOption NamespacesThatNeverShouldBeRemoved 
            = new List<StringSettingsOption>
            {
                "System",
                "System.Linq"
            };
    }
}
