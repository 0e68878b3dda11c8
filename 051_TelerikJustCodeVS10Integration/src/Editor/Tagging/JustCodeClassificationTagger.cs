/*
 * Gives the editor classification tags for one buffer from two sources. Tags built from
 * editor-service underlinings are stored in allTags and rebuilt whenever the underlinings of this
 * buffer's file change. Custom classification tags come from other taggers through a tag
 * aggregator and are wrapped on request. Initialization and the provider list come from
 * JcTaggerBase. After CleanResources the stored tags and the aggregator are null, so nothing may
 * use them after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.Common;
using Telerik.JustCode.ModuleSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Filters;
using TextSpan = Microsoft.VisualStudio.TextManager.Interop.TextSpan;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
	/// <summary>
	/// Provides classification tags to the Visual Studio infrastructure, in order that classification spans
	/// will be created by the IDE.
	/// </summary>
	public class JustCodeClassificationTagger:JcTaggerBase, ITagger<IJustCodeClassificationTag>
	{
		
		/// <summary>
		/// Static, and every constructor assigns it, so it holds the registry passed to the most
		/// recently created tagger.
		/// </summary>
		public static IClassificationTypeRegistryService ClassificationTypeRegistryService;

		TagSpanCollection<IJustCodeClassificationTag> allTags;
		ITagAggregator<IJustCodeCustomClassificationTag> agregator;

		public JustCodeClassificationTagger(ITextBuffer textBuffer, IClassificationTypeRegistryService classificationTypeRegistryService,IBufferTagAggregatorFactoryService aggregatorFactory):base(textBuffer)
		{
			Argument.MustNotBeNull(textBuffer, "textBuffer");
			Argument.MustNotBeNull(classificationTypeRegistryService, "classificationTypeRegistryService");
			Argument.MustNotBeNull(aggregatorFactory, "aggregatorFactory");
			ClassificationTypeRegistryService = classificationTypeRegistryService;
			allTags = new TagSpanCollection<IJustCodeClassificationTag>();
			agregator = aggregatorFactory.CreateTagAggregator<IJustCodeCustomClassificationTag>(textBuffer);
			// Aggregator changes are passed on as this tagger's own TagsChanged events.
			agregator.BatchedTagsChanged+=AgregatorBatchedTagsChanged;
			// The result is ignored here, and GetTags calls this again and yields nothing until it
			// succeeds.
			EnsureInitializedAndJcRunning();
		}

		/// <summary>
		/// Each changed span is mapped into this buffer and may yield several spans or none. Every
		/// resulting span gets its own event, and none is sent before initialization.
		/// </summary>
		void AgregatorBatchedTagsChanged(object sender, BatchedTagsChangedEventArgs e)
		{
			if (initialized)
			{
				if (tagProviders != null)
				{
					foreach (var span in e.Spans)
					{
						OnTagsChanged(span.GetSpans(textBuffer));
					}
				}
			}
		}


		/// <summary>
		/// This is an iterator, so the checks run only when enumeration starts. Stored tags
		/// overlapping the requests come first. Then every aggregated tag is re-wrapped once for
		/// each span it maps to in this buffer, so one aggregated tag can give several tag spans.
		/// </summary>
		IEnumerable<ITagSpan<IJustCodeClassificationTag>> ITagger<IJustCodeClassificationTag>.GetTags(NormalizedSnapshotSpanCollection spans)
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
			foreach (var tag in agregator.GetTags(spans))
			{
				foreach (var span in tag.Span.GetSpans(textBuffer))
				{
					yield return new TagSpan<IJustCodeClassificationTag>(span, new JustCodeClassificationTag(tag.Tag.ClassificationType));
				}
			}
		}

		/// <summary>
		/// Keeps only the providers that declare the classification tag type, and returns null when
		/// the container gives none.
		/// </summary>
		protected override IEnumerable<IJustCodeTagProvider> InitializeTagProviders(IJustCodeServiceContainer serviceContainer)
		{
			var provider = serviceContainer.GetServices<IJustCodeTagProvider>();
			if (provider != null)
				return provider.Where(p => p.TagType.Equals(typeof(IJustCodeClassificationTag)));
			return null;
		}

		protected override void RefreshAllTags()
		{
			allTags.Clear();
			// The foreach cast depends on the filtering done in InitializeTagProviders.
			foreach (IJustCodeClassificationTagProvider provider in tagProviders)
			{
				var underlinings = GetUnderlinings(provider.UnderliningFilter);
				if (underlinings != null)
				{
					foreach (var underlining in underlinings)
					{
						// An underlining that doesn't map to a span in this buffer gives no tag.
						SnapshotSpan? span = GetSnapshotSpanForUnderlining(underlining);
						if (span.HasValue)
						{
							var tag = provider.GetClassificationTag(underlining, openFile.FilePath);
							if (tag != null)
							{
								tag.Span = span.Value;
								// Links the underlining to its span in this buffer with a tracker.
								underlining.CodeSpanTracker = new UnderliningCodeSpanTracker(underlining, textBuffer, span.Value);
								var tagSpan = new TagSpan<IJustCodeClassificationTag>(span.Value, tag);
								allTags.Add(tagSpan);
							}
						}
					}
				}
			}
		}

		protected override void EditorServiceUnderliningsChanged(object sender, UnderliningsChangedEventArgs e)
		{
			// The file paths are compared case-insensitively.
			if (string.Equals(e.FilePath.Path, GetFilePath(), StringComparison.OrdinalIgnoreCase) && initialized)
			{
				if (tagProviders != null)
				{
					bool hadtags = allTags.Count != 0;
					RefreshAllTags();
					// The event fires if tags exist now or existed before. So removing the last
					// tag still repaints, while going from zero to zero stays silent.
					if (allTags.Count > 0 || hadtags)
						OnTagsChanged();
				}
			}
		}

		public override void CleanResources()
		{
			allTags.Dispose();
			allTags = null;
			// Unsubscribing before disposal keeps aggregator events from reaching this released
			// tagger.
			agregator.BatchedTagsChanged-=AgregatorBatchedTagsChanged;
			agregator.Dispose();
			agregator = null;
			base.CleanResources();
		}
	}
}
