using System;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.UserInterface.InfoStripeBar
{
    /// <summary>
    /// What the info stripe bar shows of one editor view: its file's underlinings, where they are, and the file's lines.
    /// </summary>
    public interface IInfoStripeBarViewModel
    {
        /// <summary>
        /// Raised when the underlinings of the view's file changed.
        /// </summary>
        event EventHandler UnderliningsChanged;

        /// <summary>
        /// The underlinings of the view's file by group.
        /// </summary>
        Dictionary<UnderliningGroup, EditorUnderlining[]> GetUnderlinings();

        /// <summary>
        /// The number of lines of the view's text.
        /// </summary>
        int LineCount { get; }

        /// <summary>
        /// Where the underlining is in the view's current text.
        /// </summary>
        CodeSpan GetUnderliningCodeSpan(EditorUnderlining underlining);

        /// <summary>
        /// Shows and selects the underlining in the editor.
        /// </summary>
        void HighlightUnderlining(EditorUnderlining underlining);
    }
}
