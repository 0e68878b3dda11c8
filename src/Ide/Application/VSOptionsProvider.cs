using System;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// The IDE's tab and indent options of the formatters' languages, from the language pages of its text editor
    /// settings: tab size, indent size and keep tabs (the page's InsertTabs). The engine reads the options last
    /// read or applied here. When the IDE's editor settings change, the application core reads them anew and hands
    /// them to the engine, which applies them here (ApplyNewSettings). A page that the IDE does not have (its
    /// language is not installed) leaves the language's defaults.
    /// </summary>
    internal class VSOptionsProvider : IVSOptionsProvider
    {
        private readonly Func<string, string, object> readOption;
        private volatile VSFormatterOptions options;

        /// <param name="readOption">Reads an option of a language page of the IDE's text editor settings by the
        /// page's and the option's name ("CSharp", "TabSize").</param>
        public VSOptionsProvider(Func<string, string, object> readOption)
        {
            this.readOption = readOption;
            this.options = this.ReadOptions();
        }

        public VSFormatterOptions GetVSFormatterOptions()
        {
            return this.options;
        }

        public void ApplyNewSettings(VSFormatterOptions newVsFormatterOptions)
        {
            this.options = newVsFormatterOptions;
        }

        /// <summary>
        /// The options as the IDE's text editor settings have them now.
        /// </summary>
        public VSFormatterOptions ReadOptions()
        {
            var options = new VSFormatterOptions();
            options.CSharpTabSize = this.Read("CSharp", "TabSize", options.CSharpTabSize);
            options.CSharpIndentSize = this.Read("CSharp", "IndentSize", options.CSharpIndentSize);
            options.CSharpKeepTabs = this.Read("CSharp", "InsertTabs", options.CSharpKeepTabs);
            options.VisualBasicTabSize = this.Read("Basic", "TabSize", options.VisualBasicTabSize);
            options.VisualBasicIndentSize = this.Read("Basic", "IndentSize", options.VisualBasicIndentSize);
            options.VisualBasicKeepTabs = this.Read("Basic", "InsertTabs", options.VisualBasicKeepTabs);
            options.JavaScriptTabSize = this.Read("JavaScript", "TabSize", options.JavaScriptTabSize);
            options.JavaScriptKeepTabs = this.Read("JavaScript", "InsertTabs", options.JavaScriptKeepTabs);
            options.CssTabSize = this.Read("CSS", "TabSize", options.CssTabSize);
            options.CssIndentSize = this.Read("CSS", "IndentSize", options.CssIndentSize);
            options.CssKeepTabs = this.Read("CSS", "InsertTabs", options.CssKeepTabs);
            options.XamlTabSize = this.Read("XAML", "TabSize", options.XamlTabSize);
            options.XamlIndentSize = this.Read("XAML", "IndentSize", options.XamlIndentSize);
            options.XamlKeepTabs = this.Read("XAML", "InsertTabs", options.XamlKeepTabs);
            options.HtmlTabSize = this.Read("HTML", "TabSize", options.HtmlTabSize);
            options.HtmlIndentSize = this.Read("HTML", "IndentSize", options.HtmlIndentSize);
            options.HtmlKeepTabs = this.Read("HTML", "InsertTabs", options.HtmlKeepTabs);
            options.XmlTabSize = this.Read("XML", "TabSize", options.XmlTabSize);
            options.XmlIndentSize = this.Read("XML", "IndentSize", options.XmlIndentSize);
            options.XmlKeepTabs = this.Read("XML", "InsertTabs", options.XmlKeepTabs);
            return options;
        }

        private T Read<T>(string page, string name, T defaultValue)
        {
            try
            {
                return (T)Convert.ChangeType(this.readOption(page, name), typeof(T));
            }
            catch (Exception)
            {
                // the IDE has no such page or option
                return defaultValue;
            }
        }
    }
}
