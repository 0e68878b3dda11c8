/*
 * Registers as an IntelliSense controller provider ahead of the default smart tag controller. Each
 * request for a controller wraps the smart tag brokers of the other imported controller providers
 * in SmartTagBrokerDecorator, which consults the ISmartTagsManager. Wrapping runs again on every
 * call, so providers added by recomposition are picked up. The same controller instance is
 * returned for every view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    [Export(typeof(IIntellisenseControllerProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Microsoft.VisualStudio.Utilities.Name("JC SmartTag Controller")]
    [ContentType("text")]
    [Microsoft.VisualStudio.Utilities.Order(Before = "Default SmartTag Controller")]
    public sealed class SmartTagControllerProvider : IIntellisenseControllerProvider
    {
        private readonly JCSmartTagController jCSmartTagController = new JCSmartTagController();

        [ImportMany(typeof(IIntellisenseControllerProvider), AllowRecomposition = true)]
        public List<IIntellisenseControllerProvider> IntellisenseControllerProviders { get; set; }

        [Import]
        public ISmartTagsManager SmartTagsManager { get; set; }
        
        public IIntellisenseController TryCreateIntellisenseController(ITextView textView, IList<ITextBuffer> subjectBuffers)
        {
            // Decorating is repeated on each call; brokers that are already wrapped are left alone
            // by the check below, so repeated calls do not stack decorators.
            this.Decorate(this.IntellisenseControllerProviders, this.SmartTagsManager);

            return this.jCSmartTagController;
        }

        /// <summary>
        /// Maps a provider type to its broker field and is shared by all instances. Types without
        /// such a field are never stored, so reflection runs again for them on every call.
        /// </summary>
        private static readonly Dictionary<Type, FieldInfo> decoratedProvidersTypeCache = new Dictionary<Type, System.Reflection.FieldInfo>();

        public void Decorate(IEnumerable<IIntellisenseControllerProvider> providers, ISmartTagsManager smartTagManager)
        {
            foreach (var providerIter in providers)
            {
                if (providerIter is SmartTagControllerProvider)
                {
                    continue;
                }

                // Don't decorate the smart tag broker of the C# language service provider
                if (providerIter.GetType().FullName == "Microsoft.VisualStudio.CSharp.Services.Language.Features.SmartTags.SmartTagControllerProvider")
                {
                    continue;
                }

                FieldInfo field;
                if (!decoratedProvidersTypeCache.TryGetValue(providerIter.GetType(), out field))
                {
                    // not sure how to ensure the broker will be one of those fields. fallback -> reflection.
                    field = providerIter.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                        .FirstOrDefault(f => f.FieldType == typeof(ISmartTagBroker));
                    // Only a field declared with exactly the ISmartTagBroker type matches. A field
                    // of a derived or other interface type is not found, and that provider is left
                    // unwrapped.
                    if (field == null)
                    {
                        continue;
                    }

                    decoratedProvidersTypeCache.Add(providerIter.GetType(), field);
                }

                ISmartTagBroker originalSmartTagBrocker = (ISmartTagBroker)field.GetValue(providerIter);
                // A broker that is already a decorator is not wrapped again, which also keeps the
                // decorator's constructor assertion from failing.
                if (!(originalSmartTagBrocker is SmartTagBrokerDecorator))
                {
                    field.SetValue(providerIter, new SmartTagBrokerDecorator(originalSmartTagBrocker, smartTagManager));
                }
            }
        }
    }
}
