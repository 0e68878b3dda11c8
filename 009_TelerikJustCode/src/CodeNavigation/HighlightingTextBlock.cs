/*
 * Renders one line of source text as WPF Runs: plain stretches between spans get the plain-text
 * brush, and each coloured span gets the palette brush for its highlighting kind. Spans inside a
 * usage region also get a background for read, write or read-write access. Changing HighlightData
 * or IsFiltered rebuilds every inline from scratch. When IsFiltered is true, only regions whose
 * access type equals HighlightData.AccessType are shaded.
 */
namespace Telerik.JustCode.CodeNavigation
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.CommonLanguageModel.Data;
    using Telerik.JustCode.ComponentModel;
    using Telerik.JustCode.UserInterface.Theme;

    /// <summary>
    /// Represents an element that shows text and highlights it.
    /// </summary>
    public class HighlightingTextBlock : TextBlock
    {
        /// <summary>
        /// The HighlightData dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightDataProperty = DependencyProperty.Register(
            "HighlightData",
            typeof(HighlightingTextData),
            typeof(HighlightingTextBlock),
            new FrameworkPropertyMetadata(null, OnHighlightDataChanged));

        /// <summary>
        /// The IsFiltered dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFilteredProperty = DependencyProperty.Register(
            "IsFiltered",
            typeof(bool),
            typeof(HighlightingTextBlock),
            new FrameworkPropertyMetadata(false, OnIsFilteredChanged));

        /// <summary>
        /// Gets or sets the highlighting data for this instance.
        /// </summary>
        public HighlightingTextData HighlightData
        {
            get
            {
                return (HighlightingTextData)this.GetValue(HighlightDataProperty);
            }

            set
            {
                this.SetValue(HighlightDataProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether this instance is filtered.
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                return (bool)this.GetValue(IsFilteredProperty);
            }

            set
            {
                this.SetValue(IsFilteredProperty, value);
            }
        }

        #region Private methods

        private static void OnHighlightDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var analysisControl = (HighlightingTextBlock)d;
            analysisControl.HighlightText();
        }

        private static void OnIsFilteredChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var analysisControl = (HighlightingTextBlock)d;
            analysisControl.HighlightText();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        private void HighlightText()
        {
            // Both are cleared because either may hold the previous render: the non-highlightable
            // path sets Text, the other path adds Inlines.
            this.Inlines.Clear();
            this.Text = null;

            if (this.HighlightData == null || string.IsNullOrEmpty(this.HighlightData.Text))
            {
                return;
            }

            if (!HighlightData.CanHighlight)
            {
                Text = HighlightData.Text.Trim();
                return;
            }

            // Span columns are 1-based with an exclusive EndColumn, while previousEndColumn is the
            // 0-based index of the first character not yet emitted.
            string text = this.HighlightData.Text;
            int previousEndColumn = 0;

            foreach (HighlightingCodeSpan codeSpan in this.HighlightData.Highlights)
            {
                // A span that starts inside text already emitted is skipped, so one overlapping an
                // earlier span, or listed after a span to its right, is dropped.
                if (codeSpan.CodeSpan.StartColumn > previousEndColumn && codeSpan.CodeSpan.StartColumn <= text.Length)
                {
                    var shouldColorRegion = this.ShouldColorRegion(codeSpan.CodeSpan, HighlightData.RegionsToColor);
                    // A span with no highlighting kind is still emitted when it lies in a usage
                    // region, so it can be shaded; otherwise its text falls into the next plain
                    // run or the remainder.
                    if (shouldColorRegion || codeSpan.HighlightingKind != HighlightingKind.None)
                    {
                        // EndColumn is capped at one past the text length so Substring never reads
                        // beyond the line.
                        int endColumn = codeSpan.CodeSpan.EndColumn <= text.Length + 1
                            ? codeSpan.CodeSpan.EndColumn
                            : text.Length + 1;

                        // Example: for "int x = 5;" and a span with StartColumn 5 and EndColumn 6,
                        // starting at previousEndColumn 0, the plain run is Substring(0, 4) = "int
                        // ", the highlighted run is Substring(4, 1) = "x", and previousEndColumn
                        // becomes 5.
                        var plainText = text.Substring(previousEndColumn, codeSpan.CodeSpan.StartColumn - 1 - previousEndColumn);
                        if (plainText.Length > 0)
                            this.Inlines.Add(this.CreateRun(plainText, "PlainTextForegroundBrush", this.ShouldColorRegion(codeSpan.CodeSpan, this.HighlightData.RegionsToColor), LineContentAccessType.None, previousEndColumn == 0));

                        var contentToHighlight = text.Substring(codeSpan.CodeSpan.StartColumn - 1, endColumn - codeSpan.CodeSpan.StartColumn);
                        var accessType = LineContentAccessType.None;
                        // The access type is found only by an exact span key; a span that is
                        // merely contained in a region gets the enum's default value from
                        // TryGetValue.
                        this.HighlightData.RegionsToColor.TryGetValue(codeSpan.CodeSpan, out accessType);

                        this.Inlines.Add(this.CreateRun(contentToHighlight, HighlightingPalette.GetResourceName(codeSpan.HighlightingKind), this.ShouldColorRegion(codeSpan.CodeSpan, HighlightData.RegionsToColor), accessType, previousEndColumn == 0));

                        // Converts the exclusive 1-based end back to the 0-based index of the next
                        // character to emit.
                        previousEndColumn = endColumn - 1;
                    }
                }
            }

            // Text after the last emitted span loses its trailing whitespace and gets no resource
            // brush, so it takes the block's own foreground.
            var remanent = text.Substring(previousEndColumn).TrimEnd();
            if (remanent.Length > 0)
            {
                this.Inlines.Add(new Run(remanent));
            }
        }

        /// <summary>
        /// Returns true when a region wholly contains the span, and the first such region in
        /// dictionary enumeration order decides. Under filtering, that region must also match the
        /// requested access type; otherwise the method returns false without checking later
        /// regions.
        /// </summary>
        private bool ShouldColorRegion(CodeSpan codeSpan, Dictionary<CodeSpan, LineContentAccessType> regionsToBolder)
        {
            foreach (var region in regionsToBolder)
            {
                var key = region.Key;
                var val = region.Value;

                if (key.StartColumn <= codeSpan.StartColumn && codeSpan.EndColumn <= key.EndColumn)
                {
                    return this.IsFiltered ? val == HighlightData.AccessType : true;
                }
            }

            return false;
        }

        /// <summary>
        /// isFirstRun is true for every run built before any span is emitted, so the line's leading
        /// indentation is stripped.
        /// </summary>
        private Run CreateRun(string text, string colorResourceName, bool highlight, LineContentAccessType accessType, bool isFirstRun)
        {
            if (isFirstRun)
            {
                text = text.TrimStart();
            }

            var run = new Run(text);
            run.SetResourceReference(TextBlock.ForegroundProperty, colorResourceName);

            // Runs that hold only whitespace get no background, so padding around a usage is not
            // shaded.
            if (highlight && text.Trim().Length > 0)
            {
                if (accessType == LineContentAccessType.WriteAccessAndRead)
                {
                    run.SetResourceReference(TextBlock.BackgroundProperty, "ReadWriteUsageBrush");
                }
                else if (accessType == LineContentAccessType.WriteAccess)
                {
                    run.SetResourceReference(TextBlock.BackgroundProperty, "WriteUsageBrush");
                }
                else if (accessType == LineContentAccessType.ReadAccess)
                {
                    run.SetResourceReference(TextBlock.BackgroundProperty, "ReadUsageBrush");
                }
                else if (accessType == LineContentAccessType.None)
                {
                    run.SetResourceReference(TextBlock.BackgroundProperty, "NonUsageBrush");
                }
            }

            return run;
        }
        #endregion
    }
}
