/*
 * Holds the user's code-template and file-template collections plus four expansion switches, and
 * is exported through MEF as an IUserSettingsObject. Lookup methods filter CodeTemplates by the
 * language named in each template's Availability scopes, or FileTemplates by each file
 * description's ContentLanguage. Six per-language views over CodeTemplates are created lazily on
 * first read. ReadXml first replaces both template options with new ones, then walks the child
 * elements: known names fill the matching member, and any other name is treated as a legacy
 * per-language group that RedistributeLegacyTemplates merges into the two collections. WriteXml
 * emits the element names ReadXml expects, and Equals and GetHashCode cover the same six members,
 * leaving the cached views out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.Settings.UI;
using Telerik.JustCode.Settings;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.CodeTemplates.Options
{
    /// <summary>
    /// Provides settings for code templates;
    /// </summary>
    [XmlRoot( Namespace = "" )]
    [Export( typeof ( Telerik.JustCode.Settings.IUserSettingsObject ) )]
    public class TemplateSettings : IUserSettingsObject, IXmlSerializable, IEquatable<TemplateSettings>
    {

        /// <summary>
        /// These element names are shared by ReadXml and WriteXml, so renaming one stops previously
        /// saved settings from being read back into that member.
        /// </summary>
        private const string CodeTemplatesSerializationGroup = "CodeTemplates";
        private const string FileTemplatesSerializationGroup = "FileTemplates";
        private const string AcronymExpansionTriggerSerializationName = "TemplateAcronymExpansionTrigger";
        private const string ShowSuggestionsSerializationName = "ShowSuggestionsInTemplates";
        private const string EnableAcronymExpansionSerializationName = "EnableAcronymExpansion";
        private const string ShowInVASerializationName = "ShowCodeTemplatesInVisualAidMenu";

        /// <summary>
        /// Starts out holding the built-in default code templates, but ReadXml swaps in a new
        /// TemplateOption, so after loading only what was saved (plus merged legacy templates) is
        /// present.
        /// </summary>
        [OptionUIMetadata( "CodeTemplates" )]
        public TemplateOption<TemplateDefinition> CodeTemplates = new TemplateOption<TemplateDefinition>
            {
                Value = new TemplateDefinitionList<TemplateDefinition>( DefaultTemplateDefinitions.AllDefaultCodeTemplates )
            };

        /// <summary>
        /// Seeded with the default file templates; like CodeTemplates, it is replaced wholesale
        /// when ReadXml runs.
        /// </summary>
        [OptionUIMetadata( "FileTemplates" )]
        [DataMember]
        public TemplateOption<FileTemplateDefinition> FileTemplates = new TemplateOption<FileTemplateDefinition>
            {
                Value = new TemplateDefinitionList<FileTemplateDefinition>( DefaultTemplateDefinitions.AllDefaultFileTemplates )
            };

        // Page modified properties
        [OptionUIMetadata( "C#CodeTemplates" )]
        [DataMember]
        public CodeTemplatesByLanguageOption CSPageModifiedOption
        {
            // Built once, from whatever CodeTemplates holds at the first read and the language
            // name "C#", then cached in cSPageModifiedOption; there is no setter, so later reads
            // return the same object.
            get
            {
                if ( this.cSPageModifiedOption == null )
                {
                    this.cSPageModifiedOption = new CodeTemplatesByLanguageOption( this.CodeTemplates, "C#" );
                }
                
                return this.cSPageModifiedOption;
            }
        }

        [OptionUIMetadata( "VB.NETCodeTemplates" )]
        [DataMember]
        public CodeTemplatesByLanguageOption VBPageModifiedOption
        {
            // Same lazy pattern as the C# view, keyed on "VB.NET".
            get
            {
                if ( this.vBPageModifiedOption == null )
                {
                    this.vBPageModifiedOption = new CodeTemplatesByLanguageOption( this.CodeTemplates, "VB.NET" );
                }

                return this.vBPageModifiedOption;
            }
        }

        [OptionUIMetadata( "JavaScriptCodeTemplates" )]
        [DataMember]
        public CodeTemplatesByLanguageOption JSPageModifiedOption
        {
            // Same lazy pattern, keyed on "JavaScript".
            get
            {
                if ( this.jSPageModifiedOption == null )
                {
                    this.jSPageModifiedOption = new CodeTemplatesByLanguageOption( this.CodeTemplates, "JavaScript" );
                }

                return this.jSPageModifiedOption;
            }
        }

        [OptionUIMetadata( "HTMLCodeTemplates" )]
        [DataMember]
        public CodeTemplatesByLanguageOption HtmlPageModifiedOption
        {
            // Same lazy pattern, keyed on "HTML".
            get
            {
                if ( this.htmlPageModifiedOption == null )
                {
                    this.htmlPageModifiedOption = new CodeTemplatesByLanguageOption( this.CodeTemplates, "HTML" );
                }

                return this.htmlPageModifiedOption;
            }
        }

        [OptionUIMetadata( "CSSCodeTemplates" )]
        [DataMember]
        public CodeTemplatesByLanguageOption CssPageModifiedOption
        {
            // Same lazy pattern, keyed on "CSS".
            get
            {
                if ( this.cssPageModifiedOption == null )
                {
                    this.cssPageModifiedOption = new CodeTemplatesByLanguageOption( this.CodeTemplates, "CSS" );
                }

                return this.cssPageModifiedOption;
            }
        }

        [OptionUIMetadata( "LESSCodeTemplates" )]
        [DataMember]
        public CodeTemplatesByLanguageOption LessPageModifiedOption
        {
            // Same lazy pattern, keyed on "LESS".
            get
            {
                if ( this.lessPageModifiedOption == null )
                {
                    this.lessPageModifiedOption = new CodeTemplatesByLanguageOption( this.CodeTemplates, "LESS" );
                }

                return this.lessPageModifiedOption;
            }
        }

        /// <summary>
        /// The enum value converts implicitly into the option, giving ShiftSpace as the default;
        /// ReadXml later changes this object's Value in place instead of replacing it.
        /// </summary>
        [OptionUIMetadata( "CodeTemplates", "Acronym Expansion Hotkey" )]
        [DataMember]
        public EnumSettingsOption<TemplateExpansionShortcut> TemplateAcronymExpansionTrigger = TemplateExpansionShortcut.ShiftSpace;

        /// <summary>
        /// Unlike the trigger option, the three bool options are replaced with new instances when
        /// ReadXml finds their elements.
        /// </summary>
        [OptionUIMetadata( "CodeTemplates", "Show suggestions in Code Templates" )]
        [DataMember]
        public BoolSettingsOption ShowSuggestionsInTemplates = ( BoolSettingsOption )true;

        [OptionUIMetadata( "CodeTemplates", "Enable Code Templates" )]
        [DataMember]
        public BoolSettingsOption EnableAcronymExpansion = ( BoolSettingsOption )true;

        /// <summary>
        /// The only switch that defaults to off.
        /// </summary>
        [OptionUIMetadata( "CodeTemplates", "Show Code Templates in the Visual Aid menu" )]
        [DataMember]
        public BoolSettingsOption ShowCodeTemplatesInVisualAidMenu = ( BoolSettingsOption )false;
        
        /// <summary>
        /// Backing fields for the per-language views; each stays null until its property is first
        /// read.
        /// </summary>
        private CodeTemplatesByLanguageOption cSPageModifiedOption;
        private CodeTemplatesByLanguageOption vBPageModifiedOption;
        private CodeTemplatesByLanguageOption jSPageModifiedOption;
        private CodeTemplatesByLanguageOption htmlPageModifiedOption;
        private CodeTemplatesByLanguageOption cssPageModifiedOption;
        private CodeTemplatesByLanguageOption lessPageModifiedOption;

        /// <summary>
        /// Dispatches on the exact type of T, so a type derived from TemplateDefinition or
        /// FileTemplateDefinition gets an empty sequence. The query is deferred: it runs when the
        /// caller enumerates it and reflects the list's contents at that moment. Templates with
        /// null Availability or FileDescriptions are skipped. For example, T =
        /// FileTemplateDefinition with language "CSS" yields every file template that has at least
        /// one description whose ContentLanguage is "CSS".
        /// </summary>
        public IEnumerable<T> GetTemplatesByLanguage<T>( string language ) where T : TemplateDefinitionBase
        {
            var templateType = typeof( T );
            if ( templateType == typeof( TemplateDefinition ) )
            {
                var templatesByLanguage = this.CodeTemplates.Value.Where( x => x.Availability != null && x.Availability.Any( y => y.Language == language ) );
                // Cast<T> is needed because the compiler cannot know T is TemplateDefinition; the
                // type check above guarantees each cast succeeds.
                return templatesByLanguage.Cast<T>();
            }

            if ( templateType == typeof( FileTemplateDefinition ) )
            {
                var templateByLanguage = FileTemplates.Value.Where( x => x.FileDescriptions != null && x.FileDescriptions.Any( y => y.ContentLanguage == language ) );
                return templateByLanguage.Cast<T>();
            }

            return Enumerable.Empty<T>();
        }

        /// <summary>
        /// Gets the <see cref="TemplateDefinition"/>  with <see cref="TemplateDefinition.Acronym"/>
        /// equal to <paramref name="acronym"/> and non empty 
        /// <see cref="TemplateDefinition.FilesMetadata"/> for the current language. If no such CodeTemplate is found returns null.
        /// </summary>
        public TemplateDefinition GetCodeTemplateDefinition(string language, string acronym)
        {
            // The acronym must not be null, since Trim is called on it; an empty or
            // whitespace-only acronym returns null without searching.
            if (string.IsNullOrEmpty(acronym.Trim()))
                return null;

            // Matching on the acronym text uses string.Equals, so it is case-sensitive, and the
            // first template in list order that is also available for the language wins.
            TemplateDefinition codeTemplate = this.CodeTemplates.Value.FirstOrDefault(
                x =>
                    x.Acronym != null && x.Acronym.Text.Equals(acronym) && x.Availability != null &&
                    x.Availability.Any(y => y.Language == language));
            
            return codeTemplate;
        }

        /// <summary>
        /// Gets the <see cref="TemplateDefinitionBase"/>  with <see cref="TemplateDefinitionBase.ID"/>
        /// equal to <paramref name="id"/> for the current programming/markup language.
        /// If no such CodeTemplate is found returns null.
        /// </summary>
        public T GetTemplateById<T>(Guid id) where T : TemplateDefinitionBase
        {
            // Uses the same exact-type dispatch as GetTemplatesByLanguage; a matching ID yields
            // that template, and anything else yields null, since default(T) is null under the
            // class constraint.
            var templateType = typeof( T );
            if ( templateType == typeof( TemplateDefinition ) )
            {
                return this.CodeTemplates.Value.FirstOrDefault( x => x.ID.Equals( id ) ) as T;
            }

            if ( templateType == typeof( FileTemplateDefinition ) )
            {
                return FileTemplates.Value.FirstOrDefault( x => x.ID == id ) as T;
            }

            return default(T);
        }

        /// <summary>
        /// Gets a CodeTemplate based on its type and language. The type is defined by the current selection.
        /// Available types are defined in <see cref="TemplateTypes"/>.
        /// </summary>
        public TemplateDefinition GetCodeMenuTemplate(TemplateTypes type, string language, int index)
        {
            // Index is zero-based within the templates of the given type that are available for
            // the language, kept in list order. With three matches, index 2 returns the third and
            // index 3 returns null. The filtered query is enumerated twice, once by Count and once
            // by ElementAt, and index must not be negative, because ElementAt throws for a
            // negative index.
            var templatesByType = this.CodeTemplates.Value.Where( 
                x => x.Type == type && x.Availability != null && x.Availability.Any(y => y.Language == language) );
            if (templatesByType.Count() > index)
            {
                return templatesByType.ElementAt(index);
            }
            
            return null;
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Returns null, as the IXmlSerializable contract expects.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Both template options are replaced before reading, so defaults are not kept. A group
        /// missing from the XML is left as whatever a new TemplateOption holds.
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            this.CodeTemplates = new TemplateOption<TemplateDefinition>();
            FileTemplates = new TemplateOption<FileTemplateDefinition>();

            // Moves from the wrapper's start element onto its first child; the loop then runs
            // until it reaches the wrapper's end element.
            reader.Read();
            while ( reader.NodeType != XmlNodeType.EndElement )
            {
                // Whitespace between elements is skipped explicitly; every other branch must
                // consume its own element, or the loop would never advance.
                if ( reader.NodeType == XmlNodeType.Whitespace)
                {
                    reader.Read();
                    continue;
                }
                switch ( reader.Name )
                {
                    case CodeTemplatesSerializationGroup:
                        this.CodeTemplates.ReadXml( reader );
                        break;
                    case FileTemplatesSerializationGroup:
                        FileTemplates.ReadXml( reader );
                        break;
                    case AcronymExpansionTriggerSerializationName:
                        // ReadElementContentAsString consumes the whole element, so a value that
                        // fails to parse is simply dropped and the trigger keeps its current
                        // setting.
                        var triggererString = reader.ReadElementContentAsString();
                        TemplateExpansionShortcut triggerer;
                        // Enum.TryParse is case-sensitive here: "ShiftSpace" maps to ShiftSpace,
                        // while "shiftspace" fails and falls to the continue below.
                        if ( !Enum.TryParse( triggererString, out triggerer ) )
                        {
                            continue;
                        }
                        this.TemplateAcronymExpansionTrigger.Value = triggerer;
                        break;
                    case ShowSuggestionsSerializationName:
                         // ReadElementContentAsBoolean accepts the XML Schema forms "true",
                         // "false", "1" and "0", and throws on any other text.
                         this.ShowSuggestionsInTemplates = ( BoolSettingsOption )reader.ReadElementContentAsBoolean();
                        break;
                    case EnableAcronymExpansionSerializationName:
                        this.EnableAcronymExpansion = ( BoolSettingsOption )reader.ReadElementContentAsBoolean();
                        break;
                    case ShowInVASerializationName:
                        this.ShowCodeTemplatesInVisualAidMenu = ( BoolSettingsOption )reader.ReadElementContentAsBoolean();
                        break;
                    // Any unrecognised element is taken as a legacy per-language template group:
                    // for example, "VBCodeTemplates" maps to "VB.NET", and an unmapped name yields
                    // an empty language. Its templates are read into a temporary option and merged
                    // into the current collections.
                    default:
                        var language = GetLanguageFromLegacySettings(reader.Name);
                        var legacyTemplates = new TemplateOption<TemplateDefinition>();
                        legacyTemplates.ReadXml( reader );
                        RedistributeLegacyTemplates(this.CodeTemplates, FileTemplates, legacyTemplates, language);
                        break;
                }
            }
        }

        /// <summary>
        /// Template groups are written only when non-empty. Because ReadXml starts each group from
        /// a new option, an empty list does not come back as the defaults. The four switches are
        /// always written.
        /// </summary>
        public void WriteXml( XmlWriter writer )
        {
            if ( this.CodeTemplates != null && this.CodeTemplates.Value != null && this.CodeTemplates.Value.Count > 0 )
            {
                writer.WriteStartElement( CodeTemplatesSerializationGroup );
                this.CodeTemplates.WriteXml( writer );
                writer.WriteEndElement();
            }

            if ( FileTemplates != null && FileTemplates.Value != null && FileTemplates.Value.Count > 0 )
            {
                writer.WriteStartElement( FileTemplatesSerializationGroup );
                FileTemplates.WriteXml( writer );
                writer.WriteEndElement();
            }

            // The trigger is stored by enum name, for example "ShiftSpace", which is the form
            // Enum.TryParse in ReadXml reads back.
            writer.WriteElementString( AcronymExpansionTriggerSerializationName, this.TemplateAcronymExpansionTrigger.Value.ToString() );
            WriteElementWithContent( writer, ShowSuggestionsSerializationName, ShowSuggestionsInTemplates.Value );
            WriteElementWithContent( writer, EnableAcronymExpansionSerializationName, EnableAcronymExpansion.Value );
            WriteElementWithContent( writer, ShowInVASerializationName, this.ShowCodeTemplatesInVisualAidMenu.Value );
        }

        /// <summary>
        /// XmlWriter.WriteValue writes the value in XML Schema form, so a bool becomes "true" or
        /// "false", which ReadElementContentAsBoolean accepts.
        /// </summary>
        private void WriteElementWithContent<T>( XmlWriter writer, string elementName, T content )
        {
            writer.WriteStartElement( elementName );
            writer.WriteValue( content );
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Mutates codeTemplates and fileTemplates in place, and may also set Availability on the
        /// legacy template objects it adds. Insert and Surround templates are copied across, File
        /// templates are converted, and legacy templates of type None or MultiFile are ignored. In
        /// both passes an ID already present wins over the incoming template, so duplicates within
        /// the legacy list keep the first one seen.
        /// </summary>
        public static void RedistributeLegacyTemplates(TemplateOption<TemplateDefinition> codeTemplates, TemplateOption<FileTemplateDefinition> fileTemplates, 
            TemplateOption<TemplateDefinition> legacyTemplates, string language)
        {
            // Backend logic for old code templates
            if ( legacyTemplates == null || legacyTemplates.Value.Count == 0 )
            {
                return;
            }

            // Either target list may be null, so it is created before anything is added to it.
            if ( codeTemplates.Value == null )
            {
                codeTemplates.Value = new TemplateDefinitionList<TemplateDefinition>();
            }

            if ( fileTemplates.Value == null )
            {
                fileTemplates.Value = new TemplateDefinitionList<FileTemplateDefinition>();
            }

            // import non-file templates
            var codeLegacyTemplates = legacyTemplates.Value.Where( x => x.Type == TemplateTypes.Insert || x.Type == TemplateTypes.Surround );
            foreach ( var template in codeLegacyTemplates )
            {
                if ( !codeTemplates.Value.Any( x => x.ID == template.ID ) )
                {
                    // A legacy template with no scopes is made available for the group's language
                    // in every scope that language allows. For example, a "VB.NET" group's
                    // template gets one TemplateScope("VB.NET", ScopesPerLanguage("VB.NET")).
                    if ( template.Availability == null || template.Availability.Count == 0 )
                    {
                        var availableScopes = TemplateScopesExtensions.ScopesPerLanguage( language );

                        template.Availability = new List<TemplateScope>();
                        template.Availability.Add( new TemplateScope( language, availableScopes ) );
                    }

                    codeTemplates.Value.Add( template );
                }
            }

            // import file templates
            var fileLegacyTemplates = legacyTemplates.Value.Where( x => x.Type == TemplateTypes.File );
            foreach ( var legacyTemplate in fileLegacyTemplates )
            {
                // Searches for a matching built-in file template, using the legacy list's
                // structure version.
                var defaultTemplateForConvertedTemplateType =
                    DefaultTemplateDefinitions.FindDefaultTemplateDefinition<FileTemplateDefinition>(legacyTemplate, legacyTemplates.Value.CurrentTemplateStructureVersion);

                var convertedFileTemplate = new FileTemplateDefinition(legacyTemplate);
                if ( defaultTemplateForConvertedTemplateType != null )
                {
                    // When a default is found, its data is merged into the converted template.
                    convertedFileTemplate.UpdateDataFromTemplate( defaultTemplateForConvertedTemplateType, legacyTemplates.Value.CurrentTemplateStructureVersion );
                }
                else
                {
                    // With no matching default, the converted template gets a single file
                    // description holding the legacy text in the group's language, with both
                    // leading fields left empty.
                    convertedFileTemplate.FileDescriptions = new List<FileTemplateDescription>();
                    convertedFileTemplate.FileDescriptions.Add(new FileTemplateDescription(String.Empty, String.Empty, legacyTemplate.Text, language));
                }

                // The duplicate check runs after conversion, so it compares the converted
                // template's ID.
                if ( !fileTemplates.Value.Any( x => x.ID == convertedFileTemplate.ID ) )
                {
                    fileTemplates.Value.Add(convertedFileTemplate);
                }
            }
        }

        /// <summary>
        /// Compares the four switches first and the template collections last, so a cheap mismatch
        /// short-circuits. The per-language views are not compared.
        /// </summary>
        public bool Equals(TemplateSettings other)
        {
            if ( object.ReferenceEquals( other, null ) )
            {
                return false;
            }

            if ( object.ReferenceEquals( this, other ) )
            {
                return true;
            }

            return this.TemplateAcronymExpansionTrigger.Equals( other.TemplateAcronymExpansionTrigger )
                   && this.ShowSuggestionsInTemplates.Equals( other.ShowSuggestionsInTemplates )
                   && this.EnableAcronymExpansion.Equals( other.EnableAcronymExpansion )
                   && this.ShowCodeTemplatesInVisualAidMenu.Equals( other.ShowCodeTemplatesInVisualAidMenu )
                   && this.CodeTemplates.Equals( other.CodeTemplates )
                   && this.FileTemplates.Equals( other.FileTemplates );

        }

        public override bool Equals(object obj)
        {
            // A null or non-TemplateSettings argument becomes null here, which the typed Equals
            // turns into false.
            var other = obj as TemplateSettings;
            return this.Equals( other );
        }

        /// <summary>
        /// Combines the same six members that Equals compares, using the 17/23 multiply-add scheme;
        /// in C#'s default unchecked context the arithmetic wraps on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + this.CodeTemplates.GetHashCode();
            hash = hash * 23 + this.FileTemplates.GetHashCode();
            hash = hash * 23 + this.TemplateAcronymExpansionTrigger.GetHashCode();
            hash = hash * 23 + this.ShowSuggestionsInTemplates.GetHashCode();
            hash = hash * 23 + this.EnableAcronymExpansion.GetHashCode();
            hash = hash * 23 + this.ShowCodeTemplatesInVisualAidMenu.GetHashCode();

            return hash;
        }

        /// <summary>
        /// The switch is case-sensitive and returns the same language names the per-language views
        /// use; any other setting name gives an empty string.
        /// </summary>
        public static string GetLanguageFromLegacySettings(string settingName)
        {
            switch (settingName)
            {
                case "CSharpCodeTemplates":
                    return "C#";
                case "VBCodeTemplates":
                    return "VB.NET";
                case "JSCodeTemplates":
                    return "JavaScript";
                case "HtmlCodeTemplates":
                    return "HTML";
                case "CssCodeTemplates":
                    return "CSS";
                case "LessCodeTemplates":
                    return "LESS";
            }

            return string.Empty;
        }
    }
}
