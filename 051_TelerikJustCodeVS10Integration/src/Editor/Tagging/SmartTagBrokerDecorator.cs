using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    /// <summary>
    /// Decorates the SmartTagBroker with extended functionality
    /// such as enabling/disabling SmartTags by user options.
    /// </summary>
    internal class SmartTagBrokerDecorator : ISmartTagBroker
    {
        private readonly ISmartTagBroker decoratedSmartTagBroker;
        private readonly ISmartTagsManager smartTagManager;

        public SmartTagBrokerDecorator(ISmartTagBroker decoratedSmartTagBroker, ISmartTagsManager smartTagManager)
        {
            Argument.Assert(!(decoratedSmartTagBroker is SmartTagBrokerDecorator), "SmartTagBrokerDecorator can't decorate another SmartTagBrokerDecorator.");

            this.decoratedSmartTagBroker = decoratedSmartTagBroker;
            this.smartTagManager = smartTagManager;
        }

        #region ISmartTagBroker Members

        /// <summary>
        /// Creates a session given a simple text view.
        /// </summary>
        /// <param name="textView">A text view.</param>
        /// <param name="type">The type of the session.</param>
        /// <returns>A new smart tag session.</returns>
        public ISmartTagSession CreateSmartTagSession(ITextView textView, SmartTagType type, ITrackingPoint triggerPoint, SmartTagState state)
        {
            if (this.smartTagManager.SmartTagsEnabled)
            {
                return this.decoratedSmartTagBroker.CreateSmartTagSession(textView, type, triggerPoint, state);
            }

            return null;
        }

        /// <summary>
        /// Gets the sessions associated with a given text view.
        /// </summary>
        /// <param name="textView">The text view to which the sessions belongs.</param>
        /// <returns>A list of smart tag sessions.</returns>
        public ReadOnlyCollection<ISmartTagSession> GetSessions(ITextView textView)
        {
            if (this.smartTagManager.SmartTagsEnabled)
            {
                return this.decoratedSmartTagBroker.GetSessions(textView);
            }

            return new List<ISmartTagSession>().AsReadOnly();
        }

        /// <summary>
        /// Queries whether or not a smart tag is active.
        /// </summary>
        /// <param name="textView">The text view to which the sessions belongs.</param>
        /// <returns>True if a smart tag is active, false otherwise.</returns>
        public bool IsSmartTagActive(ITextView textView)
        {
            if (!this.smartTagManager.SmartTagsEnabled)
            {
                return false;
            }

            return this.decoratedSmartTagBroker.IsSmartTagActive(textView);
        }

        #endregion
    }
}
