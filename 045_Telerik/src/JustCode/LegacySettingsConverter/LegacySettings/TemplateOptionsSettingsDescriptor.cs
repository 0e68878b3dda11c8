/*
 * Holds code templates per language in TemplateOptions and reads them from XML settings, migrating
 * text saved by older descriptor versions. Text at version 5 or later goes straight to the
 * XmlSerializer base class. Older text is first edited as a string: each ID element gets a fresh
 * GUID and, for version 3 or below, old element names are renamed. The text is then deserialized
 * and merged with the default templates taken from the constructor's default value. A request for
 * "VB.NET" also matches a "VisualBasic.Net" key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.Common;
using Telerik.JustCode.CodeTemplates.Options;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    [DataContract]
    public class TemplateOptions
    {
        /// <summary>
        /// A fresh instance always has a null CodeTemplates, so every new TemplateOptions starts
        /// with the default templates, including one that XmlSerializer creates before reading
        /// data.
        /// </summary>
        public TemplateOptions()
        {
            if (this.CodeTemplates == null)
            {
                this.CodeTemplates = DefaultTemplateDefinitions.GetDefaultTemplates();
            }
        }

        [DataMember]
        public SerializableDictionary<string, TemplateDefinitionList<TemplateDefinition>> CodeTemplates
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the first template in the language's list whose Acronym is set and whose
        /// Acronym.Text equals acronym case-sensitively, or null if none matches. A null acronym
        /// throws once a template with an acronym is reached.
        /// </summary>
        public TemplateDefinition GetTemplate(string language, string acronym)
        {
            TemplateDefinitionList<TemplateDefinition> list = GetTemplates(language);
            foreach (TemplateDefinition template in list)
            {
                if (template.Acronym != null && acronym.Equals(template.Acronym.Text))
                {
                    return template;
                }
            }

            return null;
        }

        /// <summary>
        /// number is a zero-based position. With 3 templates, 0 to 2 return a template and 3
        /// returns null, while a negative number reaches the indexer and throws.
        /// </summary>
        public TemplateDefinition GetCodeMenuTemplate(string language, int number)
        {
            TemplateDefinitionList<TemplateDefinition> list = this.GetTemplates(language);
            if (number >= list.Count)
            {
                return null;
            }

            return list[number];
        }

        public TemplateDefinitionList<TemplateDefinition> GetTemplates(string language)
        {
            string otherLanguge = language == "VB.NET" ? "VisualBasic.Net" : language;
            // When neither key exists, the new empty list is not stored in CodeTemplates, so
            // anything added to it is lost. Callers that add templates create the key first. A
            // stored null list, by contrast, is replaced under its own key so later additions
            // persist.
            if (!this.CodeTemplates.ContainsKey(language) && !this.CodeTemplates.ContainsKey(otherLanguge))
            {
                return new TemplateDefinitionList<TemplateDefinition>();
            }

            TemplateDefinitionList<TemplateDefinition> templates;
            if (this.CodeTemplates.TryGetValue(language, out templates))
            {
                if (templates == null)
                {
                    templates = new TemplateDefinitionList<TemplateDefinition>();
                    this.CodeTemplates[language] = templates;
                }
            }
            else if (this.CodeTemplates.TryGetValue(otherLanguge, out templates))
            {
                if (templates == null)
                {
                    templates = new TemplateDefinitionList<TemplateDefinition>();
                    this.CodeTemplates[otherLanguge] = templates;
                }
            }

            return templates;
        }
    }

    internal class TemplateOptionsSettingsDescriptor : SerializableSettingDescriptor<TemplateOptions>
    {
        private const int DescriptorVersion = 5;

        /// <summary>
        /// Default template lists by language, taken from defaultValue in the constructor. The
        /// migration steps match against these lists and add their entries to the loaded settings.
        /// </summary>
        private readonly SerializableDictionary<string, TemplateDefinitionList<TemplateDefinition>> defaultTemplates;

        public override bool SerializeOnClone
        {
            get
            {
                return true;
            }
        }

        public override int Version
        {
            get
            {
                return DescriptorVersion;
            }
        }

        public TemplateOptionsSettingsDescriptor(string key, string category, TemplateOptions defaultValue)
            : base(key, category, defaultValue)
        {
            this.defaultTemplates = defaultValue.CodeTemplates;
        }

        /// <summary>
        /// Version 5 or higher skips migration, and version 4 or lower is migrated; both paths end
        /// in the same base XML reader.
        /// </summary>
        public override Setting CreateSetting(string settingString, int version)
        {
            if (DescriptorVersion > version)
            {
                return this.ConvertFromOlderVersionSettings(settingString, version);
            }

            return base.CreateSetting(settingString, version);
        }

        /// <summary>
        /// The string edits run before deserializing because they work on raw XML text; the object
        /// merges run after. Version 1 gets new IDs and renamed tags, then the default templates
        /// are merged in and acronyms refreshed. Version 2 gets new IDs, renamed tags, refreshed
        /// acronyms and the VB merge. Version 3 gets new IDs, renamed tags and the VB merge.
        /// Version 4 gets only new IDs and the VB merge.
        /// </summary>
        private Setting ConvertFromOlderVersionSettings(string settingString, int version)
        {
            settingString = this.ReplaceIntegerIdsWithGuid(settingString);
            if (version <= 3)
            {
                settingString = RenameTypesForVersion4(settingString);
            }

            Setting<TemplateOptions> setting = (Setting<TemplateOptions>)base.CreateSetting(settingString, version);
            if (version <= 1)
            {
                this.ConvertFromVersionOne(setting);
            }

            if (version <= 2)
            {
                this.ConvertFromVersionTwo(setting);
            }

            if (version > 1 && version <= 4)
            {
                this.AddNewVBTemplatesFromDefault(setting);
            }

            return setting;
        }

        /// <summary>
        /// Exact text replacement, so a tag written with attributes or inner spaces is not renamed.
        /// </summary>
        private static string RenameTypesForVersion4(string settingString)
        {
            string result = settingString
                .Replace("</ArrayOfCodeTemplate>", "</ArrayOfTemplateDefinition>")
                .Replace("<ArrayOfCodeTemplate>", "<ArrayOfTemplateDefinition>")
                .Replace("</CodeTemplate>", "</TemplateDefinition>")
                .Replace("<CodeTemplate>", "<TemplateDefinition>");
            return result;
        }

        private void ConvertFromVersionOne(Setting<TemplateOptions> setting)
        {
            this.AddNewTemplatesFromDefault(setting);
        }

        private void ConvertFromVersionTwo(Setting<TemplateOptions> setting)
        {
            this.UpdateTemplateAcronymsFromDefault(setting);
        }

        /// <summary>
        /// For each default language, makes sure the settings hold a list, then matches each
        /// default template to a stored one with the same Text. A match takes the default's ID and
        /// Acronym, and an unmatched default is appended. For example, with stored texts A and B
        /// and default texts A and C, A gets the default ID and acronym, C is added and B is left
        /// unchanged.
        /// </summary>
        private void AddNewTemplatesFromDefault(Setting<TemplateOptions> setting)
        {
            foreach (string language in this.defaultTemplates.Keys)
            {
                // The key must exist before GetTemplates is called, since for a missing key it
                // returns a list that is not stored.
                if (!setting.Value.CodeTemplates.ContainsKey(language) && !setting.Value.CodeTemplates.ContainsKey(language == "VB.NET" ? "VisualBasic.Net" : language))
                {
                    setting.Value.CodeTemplates[language] = new TemplateDefinitionList<TemplateDefinition>();
                }

                List<TemplateDefinition> settingTemplates = setting.Value.GetTemplates(language);
                if (this.defaultTemplates[language] != null)
                {
                    foreach (TemplateDefinition defaultTemplate in this.defaultTemplates[language])
                    {
                        int index = this.FindTemplateIndexByText(defaultTemplate, settingTemplates);
                        if (index != -1)
                        {
                            settingTemplates[index].ID = defaultTemplate.ID;
                            settingTemplates[index].Acronym = defaultTemplate.Acronym;
                        }
                        else
                        {
                            settingTemplates.Add(defaultTemplate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only appends VB.NET default templates whose Text is missing; stored VB templates keep
        /// their own IDs and acronyms.
        /// </summary>
        private void AddNewVBTemplatesFromDefault(Setting<TemplateOptions> setting)
        {
            if (!setting.Value.CodeTemplates.ContainsKey("VB.NET") && !setting.Value.CodeTemplates.ContainsKey("VisualBasic.Net"))
            {
                setting.Value.CodeTemplates["VB.NET"] = new TemplateDefinitionList<TemplateDefinition>();
            }

            List<TemplateDefinition> settingTemplates = setting.Value.GetTemplates("VB.NET");
            if (this.defaultTemplates["VB.NET"] != null)
            {
                foreach (TemplateDefinition defaultTemplate in this.defaultTemplates["VB.NET"])
                {
                    int index = this.FindTemplateIndexByText(defaultTemplate, settingTemplates);
                    if (index == -1)
                    {
                        settingTemplates.Add(defaultTemplate);
                    }
                }
            }
        }

        /// <summary>
        /// Copies only Acronym onto stored templates that share a default's Text, and adds nothing.
        /// For a language missing from the settings, GetTemplates returns an unstored empty list,
        /// so nothing changes there.
        /// </summary>
        private void UpdateTemplateAcronymsFromDefault(Setting<TemplateOptions> setting)
        {
            foreach (string language in this.defaultTemplates.Keys)
            {
                List<TemplateDefinition> settingTemplates = setting.Value.GetTemplates(language);
                if (this.defaultTemplates[language] != null)
                {
                    foreach (TemplateDefinition defaultTemplate in this.defaultTemplates[language])
                    {
                        int index = this.FindTemplateIndexByText(defaultTemplate, settingTemplates);
                        if (index != -1)
                        {
                            settingTemplates[index].Acronym = defaultTemplate.Acronym;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A linear search that returns the first index whose Text equals the default's by ==, or
        /// -1; later stored templates with the same Text are never matched.
        /// </summary>
        private int FindTemplateIndexByText(TemplateDefinition defaultTemplate, List<TemplateDefinition> settingTemplates)
        {
            for (int i = 0; i < settingTemplates.Count; i++)
            {
                TemplateDefinition template = settingTemplates[i];
                if (defaultTemplate.Text == template.Text)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Replaces the content of each &lt;ID&gt;…&lt;/ID&gt; element with a new GUID, even when
        /// two elements held the same old value. For "a&lt;ID&gt;7&lt;/ID&gt;b", idStart is 1 so
        /// "a&lt;ID&gt;" is copied, idEnd is 6, a GUID is appended, no "&lt;ID&gt;" follows index
        /// 6, and the tail "&lt;/ID&gt;b" is copied.
        /// </summary>
        private string ReplaceIntegerIdsWithGuid(string settingsString)
        {
            string result = string.Empty;
            int idStart = settingsString.IndexOf("<ID>");
            int idEnd = 0;
            while (idStart != -1)
            {
                // The +4 is the length of "<ID>", so the opening tag is copied along with the text
                // before it.
                result += settingsString.Substring(idEnd, idStart - idEnd + 4);
                idEnd = settingsString.IndexOf("</ID>", idStart);
                if (idEnd != -1)
                {
                    result += Guid.NewGuid();
                }
                else
                {
                    result += settingsString.Substring(idStart, settingsString.Length - idStart);
                    return result;
                }

                idStart = settingsString.IndexOf("<ID>", idEnd);
            }

            result += settingsString.Substring(idEnd, settingsString.Length - idEnd);
            return result;
        }
    }
}
