/*
 * Holds fourteen serializable integer options, a minimum and a maximum for blank lines after each
 * of seven VB member kinds: constructors, delegates, events, fields, functions, properties and
 * subs. Every option has the same numeric UI metadata, taken from the private constants, so each
 * is bounded to 0 through 100 in steps of 1 and sits under one shared group. Each field is
 * initialized from an int literal, which relies on an implicit conversion into IntSettingsOption.
 * Every minimum starts at 0 and every maximum at 1.
 */
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.Resources;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
  /// <summary>
  /// The empty data-contract namespace leaves the serialized element names unqualified. Because no
  /// DataMember sets a Name, the stored form follows the field names, so renaming a field changes
  /// what is written and read.
  /// </summary>
  [DataContract( Namespace = "" )]
  public class VBFormatterBlankLineSettings : IStandardDiffMergeStrategy
  {
    /// <summary>
    /// This is a public const because attribute arguments must be compile-time constants; all
    /// fourteen options pass it so they share one group.
    /// </summary>
    public const string BlankLinesGroupName = "Blank Lines";
    /// <summary>
    /// This is the lower bound in every option's metadata. With the upper bound of 100 and a step
    /// of 1, a value can take 101 settings: 0, 1, and so on up to 100.
    /// </summary>
    private const int MinBlankLinesAllowed = 0;
    private const int MaxBlankLinesAllowed = 100;
    private const int BlankLinesChangeStep = 1;

    /// <summary>
    /// The Min/Max pairs below differ only in their label text and default. Changing a bound or the
    /// step for all of them means changing the shared constants, not each attribute.
    /// </summary>
    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Minimum blank lines after constructors", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MinBlankLinesAfterConstructor = 0;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Maximum blank lines after constructors", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MaxBlankLinesAfterConstructor = 1;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Minimum blank lines after delegates", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MinBlankLinesAfterDelegate = 0;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Maximum blank lines after delegates", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MaxBlankLinesAfterDelegate = 1;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Minimum blank lines after events", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MinBlankLinesAfterEvent = 0;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Maximum blank lines after events", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MaxBlankLinesAfterEvent = 1;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Minimum blank lines after fields", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MinBlankLinesAfterField = 0;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Maximum blank lines after fields", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MaxBlankLinesAfterField = 1;
    
    /// <summary>
    /// Functions and subs get separate pairs, following VB's split between value-returning Function
    /// declarations and Sub declarations.
    /// </summary>
    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Minimum blank lines after functions", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MinBlankLinesAfterFunctionDeclaration = 0;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Maximum blank lines after functions", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MaxBlankLinesAfterFunctionDeclaration = 1;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Minimum blank lines after properties", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MinBlankLinesAfterProperty = 0;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Maximum blank lines after properties", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MaxBlankLinesAfterProperty = 1;
    
    /// <summary>
    /// This is the last pair. A new member kind would need another Min/Max pair with the same
    /// metadata pattern so the group stays uniform.
    /// </summary>
    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Minimum blank lines after subs", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MinBlankLinesAfterSubDeclaration = 0;

    [NumericCodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterBlankLineSettings.BlankLinesGroupName, "Maximum blank lines after subs", AllowEmptyPreview = true, MinValue = VBFormatterBlankLineSettings.MinBlankLinesAllowed, MaxValue = VBFormatterBlankLineSettings.MaxBlankLinesAllowed, ChangeStep = VBFormatterBlankLineSettings.BlankLinesChangeStep )]
    [DataMember( EmitDefaultValue = false )]
    public IntSettingsOption MaxBlankLinesAfterSubDeclaration = 1;
  }
}
