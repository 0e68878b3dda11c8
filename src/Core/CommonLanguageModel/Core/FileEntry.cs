using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// A file the engine knows: its path, the source id analyzers are told about, the language that
    /// owns it and the text of its current version. Lines are 1-based; line 0 is an empty dummy.
    /// </summary>
    public partial class FileEntry
    {
        private readonly FilePath filePath;
        private List<string> lines = new List<string> { string.Empty };
        private string content = string.Empty;

        public FileEntry(Model model, FilePath filePath, int sourceID, IFileLanguage language)
        {
            this.Model = model;
            this.filePath = filePath;
            this.SourceID = sourceID;
            this.Language = language;
            this.Version = -1;
            this.AnalyzedVersion = -1;
        }

        public Model Model { get; private set; }

        public int SourceID { get; private set; }

        /// <summary>
        /// The file language that parses this file; null when no language owns it.
        /// </summary>
        public IFileLanguage Language { get; internal set; }

        /// <summary>
        /// The version of the content; -1 until content is set.
        /// </summary>
        public long Version { get; private set; }

        /// <summary>
        /// The version that was last analyzed; -1 when the file has not been analyzed.
        /// </summary>
        public long AnalyzedVersion { get; set; }

        public string Content
        {
            get { return this.content; }
        }

        public void SetContent(string content, long version)
        {
            this.content = content ?? string.Empty;
            this.Version = version;
            this.lines = new List<string> { string.Empty };
            this.lines.AddRange(this.content.SplitInLines());
        }

        public FilePath GetFilePath()
        {
            return this.filePath;
        }

        /// <summary>
        /// A copy of the lines, with the dummy line 0 first.
        /// </summary>
        public List<string> GetLineContents()
        {
            return new List<string>(this.lines);
        }

        /// <summary>
        /// The number of lines of the text (the dummy line 0 not counted).
        /// </summary>
        public int GetLineCount()
        {
            return this.lines.Count - 1;
        }

        /// <summary>
        /// The text of the line; empty for line 0 and for lines past the end.
        /// </summary>
        public string GetLineContent(int line)
        {
            if (line < 0 || line >= this.lines.Count)
            {
                return string.Empty;
            }

            return this.lines[line];
        }

        /// <summary>
        /// The text of the location's line before its column.
        /// </summary>
        public string GetLineContentBefore(Location location)
        {
            string line = this.GetLineContent(location.Line);
            int length = System.Math.Max(0, System.Math.Min(line.Length, location.Column - 1));
            return line.Substring(0, length);
        }

        /// <summary>
        /// The indentation width of every line that holds more than whitespace; a tab advances to the
        /// next multiple of tabSize.
        /// </summary>
        public FunctionOfIntInt GetLineIndentations(int tabSize)
        {
            var indentations = new FunctionOfIntInt();
            for (int line = 1; line < this.lines.Count; line++)
            {
                string text = this.lines[line];
                if (text.Trim().Length == 0)
                {
                    continue;
                }

                int width = 0;
                for (int i = 0; i < text.Length && (text[i] == ' ' || text[i] == '\t'); i++)
                {
                    width = text[i] == '\t' && tabSize > 0 ? (width / tabSize + 1) * tabSize : width + 1;
                }

                indentations.Put(line, width);
            }

            return indentations;
        }

        public override string ToString()
        {
            return this.filePath.ToString();
        }
    }
}
