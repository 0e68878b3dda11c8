namespace Telerik.JustCode.Settings.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text.RegularExpressions;

    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.Formatter.Configuration;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface.Configuration;
    using Telerik.JustCode.UserInterface.Configuration.UI;

    /// <summary>
    /// The options pages that the settings members' OptionUIMetadataAttribute names (the code style
    /// attributes are the code style pages'): a page per page key, listing the members that have a name,
    /// each through the view model its option needs (check box, number, choice, colour, text), and the sub
    /// options of a member that holds one per code marker group, named by the group, under their language.
    /// A key whose members have no name has its page in another part and gets none here.
    /// </summary>
    [Export(typeof(ISettingDescriptorsProvider))]
    public class OptionUIMetadataSettingProvider : ISettingDescriptorsProvider
    {
        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Regex colorPattern = new Regex("^#([0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})$");

        [ImportMany]
        public IEnumerable<IUserSettingsObject> UserSettingsObjects { get; set; }

        [ImportMany]
        public IEnumerable<ICodeMarkerGroupDefinition> CodeMarkerGroupDefinitions { get; set; }

        public void RegisterSettings(IUserConfigurationService globalConfigurationService, ISharedConfigurationService sharedConfigurationService)
        {
            var pageKeys = this.UserSettingsObjects.SelectMany(settings => GetShownMembers(settings)).Select(member => GetAttribute(member).PageKey);
            foreach (string pageKey in pageKeys.Distinct().OrderBy(key => key, StringComparer.Ordinal).ToList())
            {
                globalConfigurationService.RegisterUserConfigurationPage(new ConfigurationPageDescriptor(dialog => this.Create(dialog, pageKey))
                {
                    PageKey = pageKey,
                    PageName = GetPageName(pageKey),
                });
            }
        }

        /// <summary>
        /// The nodes of the page of the key over the settings in the dialog: the options, then a node per
        /// language with its sub options.
        /// </summary>
        public IList<NodeViewModel> CreateOptionViewModels(IConfigurationDialog configurationDialog, string pageKey)
        {
            var nodes = new List<NodeViewModel>();
            var languages = new Dictionary<string, NodeViewModel>();
            foreach (Type type in this.UserSettingsObjects.Select(settings => settings.GetType()))
            {
                object settings = typeof(IUserSettings).GetMethod("GetSettingObject").MakeGenericMethod(type).Invoke(configurationDialog.UserSettings, null);
                foreach (MemberInfo member in GetShownMembers(settings).Where(m => GetAttribute(m).PageKey == pageKey))
                {
                    object option = GetValue(member, settings);
                    if (option is ISubOptionsCollection)
                    {
                        this.AddSubOptions(configurationDialog, pageKey, option, nodes, languages);
                        continue;
                    }

                    var metadata = new CodeStyleOptionUIMetadata(new CodeStyleOptionKey(member.Name), WebUtility.HtmlDecode(GetAttribute(member).Name), pageKey, null, string.Empty, string.Empty, option.GetType()) { PageKey = pageKey };
                    NodeViewModel viewModel = CreateViewModel(configurationDialog, metadata, option, settings);
                    if (viewModel != null)
                    {
                        nodes.Add(viewModel);
                    }
                }
            }

            return nodes;
        }

        private IConfigurationPage Create(IConfigurationDialog configurationDialog, string pageKey)
        {
            var page = new CodeStylesViewModel(false);
            foreach (NodeViewModel node in this.CreateOptionViewModels(configurationDialog, pageKey))
            {
                page.Nodes.Add(node);
            }

            page.WireEvents();
            return new CodeStylesView { DataContext = page };
        }

        private void AddSubOptions(IConfigurationDialog configurationDialog, string pageKey, object option, List<NodeViewModel> nodes, Dictionary<string, NodeViewModel> languages)
        {
            var groups = this.CodeMarkerGroupDefinitions.SelectMany(definition => definition.CodeMarkerGroups).ToLookup(group => group.DisplaySettingKey);
            foreach (DictionaryEntry entry in (IDictionary)option.GetType().GetProperty("Value").GetValue(option, null))
            {
                var subOption = (ISubOption)entry.Value;
                string key = (string)entry.Key;
                CodeMarkerGroup group = groups[key].FirstOrDefault();
                string name = group != null && group.Description != null ? group.Description : key;
                var metadata = new CodeStyleOptionUIMetadata(new CodeStyleOptionKey(key), name, pageKey, subOption.Language, string.Empty, string.Empty, subOption.GetType()) { PageKey = subOption.UIPageKey };
                NodeViewModel viewModel = CreateViewModel(configurationDialog, metadata, subOption, null);
                if (viewModel == null)
                {
                    continue;
                }

                NodeViewModel language;
                if (!languages.TryGetValue(subOption.Language ?? string.Empty, out language))
                {
                    language = new NodeViewModel { Name = subOption.Language };
                    languages.Add(subOption.Language ?? string.Empty, language);
                    nodes.Add(language);
                }

                language.Children.Add(viewModel);
            }
        }

        /// <summary>
        /// A check box for a flag, a number, a choice of an enumeration's members, and for text: a colour
        /// editor for a colour, a choice of the members of an enumeration property of the settings whose
        /// value the text names, else a text box. Null for an option of another kind.
        /// </summary>
        private static NodeViewModel CreateViewModel(IConfigurationDialog configurationDialog, CodeStyleOptionUIMetadata metadata, object option, object settings)
        {
            Func<string, string> noPreview = preview => preview;
            if (option is StringBasedSettingsOption<bool>)
            {
                return new BoolCodeStyleOptionViewModel(metadata, (StringBasedSettingsOption<bool>)option, noPreview, configurationDialog);
            }

            if (option is StringBasedSettingsOption<int>)
            {
                return new IntFormatterOptionViewModel(metadata, (StringBasedSettingsOption<int>)option, noPreview, configurationDialog);
            }

            var text = option as ISettingsOption<string>;
            if (text != null)
            {
                if (text.Value != null && colorPattern.IsMatch(text.Value))
                {
                    return new ColorOptionViewModel(metadata, text, configurationDialog);
                }

                PropertyInfo choice = settings.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(p => p.PropertyType.IsEnum && p.GetIndexParameters().Length == 0 && p.GetValue(settings, null).ToString() == text.Value);
                return choice != null
                    ? (NodeViewModel)new ChoiceOptionViewModel<string>(metadata, text, Enum.GetNames(choice.PropertyType), configurationDialog)
                    : new TextOptionViewModel(metadata, text, configurationDialog);
            }

            Type optionInterface = option.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ISettingsOption<>));
            if (optionInterface != null && optionInterface.GetGenericArguments()[0].IsEnum)
            {
                Type valueType = optionInterface.GetGenericArguments()[0];
                return (NodeViewModel)Activator.CreateInstance(typeof(ChoiceOptionViewModel<>).MakeGenericType(valueType), metadata, option, Enum.GetValues(valueType), configurationDialog);
            }

            return null;
        }

        /// <summary>
        /// The members of the settings with the attribute and a name, or holding sub options, that the
        /// settings show: public ones, and private ones that a public property of the settings returns.
        /// </summary>
        private static IEnumerable<MemberInfo> GetShownMembers(object settings)
        {
            Type type = settings.GetType();
            var members = type.GetFields(MemberFlags).Cast<MemberInfo>().Concat(type.GetProperties(MemberFlags).Where(p => p.GetIndexParameters().Length == 0));
            return members.Where(member =>
            {
                OptionUIMetadataAttribute attribute = GetAttribute(member);
                if (attribute == null)
                {
                    return false;
                }

                object value = GetValue(member, settings);
                return value != null && (attribute.Name != null || value is ISubOptionsCollection) && (IsPublic(member) || type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Any(p => p.PropertyType == value.GetType() && p.GetIndexParameters().Length == 0 && ReferenceEquals(p.GetValue(settings, null), value)));
            });
        }

        private static OptionUIMetadataAttribute GetAttribute(MemberInfo member)
        {
            return (OptionUIMetadataAttribute)member.GetCustomAttributes(typeof(OptionUIMetadataAttribute), false).FirstOrDefault(a => a.GetType() == typeof(OptionUIMetadataAttribute));
        }

        private static object GetValue(MemberInfo member, object settings)
        {
            var field = member as FieldInfo;
            return field != null ? field.GetValue(settings) : ((PropertyInfo)member).GetValue(settings, null);
        }

        private static bool IsPublic(MemberInfo member)
        {
            var field = member as FieldInfo;
            return field != null ? field.IsPublic : ((PropertyInfo)member).GetGetMethod() != null;
        }

        /// <summary>
        /// The key without "Settings" at its end, in words: "CodeMetricsSettings" is "Code Metrics".
        /// </summary>
        private static string GetPageName(string pageKey)
        {
            string name = pageKey.EndsWith("Settings", StringComparison.Ordinal) ? pageKey.Substring(0, pageKey.Length - "Settings".Length) : pageKey;
            return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}
