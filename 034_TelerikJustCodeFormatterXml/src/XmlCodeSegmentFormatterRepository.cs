/*
 * Maps syntax tags to segment formatters that share the Model and the owning XmlCodeFormatter.
 * Tags without an entry get one shared default XmlCodeSegmentFormatter, and since the constructor
 * builds it, lookups never return null. Start tags and empty-element tags both use the
 * StartTagFormatter type, each with its own instance.
 */
#region Imports

using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Xml.SegmentFormatters;
using Telerik.JustCode.LanguageFrontend.Xml;

#endregion

namespace Telerik.JustCode.Formatter.Xml
{
    internal class XmlCodeSegmentFormatterRepository
    {
        private const int ElementSyntaxTag = 210;

        private const int ContentSyntaxTag = 211;

        private const int StartTagSyntaxTag = 200;

        private const int EmptyElementTagSyntaxTag = 201;

        private readonly Model model;

        private readonly XmlCodeFormatter formatter;

        /// <summary>
        /// Filled by InitializeFormatters during construction and only read afterwards.
        /// </summary>
        private readonly Dictionary<int, XmlCodeSegmentFormatter> formatters = new Dictionary<int, XmlCodeSegmentFormatter>();

        private XmlCodeSegmentFormatter defaultFormatter;

        public XmlCodeSegmentFormatterRepository(Model model, XmlCodeFormatter formatter)
        {
            this.model = model;
            this.formatter = formatter;

            this.InitializeFormatters();
        }

        /// <summary>
        /// An unregistered tag, such as the attribute tag XmlCodeFormatter passes through
        /// IndentNode, gets defaultFormatter.
        /// </summary>
        public XmlCodeSegmentFormatter GetCodeSegmentFormatter(int segmentSyntaxTag)
        {
            XmlCodeSegmentFormatter formatter;
            if (this.formatters.TryGetValue(segmentSyntaxTag, out formatter))
            {
                return formatter;
            }

            return this.defaultFormatter;
        }

        private void InitializeFormatters()
        {
            this.defaultFormatter = new XmlCodeSegmentFormatter(this.model, this.formatter);

            // Clearing first means a repeated call replaces the entries instead of making Add
            // throw on existing keys.
            this.formatters.Clear();
            this.formatters.Add(ElementSyntaxTag, new ElementFormatter(this.model, this.formatter));
            this.formatters.Add(ContentSyntaxTag, new ContentFormatter(this.model, this.formatter));
            this.formatters.Add(StartTagSyntaxTag, new StartTagFormatter(this.model, this.formatter));
            this.formatters.Add(EmptyElementTagSyntaxTag, new StartTagFormatter(this.model, this.formatter));
        }
    }
}
