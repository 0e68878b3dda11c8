/*
 * Exports through MEF a quick-info source provider for text content, ordered after the default
 * one. For a buffer that passes the shared support check it creates a source owning a new
 * tooltip-tag aggregator for that buffer; for any other buffer it returns null, so no source is
 * attached.
 */
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.QuickInfoProvider
{
    [Export(typeof(IQuickInfoSourceProvider))]
    [ContentType("text")]
    [Name("JustCodeQuickInfoProvider")]
    [Order(After = "default")]
    internal class JustCodeQuickInfoSourceProvider : IQuickInfoSourceProvider
    {
        [Import]
        private IBufferTagAggregatorFactoryService aggService;

        public IQuickInfoSource TryCreateQuickInfoSource(ITextBuffer textBuffer)
        {
            if (SupportedTextViewsManager.IsSupportedTextBuffer(textBuffer))
            {
                return new JustCodeQuickInfoSource(textBuffer,
                    aggService.CreateTagAggregator<IJustCodeToolTipTag>(textBuffer));
            }

            return null;
        }
    }
}
