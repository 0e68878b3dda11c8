/*
 * Returns the file path of the document behind a view's document buffer, read from the
 * ITextDocument in that buffer's properties. Gives an empty string when the view is null, no
 * document is attached, or any step throws.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace Telerik.JustCode.VS10Integration
{
    public static class TextViewExtensions
    {
        public static string GetFilePath(this ITextView textView)
        {
            try
            {
                ITextDocument textDocument;
                if (textView != null && textView.TextDataModel.DocumentBuffer.Properties.TryGetProperty(typeof(ITextDocument), out textDocument))
                {
                    if (textDocument != null && textDocument.TextBuffer != null)
                    {
                        return textDocument.FilePath;
                    }
                }
            }
            catch { }

            return string.Empty;
        }
    }
}
