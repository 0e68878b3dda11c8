/*
 * Holds the C# code style settings that are persisted by data contract serialization and exposed
 * to a settings UI through attribute metadata. CSharpCodeStyleSettings gathers one object per
 * formatting area, and each area is serialized in its DataMember order.
 * CSharpFormatterOrderingSettings keeps the element-ordering lists. After it is deserialized, it
 * upgrades data that has no version by adding an "Overloaded-Operators" group to the type element
 * order.
 */
namespace Telerik.JustCode.CodeStyleSettings.CSharp
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Resources;
    using JustCode.CodeStyleSettings.General;
    using JustCode.Settings;
    using JustCode.Settings.Collections;
    using JustCode.Settings.Options;
    using JustCode.Common;    
    #region CSharpFormatterOrderingSettings
    [DataContract(Namespace = "")]
    public class CSharpFormatterOrderingSettings : IStandardDiffMergeStrategy
    {
        /// <summary>
        /// Shared group name, so that every ordering option's UI metadata lands in the same
        /// "Ordering" group.
        /// </summary>
        public const string OrderingGroupName = "Ordering";

        /// <summary>
        /// Has no DataMember, so it is never serialized; its UI metadata only shows a label in the
        /// ordering group.
        /// </summary>
        [CodeStyleOptionUIMetadata("C#CodeStyles", OrderingGroupName, "Code ordering is executed from Code Cleaner", AllowEmptyPreview = true)]
        public StaticLabel CodeCleanerLabel;

        /// <summary>
        /// DataContractSerializer does not run field initializers, so this stays null when the
        /// stored data has no version element. OnDeserialized uses that null to detect older data.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public int? version = 1;        

        /// <summary>
        /// Not marked as a DataMember, so this value is not saved and reverts to false on each
        /// load.
        /// </summary>
        public BoolSettingsOption ReorderCodeElements = false;

        [DataMember(EmitDefaultValue = false, Order = 2)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", OrderingGroupName, "Sort alphabetically similar elements", AllowEmptyPreview = true)]
        public BoolSettingsOption SortElementsAlphabetically = false;

        [CodeStyleOptionUIMetadata("C#CodeStyles", OrderingGroupName, "Order file / namespace elements sequence:", AllowEmptyPreview = true)]
        [DataMember(Order = 3)]
        public ItemGroupList NamespaceElementOrder = new ItemGroupList(ItemGroupFactory.GetDefaultNamespaceItemGroups());

        [DataMember(Order = 4)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", OrderingGroupName, "Order type elements sequence:", AllowEmptyPreview = true)]
        public ItemGroupList TypeElementOrder = new ItemGroupList(ItemGroupFactory.GetDefaultTypeItemGroups());

        [DataMember(Order = 5)]
        [CodeStyleOptionUIMetadata("C#CodeStyles", OrderingGroupName, "Order access sequence:", AllowEmptyPreview = true)]
        public StringList AccessSequenceOrder = new StringList(AccessSequence.Default.Items.ToList());

        [CodeStyleOptionUIMetadata("C#CodeStyles", OrderingGroupName, "Order static sequence:", AllowEmptyPreview = true)]
        [DataMember(Order = 6)]
        public StringList StaticSequenceOrder = new StringList(StaticSequence.Default.Items.ToList());

        [CodeStyleOptionUIMetadata("C#CodeStyles", OrderingGroupName, "Order constant sequence:", AllowEmptyPreview = true)]
        [DataMember(Order = 7)]
        public StringList ConstancySequenceOrder = new StringList(ConstancySequence.Default.Items.ToList());

        /// <summary>
        /// Runs after deserialization. A null version triggers the one-time upgrade, and setting
        /// version to 1 stops the upgrade from running again on later loads. Any exception is
        /// logged and swallowed, so a failed upgrade leaves the settings as loaded instead of
        /// failing the load.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            try
            {
                if (this.version == null)
                {
                    version = 1;

                    // Checking for an existing group first keeps a duplicate
                    // "Overloaded-Operators" group from being added.
                    if (TypeElementOrder != null && !IsOverloadedOperatorsGroupAdded())
                    {
                        AddOverloadedOperatorsGroupAfterLastMethodGroup();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Matches group names exactly, with ordinal case-sensitive comparison.
        /// </summary>
        private bool IsOverloadedOperatorsGroupAdded()
        {
            return TypeElementOrder.Exists(x => string.Equals(x.Name, "Overloaded-Operators", StringComparison.Ordinal));
        }

        /// <summary>
        /// Places the new group directly after the last "Methods" group. For example, [Fields,
        /// Methods, Properties, Methods, Nested] has its last Methods at index 3, so the group is
        /// inserted at index 4, before Nested. If there is no Methods group, it is appended at the
        /// end.
        /// </summary>
        private void AddOverloadedOperatorsGroupAfterLastMethodGroup()
        {
            int lastMethodsIndex = TypeElementOrder.FindLastIndex(x => string.Equals(x.Name, "Methods", StringComparison.Ordinal));
            if (lastMethodsIndex >= 0)
            {
                TypeElementOrder.Insert(lastMethodsIndex + 1, ItemGroupFactory.CreateOverloadedOperatorsGroup());
            }
            else
            {
                TypeElementOrder.Add(ItemGroupFactory.CreateOverloadedOperatorsGroup());
            }
        }
    }
    #endregion  

    /// <summary>
    /// Exported under both settings interfaces, so MEF composition can discover it as a user
    /// setting and as a shared setting.
    /// </summary>
    [Export(typeof(IUserSettingsObject))]
    [Export(typeof(ISharedSettingObject))]
    [DataContract(Namespace = "")]
    public class CSharpCodeStyleSettings : CodeStyleSettingsBase, ISharedSettingObject
    {
        [DataMember(EmitDefaultValue = false, Order = 1)]
        public CSharpCodeStyleGeneralSettings General = new CSharpCodeStyleGeneralSettings();

        [DataMember(EmitDefaultValue = false, Order = 2)]
        public CSharpFormatterIndentationSettings Indentation = new CSharpFormatterIndentationSettings();

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public CSharpFormatterSpacesSettings SpacesSettings = new CSharpFormatterSpacesSettings();

        [DataMember(EmitDefaultValue = false, Order = 4)]
        public CSharpFormatterNewLineSettings NewLines = new CSharpFormatterNewLineSettings();

        [DataMember(EmitDefaultValue = false, Order = 5)]
        public CSharpFormatterBlankLineSettings BlankLines = new CSharpFormatterBlankLineSettings();

        /// <summary>
        /// Order jumps from 5 to 7 here; DataMember Order only sets the relative sequence of
        /// elements.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 7)]
        public CSharpFormatterOrderingSettings Ordering = new CSharpFormatterOrderingSettings();

        [DataMember(EmitDefaultValue = false, Order = 8)]
        public CSharpFormatterBracePositionSettings BracePositionSettings = new CSharpFormatterBracePositionSettings();

        [DataMember(EmitDefaultValue = false, Order = 9)]
        public CSharpFormatterWrappingSettings WrappingSettings = new CSharpFormatterWrappingSettings();

        [DataMember(EmitDefaultValue = false, Order = 10)]
        public CSharpUsingDirectivesSettings UsingDirectivesSettings = new CSharpUsingDirectivesSettings();

        [DataMember(EmitDefaultValue = false, Order = 11)]
        public CSharpNamingConventionsSettings NamingConventionsSettings = new CSharpNamingConventionsSettings();

        /// <summary>
        /// Gives the base class the C# string resources in place of its own preview resources.
        /// </summary>
        protected override ResourceManager PreviewResourceManager
        {
            get
            {
                return CSStrings.ResourceManager;
            }
        }
    }
}
