/*
 * Per-language tab and indent settings, sent between the host and the engine as a data contract.
 * CLMEngine.VSFormatterSettingsChanged hands a new instance to the options provider's
 * ApplyNewSettings. Each language has an indent size, a tab size and a keep-tabs flag, except
 * JavaScript, which has no indent size.
 */
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The IDE's tab and indent options per language, which the formatters indent with. Sizes
    /// default to 4 columns and indentation to spaces.
    /// </summary>
    [DataContract]
    public class VSFormatterOptions
    {
        /// <summary>
        /// DataContractSerializer does not run constructors, so a deserialized instance holds only
        /// the values in its data. A size missing from that data reads as 0, not 4.
        /// </summary>
        public VSFormatterOptions()
        {
            // Each chained assignment gives the indent size and the tab size the same value.
            this.CSharpIndentSize = this.CSharpTabSize = 4;
            this.VisualBasicIndentSize = this.VisualBasicTabSize = 4;
            this.JavaScriptTabSize = 4;
            this.CssIndentSize = this.CssTabSize = 4;
            this.XamlIndentSize = this.XamlTabSize = 4;
            this.HtmlIndentSize = this.HtmlTabSize = 4;
            this.XmlIndentSize = this.XmlTabSize = 4;
        }

        [DataMember]
        public int CSharpIndentSize { get; set; }

        [DataMember]
        public int CSharpTabSize { get; set; }

        /// <summary>
        /// No KeepTabs flag is set in the constructor, so each one starts as false.
        /// </summary>
        [DataMember]
        public bool CSharpKeepTabs { get; set; }

        [DataMember]
        public int VisualBasicIndentSize { get; set; }

        [DataMember]
        public int VisualBasicTabSize { get; set; }

        [DataMember]
        public bool VisualBasicKeepTabs { get; set; }

        /// <summary>
        /// JavaScript has a tab size but no indent size, unlike the other languages.
        /// </summary>
        [DataMember]
        public int JavaScriptTabSize { get; set; }

        [DataMember]
        public bool JavaScriptKeepTabs { get; set; }

        [DataMember]
        public int CssIndentSize { get; set; }

        [DataMember]
        public int CssTabSize { get; set; }

        [DataMember]
        public bool CssKeepTabs { get; set; }

        [DataMember]
        public int XamlIndentSize { get; set; }

        [DataMember]
        public int XamlTabSize { get; set; }

        [DataMember]
        public bool XamlKeepTabs { get; set; }
   
        [DataMember]
        public int HtmlIndentSize { get; set; }

        [DataMember]
        public int HtmlTabSize { get; set; }

        [DataMember]
        public bool HtmlKeepTabs { get; set; }

        [DataMember]
        public int XmlIndentSize { get; set; }

        [DataMember]
        public int XmlTabSize { get; set; }

        [DataMember]
        public bool XmlKeepTabs { get; set; }
    }
}
