/*
 * Holds a piece of text together with highlight spans and a map from code spans to an access type,
 * used to decide which regions of the text are coloured. The constructor seeds the map with one
 * region, and more can be added later.
 */
namespace Telerik.JustCode.ComponentModel
{
    using System.Collections.Generic;

    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.CommonLanguageModel.Data;

    public class HighlightingTextData
    {
        public HighlightingTextData(string text, IList<HighlightingCodeSpan> highlights, CodeSpan codeToColor, LineContentAccessType accessType)
        {
            this.Text = text;
            this.Highlights = highlights;
            this.RegionsToColor = new Dictionary<CodeSpan, LineContentAccessType>();
            // Seeds the map with the constructor's span; the parameterless constructor stores
            // CodeSpan.None with LineContentAccessType.None here.
            this.RegionsToColor[codeToColor] = accessType;
            this.AccessType = accessType;
        }

        public HighlightingTextData()
            : this(string.Empty, new List<HighlightingCodeSpan>(), CodeSpan.None, LineContentAccessType.None)
        {
        }

        public string Text { get; private set; }

        public Dictionary<CodeSpan, LineContentAccessType> RegionsToColor { get; private set; }

        public IList<HighlightingCodeSpan> Highlights { get; private set; }

        /// <summary>
        /// False when the highlight list is null or empty.
        /// </summary>
        public bool CanHighlight
        {
            get
            {
                return this.Highlights != null && this.Highlights.Count != 0;
            }
        }

        public LineContentAccessType AccessType { get; private set; }

        /// <summary>
        /// Adding a span that is already in the map overwrites its access type instead of adding a
        /// duplicate.
        /// </summary>
        public void AddRegionToBold(CodeSpan region, LineContentAccessType acessType)
        {
            this.RegionsToColor[region] = acessType;
        }
    }
}
