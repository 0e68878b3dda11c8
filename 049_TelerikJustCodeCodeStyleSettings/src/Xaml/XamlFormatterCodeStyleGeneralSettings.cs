/*
 * Defines the general XAML formatting options: one choice for attributes, two for elements with
 * empty or text-only content, and a list of element names kept on a single line. The three enum
 * options start as PreserveManual, and all four carry UI metadata under the General group.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.Resources;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.CodeStyleSettings.Xaml
{
  [DataContract( Namespace = "" )]
  public class XamlFormatterCodeStyleGeneralSettings : IStandardDiffMergeStrategy
  {
    public const string GeneralGroupName = "General";

    /// <summary>
    /// Assigning an enum value relies on an implicit conversion into LearnableEnumCodeStyleOption.
    /// The two element options below reuse XmlElementFormatting with the same default.
    /// </summary>
    [DataMember( EmitDefaultValue = false )]
    [CodeStyleOptionUIMetadata( "XamlCodeStyles", XamlFormatterCodeStyleGeneralSettings.GeneralGroupName, "Attributes" )]
    public LearnableEnumCodeStyleOption<XmlAttributeFormatting> AttributesFormattingOption = XmlAttributeFormatting.PreserveManual;

    [DataMember( EmitDefaultValue = false )]
    [CodeStyleOptionUIMetadata( "XamlCodeStyles", XamlFormatterCodeStyleGeneralSettings.GeneralGroupName, "Elements with empty content" )]
    public LearnableEnumCodeStyleOption<XmlElementFormatting> ElementsEmptyContentFormattingOption = XmlElementFormatting.PreserveManual;

    [DataMember( EmitDefaultValue = false )]
    [CodeStyleOptionUIMetadata( "XamlCodeStyles", XamlFormatterCodeStyleGeneralSettings.GeneralGroupName, "Elements with textual content" )]
    public LearnableEnumCodeStyleOption<XmlElementFormatting> ElementsPlainTextualContentFormattingOption = XmlElementFormatting.PreserveManual;

    /// <summary>
    /// The string list is converted implicitly twice: each name into StringSettingsOption, then the
    /// whole list into the exclusions option, which gives eight default element names.
    /// </summary>
    [DataMember( EmitDefaultValue = false )]
    [CodeStyleOptionUIMetadata( "XamlCodeStyles", XamlFormatterCodeStyleGeneralSettings.GeneralGroupName, "Keep elements on a single line:", AllowEmptyPreview = true )]
    public XmlElementsExclusionsCodeStyleOption ExclusionsOption = new List<StringSettingsOption>
    {
      "Bold",
      "Figure",
      "Hyperlink",
      "Italic",
      "LineBreak",
      "Run",
      "Span",
      "Underline"
    };
  }
}
