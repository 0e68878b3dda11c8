using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
     [TagType(typeof(IJustCodeClassificationTag))]
     [ContentType("text")]
     [Export(typeof(ITaggerProvider))]
     public class JustCodeClassificationTaggerProvider : ITaggerProvider
     {
         /// <summary>
         /// Used for retrieving the classifications that is registered in VS
         /// </summary>
         [Import]
         public IClassificationTypeRegistryService ClassificationRegistryService = null;

         /// <summary>
         /// Used for mapping a text range with the tags associated with it and the classifications associated with the tags.
         /// </summary>
         [Import]
         public IBufferTagAggregatorFactoryService aggregatorFactory = null;

         /// <summary>
         /// Get a <see cref="ITagger{T}"/> for JustCode's <see cref="IJustCodeClassificationTag"/> for provided <see cref="ITextBuffer"/>
         /// Only <see cref="ITagger{T}"/> will be returned from this method if the text buffer is supported
         /// At this level only one ClassificationTagger for each <see cref="ITextBuffer"/> is provided
         /// </summary>
         /// <typeparam name="T">The <see cref="ITag"/> in question</typeparam>
         /// <param name="buffer">The <see cref="ITextBuffer"/> for which <see cref="IJustCodeClassificationTag"/> <see cref="ITagger{T}"/> is being provided</param>
         /// <returns>JustCodeClassificationTagger for <see cref="ITextBuffer"/> or null if it does not match <typeparamref name="T"/> or if the text buffer is not supported</returns>
         public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
         {
             try
             {
                 if (SupportedTextViewsManager.IsSupportedTextBuffer(buffer))
                 {
                     var tagger = buffer.Properties.GetOrCreateSingletonProperty<JustCodeClassificationTagger>(
                         () => new JustCodeClassificationTagger(buffer, ClassificationRegistryService, aggregatorFactory));

                     return tagger as ITagger<T>;
                 }
             }
             catch (Exception ex)
             {
                 Logger.LogException(ex);
             }

             return null;
         }
    }
}
