/*
 * Reads and writes template definition lists as XML, with one child element per definition, named
 * after the definition type. ReadXml takes the version attributes from the list element and hands
 * each matching child to ReadTemplateDefinitionElement. That method walks the child's nodes, sends
 * elements to ReadElementNode, and then upgrades older structure versions through
 * UpdateOldTemplateDefinitionInfo. WriteXml emits the same attributes and element layout, so the
 * reading and writing sides must change together. File descriptions are built step by step: each
 * FileDescription start tag adds an entry, and the fields and CDATA that follow fill the last
 * entry.
 */
namespace Telerik.JustCode.CodeTemplates.Options
{
    using System;
    using System.Linq;
    using System.Xml;

    using Telerik.JustCode.Common;
    using Telerik.JustCode.TemplateParser;

    /// <summary>
    /// Handles the read and write of a template list
    /// </summary>
    internal static class TemplateDefinitionListSerializer
    {
        // XML Tag/Attribute Name
        private const string CurrentTemplateStructureVersionAttributeName = "CurrentTemplateStructureVersion";
        /// <summary>
        /// Holds the definitions version. It is written as an attribute named "CurrentVersion", and
        /// on read it is copied into each definition's Version.
        /// </summary>
        private const string CurrentTemplateDefinitionsVersionAttributeName = "CurrentVersion";
        private const string TextElementName = "Text";
        private const string AcronymElementName = "Acronym";
        private const string IdElementName = "ID";
        private const string DescriptionElementName = "Description";
        private const string TypeElementName = "Type";
        private const string AvailabilityElementName = "Availability";
        private const string ScopeElementName = "Scope";
        private const string ScopesElementName = "Scopes";
        private const string LanguageElementName = "Language";
        private const string FileDescriptionsElementName = "FileDescriptions";
        private const string FileDescriptionElementName = "FileDescription";
        private const string DefaultFileNameElementName = "DefaultFileName";
        private const string DefaultLocationElementName = "DefaultLocation";
        private const string ContentLanguageElementName = "ContentLanguage";

        /// <summary>
        /// Reads template definitions
        /// </summary>
        /// <typeparam name="T">Definition type</typeparam>
        /// <param name="reader">Xml reader</param>
        /// <returns>The templates</returns>
        public static TemplateDefinitionList<T> ReadXml<T>(XmlReader reader) where T : TemplateDefinitionBase, new()
        {
            var result = new TemplateDefinitionList<T>();
            var currentTemplateStructureVersion = 0;
            var currentTemplateDefinitionsVersion = 0;
            // Both attributes are optional. A missing or unparseable value leaves the matching
            // local at 0, because int.TryParse writes 0 to its out argument on failure, and that 0
            // is what the definitions are read with.
            if (reader.HasAttributes)
            {
                var versionValue = reader.GetAttribute(CurrentTemplateDefinitionsVersionAttributeName);
                if (!string.IsNullOrEmpty(versionValue) && int.TryParse(versionValue, out currentTemplateDefinitionsVersion))
                {
                    result.CurrentTemplateDefinitionsVersion = currentTemplateDefinitionsVersion;
                }

                var structureVersion = reader.GetAttribute(CurrentTemplateStructureVersionAttributeName);
                if (!string.IsNullOrEmpty(structureVersion))
                {
                    if (int.TryParse(structureVersion, out currentTemplateStructureVersion))
                    {
                        result.CurrentTemplateStructureVersion = currentTemplateStructureVersion;
                    }
                }
                else
                {
                    // A list without the structure attribute counts as structure version 0. That
                    // selects the integer ID handling in ReadElementNode and the type inference in
                    // UpdateOldTemplateDefinitionInfo.
                    result.CurrentTemplateStructureVersion = 0;
                }
            }

            // A self-closing list element has no EndElement of its own, so the loop below would
            // only stop at a later end tag outside the list; reading past the element finishes the
            // list here.
            if (reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement)
            {
                reader.Read(); // Empty root element
                return result;
            }

            string elementName = typeof(T).Name;
            // The first pass steps off the list's start tag through the else branch. The loop ends
            // at the first EndElement it meets, and that is the list's own end tag only because
            // ReadTemplateDefinitionElement reads each definition element through its end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == elementName)
                {
                    var templateDefinition = TemplateDefinitionListSerializer.ReadTemplateDefinitionElement<T>(reader, currentTemplateStructureVersion, currentTemplateDefinitionsVersion);
                    if (templateDefinition != null)
                    {
                        result.Add(templateDefinition);
                    }
                }
                else
                {
                    reader.Read();
                }
            }

