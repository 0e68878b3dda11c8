/*
 * Returns the file path of the document behind a text buffer, read from the ITextDocument stored
 * in its properties. Gives an empty string when the buffer is null, has no such document, or any
 * step throws.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace Telerik.JustCode.VS10Integration
{
    public static class TextBufferExtensions
    {
        public static string GetFilePath(this ITextBuffer textBuffer)
        {
            try
            {
                ITextDocument textDocument;
                if (textBuffer != null && textBuffer.Properties.TryGetProperty(typeof(ITextDocument), out textDocument))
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
