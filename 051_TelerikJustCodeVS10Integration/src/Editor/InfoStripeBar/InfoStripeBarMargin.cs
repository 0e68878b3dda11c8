/*
 * Hosts a JustCode info stripe bar view as an editor margin and keeps it in step with the JustCode
 * application's lifecycle and settings. The constructor creates the view collapsed. If the
 * application is already running, it wires the view to a view model at once; otherwise the
 * ApplicationStarted event does this later. While a settings service is held, each settings change
 * re-reads the ShowInfoStripeBar flag to show or collapse the view. A stop collapses and resets
 * the view and drops the settings subscription, so a later start subscribes again; Dispose removes
 * every subscription the margin made.
 */
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text.Editor;
using System;
using System.Windows;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Text.Operations;
using Telerik.JustCode.UserInterface.InfoStripeBar;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Language.Intellisense;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CommonSettings;

namespace Telerik.JustCode.VS10Integration.Editor.InfoStripeBar
{
    /// <summary>
    /// A theme info stripe margin that represents the <see cref="InfoStripeBarView"/>.
    /// </summary>
    class InfoStripeBarMargin : IWpfTextViewMargin
    {
        /// <summary>
        /// Name that GetTextViewMargin answers to; the provider exports its margin under the same
        /// string.
        /// </summary>
        public const string MarginName = "JustCodeInfoStripeBar";

        private readonly IWpfTextView textView;
        private readonly IVsEditorAdaptersFactoryService adaptersFactory;
        /// <summary>
        /// Not readonly because it is stored by Initialize and cleared when the application stops.
        /// A non-null value also means SettingsChanged is currently subscribed.
        /// </summary>
        private ISettingsService settingsService;
        
        /// <summary>
        /// The info stripe bar.
        /// </summary>
        private readonly InfoStripeBarView infoStripeBarView;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoStripeBarMargin"/> class.
        /// </summary>
        /// <param name="textView"></param>
        public InfoStripeBarMargin(IWpfTextView textView, IVsEditorAdaptersFactoryService adaptersFactory)
        {
            this.textView = textView;
            this.adaptersFactory = adaptersFactory;
            Logger.LogVerbose("InfoStripeBarMargin: Creating the JC info stripe bar.");
            // Starts collapsed, so nothing shows until the application runs and the
            // ShowInfoStripeBar setting has been read.
            this.infoStripeBarView = new InfoStripeBarView { Visibility = Visibility.Collapsed };

            // A margin created after the application has started gets no ApplicationStarted event,
            // so initialization is done here directly.
            if (JustCodeApplication.Instance.IsApplicationStarted)
            {
                Initialize(JustCodeApplication.Instance.ServiceContainer);
                this.infoStripeBarView.Visibility = this.GetInfoStripeBarVisibility();
            }

            // Subscribed in both cases, so a stop followed by a restart sets the view up again;
            // Dispose removes both handlers.
            JustCodeApplication.Instance.ApplicationStarted += this.ApplicationStarted;
            JustCodeApplication.Instance.ApplicationStoped += this.ApplicationStopped;
        }

        private void SettingsChangedHandler(object sender, System.EventArgs e)
        {
            this.infoStripeBarView.Visibility = this.GetInfoStripeBarVisibility();
        }

        /// <summary>
        /// Builds a view model from the editor and underlinings services and hands it to the view.
        /// A null container logs an error and leaves the view unset. The work is skipped while the
        /// view reports IsSetUp, and SettingsChanged is subscribed only when no settings service is
        /// held yet.
        /// </summary>
        private void Initialize(Services.IJustCodeServiceContainer serviceContainer)
        {
            if (serviceContainer == null)
            {
                Logger.LogError("JustCode service container is null. Can't initialize InfoStripeBar. It will be disabled.");
                return;
            }

            if (!this.infoStripeBarView.IsSetUp)
            {
                if (settingsService == null)
                {
                    this.settingsService = JustCodeApplication.Instance.ServiceContainer.SettingsService;
                    this.settingsService.SettingsChanged += SettingsChangedHandler;
                }

                var editorService = serviceContainer.GetService<IEditorService>();
                var underliningsManager = serviceContainer.GetService<IUnderliningsManager>();

                var viewModel = new InfoStripeBarViewModel(editorService, underliningsManager, this.textView, this.adaptersFactory);
                this.infoStripeBarView.Initialize(viewModel);
            }
        }

