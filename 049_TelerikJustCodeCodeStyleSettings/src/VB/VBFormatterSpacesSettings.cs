/*
 * Declares two serializable switches for a space before and a space after the dot in namespace
 * declarations, both off by default. Both are assigned from bool literals through an implicit
 * conversion, and both carry UI metadata under the Spacing group and one namespace subgroup.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using System.Runtime.Serialization;
using Telerik.JustCode.Settings.Resources;

namespace Telerik.JustCode.CodeStyleSettings.VB
{
  [DataContract( Namespace = "" )]
  public class VBFormatterSpacesSettings : IStandardDiffMergeStrategy
  {
    public const string SpacingGroupName = "Spacing";
    /// <summary>
    /// This is a private const so it can be an attribute argument, and both options below use it as
    /// their shared subgroup label.
    /// </summary>
    private const string SpacingForBracesForNamespaces = "Namespace declarations";

    [DataMember( EmitDefaultValue = false )]
    [CodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterSpacesSettings.SpacingGroupName, SpacingForBracesForNamespaces, "Before dot" )]
    public LearnableBoolCodeStyleOption NamespaceSpaceBeforeDot = false;

    [DataMember( EmitDefaultValue = false )]
    [CodeStyleOptionUIMetadata( "VBCodeStyles", VBFormatterSpacesSettings.SpacingGroupName, SpacingForBracesForNamespaces, "After dot" )]
    public LearnableBoolCodeStyleOption NamespaceSpaceAfterDot = false;
  }
}
