/*
 * Builds the "Code Style" settings tree. Registration adds the root page, then for each supported
 * language a node page under it and one child page per distinct option group. Each child carries a
 * factory that calls Create with the dialog, the group name, the language's full option list and
 * the language. Priorities from 200 to 1000 in steps of 100 set the order of the language nodes. A
 * separate switch reports which group names provide code previews for each language.
 */
namespace Telerik.JustCode.Formatter.Configuration
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CodeStyleSettings.Css;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.CodeStyleSettings.Html;
    using Telerik.JustCode.CodeStyleSettings.JavaScript;
    using Telerik.JustCode.CodeStyleSettings.Less;
    using Telerik.JustCode.CodeStyleSettings.VB;
    using Telerik.JustCode.CodeStyleSettings.Xaml;
    using Telerik.JustCode.CodeStyleSettings.Xml;
    using Telerik.JustCode.CodeStyleSettings.Razor;
    using Telerik.JustCode.Common;
    using Telerik.JustCode.UserInterface.Configuration;
    using Telerik.JustCode.UserInterface.Configuration.UI;

    using JustCodeLanguage = Telerik.JustCode.Common.Language;

    [Export(typeof(ISettingDescriptorsProvider))]
    public partial class CodeStyleSettingProvider : ISettingDescriptorsProvider
    {
        /// <summary>
        /// The root descriptor has no factory; its PageKey is the parent key that every language
        /// node uses.
        /// </summary>
        private static readonly ConfigurationPageDescriptor codeStylePageDescriptor
            = new ConfigurationPageDescriptor { PageKey = "CODE_STYLE", PageName = "Code Style", PagePriority = 300 };

        public void RegisterSettings(IUserConfigurationService globalConfigurationService, ISharedConfigurationService sharedConfigurationService)
        {
            // The root is registered before any of the descriptors that reference its key as their
            // parent.
            sharedConfigurationService.RegisterConfigurationPage(CodeStyleSettingProvider.codeStylePageDescriptor, true);

            foreach (var pageDescriptor in this.GetPageDescriptors())
            {
                sharedConfigurationService.RegisterConfigurationPage(pageDescriptor, true);
            }
        }
        private IEnumerable<IConfigurationPageDescriptor> GetPageDescriptors()
        {
            // Each language call yields one node page plus its group pages. AddRange enumerates
            // the lazy iterator at once, so all descriptors exist before registration starts.
            List<IConfigurationPageDescriptor> pages = new List<IConfigurationPageDescriptor>();

            // Each call builds a fresh settings instance for that language only to read its option
            // metadata; the page key also becomes the prefix of the group page keys.
            pages.AddRange(this.GetLanguagePageDescriptors(
                "C#CodeStyles",
                "C#",
                new CSharpCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.CSharp,
                200));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "CssCodeStyles",
                "CSS",
                new CssCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.Css,
                300));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "JavaScriptCodeStyles",
                "JavaScript",
                new JavaScriptCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.JavaScript,
                400));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "LessCodeStyles",
                "LESS",
                new LessCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.Less,
                500));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "VBCodeStyles",
                "VB.NET",
                new VBCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.VisualBasic,
                600));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "RazorCodeStyles",
                "Razor",
                new RazorCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.Razor,
                700));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "XmlCodeStyles",
                "XML",
                new XmlCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.Xml,
                800));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "XamlCodeStyles",
                "XAML",
                new XamlCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.Xaml,
                900));

            pages.AddRange(this.GetLanguagePageDescriptors(
                "HtmlCodeStyles",
                "HTML",
                new HtmlCodeStyleSettings().GetAllCodeStyleOptions(),
                JustCodeLanguage.Html,
                1000));

            return pages;
        }

        /// <summary>
        /// Iterator method, so nothing runs until it is enumerated. Example: for C# with groups
        /// "Indentation" and "Spacing", it yields "C#CodeStyles" under "CODE_STYLE" with priority
        /// 200, then "C#CodeStyles/Indentation" and "C#CodeStyles/Spacing" under "C#CodeStyles";
        /// the group pages set no priority.
        /// </summary>
        private IEnumerable<IConfigurationPageDescriptor> GetLanguagePageDescriptors(
            string pageKey,
            string pageName,
            IEnumerable<CodeStyleOptionUIMetadata> options,
            JustCodeLanguage language,
            int pagePriority)
        {
            yield return new ConfigurationPageDescriptor
            {
                PageKey = pageKey,
                PageName = pageName,
                ParentPageKey = CodeStyleSettingProvider.codeStylePageDescriptor.PageKey,
                PagePriority = pagePriority,
            };

            // Distinct turns a group name shared by many options into a single page. Since C# 5
            // each foreach iteration gets its own groupName, so every factory lambda captures its
            // own group rather than the last one. The whole options sequence, not only that
            // group's options, is passed to Create.
            foreach (string groupName in options.Select(o => o.GroupName).Distinct())
            {
                // The factory runs only when the dialog opens the page, so Create and the options
                // it reads are evaluated at that point, not at registration.
                yield return new ConfigurationPageDescriptor(configurationDialog => this.Create(configurationDialog, groupName, options, language))
                {
                    PageKey = pageKey + "/" + groupName,
                    ParentPageKey = pageKey,
                    PageName = groupName,
                };
            }
        }

        /// <summary>
        /// Matches group names exactly and case-sensitively against each language's list. For
        /// example, Css with "Brace Positions" gives true while Css with "Spacing" gives false, and
        /// any language not listed falls to the default case and gets false.
        /// </summary>
        private bool IsPageProvidingCodePreviews(string groupName, JustCodeLanguage language)
        {
            switch (language)
            {
                case JustCodeLanguage.CSharp:
                    return groupName == "Indentation" ||
                           groupName == "Spacing" ||
                           groupName == "New Lines" ||
                           groupName == "Brace Positions" ||
                           groupName == "Wrapping";
                case JustCodeLanguage.VisualBasic:
                    return groupName == "Indentation" ||
                           groupName == "Spacing";
                case JustCodeLanguage.JavaScript:
                    return groupName == "Indentation" ||
                           groupName == "Spacing" ||
                           groupName == "New Lines" ||
                           groupName == "Brace Positions" ||
                           groupName == "Wrapping";
                case JustCodeLanguage.Css:
                    return groupName == "Brace Positions" ||
                           groupName == "New Lines";
                case JustCodeLanguage.Less:
                    return groupName == "New Lines" ||
                           groupName == "Brace Positions";
                case JustCodeLanguage.Razor:
                    return groupName == "New Lines";
                case JustCodeLanguage.Xml:
                    return groupName == "General" ||
                           groupName == "Indentation";
                case JustCodeLanguage.Xaml:
                    return groupName == "General" ||
                           groupName == "Indentation";
                case JustCodeLanguage.Html:
                    return groupName == "General" ||
                           groupName == "Indentation";
                default:
                    return false;
            }
        }
    }
}
