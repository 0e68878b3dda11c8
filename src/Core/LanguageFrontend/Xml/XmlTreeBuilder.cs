using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.LanguageFrontend.Xml
{
    /// <summary>
    /// Parses a file of the XML family into its tree (the tags are in <see cref="XmlTags"/>). The document and the
    /// content of every element hold white space, text, comments, CDATA sections, processing instructions, document
    /// types, elements and empty elements. Inside a tag white space is no node. The parser accepts any text: a tag
    /// left open is closed, without end tag, where its parent ends, and an end tag that closes nothing is text.
    /// HTML also has void elements (no end tag), raw-text elements (script, style), unquoted attribute values,
    /// attributes without value and names that match without regard to case. The content of an element with
    /// xml:space="preserve" (in HTML also pre and textarea) is text as written, like that of a raw-text element; that of
    /// a textarea ends, like it, at the first end tag of its name.
    /// </summary>
    internal class XmlTreeBuilder
    {
        private static readonly string[] voidElements = { "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "track", "wbr" };

        /// <summary>
        /// The elements whose content HTML reads as text up to the first end tag of their name: the raw-text elements and textarea.
        /// </summary>
        private static readonly string[] rawTextElements = { "script", "style", "textarea" };

        private static readonly string[] preservedElements = { "pre", "textarea" };

        class OpenElement
        {
            public string Name;
            public int Start;
            public int ContentStart;
            public Node Element;
            public Node Content;
        }

        class Attribute
        {
            public int NameStart;
            public int NameEnd;
            public int EqualSign = -1;
            public int ValueStart = -1;
            public int ValueEnd = -1;
        }

        private readonly Model model;
        private readonly string text;
        private readonly XmlLanguage language;
        private readonly List<int> lineStarts = new List<int> { 0 };
        private readonly List<OpenElement> open = new List<OpenElement>();
        private SyntaxTree tree;
        private int position;

        private XmlTreeBuilder(Model model, string text, XmlLanguage language)
        {
            this.model = model;
            this.text = text;
            this.language = language;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }

                if (text[i] == '\r' || text[i] == '\n')
                {
                    this.lineStarts.Add(i + 1);
                }
            }
        }

        public static List<SyntaxTree> Parse(Model model, FileEntry file, string content, XmlLanguage language)
        {
            var builder = new XmlTreeBuilder(model, content ?? string.Empty, language);
            builder.tree = new SyntaxTree(model, file, language, XmlTags.Document, builder.Span(0, builder.text.Length));
            builder.Build();
            return new List<SyntaxTree> { builder.tree };
        }

        private void Build()
        {
            while (this.position < this.text.Length)
            {
                Node container = this.open.Count > 0 ? this.open[this.open.Count - 1].Content : this.tree.GetRootNode();
                string terminator;
                int tag = this.MarkupAt(out terminator);
                if (terminator != null)
                {
                    this.Markup(container, tag, terminator);
                }
                else if (this.At("</") && this.IsNameStart(this.position + 2))
                {
                    this.EndTag();
                }
                else if (this.At("<") && this.IsNameStart(this.position + 1))
                {
                    this.StartTag(container);
                }
                else
                {
                    int end = this.text.IndexOf('<', this.position + 1);
                    this.CharData(container, this.position, end < 0 ? this.text.Length : end);
                }
            }

            while (this.open.Count > 0)
            {
                this.CloseWithoutEndTag();
            }
        }

        #region Content

        /// <summary>
        /// The markup other than a tag that begins at the position (comment, CDATA section, processing instruction or
        /// document type): its tag, with the text that ends it; none where no such markup begins.
        /// </summary>
        private int MarkupAt(out string terminator)
        {
            terminator = this.At("<!--") ? "-->" : this.At("<![CDATA[") ? "]]>" : this.At("<?") ? "?>" : this.At("<!") ? ">" : null;
            return this.At("<!--") ? XmlTags.Comment : this.At("<![CDATA[") ? XmlTags.CData : this.At("<?") ? XmlTags.ProcessingInstruction : XmlTags.DocumentType;
        }

        private void Markup(Node container, int tag, string terminator)
        {
            int start = this.position;
            this.SkipMarkup(terminator);
            this.tree.AddNode(container, tag, this.Span(start, this.position));
        }

        private void SkipMarkup(string terminator)
        {
            int end = this.text.IndexOf(terminator, this.position + 2, StringComparison.Ordinal);
            this.position = end < 0 ? this.text.Length : end + terminator.Length;
        }

        /// <summary>
        /// Text between markup: its leading and trailing white space are nodes of their own.
        /// </summary>
        private void CharData(Node container, int start, int end)
        {
            int textStart = start;
            while (textStart < end && char.IsWhiteSpace(this.text[textStart]))
            {
                textStart++;
            }

            int textEnd = end;
            while (textEnd > textStart && char.IsWhiteSpace(this.text[textEnd - 1]))
            {
                textEnd--;
            }

            if (textStart > start)
            {
                this.tree.AddNode(container, XmlTags.WhiteSpace, this.Span(start, textStart));
            }

            if (textEnd > textStart)
            {
                this.tree.AddNode(container, XmlTags.Text, this.Span(textStart, textEnd));
                if (end > textEnd)
                {
                    this.tree.AddNode(container, XmlTags.WhiteSpace, this.Span(textEnd, end));
                }
            }

            this.position = end;
        }

        /// <summary>
        /// The content of an element that preserves its white space: one text as written, markup in it included, since
        /// the formatter lays out every element and every node of white space alone that it finds. Where the first line
        /// of the content is blank and its end tag begins a line, the content is one white space node, which the
        /// formatter reads as text with the white space around it, and changes nothing in it. Only content of white space
        /// alone over more than one line break has its first line break and its last one with the end tag's indentation
        /// as white space of their own, and the lines between as text.
        /// </summary>
        private void PreservedText(Node container, int start, int end)
        {
            int open = start;
            while (open < end && char.IsWhiteSpace(this.text[open]) && this.text[open] != '\n')
            {
                open++;
            }

            int close = end;
            while (close > start && char.IsWhiteSpace(this.text[close - 1]) && this.text[close - 1] != '\n')
            {
                close--;
            }

            this.position = end;
            if (open == end || this.text[open] != '\n' || this.text[close - 1] != '\n')
            {
                this.tree.AddNode(container, XmlTags.Text, this.Span(start, end));
                return;
            }

            close -= close - 2 >= start && this.text[close - 2] == '\r' ? 2 : 1;
            if (close <= open + 1 || this.text.Substring(open, close - open).Trim().Length > 0)
            {
                this.tree.AddNode(container, XmlTags.WhiteSpace, this.Span(start, end));
                return;
            }

            this.tree.AddNode(container, XmlTags.WhiteSpace, this.Span(start, open + 1));
            this.tree.AddNode(container, XmlTags.Text, this.Span(open + 1, close));
            this.tree.AddNode(container, XmlTags.WhiteSpace, this.Span(close, end));
        }

        /// <summary>
        /// Where the content of an element that preserves its white space ends: at its own end tag, with nested start tags
        /// of the same name counted, the markup read as the parser reads it (comments, CDATA sections, processing
        /// instructions and document types skipped whole, a start tag ended at its close outside quoted values; in HTML
        /// the text of a script, style or textarea read up to its first end tag of its name).
        /// </summary>
        private int PreservedEnd(string name, int start)
        {
            var comparison = this.language.IsHtmlLanguage ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            int resume = this.position;
            int nested = 0;
            int end = -1;
            for (this.position = this.text.IndexOf('<', start); end < 0 && this.position >= 0; this.position = this.text.IndexOf('<', this.position))
            {
                int index = this.position;
                string terminator;
                this.MarkupAt(out terminator);
                if (terminator != null)
                {
                    this.SkipMarkup(terminator);
                    continue;
                }

                bool endTag = this.At("</") && this.IsNameStart(index + 2);
                if (!endTag && !this.IsNameStart(index + 1))
                {
                    this.position++;
                    continue;
                }

                this.position += endTag ? 2 : 1;
                int nameStart = this.position;
                string tag = this.text.Substring(nameStart, this.ReadName() - nameStart);
                bool same = string.Equals(tag, name, comparison);
                if (endTag)
                {
                    end = same && nested-- == 0 ? index : -1;
                }
                else
                {
                    bool empty;
                    this.ReadAttributes(new List<Attribute>(), out empty);
                    nested += same && !empty ? 1 : 0;
                    if (!empty && this.language.IsHtmlLanguage && rawTextElements.Contains(tag, StringComparer.OrdinalIgnoreCase))
                    {
                        int rawEnd = this.text.IndexOf("</" + tag, this.position, StringComparison.OrdinalIgnoreCase);
                        this.position = rawEnd < 0 ? this.text.Length : rawEnd;
                    }
                }
            }

            this.position = resume;
            return end;
        }

        #endregion

        #region Tags

        private void StartTag(Node container)
        {
            int start = this.position++;
            int nameStart = this.position;
            int nameEnd = this.ReadName();
            var attributes = new List<Attribute>();
            bool empty;
            int close = this.ReadAttributes(attributes, out empty);
            int tagEnd = this.position;
            if (empty)
            {
                Node emptyElement = this.tree.AddNode(container, XmlTags.EmptyElement, this.Span(start, tagEnd));
                this.AddTagParts(emptyElement, start, nameStart, nameEnd, attributes, close, XmlTags.SlashGreaterThan);
                return;
            }

            string name = this.text.Substring(nameStart, nameEnd - nameStart);
            var element = new OpenElement
            {
                Name = name,
                Start = start,
                ContentStart = tagEnd,
                Element = this.tree.AddNode(container, XmlTags.Element, this.Span(start, tagEnd)),
            };
            Node startTag = this.tree.AddNode(element.Element, XmlTags.StartTag, this.Span(start, tagEnd));
            this.AddTagParts(startTag, start, nameStart, nameEnd, attributes, close, XmlTags.GreaterThan);
            element.Content = this.tree.AddNode(element.Element, XmlTags.Content, this.Span(tagEnd, tagEnd));
            this.open.Add(element);

            bool preserve = this.language.IsHtmlLanguage && preservedElements.Contains(name, StringComparer.OrdinalIgnoreCase);
            bool rawText = this.language.IsHtmlLanguage && rawTextElements.Contains(name, StringComparer.OrdinalIgnoreCase);
            foreach (var attribute in attributes.Where(candidate => candidate.ValueStart >= 0 && this.text.Substring(candidate.NameStart, candidate.NameEnd - candidate.NameStart) == "xml:space"))
            {
                preserve = this.text.Substring(attribute.ValueStart, attribute.ValueEnd - attribute.ValueStart).Trim('"', '\'') == "preserve";
            }

            if (this.language.IsHtmlLanguage && voidElements.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                this.CloseWithoutEndTag();
            }
            else if (preserve || rawText)
            {
                int end = rawText ? this.text.IndexOf("</" + name, tagEnd, StringComparison.OrdinalIgnoreCase) : this.PreservedEnd(name, tagEnd);
                end = end < 0 ? this.text.Length : end;
                if (end != tagEnd && preserve)
                {
                    this.PreservedText(element.Content, tagEnd, end);
                }
                else if (end != tagEnd)
                {
                    this.CharData(element.Content, tagEnd, end);
                }
            }
        }

        /// <summary>
        /// Reads the attributes of a start tag from after its name up to its close, and past the close: the close's
        /// position, or -1 where the tag has none.
        /// </summary>
        private int ReadAttributes(List<Attribute> attributes, out bool empty)
        {
            empty = false;
            while (true)
            {
                this.SkipWhiteSpace();
                if (this.position >= this.text.Length || this.text[this.position] == '<')
                {
                    return -1;
                }

                if (this.At(">") || this.At("/>"))
                {
                    int close = this.position;
                    empty = this.At("/>");
                    this.position += empty ? 2 : 1;
                    return close;
                }

                if (this.IsNameEnd(this.position))
                {
                    this.position++;
                    continue;
                }

                attributes.Add(this.ReadAttribute());
            }
        }

        private Attribute ReadAttribute()
        {
            var attribute = new Attribute { NameStart = this.position };
            attribute.NameEnd = this.ReadName();
            int afterName = this.position;
            this.SkipWhiteSpace();
            if (!this.At("="))
            {
                this.position = afterName;
                return attribute;
            }

            attribute.EqualSign = this.position++;
            this.SkipWhiteSpace();
            attribute.ValueStart = this.position;
            if (this.At("\"") || this.At("'"))
            {
                int end = this.text.IndexOf(this.text[this.position], this.position + 1);
                this.position = end < 0 ? this.text.Length : end + 1;
            }
            else
            {
                while (this.position < this.text.Length && !char.IsWhiteSpace(this.text[this.position]) && this.text[this.position] != '>' && this.text[this.position] != '<')
                {
                    this.position++;
                }
            }

            attribute.ValueEnd = this.position;
            return attribute;
        }

        private void EndTag()
        {
            int start = this.position;
            this.position += 2;
            int nameStart = this.position;
            int nameEnd = this.ReadName();
            this.SkipWhiteSpace();
            int close = this.At(">") ? this.position++ : -1;

            string name = this.text.Substring(nameStart, nameEnd - nameStart);
            var comparison = this.language.IsHtmlLanguage ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            int index = this.open.FindLastIndex(element => string.Equals(element.Name, name, comparison));
            if (index < 0)
            {
                Node container = this.open.Count > 0 ? this.open[this.open.Count - 1].Content : this.tree.GetRootNode();
                this.tree.AddNode(container, XmlTags.Text, this.Span(start, this.position));
                return;
            }

            while (this.open.Count - 1 > index)
            {
                this.CloseWithoutEndTag();
            }

            OpenElement closed = this.open[index];
            this.open.RemoveAt(index);
            this.tree.SetCodeSpan(closed.Content, this.Span(closed.ContentStart, start));
            Node endTag = this.tree.AddNode(closed.Element, XmlTags.EndTag, this.Span(start, this.position));
            this.tree.AddNode(endTag, XmlTags.LessThanSlash, this.Span(start, start + 2));
            this.AddName(endTag, nameStart, nameEnd);
            this.AddClose(endTag, close, XmlTags.GreaterThan, nameEnd);
            this.tree.SetCodeSpan(closed.Element, this.Span(closed.Start, this.position));
        }

        /// <summary>
        /// Closes the innermost open element where its content ends: its end tag is a synthetic node there.
        /// </summary>
        private void CloseWithoutEndTag()
        {
            OpenElement closed = this.open[this.open.Count - 1];
            this.open.RemoveAt(this.open.Count - 1);
            Node last = this.tree.GetLastChildNode(closed.Content);
            CodeSpan end = last == Node.None ? this.tree.GetCodeSpan(closed.Content) : this.tree.GetCodeSpan(last);
            this.tree.SetCodeSpan(closed.Content, new CodeSpan(this.tree.GetStartLocation(closed.Content), end.EndLocation));
            this.tree.AddNode(closed.Element, XmlTags.NoEndTag, new CodeSpan(end.EndLocation, end.EndLocation), NodeKinds.Synthetic);
            this.tree.SetCodeSpan(closed.Element, new CodeSpan(this.tree.GetStartLocation(closed.Element), end.EndLocation));
        }

        private void AddTagParts(Node tag, int start, int nameStart, int nameEnd, List<Attribute> attributes, int close, int closeTag)
        {
            this.tree.AddNode(tag, XmlTags.LessThan, this.Span(start, start + 1));
            this.AddName(tag, nameStart, nameEnd);
            int end = nameEnd;
            foreach (var attribute in attributes)
            {
                end = Math.Max(attribute.NameEnd, attribute.ValueEnd);
                Node node = this.tree.AddNode(tag, XmlTags.Attribute, this.Span(attribute.NameStart, end));
                this.AddName(node, attribute.NameStart, attribute.NameEnd);
                if (attribute.EqualSign >= 0)
                {
                    this.tree.AddNode(node, XmlTags.Equal, this.Span(attribute.EqualSign, attribute.EqualSign + 1));
                    this.tree.AddNode(node, XmlTags.AttributeValue, this.Span(attribute.ValueStart, attribute.ValueEnd));
                }
            }

            this.AddClose(tag, close, closeTag, end);
        }

        private void AddClose(Node tag, int close, int closeTag, int missingAt)
        {
            if (close >= 0)
            {
                this.tree.AddNode(tag, closeTag, this.Span(close, close + (closeTag == XmlTags.SlashGreaterThan ? 2 : 1)));
            }
            else
            {
                this.tree.AddNode(tag, closeTag, this.Span(missingAt, missingAt), NodeKinds.Synthetic);
            }
        }

        /// <summary>
        /// A qualified name: "prefix : local" or "local", each name with its identifier.
        /// </summary>
        private void AddName(Node parent, int start, int end)
        {
            Node name = this.tree.AddNode(parent, XmlTags.QualifiedName, this.Span(start, end));
            int colon = this.text.IndexOf(':', start, end - start);
            if (colon > start && colon < end - 1)
            {
                this.AddIdentifier(name, start, colon);
                this.tree.AddNode(name, XmlTags.Colon, this.Span(colon, colon + 1));
                start = colon + 1;
            }

            this.AddIdentifier(name, start, end);
        }

        private void AddIdentifier(Node parent, int start, int end)
        {
            Node identifier = this.tree.AddNode(parent, XmlTags.Name, this.Span(start, end));
            if (this.model != null)
            {
                this.tree.SetIdentifier(identifier, this.model.identifiers.Get(this.text.Substring(start, end - start)));
            }
        }

        #endregion

        #region Reading

        private bool At(string expected)
        {
            return string.CompareOrdinal(this.text, this.position, expected, 0, expected.Length) == 0;
        }

        private bool IsNameStart(int index)
        {
            return index < this.text.Length && (char.IsLetter(this.text[index]) || this.text[index] == '_' || this.text[index] == ':');
        }

        private bool IsNameEnd(int index)
        {
            char c = this.text[index];
            return char.IsWhiteSpace(c) || c == '=' || c == '>' || c == '<' || c == '/' || c == '"' || c == '\'';
        }

        private int ReadName()
        {
            while (this.position < this.text.Length && !this.IsNameEnd(this.position))
            {
                this.position++;
            }

            return this.position;
        }

        private void SkipWhiteSpace()
        {
            while (this.position < this.text.Length && char.IsWhiteSpace(this.text[this.position]))
            {
                this.position++;
            }
        }

        private CodeSpan Span(int start, int end)
        {
            return new CodeSpan(this.LocationOf(start), this.LocationOf(end));
        }

        private Location LocationOf(int offset)
        {
            int line = this.lineStarts.BinarySearch(offset);
            if (line < 0)
            {
                line = ~line - 1;
            }

            return new Location(line + 1, offset - this.lineStarts[line] + 1);
        }

        #endregion
    }
}
