/*
 * Hands the editor outlining-region taggers for LESS buffers through MEF, so that every request on
 * one buffer shares a single JcBatchedTagger.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	[ContentType("less")]
	[Export(typeof(ITaggerProvider))]
	[TagType(typeof(IOutliningRegionTag))]
	public class LessTaggerProvider : ITaggerProvider
	{
		public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
		{
			try
			{
				// GetOrCreateSingletonProperty keys the buffer's property bag by type, so a tagger
				// is built only on the first request for this buffer.
				JcBatchedTagger outliningTagger = buffer.Properties.GetOrCreateSingletonProperty(() => new JcBatchedTagger(buffer));
				// If the tagger doesn't implement the requested ITagger<T>, the as cast gives
				// null.
				return outliningTagger as ITagger<T>;
			}
			catch (Exception ex)
			{
				// A failure is logged and becomes a null tagger rather than an exception thrown
				// into the editor.
				Logger.LogException(ex);
				return null;
			}
		}
	}
}
