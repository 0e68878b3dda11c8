/*
 * Shows a found name in a TextBlock with the parts that matched the search in bold. Changing
 * FoundText is the only trigger: its callback clears the inlines and rebuilds them. So SearchText,
 * MatchedIntervals, IsFileSearch, IsContainer, IsPartial and FileName must already hold their
 * values when FoundText is set. With no search text the whole text becomes one plain run.
 * Otherwise GetHighlightingStartIndex finds where the name part begins, MatchedIntervals (counted
 * from that point) split it into plain and bold runs, and a grey file name may be appended. Any
 * exception during the rebuild is logged silently instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Telerik.JustCode.CamelCaseSearching;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CodeNavigation
{
    public class NewSearchStringHighlightingTextBlock : TextBlock
    {
        /// <summary>
        /// The search text property
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty;

        /// <summary>
        /// The found text property
        /// </summary>
        public static readonly DependencyProperty FoundTextProperty;

        /// <summary>
        /// The is partial property
        /// </summary>
        public static readonly DependencyProperty IsPartialProperty = DependencyProperty.Register("IsPartial", typeof(bool), typeof(NewSearchStringHighlightingTextBlock), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The file name property
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(NewSearchStringHighlightingTextBlock), new FrameworkPropertyMetadata(null));
        
        /// <summary>
        /// The is file search property
        /// </summary>
        public static readonly DependencyProperty IsFileSearchProperty = DependencyProperty.Register("IsFileSearch", typeof(bool), typeof(NewSearchStringHighlightingTextBlock), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The is container property
        /// </summary>
        public static readonly DependencyProperty IsContainerProperty = DependencyProperty.Register("IsContainer", typeof(bool), typeof(NewSearchStringHighlightingTextBlock), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The matched intervals property
        /// </summary>
        public static readonly DependencyProperty MatchedIntervalsProperty = DependencyProperty.Register(
            "MatchedIntervals",
            typeof(IList<IntervalSpan>),
            typeof(NewSearchStringHighlightingTextBlock),
            new FrameworkPropertyMetadata(new IntervalSpan[] { }));

        /// <summary>
        /// Initializes static members of the <see cref="NewSearchStringHighlightingTextBlock" /> class.
        /// </summary>
        static NewSearchStringHighlightingTextBlock()
        {
            // Only FoundText is registered with a change callback; SearchText has none, so
            // changing it alone does not redraw the text.
            SearchTextProperty = DependencyProperty.Register("SearchText", typeof(string), typeof(NewSearchStringHighlightingTextBlock), new FrameworkPropertyMetadata(null));
            FoundTextProperty = DependencyProperty.Register("FoundText", typeof(string), typeof(NewSearchStringHighlightingTextBlock), new FrameworkPropertyMetadata(null, FoundTextChangedHandler));
        }

        /// <summary>
        /// Gets or sets the matched intervals.
        /// </summary>
        /// <value>The matched intervals.</value>
        public IList<IntervalSpan> MatchedIntervals
        {
            get
            {
                return (IList<IntervalSpan>)GetValue(MatchedIntervalsProperty);
            }

            set
            {
                SetValue(MatchedIntervalsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the found text.
        /// </summary>
        public string FoundText
        {
            get
            {
                return (string)GetValue(FoundTextProperty);
            }

            set
            {
                SetValue(FoundTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get
            {
                return (string)GetValue(FileNameProperty);
            }

            set
            {
                SetValue(FileNameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>The search text.</value>
        public string SearchText
        {
            get
            {
                return (string)GetValue(SearchTextProperty);
            }

            set
            {
                SetValue(SearchTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="NewSearchStringHighlightingTextBlock"/> is partial.
        /// </summary>
        /// <value><c>true</c> if partial; otherwise, <c>false</c>.</value>
        public bool IsPartial
        {
            get
            {
                return (bool)GetValue(IsPartialProperty);
            }

            set
            {
                SetValue(IsPartialProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="NewSearchStringHighlightingTextBlock"/> is container.
        /// </summary>
        /// <value><c>true</c> if container; otherwise, <c>false</c>.</value>
        public bool IsContainer
        {
            get
            {
                return (bool)GetValue(IsContainerProperty);
            }

            set
            {
                SetValue(IsContainerProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance is file search.
        /// </summary>
        /// <value><c>true</c> if this instance is file search; otherwise, <c>false</c>.</value>
        public bool IsFileSearch
        {
            get
            {
                return (bool)GetValue(IsFileSearchProperty);
            }

            set
            {
                SetValue(IsFileSearchProperty, value);
            }
        }

        /// <summary>
        /// Foundtexts the changed handler.
        /// </summary>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "SDS: If something fails somewhere in VS, it'll be confusing")]
        protected virtual void FoundTextChangedHandler(DependencyPropertyChangedEventArgs e)
        {
            try
            {
                HighlightText();
            }
            catch (Exception ex)
            {
                // Both texts are logged ahead of the exception so that the failing input can be
                // seen next to the error.
                Logger.LogSilently("SearchText: {0}, FoundText: {1}", this.SearchText, this.FoundText);
                Logger.LogSilently(ex);
            }
        }

        /// <summary>
        /// WPF calls this static callback; it forwards to the virtual instance handler so that a
        /// subclass can change how a new FoundText is shown.
        /// </summary>
        private static void FoundTextChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NewSearchStringHighlightingTextBlock)d).FoundTextChangedHandler(e);
        }

        private void AddFileNameInlineIfPartial()
        {
            // Appends " (Foo.cs)" in dark grey for a FileName such as "C:\src\Foo.cs", using only
            // the file name part of the path.
            if (this.IsPartial)
            {
                var fileNameRun = new Run(string.Format(" ({0})", Path.GetFileName(this.FileName)));
                fileNameRun.Foreground = Brushes.DarkGray;
                this.Inlines.Add(fileNameRun);
            }
        }

        private void HighlightText()
        {
            // Both the inlines and Text are reset so that no runs from the previous FoundText
            // remain.
            Inlines.Clear();
            this.Text = null;

            // An empty FoundText leaves the block blank, without the file name either.
            if (string.IsNullOrEmpty(this.FoundText))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.SearchText))
            {
                this.AddRun(this.FoundText);
            }
            else
            {
                this.AddCamelHighlightingInlines();
            }

            this.AddFileNameInlineIfPartial();
        }

        private void AddCamelHighlightingInlines()
        {
            // This is where the name part begins; all interval positions are relative to it.
            int startIndex = this.GetHighlightingStartIndex();

            var matches = this.MatchedIntervals;

            // No intervals means nothing to make bold, so the whole text is shown plain.
            if (matches.Count == 0)
            {
                this.AddRun(this.FoundText);
                return;
            }

            // matchCounter holds the relative index of the last bold character. Starting at -1
            // means a match at position 0 leaves no plain gap before it.
            int matchCounter = -1;
            // Text before the name part, such as a namespace or a folder path, is always plain.
            this.AddRun(this.FoundText.Substring(0, startIndex));
            for (int i = 0; i < matches.Count; i++)
            {
                var currentMatchStart = matches[i].Start;
                var currentMatchEnd = matches[i].End;

                // A plain gap exists only when this match starts beyond the character right after
                // the previous match.
                if (currentMatchStart > matchCounter + 1)
                {
                    this.AddRun(this.FoundText.Substring(startIndex + matchCounter + 1, currentMatchStart - matchCounter - 1));
                }

                // Intervals include both ends, hence the +1 in the length. For
                // "Ns.MyClass.FindItem" the start index is 11, and intervals [0,0] and [4,4] give
                // plain "Ns.MyClass.", bold "F", plain "ind", bold "I" and then the tail "tem".
                this.AddHighlightedRun(this.FoundText.Substring(startIndex + currentMatchStart, currentMatchEnd - currentMatchStart + 1));
                matchCounter = currentMatchEnd;
            }

            // The tail after the last interval is plain. Intervals must be ascending and inside
            // the text; one past the end makes Substring throw, and the change handler logs the
            // exception.
            var lastMatchEnd = matches[matches.Count - 1].End;

            if (startIndex + lastMatchEnd < this.FoundText.Length)
            {
                this.AddRun(this.FoundText.Substring(startIndex + lastMatchEnd + 1));
            }
        }

        private void AddRun(string text)
        {
            var run = new Run(text);
            this.Inlines.Add(run);
        }

        private void AddHighlightedRun(string text)
        {
            var run = new Run(text);
            // Bold weight is the only highlighting; the colour stays that of the TextBlock.
            run.FontWeight = FontWeights.Bold;
            this.Inlines.Add(run);
        }

        private int GetHighlightingStartIndex()
        {
            var foundText = this.FoundText;

            // For a file search the name part is the file name after the last directory separator,
            // while a container entry is highlighted from its first character.
            if (this.IsFileSearch)
            {
                if (this.IsContainer)
                {
                    return 0;
                }

                var index = foundText.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                // With no separator LastIndexOf gives -1, so the start is 0; "src\Foo.cs" gives 4.
                return index + 1;
            }

            return this.GetStartOfMemberName(foundText);
        }

        private int GetStartOfMemberName(string fullName)
        {
            if (this.IsContainer)
            {
                return 0;
            }

            // The last dot is searched only before the first '(', so dots inside a parameter list
            // are ignored. In "Ns.Type.Run(System.String)" the start lands on "Run".
            var indexOfOpenParentheses = fullName.IndexOf('(');
            var indexOfDot = indexOfOpenParentheses > 0 ? fullName.LastIndexOf('.', indexOfOpenParentheses - 1) : fullName.LastIndexOf('.');
            // No dot, or a dot only at position 0, means the whole text counts as the name, so
            // highlighting starts at 0.
            if (indexOfDot == -1 || indexOfDot == 0)
            {
                return 0;
            }
            else
            {
                return indexOfDot + 1;
            }
        }
    }
}
