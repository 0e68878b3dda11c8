/*
 * Gives tooltip tags for one buffer, built by the providers registered for the tooltip tag type
 * from editor-service underlinings. allTags is rebuilt when the underlinings of this buffer's file
 * change, and GetTags hands back the stored tags that overlap the requests. A rebuild raises no
 * TagsChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using TextSpan = Microsoft.VisualStudio.TextManager.Interop.TextSpan;
using EnvDTE;
using Telerik.JustCode.ModuleSettings;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell.Interop;
using Telerik.JustCode.UserInterface.Filters;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.VS10Integration.Common;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	public class JustCodeToolTipTagger : JcTaggerBase, ITagger<IJustCodeToolTipTag>
	{
		TagSpanCollection<IJustCodeToolTipTag> allTags;
		public JustCodeToolTipTagger(ITextBuffer textBuffer)
			: base(textBuffer)
		{
			Argument.MustNotBeNull(textBuffer, "textBuffer");
			allTags = new TagSpanCollection<IJustCodeToolTipTag>();
			EnsureInitializedAndJcRunning();
		}

		/// <summary>
		/// This is an iterator, so the cleaned and initialization checks run when enumeration
		/// starts. It yields nothing until both pass.
		/// </summary>
		IEnumerable<ITagSpan<IJustCodeToolTipTag>> ITagger<IJustCodeToolTipTag>.GetTags(NormalizedSnapshotSpanCollection spans)
		{
			if (cleaned)
			{
				Logger.LogVerbose("Trying to get tags after JcTagger was disposed.");
				yield break;
			}
			bool isInitialized = EnsureInitializedAndJcRunning();
			if (!isInitialized || tagProviders == null)
				yield break;
			foreach (var tagSpan in allTags.IntersectWith(spans))
				yield return tagSpan;
		}

		/// <summary>
		/// Keeps only the providers whose TagType is the tooltip tag type, or returns null when the
		/// container gives none.
		/// </summary>
		protected override IEnumerable<IJustCodeTagProvider> InitializeTagProviders(IJustCodeServiceContainer serviceContainer)
		{
			var provider = serviceContainer.GetServices<IJustCodeTagProvider>();
			if (provider != null)
				return provider.Where(p => p.TagType.Equals(typeof(IJustCodeToolTipTag)));
			return null;
		}

		protected override void RefreshAllTags()
		{
			allTags.Clear();
			// Cast throws if a provider isn't an IJustCodeToolTipTagProvider, so it depends on the
			// filter in InitializeTagProviders.
			foreach (IJustCodeToolTipTagProvider provider in tagProviders.Cast<IJustCodeToolTipTagProvider>())
			{
				var underlinings = GetUnderlinings(provider.UnderliningFilter);
				if (underlinings != null)
				{
					foreach (var underlining in underlinings)
					{
						// Underlinings that can't be mapped into this buffer are skipped.
						SnapshotSpan? span = GetSnapshotSpanForUnderlining(underlining);
						if (span.HasValue)
						{
							var tag = provider.GetToolTipTag(underlining, openFile.FilePath);
							if (tag != null)
							{
								tag.Span = span.Value;
								// A tracker links the underlining to its span in this buffer.
								underlining.CodeSpanTracker = new UnderliningCodeSpanTracker(underlining, textBuffer, span.Value);
								var tagSpan = new TagSpan<IJustCodeToolTipTag>(span.Value, tag);
								allTags.Add(tagSpan);
							}
						}
					}
				}
			}
		}

		protected override void EditorServiceUnderliningsChanged(object sender, UnderliningsChangedEventArgs e)
		{
			// The rebuild runs only for events on this buffer's file, matched case-insensitively,
			// once initialization has finished.
			if (string.Equals(e.FilePath.Path, GetFilePath(), StringComparison.OrdinalIgnoreCase) && initialized)
			{
				if (tagProviders != null)
				{
					RefreshAllTags();
				}
			}
		}
		
		public override void CleanResources()
		{
			// allTags is null after this, so only the cleaned check in GetTags keeps later calls
			// from using it.
			allTags.Dispose();
			allTags = null;
			base.CleanResources();
		}
	}
}
