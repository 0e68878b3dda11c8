/*
 * Turns up- and down-arrow glyph tags into WPF glyph elements for the glyph margin, sized to the
 * line's text height. Any other tag yields null, and an exception during creation is logged and
 * also yields null instead of propagating.
 */
using System;
using System.Windows;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class GlyphFactory : IGlyphFactory
    {
        public UIElement GenerateGlyph(IWpfTextViewLine line, IGlyphTag tag)
        {
            try
            {
                FrameworkElement element = null;
                if (tag is UpArrowGlyphTag)
                {
                    element = new UpArrowGlyph();
                }
                else if (tag is DownArrowGlyphTag)
                {
                    element = new DownArrowGlyph();
                }

                // Height is set only when both the line and an element exist; with a null line the
                // glyph keeps its default height.
                if (line != null && element != null)
                {
                    element.Height = line.TextHeight;
                }

                return element;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return null;
            }
        }
    }
}
