/*
 * Exported through MEF as the line-transform provider for text content in interactive views. It
 * makes one VSCodeMetricsLineTransformSource per view, stored in the view's property bag and
 * tracked in a set. The current display settings (font color and on/off state) are pushed to every
 * tracked source when a source is created, when the application starts and whenever settings
 * change. The provider attaches to the settings service when the application starts and detaches
 * when it stops. When a view closes, its source is cleaned up and dropped from the set.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using CommonSettings;
    using Editor;
    using Microsoft.VisualStudio.Text.Editor;
    using Microsoft.VisualStudio.Text.Formatting;
    using Microsoft.VisualStudio.Text.Tagging;
    using Microsoft.VisualStudio.Utilities;
    using Telerik.JustCode.Services;

    [Export(typeof(ILineTransformSourceProvider))]
    [ContentType("text")]
    [TextViewRole(PredefinedTextViewRoles.Interactive)]
    public class VSCodeMetricsLineTransformSourceFactory : ILineTransformSourceProvider
    {
        /// <summary>
        /// Sources for open views; an entry is removed when its view closes.
        /// </summary>
        private readonly HashSet<VSCodeMetricsLineTransformSource> createdSources;

        /// <summary>
        /// Defines the adornment layer that sources fetch by LayerName, stacked after the caret
        /// layer.
        /// </summary>
        [Export]
        [Name(VSCodeMetricsLineTransformSource.LayerName)]
        [Order(After = "Caret")]
        internal AdornmentLayerDefinition adornmentLayer;

        [Import]
        internal IViewTagAggregatorFactoryService TagAggregatorFactoryService { get; set; }

        /// <summary>
        /// Subscribes to settings right away only if the application has already started; otherwise
        /// OnApplicationStarted does it. The settings service may still be null here.
        /// </summary>
        public VSCodeMetricsLineTransformSourceFactory()
        {
            this.createdSources = new HashSet<VSCodeMetricsLineTransformSource>();

            var application = JustCodeApplication.Instance;
            application.ApplicationStarted += this.OnApplicationStarted;
            application.ApplicationStoped += this.OnApplicationStopped;

            var settingsService = this.GetSettingsService();

            if (application.IsApplicationStarted)
            {
                this.SubscribeToSettingsChanged(settingsService);
            }
        }

        public ILineTransformSource Create(IWpfTextView textView)
        {
            // The property is keyed by LayerName, so calling Create again for the same view
            // returns the same instance, and the set's Add has no effect the second time.
            var lineTransformSource = textView.Properties.GetOrCreateSingletonProperty(VSCodeMetricsLineTransformSource.LayerName, () => new VSCodeMetricsLineTransformSource(textView, this.TagAggregatorFactoryService));

            // Removing the handler before adding it keeps it attached only once, even if Create
            // runs repeatedly for a view.
            textView.Closed -= this.TextViewClosed;
            textView.Closed += this.TextViewClosed;

            this.RefreshLineTransformer(this.GetSettingsService(), lineTransformSource);

            this.createdSources.Add(lineTransformSource);

            return lineTransformSource;
        }

        private void TextViewClosed(object sender, EventArgs e)
        {
            var textView = sender as IWpfTextView;
            textView.Closed -= this.TextViewClosed;
            // Finds the source through the same property key used in Create; returns null if none
            // was ever made for this view.
            var lineTransformSource = this.GetLineTransformSource(textView);
            if (lineTransformSource != null)
            {
                lineTransformSource.OnTextViewClosed();
                this.createdSources.Remove(lineTransformSource);
            }
        }

        private void OnApplicationStopped(object sender, EventArgs e)
        {
            var settingsService = this.GetSettingsService();
            this.UnsubscribeFromSettingsChanged(settingsService);
        }

        private void OnApplicationStarted(object sender, EventArgs e)
        {
            // Settings may not have been available when the sources were created, so each one is
            // refreshed here.
            var settingsService = this.GetSettingsService();
            this.SubscribeToSettingsChanged(settingsService);
            foreach (var r in this.createdSources)
            {
                this.RefreshLineTransformer(settingsService, r);
            }
        }

        private Telerik.JustCode.Settings.ISettingsService GetSettingsService()
        {
            // Returns null while the service container does not exist yet; every caller tolerates
            // null.
            var container = JustCodeApplication.Instance.ServiceContainer;
            if (container == null)
            {
                return null;
            }

            return container.SettingsService;
        }

        private void SubscribeToSettingsChanged(Telerik.JustCode.Settings.ISettingsService settingsService)
        {
            if (settingsService != null)
            {
               settingsService.SettingsChanged += this.OnSettingsChanged;
            }
        }

        private void UnsubscribeFromSettingsChanged(Telerik.JustCode.Settings.ISettingsService settingsService)
        {
            if (settingsService != null)
            {
               settingsService.SettingsChanged -= this.OnSettingsChanged;
            }
        }

        private void OnSettingsChanged(object sender, Telerik.JustCode.Settings.SettingsChangedEventArgs e)
        {
            // Takes the service from the event sender rather than looking it up again.
            var settingsService = sender as Telerik.JustCode.Settings.ISettingsService;
            foreach (var settings in this.createdSources)
            {
                this.RefreshLineTransformer(settingsService, settings);
            }
        }

        private void RefreshLineTransformer(Telerik.JustCode.Settings.ISettingsService settingsService, VSCodeMetricsLineTransformSource lineTransformSource)
        {
            // Leaves the source unchanged when either the service or the settings object is
            // missing.
            if (settingsService == null)
            {
                return;
            }

            var uiSettings = settingsService.Get<CyclomaticComplexityUISettings>();
            if (uiSettings == null)
            {
                return;
            }

            lineTransformSource.CurrentFontColor = uiSettings.FontColor;
            // Active only when the adornment position setting is Right and the host is not Visual
            // Studio major version 12, Ultimate edition.
            lineTransformSource.IsActive = uiSettings.AdornmentPosition == AdornmentPosition.Right && !this.IsVs12Ultimate();
        }

        private VSCodeMetricsLineTransformSource GetLineTransformSource(IWpfTextView textView)
        {
            VSCodeMetricsLineTransformSource lineTransformSource;
            if (!textView.Properties.TryGetProperty(VSCodeMetricsLineTransformSource.LayerName, out lineTransformSource))
            {
                return null;
            }

            return lineTransformSource;
        }

        private bool IsVs12Ultimate()
        {
            // The edition is compared case-insensitively.
            return (JCEnvironment.VisualStudioVersion.MajorVersion == 12) && (JCEnvironment.VisualStudioEdition.Equals("Ultimate", StringComparison.OrdinalIgnoreCase));
        }
    }
}
