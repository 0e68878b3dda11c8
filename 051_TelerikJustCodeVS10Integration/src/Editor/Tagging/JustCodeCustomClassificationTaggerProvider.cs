using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// This class allows VS to get <see cref="ITagger{T}"/>-s for every <see cref="ITextBuffer"/> in VS.
    /// Purpose of these <see cref="ITagger{T}"/>-s is to get information about JustCode underlining objects in each corresponding file
    /// </summary>
    [Export(typeof(ITaggerProvider))]
    [ContentType("text")]
    [TagType(typeof(IJustCodeCustomClassificationTag))]
    public class JustCodeCustomClassificationTaggerProvider : ITaggerProvider
    {
        /// <summary>
        /// Get a <see cref="ITagger{T}"/> for JustCode's <see cref="IJustCodeCustomClassificationTag"/> for provided <see cref="ITextBuffer"/>
        /// Only <see cref="ITagger{T}"/> will be returned from this method if the text buffer is supported
        /// At this level only one custom classification tagger for each <see cref="ITextBuffer"/> is provided
        /// </summary>
        /// <typeparam name="T">The <see cref="ITag"/> in question</typeparam>
        /// <param name="buffer">The <see cref="ITextBuffer"/> for which the <see cref="ITagger{T}"/> is being provided</param>
        /// <returns>Custom classification tagger for <see cref="ITextBuffer"/> or null if it does not match <typeparamref name="T"/> or if the text buffer is not supported</returns>
        public ITagger<T> CreateTagger<T>(ITextBuffer buffer) where T : ITag
        {
            try
            {
                if (SupportedTextViewsManager.IsSupportedTextBuffer(buffer))
                {
                    var tagger = buffer.Properties.GetOrCreateSingletonProperty<JustCodeCustomClassificationTagger>(
                        () => new JustCodeCustomClassificationTagger(buffer));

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