            // Consumes the list's end tag so the caller continues after the list.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.Read(); // End
            }
            return result;
        }

        private static T ReadTemplateDefinitionElement<T>(XmlReader reader, int currentTemplateStructureVersion, int currentTemplateDefinitionVersion) where T : TemplateDefinitionBase, new()
        {
            var templateDefinition = new T();
            var elementName = typeof(T).Name;
            try
            {
                // Every definition gets the list's definitions version, or 0 when the attribute
                // was missing or unparseable.
                templateDefinition.Version = currentTemplateDefinitionVersion;

                // Moves off the definition's start tag so the loop sees only its content.
                reader.Read();
                bool exit = false;
                while (!exit)
                {
                    switch (reader.NodeType)
                    {
                        // For TemplateDefinition the body is CDATA placed directly in the
                        // definition element. For FileTemplateDefinition it sits inside a
                        // FileDescription element, so it goes to the description that
                        // ReadElementNode added most recently.
                        case XmlNodeType.CDATA:
                            if (templateDefinition is TemplateDefinition)
                            {
                                (templateDefinition as TemplateDefinition).Text = reader.Value;
                            }
                            else if (templateDefinition is FileTemplateDefinition)
                            {
                                (templateDefinition as FileTemplateDefinition).FileDescriptions.Last().Text = reader.Value;
                            }

                            reader.Read();
                            break;

                        // ReadElementNode advances the reader itself, either past the whole
                        // element or into its children.
                        case XmlNodeType.Element:
                            ReadElementNode<T>(reader, templateDefinition, currentTemplateStructureVersion);
                            break;

                        // End tags of nested elements such as Acronym, Scope or FileDescription
                        // are stepped over. Only the definition's own end tag stops the loop, and
                        // it is consumed so ReadXml resumes at the next sibling.
                        case XmlNodeType.EndElement:
                            if (reader.Name == elementName)
                            {
                                exit = true;
                            }

                            reader.Read();
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }

                // Runs only after all fields are read, because matching against the defaults uses
                // the finished definition and type inference reads its Text.
                UpdateOldTemplateDefinitionInfo(templateDefinition, currentTemplateStructureVersion);
            }
            catch (Exception ex)
            {
                // Read errors, such as a malformed Guid or an unknown Type name, are only logged;
                // the partly filled definition is still returned to ReadXml.
                Logger.LogSilently(ex);
            }

            return templateDefinition;
        }

        private static void ReadElementNode<T>(XmlReader reader, T definition, int currentTemplateStructureVersion)
            where T : TemplateDefinitionBase
        {
            // Each case moves the reader past what it handled. Cases that read element content end
            // past the end tag, while FileDescription and the default case only step into the
            // element, so its children arrive here one by one on later calls.
            string elementName = reader.Name;

            switch (elementName)
            {
                case AcronymElementName:
                    // The acronym text sits in a nested Text element. After it is read, the reader
                    // is on Acronym's end tag, which the caller's loop skips.
                    reader.ReadToDescendant(TextElementName);
                    definition.Acronym = new TemplateAcronym(reader.ReadElementContentAsString());
                    break;

                case IdElementName:
                    // Structure version 0 stored an integer ID. It is read only to move past the
                    // element and is never assigned, so ID keeps the value new T() gave it.
                    if (currentTemplateStructureVersion < 1)
                    {
                        // ID is string now. In old templates it is int
                        var id = reader.ReadElementContentAsInt();
                    }
                    else
                    {
                        var uid = reader.ReadElementContentAsString();
                        // Expects the "D" form written by WriteTemplateDefinitionElement;
                        // Guid.Parse throws on anything malformed, and the caller's catch logs it.
                        definition.ID = Guid.Parse(uid);
                    }

                    break;

                case DescriptionElementName:
                    definition.Description = reader.ReadElementContentAsString();
                    break;

                case TypeElementName:
                    var strType = reader.ReadElementContentAsString();
                    // Enum.Parse takes the name written by TemplateTypes.ToString() and throws on
                    // an unknown name.
                    definition.Type = (TemplateTypes)Enum.Parse(typeof(TemplateTypes), strType);
                    break;

                case ScopeElementName:
                    // A Scope holds a Language element and an optional Scopes element.
                    // ReadElementContentAsString leaves the reader right after Language, so
                    // whitespace between the two must be skipped before checking for Scopes.
                    reader.ReadToDescendant(LanguageElementName);
                    string lang = reader.ReadElementContentAsString();
                    while (reader.NodeType == XmlNodeType.Whitespace)
                    {
                        reader.Read(); // Skip whitespace.
                    }

                    // When Scopes is absent, which is what the writer produces for the default
                    // value, the scope stays None. If parsing fails, Enum.TryParse sets it to the
                    // enum's default.
                    TemplateScopes scope = TemplateScopes.None;
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == ScopesElementName)
                    {
                        string scopeContent = reader.ReadElementContentAsString();
                        Enum.TryParse(scopeContent, out scope);
                    }

                    // Availability exists only on TemplateDefinition; for other definition types
                    // the scope is read and dropped.
                    if (definition is TemplateDefinition)
                    {
                        (definition as TemplateDefinition).Availability.Add(new TemplateScope(lang, scope));
                    }

                    break;

                case FileDescriptionElementName:
                    // A FileDescription start tag opens a new entry. reader.Read() then steps
                    // inside, so the DefaultFileName, DefaultLocation, ContentLanguage and CDATA
                    // nodes that follow fill that entry through Last().
                    if ((definition as FileTemplateDefinition).FileDescriptions == null)
                    {
                        (definition as FileTemplateDefinition).FileDescriptions = new System.Collections.Generic.List<FileTemplateDescription>();
                    }

                    (definition as FileTemplateDefinition).FileDescriptions.Add(new FileTemplateDescription());
                    reader.Read();
                    break;

                // This case and the two below rely on an enclosing FileDescription element having
                // already added an entry.
                case DefaultFileNameElementName:
                    (definition as FileTemplateDefinition).FileDescriptions.Last().DefaultFileName = reader.ReadElementContentAsString();
                    break;

                case DefaultLocationElementName:
                    (definition as FileTemplateDefinition).FileDescriptions.Last().DefaultLocation = reader.ReadElementContentAsString();
                    break;

                case ContentLanguageElementName:
                    (definition as FileTemplateDefinition).FileDescriptions.Last().ContentLanguage = reader.ReadElementContentAsString();
                    break;

                case TextElementName:
                    if (definition is TemplateDefinition)
                    {
                        var textTemplateDefinition = definition as TemplateDefinition;
                        // Only text from a Text element is newline-normalized; CDATA text is
                        // stored exactly as read.
                        textTemplateDefinition.Text = TemplateDefinitionListSerializer.NormalizeNewLines(reader.ReadElementContentAsString());
                    }

                    break;
                default:
                    // Unknown elements and wrappers such as Availability and FileDescriptions are
                    // entered rather than skipped, so their children reach this method one at a
                    // time.
                    reader.Read();
                    break;
            }
        }

        /// <summary>
        /// Example: "a\nb\r\nc" becomes "a\r\nb\r\r\nc" after the first Replace and "a\r\nb\r\nc"
        /// after the second. A lone "\r" is left alone, and a "\r\r\n" already in the text also
        /// collapses to "\r\n".
        /// </summary>
        private static string NormalizeNewLines(string text)
        {
            string normalizedText = text.Replace("\n", "\r\n"); // Replaces the lone \n
            normalizedText = normalizedText.Replace("\r\r\n", "\r\n"); // Fixes the bad replace above
            return normalizedText;
        }

        private static void UpdateOldTemplateDefinitionInfo<T>(T definition, int currentTemplateStructureVersion)
            where T : TemplateDefinitionBase, new()
        {
            // Definitions already at the current structure version are left as read.
            if (definition != null && currentTemplateStructureVersion != DefaultTemplateDefinitions.CurrentTemplateStructureVersion)
            {
                // A matching built-in default supplies the upgraded data. Only when none matches
                // is version 0 handled by the inference below.
                var defaultTemplateDefinition = DefaultTemplateDefinitions.FindDefaultTemplateDefinition<T>(definition, currentTemplateStructureVersion);
                if (defaultTemplateDefinition != null)
                {
                    definition.UpdateDataFromTemplate(defaultTemplateDefinition, currentTemplateStructureVersion);
                }
                else
                {
                    if (currentTemplateStructureVersion == 0)
                    {
                        if (typeof(T) == typeof(TemplateDefinition))
                        {
                            // Surround is tested before File, so text that both checks accept
                            // becomes Surround.
                            if (TemplateSyntaxProcessor.IsSurroundTemplate((definition as TemplateDefinition).Text))
                            {
                                definition.Type = TemplateTypes.Surround;
                            }
                            else if (TemplateSyntaxProcessor.IsFileTemplate((definition as TemplateDefinition).Text))
                            {
                                definition.Type = TemplateTypes.File;
                            }
                            else
                            {
                                definition.Type = TemplateTypes.Insert;
                            }
                        }
                        else if (typeof(T) == typeof(FileTemplateDefinition))
                        {
                            // File template definitions always get the File type here.
                            definition.Type = TemplateTypes.File;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes template definitions
        /// </summary>
        /// <typeparam name="T">Definition type</typeparam>
        /// <param name="writer">Xml writer</param>
        /// <param name="templateDefinitions">Templates</param>
        public static void WriteXml<T>(XmlWriter writer, TemplateDefinitionList<T> templateDefinitions)
            where T : TemplateDefinitionBase
        {
            // The attributes go on the element the caller has already started, before any child
            // content; ReadXml reads them back from that same element.
            writer.WriteAttributeString(CurrentTemplateDefinitionsVersionAttributeName, templateDefinitions.CurrentTemplateDefinitionsVersion.ToString());
            writer.WriteAttributeString(CurrentTemplateStructureVersionAttributeName, templateDefinitions.CurrentTemplateStructureVersion.ToString());

            foreach (var item in templateDefinitions)
            {
                TemplateDefinitionListSerializer.WriteTemplateDefinitionElement<T>(writer, item);
            }
        }

        private static void WriteTemplateDefinitionElement<T>(XmlWriter writer, T templateDefinition)
            where T : TemplateDefinitionBase
        {
            // The element name is the name of T, which ReadXml compares against to find
            // definitions, so renaming the type changes the stored format.
            var elementName = typeof(T).Name;

            try
            {
                writer.WriteStartElement(elementName);

                if (templateDefinition.Acronym != null)
                {
                    writer.WriteStartElement(AcronymElementName);
                    writer.WriteElementString(TextElementName, templateDefinition.Acronym.Text);
                    writer.WriteEndElement();
                }

                // Format "D" gives the hyphenated 36-character form that Guid.Parse reads back.
                writer.WriteElementString(IdElementName, templateDefinition.ID.ToString("D"));
                // An empty description or a default type is omitted; on read these then keep the
                // values from new T().
                if (!string.IsNullOrEmpty(templateDefinition.Description))
                {
                    writer.WriteElementString(DescriptionElementName, templateDefinition.Description);
                }

                if (templateDefinition.Type != default(TemplateTypes))
                {
                    writer.WriteElementString(TypeElementName, templateDefinition.Type.ToString());
                }

                if (templateDefinition is TemplateDefinition)
                {
                    var definition = templateDefinition as TemplateDefinition;
                    // A null or empty Availability writes no Availability element at all.
                    if (definition.Availability != null && definition.Availability.Count > 0)
                    {
                        writer.WriteStartElement(AvailabilityElementName);
                        foreach (var lang in definition.Availability)
                        {
                            writer.WriteStartElement(ScopeElementName);
                            writer.WriteElementString(LanguageElementName, lang.Language);
                            if (lang.Scopes != default(TemplateScopes))
                            {
                                writer.WriteElementString(ScopesElementName, lang.Scopes.ToString());
                            }

                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                    }

                    // The body is written as CDATA directly inside the definition element, where
                    // the CDATA case in ReadTemplateDefinitionElement picks it up.
                    writer.WriteCData(definition.Text);
                }
                else if (templateDefinition is FileTemplateDefinition)
                {
                    TemplateDefinitionListSerializer.WriteFileTemplateDescriptions(writer, templateDefinition as FileTemplateDefinition);
                }

                writer.WriteEndElement();
            }
            catch (Exception ex)
            {
                // Write errors are logged, and WriteXml still goes on to the remaining
                // definitions.
                Logger.LogException(ex);
            }
        }

        private static void WriteFileTemplateDescriptions(XmlWriter writer, FileTemplateDefinition fileTemplateDefinition)
        {
            // The FileDescriptions wrapper is written only when there is at least one description.
            if (fileTemplateDefinition != null && fileTemplateDefinition.FileDescriptions != null && fileTemplateDefinition.FileDescriptions.Count > 0)
            {
                writer.WriteStartElement(FileDescriptionsElementName);
                foreach (var fileDescription in fileTemplateDefinition.FileDescriptions)
                {
                    writer.WriteStartElement(FileDescriptionElementName);

                    if (!string.IsNullOrEmpty(fileDescription.DefaultFileName))
                    {
                        writer.WriteElementString(DefaultFileNameElementName, fileDescription.DefaultFileName);
                    }

                    if (!string.IsNullOrEmpty(fileDescription.DefaultLocation))
                    {
                        writer.WriteElementString(DefaultLocationElementName, fileDescription.DefaultLocation);
                    }

                    if (!string.IsNullOrEmpty(fileDescription.ContentLanguage))
                    {
                        writer.WriteElementString(ContentLanguageElementName, fileDescription.ContentLanguage);
                    }

                    // The CDATA comes after the field elements and inside FileDescription, so the
                    // reader assigns it to the description it just added.
                    if (!string.IsNullOrEmpty(fileDescription.Text))
                    {
                        writer.WriteCData(fileDescription.Text);
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }
    }
}