        private void ApplicationStarted(object sender, EventArgs e)
        {
            Initialize(JustCodeApplication.Instance.ServiceContainer);
            // Visibility is read after Initialize because GetInfoStripeBarVisibility uses the
            // settings service that Initialize stores.
            this.infoStripeBarView.Visibility = this.GetInfoStripeBarVisibility();
        }

        private void ApplicationStopped(object sender, EventArgs e)
        {
            // The view is hidden and reset. Clearing settingsService afterwards lets the next
            // ApplicationStarted subscribe to SettingsChanged again.
            this.infoStripeBarView.Visibility = System.Windows.Visibility.Collapsed;
            this.infoStripeBarView.Reset();
            
            if (this.settingsService != null)
            {
                this.settingsService.SettingsChanged -= this.SettingsChangedHandler;
                this.settingsService = null;
            }
        }

        private Visibility GetInfoStripeBarVisibility()
        {
            // Reads VisualFeaturesSettings from the held settings service, so this depends on
            // Initialize having stored one first.
            if (!this.settingsService.Get<VisualFeaturesSettings>().ShowInfoStripeBar)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Gets the info stripe bar margin view
        /// </summary>
        public FrameworkElement VisualElement
        {
            get 
            {
                if (this.infoStripeBarView != null)
                {
                    return this.infoStripeBarView;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets info stripe bar margin view
        /// </summary>
        public InfoStripeBarView ErrorBar
        {
            get
            {
                return this.infoStripeBarView;
            }
        }

        /// <summary>
        /// Gets the width of the view object.
        /// </summary>
        public double MarginSize
        {
            get 
            {
                if (this.infoStripeBarView != null)
                {
                    // ActualWidth is the laid-out WPF width, which is 0 until the view has been
                    // through layout.
                    return this.infoStripeBarView.ActualWidth;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets whether the margin is enabled, which is the case whenever the view exists.
        /// </summary>
        public bool Enabled
        {
            get { return (this.infoStripeBarView != null); }
        }

        /// <summary>
        /// Retrieves the margin corresponding to <paramref name="marginName"/>.
        /// </summary>
        /// <param name="marginName">
        /// The name of the margin to return.
        /// </param>
        /// <returns>
        /// <see cref="InfoStripeBarMargin"/> if <paramref name="marginName"/> matches
        /// <see cref="InfoStripeBarMargin.MarginName"/>, null otherwise.
        /// </returns>
        public ITextViewMargin GetTextViewMargin(string marginName)
        {
            // Ordinal case-insensitive match: "justcodeinfostripebar" also returns this margin,
            // and any other name returns null.
            return string.Equals(marginName, InfoStripeBarMargin.MarginName, StringComparison.OrdinalIgnoreCase) ? this : null;
        }

        /// <summary>
        /// Disposes the current <see cref="InfoStripeBarMargin"/>.
        /// </summary>
        public void Dispose()
        {
            // All unsubscriptions and the view disposal share one try, so an exception here is
            // logged and the remaining steps are skipped.
            try
            {
                JustCodeApplication.Instance.ApplicationStarted -= this.ApplicationStarted;
                JustCodeApplication.Instance.ApplicationStoped -= this.ApplicationStopped;

                if (this.settingsService != null)
                {
                    this.settingsService.SettingsChanged -= this.SettingsChangedHandler;
                }

                if (infoStripeBarView != null)
                {
                    this.infoStripeBarView.Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
