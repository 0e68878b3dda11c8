/*
 * Registers a glyph factory provider through MEF for code content; it handles up- and down-arrow
 * glyph tags and is ordered after the text-marker provider.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    [Export(typeof(IGlyphFactoryProvider))]
    [Name("JustCodeGlyphFactoryProvider")]
    [Microsoft.VisualStudio.Utilities.Order(After = "VsTextMarker")]
    [ContentType("code")]
    [Microsoft.VisualStudio.Text.Tagging.TagType(typeof(UpArrowGlyphTag))]
    [Microsoft.VisualStudio.Text.Tagging.TagType(typeof(DownArrowGlyphTag))]
    public class GlyphFactoryProvider : IGlyphFactoryProvider
    {
        public IGlyphFactory GetGlyphFactory(IWpfTextView view, IWpfTextViewMargin margin)
        {
            // A new GlyphFactory is returned for each request, and the view and margin are not
            // passed to it.
            return new GlyphFactory();
        }
    }
}
