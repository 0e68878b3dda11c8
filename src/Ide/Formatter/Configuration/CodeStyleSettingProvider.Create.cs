/*
 * Builds a code style configuration page for one option group of one language. Create takes the
 * group's options in the order given and turns static labels into labels. For every other option,
 * CreateOptionViewModels picks view models by the runtime type of the option's value in the
 * language's settings from the dialog, and AddToPage files each one either into one of the page's
 * special lists or into its node tree, one node per sub-group name. Previews are formatted through
 * the dialog's IFormattingService with those same settings and the language's name. GetSettings
 * and GetLanguageName map languages the same way, and both fall back to Razor.
 */
namespace Telerik.JustCode.Formatter.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.Css;
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.CodeStyleSettings.General.BlankLines;
    using Telerik.JustCode.CodeStyleSettings.Html;
    using Telerik.JustCode.CodeStyleSettings.JavaScript;
    using Telerik.JustCode.CodeStyleSettings.Less;
    using Telerik.JustCode.CodeStyleSettings.Razor;
    using Telerik.JustCode.CodeStyleSettings.VB;
    using Telerik.JustCode.CodeStyleSettings.Xaml;
    using Telerik.JustCode.CodeStyleSettings.Xml;
    using Telerik.JustCode.CodeSytleSettingsUI;
    using Telerik.JustCode.CodeSytleSettingsUI.BlankLines;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.CommonLanguageModel.Data;
    using Telerik.JustCode.Services;
    using Telerik.JustCode.Settings;
    using Telerik.JustCode.Settings.Collections;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface.Configuration;
    using Telerik.JustCode.UserInterface.Configuration.UI;

    using JustCodeLanguage = Telerik.JustCode.Common.Language;

    /// <summary>
    /// The page factory of the code style pages: the options of one group of a language, each shown
    /// through the view model of its option type, over the language's settings in the dialog, with
    /// previews formatted by the language's formatter.
    /// </summary>
    public partial class CodeStyleSettingProvider
    {
        /// <summary>
        /// The subGroups dictionary lives for this one page, so options of one group share a
        /// sub-group node, but no node is shared between pages.
        /// </summary>
        private IConfigurationPage Create(IConfigurationDialog configurationDialog, string groupName, IEnumerable<CodeStyleOptionUIMetadata> options, JustCodeLanguage language)
        {
            // Whether the page shows code previews is settled by group and language before any
            // option is added.
            var page = new CodeStylesViewModel(this.IsPageProvidingCodePreviews(groupName, language));
            var subGroups = new Dictionary<string, NodeViewModel>();
            // Options of other groups are skipped; the rest are handled in the order the sequence
            // yields them, which is the order they reach the page.
            foreach (CodeStyleOptionUIMetadata option in options.Where(o => o.GroupName == groupName))
            {
                // A static label reads no setting: only its name reaches the page.
                if (option.Type == typeof(StaticLabel))
                {
                    page.StaticLabels.Add(new StaticLabelViewModel { Name = option.Name });
                    continue;
                }

                // A wrap style option yields three view models here, each filed on its own by
                // AddToPage. An option whose value matches none of the type branches yields
                // nothing and leaves no trace on the page.
                foreach (object viewModel in this.CreateOptionViewModels(configurationDialog, option, language))
                {
                    AddToPage(page, subGroups, option, viewModel);
                }
            }

            // Runs once, after every label and view model of the group has been added.
            page.WireEvents();
            return new CodeStylesView { DataContext = page };
        }

        /// <summary>
        /// The view models of one option of the language's settings in the dialog: one for most options,
        /// three (wrap style, first included, indent) for a wrap style.
        /// </summary>
        public IEnumerable<object> CreateOptionViewModels(IConfigurationDialog configurationDialog, CodeStyleOptionUIMetadata option, JustCodeLanguage language)
        {
            // This is an iterator, so the settings are read and the service fetched only when the
            // caller starts enumerating, not when the method is called.
            CodeStyleSettingsBase settings = GetSettings(configurationDialog.UserSettings, language);
            // Only the runtime type of this value chooses the view model below, and the first
            // matching branch wins.
            object value = settings.GetCodeStyleOption(option.Key);
            IFormattingService formattingService = configurationDialog.JustCodeServiceContainer.GetService<IFormattingService>();
            var settingsData = new FormatterSettingsData(new List<IUserSettingsObject> { (IUserSettingsObject)settings });
            // The closure captures the formatting service, the settings wrapped in settingsData
            // and the language's name. Each call of format formats one preview text with them.
            Func<string, string> format = text => CodeStyleSettingsHelper.FormatPreviewText(formattingService, settingsData, text, GetLanguageName(language));

            // No else closes this chain: a value of any other type ends the iterator without
            // yielding.
            if (value is StringBasedSettingsOption<bool>)
            {
                var option1 = (StringBasedSettingsOption<bool>)value;
                // Booleans of the group named exactly "Brace Positions" get the brace position
                // view model; every other boolean gets the plain one.
                yield return option.GroupName == "Brace Positions"
                    ? (object)new BracePositionBoolFormatterOptionViewModel(option, option1, format, configurationDialog)
                    : new BoolCodeStyleOptionViewModel(option, option1, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<BracePosition>)
            {
                var option1 = (StringBasedSettingsOption<BracePosition>)value;
                // Css and Less share one brace position view model; every other language gets the
                // general one.
                yield return language == JustCodeLanguage.Css || language == JustCodeLanguage.Less
                    ? (object)new CssBracePositionFormatterOptionViewModel(option, option1, format, configurationDialog)
                    : new BracePositionFormatterOptionViewModel(option, option1, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<WrapStyle>)
            {
                var option1 = (StringBasedSettingsOption<WrapStyle>)value;
                // The first-included and indent view models are given this wrap style view model
                // and share option1 with it.
                var wrapStyle = new WrapStyleFormatterOptionViewModel(option, option1, format, configurationDialog);
                // Yielded in this order, so the three reach the page in this order.
                yield return wrapStyle;
                yield return new WrapStyleFirstIncludedFormatterOptionViewModel(option, option1, wrapStyle, format, configurationDialog);
                yield return new WrapStyleIndentFormatterOptionViewModel(option, option1, wrapStyle, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<int>)
            {
                yield return new IntFormatterOptionViewModel(option, (StringBasedSettingsOption<int>)value, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<BlockUsageBehavior>)
            {
                yield return new UseBlocksInStatementsOptionViewModel(option, (StringBasedSettingsOption<BlockUsageBehavior>)value, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<ArrangeThisQualifierBehavior>)
            {
                yield return new ArrangeThisQualifierCodeStyleOptionViewModel(option, (StringBasedSettingsOption<ArrangeThisQualifierBehavior>)value, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<UseImplicitlyTypedVariableBehavior>)
            {
                yield return new UseImplicitlyTypedVariablesCodeStyleOptionViewModel(option, (StringBasedSettingsOption<UseImplicitlyTypedVariableBehavior>)value, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<XmlAttributeFormatting>)
            {
                yield return new XmlAttributesFormattingOptionViewModel(option, (StringBasedSettingsOption<XmlAttributeFormatting>)value, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<XmlElementFormatting>)
            {
                yield return new XmlElementsFormattingOptionViewModel(option, (StringBasedSettingsOption<XmlElementFormatting>)value, format, configurationDialog);
            }
            else if (value is StringBasedSettingsOption<CssRulesetDeclarationFormatting>)
            {
                yield return new CssRulesetDeclarationFormattingOptionViewModel(option, (StringBasedSettingsOption<CssRulesetDeclarationFormatting>)value, format, configurationDialog);
            }
            else if (value is ItemGroupList)
            {
                yield return new ItemGroupListFormatterOptionViewModel(option, (ItemGroupList)value, format, configurationDialog);
            }
            else if (value is StringList)
            {
                yield return new SequenceListFormatterOptionViewModel(option, (StringList)value, format, configurationDialog);
            }
            else if (value is ISettingsOption<ComplexBlankLinesCodeStyleOption>)
            {
                // From here on the view models take no format function, so this method gives these
                // options no formatted preview.
                yield return new ComplexBlankLinesCodeStyleOptionViewModel(option, (ISettingsOption<ComplexBlankLinesCodeStyleOption>)value, configurationDialog);
            }
            else if (value is ISettingsOption<SimpleBlankLinesCodeStyleOption>)
            {
                yield return new SimpleBlankLinesCodeStyleOptionViewModel(option, (ISettingsOption<SimpleBlankLinesCodeStyleOption>)value, configurationDialog);
            }
            else if (value is NamingRuleCodeStyleOption)
            {
                yield return new NamingRulesCodeStyleOptionViewModel(option, (NamingRuleCodeStyleOption)value, configurationDialog);
            }
            else if (value is UsingDirectivesToBeImportedCodeStyleOption)
            {
                yield return new UsingDirectivesToBeImportedCodeStyleOptionViewModel(option, (UsingDirectivesToBeImportedCodeStyleOption)value, configurationDialog);
            }
            else if (value is UsingDirectivesNotToBeRemovedCodeStyleOption)
            {
                yield return new UsingDirectivesNotToBeRemovedCodeStyleOptionViewModel(option, (UsingDirectivesNotToBeRemovedCodeStyleOption)value, configurationDialog);
            }
            else if (value is XmlElementsExclusionsCodeStyleOption)
            {
                yield return new XmlElementsExclusionsCodeStyleOptionViewModel(option, (XmlElementsExclusionsCodeStyleOption)value, configurationDialog);
            }
            else if (value is AllowedAcronymsCodeStyleOption)
            {
                yield return new AllowedAcronymsOptionViewModel(option, (AllowedAcronymsCodeStyleOption)value, configurationDialog);
            }
        }

        /// <summary>
        /// Reordering lists of item groups or of strings, using directives, naming rules, XML
        /// element exclusions and allowed acronyms each go to their own place on the page. Every
        /// other view model is cast to NodeViewModel, so it has to be one, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private static void AddToPage(CodeStylesViewModel page, Dictionary<string, NodeViewModel> subGroups, CodeStyleOptionUIMetadata option, object viewModel)
        {
            if (viewModel is ReorderingFormatterOptionViewModel<ItemGroup> || viewModel is ReorderingFormatterOptionViewModel<string>)
            {
                page.ReorderingOptions.Add(viewModel);
            }
            else if (viewModel is UsingDirectivesCodeStyleOptionViewModel)
            {
                page.UsingDirectivesOptions.Add(viewModel);
            }
            else if (viewModel is NamingRulesCodeStyleOptionViewModel)
            {
                page.NamingRulesOptions.Add(viewModel);
            }
            else if (viewModel is XmlElementsExclusionsCodeStyleOptionViewModel)
            {
                page.XmlElementsOptions.Add(viewModel);
            }
            else if (viewModel is AllowedAcronymsOptionViewModel)
            {
                // The page has one slot for allowed acronyms: a second such view model on the same
                // page replaces the first.
                page.AllowedAcronymsViewModel = (AllowedAcronymsOptionViewModel)viewModel;
            }
            else if (string.IsNullOrEmpty(option.SubGroupName))
            {
                // Without a sub-group name, the node goes straight to the top level of the page.
                page.Nodes.Add((NodeViewModel)viewModel);
            }
            else
            {
                NodeViewModel subGroup;
                // The first option with a given sub-group name creates that node and puts it on
                // the page at that point; later options with the same name only add children. For
                // example, options A (sub-group X), B (none) and C (X) give X with children A and
                // C, then B.
                if (!subGroups.TryGetValue(option.SubGroupName, out subGroup))
                {
                    subGroup = new NodeViewModel { Name = option.SubGroupName };
                    subGroups.Add(option.SubGroupName, subGroup);
                    page.Nodes.Add(subGroup);
                }

                subGroup.Children.Add((NodeViewModel)viewModel);
            }
        }

        /// <summary>
        /// Each listed language maps to its own settings class; any other value, Razor included,
        /// gets the Razor settings. The view models below read and change options on the object
        /// returned here.
        /// </summary>
        private static CodeStyleSettingsBase GetSettings(IUserSettings userSettings, JustCodeLanguage language)
        {
            switch (language)
            {
                case JustCodeLanguage.CSharp:
                    return userSettings.GetSettingObject<CSharpCodeStyleSettings>();
                case JustCodeLanguage.VisualBasic:
                    return userSettings.GetSettingObject<VBCodeStyleSettings>();
                case JustCodeLanguage.JavaScript:
                    return userSettings.GetSettingObject<JavaScriptCodeStyleSettings>();
                case JustCodeLanguage.Css:
                    return userSettings.GetSettingObject<CssCodeStyleSettings>();
                case JustCodeLanguage.Less:
                    return userSettings.GetSettingObject<LessCodeStyleSettings>();
                case JustCodeLanguage.Html:
                    return userSettings.GetSettingObject<HtmlCodeStyleSettings>();
                case JustCodeLanguage.Xml:
                    return userSettings.GetSettingObject<XmlCodeStyleSettings>();
                case JustCodeLanguage.Xaml:
                    return userSettings.GetSettingObject<XamlCodeStyleSettings>();
                default:
                    return userSettings.GetSettingObject<RazorCodeStyleSettings>();
            }
        }

        /// <summary>
        /// This is the language name format passes along with each preview. It mirrors GetSettings
        /// case by case, Razor default included, so a language added to one switch needs the same
        /// case in the other, or its settings and its preview language would disagree.
        /// </summary>
        private static string GetLanguageName(JustCodeLanguage language)
        {
            switch (language)
            {
                case JustCodeLanguage.CSharp:
                    return LanguageNames.CSharp;
                case JustCodeLanguage.VisualBasic:
                    return LanguageNames.VisualBasic;
                case JustCodeLanguage.JavaScript:
                    return LanguageNames.JavaScript;
                case JustCodeLanguage.Css:
                    return LanguageNames.Css;
                case JustCodeLanguage.Less:
                    return LanguageNames.Less;
                case JustCodeLanguage.Html:
                    return LanguageNames.Html;
                case JustCodeLanguage.Xml:
                    return LanguageNames.Xml;
                case JustCodeLanguage.Xaml:
                    return LanguageNames.Xaml;
                default:
                    return LanguageNames.Razor;
            }
        }
    }
}
