/*
 * Turns left clicks in the editor's glyph margin into navigation from arrow marks. The exported
 * provider builds one mouse processor per text view and hands it a tag aggregator over that view's
 * buffer. On button down, the processor marks the event handled only if an arrow lies under the
 * pointer, which keeps the margin handlers ordered after it from acting. On button up, it finds
 * the same arrow again and calls NavigateToTarget. Both steps resolve the arrow the same way: the
 * pointer's height picks the text line, and the left or right half of the margin picks up or down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// These Order attributes put this provider ahead of the built-in margin handlers, so it sees
    /// clicks first.
    /// </summary>
    [Export(typeof(IGlyphMouseProcessorProvider))]
    [ContentType("code")]
    [Name("JustCodeGlyphMouseProcessorProvider")]
    [Order(Before = "VsTextMarkerMouseHandler")]
    [Order(Before = "PinnedTipGlyphMouseProvider")]
    [Order(Before = "ThreadMarkerMouseProvider")]
    public class GlyphMouseProcessorProvider : IGlyphMouseProcessorProvider
    {
        [Import]
        private IBufferTagAggregatorFactoryService aggService = null;

        public IMouseProcessor GetAssociatedMouseProcessor(IWpfTextViewHost wpfTextViewHost, IWpfTextViewMargin margin)
        {
            return new MouseProcessor(
                margin,
                wpfTextViewHost.TextView,
                this.aggService.CreateTagAggregator<IJustCodeGlyphTag>(wpfTextViewHost.TextView.TextBuffer));
        }

        private class MouseProcessor : MouseProcessorBase
        {
            private readonly IWpfTextViewMargin margin;
            private readonly ITagAggregator<IJustCodeGlyphTag> tagAggregator;
            private readonly IWpfTextView textView;

            public MouseProcessor(IWpfTextViewMargin margin,
                                  IWpfTextView textView,
                                  ITagAggregator<IJustCodeGlyphTag> tagAggregator)
            {
                Argument.MustNotBeNull(margin, nameof(margin));
                Argument.MustNotBeNull(textView, nameof(textView));
                Argument.MustNotBeNull(tagAggregator, nameof(tagAggregator));

                this.margin = margin;
                this.textView = textView;
                this.tagAggregator = tagAggregator;
            }

            /// <summary>
            /// Exceptions are logged and swallowed so a failure here never breaks the editor's
            /// mouse handling, and Handled then keeps its prior value.
            /// </summary>
            public override void PreprocessMouseLeftButtonDown(MouseButtonEventArgs e)
            {
                try
                {
                    e.Handled = IsMouseDirectlyOverArrowGlyphTag(e);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }

            public override void PreprocessMouseLeftButtonUp(MouseButtonEventArgs e)
            {
                try
                {
                    // Handled becomes true only when an arrow was found and its navigation ran.
                    e.Handled = this.NavigateToGlyphTagTarget(e);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }

            private bool IsMouseDirectlyOverArrowGlyphTag(MouseButtonEventArgs e)
            {
                return GetArrowGlyphOnThisLocation(e) != null;
            }

            private bool NavigateToGlyphTagTarget(MouseButtonEventArgs e)
            {
                ArrowGlyphTag glyphTag = GetArrowGlyphOnThisLocation(e);
                if (glyphTag != null)
                {
                    glyphTag.NavigateToTarget();
                    return true;
                }

                return false;
            }

            private ArrowGlyphTag GetArrowGlyphOnThisLocation(MouseButtonEventArgs e)
            {
                ArrowGlyphTag result = null;

                // The margin-relative point decides which arrow column was hit, while the
                // view-relative point decides the line.
                Point marginMousePoint = e.GetPosition(this.margin.VisualElement);
                Point textViewMousePoint = e.GetPosition(this.textView.VisualElement);
                // Adding ViewportTop turns the view-relative Y into the layout coordinate that
                // line lookup expects. For example, a click 30 pixels down in a view scrolled to
                // 400 looks for the line at 430.
                textViewMousePoint.Y += this.textView.ViewportTop;
                ITextViewLine textLine = GetTextViewLine(textViewMousePoint.Y);
                if (textLine != null)
                {
                    // The margin is split in half: an X below MarginSize / 2 selects the up arrow,
                    // and anything else selects the down arrow. With a margin 20 wide, X 9 picks
                    // up and X 10 picks down.
                    double maxXOfArrowMargin = this.margin.MarginSize / 2;
                    bool isMarginMousePositionForUpArrow = marginMousePoint.X < maxXOfArrowMargin;
                    var lineTags = GetGlyphTagsStartingOnLine(textLine);

                    // If no tag of the wanted kind lies on the line, FirstOrDefault gives null and
                    // the click is left to the other handlers.
                    result = (ArrowGlyphTag)(isMarginMousePositionForUpArrow
                        ? lineTags.FirstOrDefault(x => x is UpArrowGlyphTag)
                        : lineTags.FirstOrDefault(x => x is DownArrowGlyphTag));
                }

                return result;
            }

            private ITextViewLine GetTextViewLine(double y)
            {
                if (this.textView == null || this.textView.TextViewLines == null)
                {
                    return null;
                }

                IWpfTextViewLineCollection lines = this.textView.TextViewLines;
                ITextViewLine result = lines.GetTextViewLineContainingYCoordinate(y);

                // A point outside every formatted line snaps to the first visible line when it is
                // at or above the first line's top, and to the last visible line otherwise. This
                // way, clicks below the end of the text still resolve to a line.
                if (result == null && lines.Count > 0)
                {
                    result = y <= lines[0].Top ? lines.FirstVisibleLine : lines.LastVisibleLine;
                }

                return result;
            }

            private IEnumerable<IJustCodeGlyphTag> GetGlyphTagsStartingOnLine(ITextViewLine textLine)
            {
                if (textLine != null)
                {
                    using (IEnumerator<IMappingTagSpan<IJustCodeGlyphTag>> enumerator = this.tagAggregator.GetTags(textLine.Extent).GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            IMappingTagSpan<IJustCodeGlyphTag> current = enumerator.Current;
                            IJustCodeGlyphTag tag = current.Tag;

                            if (tag == null)
                            {
                                Logger.LogError("Returned glyph tag is null");
                            }

                            // Only tags lying wholly inside this line are kept, so a tag from a
                            // neighboring line whose span merely touches this extent is not
                            // picked.
                            if (tag != null && tag.Span.Start >= textLine.Start && tag.Span.End <= textLine.End)
                            {
                                yield return tag;
                            }
                        }
                    }
                }
            }
        }
    }
}
