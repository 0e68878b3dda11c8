/*
 * Decides which views and buffers the extension handles. Diff views and the listed content types
 * are rejected. Anything whose content type counts as "code" is accepted. Otherwise the file
 * extension decides, and a view or buffer without a file path is rejected.
 */
namespace Telerik.JustCode.VS10Integration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using EnvDTE;
    using Microsoft.VisualStudio.Editor;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;

    internal static class SupportedTextViewsManager
    {
        private static readonly string supportedContentType = "code";
        
        /// <summary>
        /// Content types rejected outright, checked before the general "code" test.
        /// </summary>
        private static readonly IEnumerable<string> unsupportedContentTypes = new[] { "TypeScript" };
        /// <summary>
        /// Compared with the default case-sensitive comparer, so the extension must match exactly,
        /// including case.
        /// </summary>
        private static readonly HashSet<string> supportedExtensions = new HashSet<string>() { ".less" };
        
        public static bool IsSupportedTextView(IWpfTextView textView)
        {
            // Checked first, so a diff view is rejected even when it shows code.
            if (IsVS2012DiffView(textView))
            {
                return false;
            }

            // Runs before the "code" check, so a listed type is rejected even if it also counts as
            // "code".
            if (unsupportedContentTypes.Any(type => textView.TextDataModel.ContentType.IsOfType(type)))
            {
                return false;
            }
            
            if (textView.TextDataModel.ContentType.IsOfType(supportedContentType))
            {
                return true;
            }

            // A null or empty path cannot be matched against an extension, so it falls through to
            // false.
            var filePath = textView.GetFilePath();
            if (!string.IsNullOrEmpty(filePath))
            {
                var extension = System.IO.Path.GetExtension(filePath);
                return supportedExtensions.Contains(extension);
            }

            return false;
        }

        public static bool IsVS2012DiffView(IWpfTextView textView)
        {
            // True only for a non-null view carrying the "DIFF" role.
            if (textView != null && textView.Roles.Contains("DIFF"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the text view is the debugger canvas.
        /// </summary>
        public static bool IsDebuggerCanvasTextView(IWpfTextView textView)
        {
            if (textView != null)
            {
                if (textView.TextViewModel != null)
                {
                    // Matches the view model's runtime type by its full name, case-insensitively.
                    if (string.Equals(textView.TextViewModel.GetType().FullName, "Microsoft.VisualStudio.Fragments.CodeFragmentTextViewModel", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike IsSupportedTextView, this does no diff or excluded-type check; textBuffer must
        /// not be null.
        /// </summary>
        public static bool IsSupportedTextBuffer(ITextBuffer textBuffer)
        {
            if (textBuffer.ContentType.IsOfType(supportedContentType))
            {
                return true;
            }

            var filePath = textBuffer.GetFilePath();
            if (!string.IsNullOrEmpty(filePath))
            {
                var extension = System.IO.Path.GetExtension(filePath);
                return supportedExtensions.Contains(extension);
            }

            return false;
        }
    }
}
