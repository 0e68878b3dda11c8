/*
 * Hands editor requests for five tag types to one JcBatchedTagger per supported text buffer, kept
 * in the buffer's property bag so that repeated calls share it.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	[Export(typeof(ITaggerProvider))]
	[ContentType("text")]
	[TagType(typeof(IJustCodeErrorTag))]
	[TagType(typeof(IJustCodeAdornmentTag))]
	[TagType(typeof(IJustCodeGlyphTag))]
	[TagType(typeof(IJustCodeTextMarkerTag))]
	[TagType(typeof(IJustCodeCodeMetricsAdornmentTag))]
	public class JcTaggerProvider : ITaggerProvider
	{
		public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
		{
			try
			{
				if (SupportedTextViewsManager.IsSupportedTextBuffer(buffer))
				{
					return buffer.Properties.GetOrCreateSingletonProperty(() => new JcBatchedTagger(buffer)) as ITagger<T>;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}

			// Null covers unsupported buffers and logged exceptions; if the tagger is not an
			// ITagger<T>, the "as" cast above also yields null.
			return null;
		}
	}
}
