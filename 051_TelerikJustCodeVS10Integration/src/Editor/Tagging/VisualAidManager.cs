/*
 * Relays context events from a selection-context handler to its own subscribers and expands the
 * last shown visual aid on request. An expand request that arrives while the context is still
 * updating is remembered, with an optional header caption and identifier. The next ContextChanged
 * that finds the update finished carries it out. Subscriber exceptions are logged instead of
 * reaching the handler, and the shared view model is static, created lazily and disposed by
 * Dispose.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.VisualAids.ViewModels;
using Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders;
using Telerik.JustCode.UserInterface.VisualAids;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    [Export(typeof(IVisualAidManager))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class VisualAidManager : IDisposable, IVisualAidManager
    {
        private readonly ISelectionContextCommandAvailabilityHandler contextHandler;

        private bool expandVisualAid = false;
        private string headerCaption;
        private string headerCaptionIdentifier;
        /// <summary>
        /// Static, so every instance shares one view model. It is created on the first read of
        /// VisualAidViewModel and cleared in Dispose, so a later read builds a new one.
        /// </summary>
        private static VisualAidViewModel visualAidViewModel;

        public static VisualAidViewModel VisualAidViewModel
        {
            get
            {
                if (visualAidViewModel == null)
                {
                    visualAidViewModel = new VisualAidViewModel(JustCodeApplication.Instance.ServiceContainer);
                }
                return VisualAidManager.visualAidViewModel;
            }
        }

        /// <summary>
        /// Expand calls do nothing while this is null.
        /// </summary>
        public static VisualAid LastShownVisualAid;

        public event EventHandler<ContextRequestedEventArgs> ContextRequested;
        public event EventHandler<ContextChangedEventArgs> ContextChanged;

        [ImportingConstructor]
        public VisualAidManager(ISelectionContextCommandAvailabilityHandler contextHandler)
        {
            this.contextHandler = contextHandler;
            contextHandler.ContextChanged += OnContextChanged;
            contextHandler.ContextRequested += OnContextRequested;
        }

        public void ExpandVisualAid()
        {
            if (contextHandler.IsContextUpdating)
            {
                // Deferred until OnContextChanged sees IsContextUpdating false. A caption stored
                // by an earlier ExpandVisualAidAt is not cleared here, so the deferred expansion
                // still targets that header.
                expandVisualAid = true;
                return;
            }

            ExpandRoot();
        }

        public void ExpandVisualAidAt(string headerCaption, string headerCaptionIdentifier)
        {
            if (contextHandler.IsContextUpdating)
            {
                expandVisualAid = true;
                this.headerCaption = headerCaption;
                this.headerCaptionIdentifier = headerCaptionIdentifier;
                return;
            }

            ExpandRootAt(headerCaption, headerCaptionIdentifier);
        }

        private void ExpandRoot()
        {
            if (LastShownVisualAid != null)
                LastShownVisualAid.ExpandRoot();
        }

        /// <summary>
        /// Public and immediate: unlike ExpandVisualAidAt, it does not check IsContextUpdating.
        /// </summary>
        public void ExpandRootAt(string headerCaption, string identifier)
        {
            if (LastShownVisualAid != null)
                LastShownVisualAid.ExpandRootAt(headerCaption, identifier);
        }

        private void OnContextRequested(object sender, ContextRequestedEventArgs e)
        {
            if (this.ContextRequested != null)
            {
                try
                {
                    // A throwing subscriber is logged, and the subscribers after it in the
                    // invocation list are not called for this event.
                    this.ContextRequested(sender, e);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        private void OnContextChanged(object sender, ContextChangedEventArgs e)
        {
            if (this.ContextChanged != null)
            {
                try
                {
                    this.ContextChanged(sender, e);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }

            // Runs after the subscribers, so they see the new context before the pending
            // expansion. A ContextChanged raised while the context is still updating leaves the
            // request pending.
            if (expandVisualAid && !contextHandler.IsContextUpdating)
            {
                // If either the caption or the identifier is null or empty, the root is expanded;
                // for example, caption "X" with a null identifier expands the root. Only the
                // targeted branch clears the stored values.
                if (string.IsNullOrEmpty(headerCaption) || string.IsNullOrEmpty(headerCaptionIdentifier))
                {
                    ExpandRoot();
                }
                else
                {
                    ExpandRootAt(headerCaption, headerCaptionIdentifier);
                    headerCaption = string.Empty;
                    headerCaptionIdentifier = string.Empty;
                }

                expandVisualAid = false;
            }
        }

        public void Dispose()
        {
            contextHandler.ContextChanged -= OnContextChanged;
            contextHandler.ContextRequested -= OnContextRequested;

            // The view model is static, so disposing any instance disposes the one every instance
            // shares.
            if (visualAidViewModel != null)
            {
                visualAidViewModel.Dispose();
                visualAidViewModel = null;
            }
        }
    }
}
