/*
 * Holds one line's indentation choice: an amount, flags for relative or no indentation, a
 * priority, and tab settings. Every property is set only in the constructor, so Move returns a new
 * copy instead of changing this one. The named integer constants sit beside these; ScriptContent
 * and AspCodeBlockContent share the value 2000.
 */
namespace Telerik.JustCode.Formatter.Common
{
    public class LineIndentation
    {
        public const int Blocked = 0;

        public const int Html = 10;

        public const int HtmlEmpty = 50;

        public const int Code = 100;

        public const int Code2 = 101;

        public const int StyleContent = 300;

        public const int CodeComment = 500;

        public const int CodeEmpty = 1000;

        public const int CodeEmpty2 = 1001;

        public const int ScriptContent = 2000;

        public const int AspCodeBlockContent = 2000;

        private int indentation;

        /// <summary>
        /// Stored only to be handed on to the copy that Move creates.
        /// </summary>
        private readonly IFormatter formatter;

        public LineIndentation(IFormatter formatter, int indentation, bool indentRelative, bool indentNot, int priority, int tabSize, bool keepTabs)
        {
            this.formatter = formatter;
            this.Indentation = indentation;
            this.IndentRelative = indentRelative;
            this.IndentNot = indentNot;
            this.Priority = priority;
            this.TabSize = tabSize;
            this.KeepTabs = keepTabs;
        }

        public int Indentation
        {
            get
            {
                return this.indentation;
            }

            // Negative amounts are clamped to 0, both on construction and through Move.
            private set
            {
                this.indentation = value < 0 ? 0 : value;
            }
        }

        public int TabSize
        {
            get;
            private set;
        }

        public bool KeepTabs
        {
            get;
            private set;
        }

        public bool IndentRelative
        {
            get;
            private set;
        }

        public bool IndentNot
        {
            get;
            private set;
        }

        public int Priority
        {
            get;
            private set;
        }

        /// <summary>
        /// The offset is added to the current amount, and the result is clamped by the setter. For
        /// example, an indentation of 2 moved by -4 gives 0. All other settings are copied
        /// unchanged.
        /// </summary>
        public LineIndentation Move(int indentationOffset)
        {
            return new LineIndentation(this.formatter, this.Indentation + indentationOffset, this.IndentRelative, this.IndentNot, this.Priority, this.TabSize, this.KeepTabs);
        }
    }
}
