/*
 * Builds lists of structural highlighting items and reads a stored list from line-based text.
 * HighlightingItemFactory produces a fixed default list in which some kinds take a caller-supplied
 * color and others a fixed color parsed from a hex string. HighlightingItemListSettingDescriptor
 * discards stored text saved before its version 6 and returns its default list; from version 6 on,
 * each line of the text goes to HighlightingItem.FromString, and the non-null results are kept in
 * line order.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.Common;
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.StructuralHighlighting.Options;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    internal static class HighlightingItemFactory
    {
        /// <summary>
        /// Returns a new list of new items on each call, so changing one result does not affect
        /// later calls. The 32 items fall into three groups: 6 disabled with defaultColor, 13
        /// enabled with defaultColor, and 13 enabled with a fixed color and HasCustomColor set.
        /// Every item whose HasCustomColor is false carries defaultColor.
        /// </summary>
        public static List<HighlightingItem> GetDefaultHighlightingItems(System.Windows.Media.Color defaultColor)
        {
            // ConvertFromString returns an object, so each fixed color is cast to Color; the
            // strings are parsed again every time the list is built.
            return new List<HighlightingItem>
                       {
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodReturnType, Color = defaultColor, IsEnabled = false, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodParameterType, Color = defaultColor, IsEnabled = false, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodLocalVariableType, Color = defaultColor, IsEnabled = false, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodNewCall, Color = defaultColor, IsEnabled = false, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodCall, Color = defaultColor, IsEnabled = false, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.NamespaceImportNameSpace, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6D9C4545"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.NamespaceImport, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#74489D48"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodStaticAccess, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#64FF0000"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodInstanceAccess, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#64FF0000"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodEvent, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#7901C301"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.AsKeyword, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#64FF0000"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.NewKeyword, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#64FF0000"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.OfKeyword, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#64FF0000"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.PropertyAccess, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodInvocationParentes, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.LambdaExpressionParameter, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.LocalVariableDeclaration, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodLocalParameterDeclaration, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodParameterDeclaration, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.DelegateDef, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodNameTopLevel, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#4F751EFF"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.LocalVariableLifetime, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#78FF8C00"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodLocalParameterLifetime, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#78FF8C00"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.MethodParameterLifetime, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#78FF8C00"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.LambdaExpressionParameterLifetime, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#78FF8C00"), IsEnabled = true, HasCustomColor = true },
                           new HighlightingItem { Name = StructuralHighlightingKind.FieldInitialization, Color = defaultColor, IsEnabled = false, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.FieldAccess, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.FieldDeclaration, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.FieldOrPropertyLifetime, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.ArgumentParameter, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.PropertyDeclaration, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                           new HighlightingItem { Name = StructuralHighlightingKind.EmbeddedStatements, Color = defaultColor, IsEnabled = true, HasCustomColor = false },
                       };
        }
    }

    /// <summary>
    /// Keeps the XML serializer base class but overrides its CreateSetting with line parsing, so
    /// each stored line becomes one item in whatever text form HighlightingItem.FromString accepts.
    /// </summary>
    internal class HighlightingItemListSettingDescriptor
        : SerializableSettingDescriptor<List<HighlightingItem>>
    {
        /// <summary>
        /// Stored settings with a lower version are discarded: text saved at version 5 yields
        /// DefaultValue, while text saved at 6 or 7 is parsed.
        /// </summary>
        private const int DescriptorVersion = 6;

        public override int Version
        {
            get
            {
                return DescriptorVersion;
            }
        }

        public override bool SerializeOnClone
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// defaultValue is the list CreateSetting returns for settings older than version 6.
        /// </summary>
        public HighlightingItemListSettingDescriptor(string key, string category, List<HighlightingItem> defaultValue)
            : base(key, category, defaultValue)
        {
        }

        /// <summary>
        /// The version check comes first, so older text is never read, and a null string is
        /// accepted there; at version 6 or later, null throws on Trim. The inherited
        /// CreateDefaultSetting also ends up here, passing the XML text of DefaultValue with
        /// version 6, so that text is split into lines like any stored string.
        /// </summary>
        public override Setting CreateSetting(string settingString, int version)
        {
            if (DescriptorVersion > version)
            {
                return new Setting<List<HighlightingItem>>(this, this.DefaultValue);
            }

            List<HighlightingItem> resultItems = new List<HighlightingItem>();

            // "\r\n" is listed first so a Windows line break splits once instead of leaving an
            // empty entry between "\r" and "\n". StringSplitOptions.None keeps inner blank lines,
            // which reach FromString as empty strings. The outer Trim drops leading and trailing
            // blank lines.
            string[] items = settingString.Trim().Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

            foreach (string item in items)
            {
                // Each line is trimmed again to remove indentation. Lines for which FromString
                // returns null are skipped silently, so text with no readable line gives an empty
                // list, not the default.
                HighlightingItem highlightItem = HighlightingItem.FromString(item.Trim());
                if (highlightItem != null)
                {
                    resultItems.Add(highlightItem);
                }
            }

            return new Setting<List<HighlightingItem>>(this, resultItems);
        }
    }
}
