/*
 * Wraps an editor text view adapter for the add-in: the constructor resolves the completion broker
 * and the WPF text view, and when the view resolves it registers itself in the view's property bag
 * and subscribes to the keyboard and mouse event sources found there. Every registration and
 * subscription is recorded in one disposable collection, which Dispose releases before the base
 * class. The completion broker gates what reaches the base class: while completion is active, only
 * Enter is forwarded and editor commands are dropped. Layout changes that move the viewport are
 * reported as window size changes.
 */
using System.Windows.Input;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.Language.Intellisense;
using System;
namespace Telerik.JustCode.Application.Services.EditorService
{
    using System.Linq;
    using System.Runtime.InteropServices;

    using Microsoft.VisualStudio.Text.Editor;

    using Telerik.JustCode.Common;
    using Telerik.JustCode.Services;
    using Telerik.JustCode.VS10Integration.Editor;
    using Telerik.JustCode.VS10Integration.EditorService;

    using EditorExtensions = Telerik.JustCode.VS10Integration.EditorService.EditorExtensions;
    using IVsTextView=Microsoft.VisualStudio.TextManager.Interop.IVsTextView;

    public class OpenFileViewVS10 : OpenFileViewBase
    {
        private readonly ICompletionBroker completionBroker;

        /// <summary>
        /// Read in OnSysKeyDown to learn whether the add-in's own completion list is the one
        /// showing.
        /// </summary>
        private readonly CodeCompletionDataHolder codeCompletionDataHolder = CodeCompletionDataHolder.Instance;

        private IOpenFileViewMouseEvents mouseEvents;

        private IOpenFileViewKeyboardEvents keyboardEvents;

        private IWpfTextView wpfTextView;

        /// <summary>
        /// Stays null when the WPF view cannot be resolved, so Dispose checks it, and
        /// InitMouseEvents and InitKeyboardEvents need it to exist before they are called.
        /// </summary>
        private DisposableCollection disposables;

        public OpenFileViewVS10(IOpenFile openFile, IVsTextView view, IApplicationService appService)
            : base(openFile, view)
        {
            // The component model serves both the broker lookup here and the adapters factory
            // lookup in CreateWpfViewFromTextView.
            var vsModelService = appService.GetVSService<IComponentModel, SComponentModel>();

            this.completionBroker = vsModelService.DefaultExportProvider.GetExportedValue<ICompletionBroker>();
            
            this.InitializeWpfTextView(view, vsModelService);
        }

        /// <summary>
        /// Null when the adapter could not be turned into a WPF view.
        /// </summary>
        public override IWpfTextView View
        {
            get
            {
                return this.wpfTextView;
            }
        }

        internal ICompletionBroker CompletionBroker
        {
            get
            {
                return this.completionBroker;
            }
        }

        private void InitializeWpfTextView(IVsTextView view, IComponentModel componentModel)
        {
            this.wpfTextView = this.CreateWpfViewFromTextView(view, componentModel);
            if (this.wpfTextView != null)
            {
                this.disposables = new DisposableCollection();
                // The out argument writes straight into the field, so a missing property leaves
                // the field at its default and nothing is subscribed.
                if (this.wpfTextView.Properties.TryGetProperty("JustCodeKeyboardEvents", out this.keyboardEvents))
                {
                    this.InitKeyboardEvents(this.keyboardEvents);
                }

                if (this.wpfTextView.Properties.TryGetProperty("JustCodeMouseEvents", out this.mouseEvents))
                {
                    this.InitMouseEvents(this.mouseEvents);
                }

                // Each registration is paired with its reverse action in the collection, so
                // disposing it removes the property and the layout handler again.
                this.disposables.AddTryFinally(
                    () => this.wpfTextView.Properties.AddProperty(EditorExtensions.EditorExtensionsNames.OpenFileViewPropertyName, this),
                    () => this.wpfTextView.Properties.RemoveProperty(EditorExtensions.EditorExtensionsNames.OpenFileViewPropertyName));
                this.disposables.AddTryFinally(() => this.wpfTextView.LayoutChanged += this.WpfViewLayoutChanged, () => this.wpfTextView.LayoutChanged -= this.WpfViewLayoutChanged);
            }
        }

        private IWpfTextView CreateWpfViewFromTextView(IVsTextView view, IComponentModel componentModel)
        {
            var factory = componentModel.DefaultExportProvider.GetExportedValue<IVsEditorAdaptersFactoryService>();
            try
            {
                return factory.GetWpfTextView(view);
            }
            catch (SEHException exception)
            {
                // Null tells InitializeWpfTextView to skip all setup.
                Logger.LogException(exception);
                return null;
            }
            catch (ArgumentException)
            {
                // This could happen if there is a missing language specific package
                // The exception is swallowed
                return null;
            }
        }

        public override void CloseIntellisenseWindow()
        {
            // Closes every session on this view, not only the add-in's own.
            this.completionBroker.DismissAllSessions(this.wpfTextView);
        }

        public void InitMouseEvents(IOpenFileViewMouseEvents events)
        {
            this.mouseEvents = events;
            // The event source itself is owned by the collection and is disposed with this view.
            this.disposables.Add(this.mouseEvents);
            this.disposables.AddTryFinally(
                () => this.mouseEvents.EditorMouseClick += this.MouseEventsMouseClick,
                () => this.mouseEvents.EditorMouseClick -= this.MouseEventsMouseClick);
        }

        public void InitKeyboardEvents(IOpenFileViewKeyboardEvents events)
        {
            this.keyboardEvents = events;
            this.disposables.Add(this.keyboardEvents);
            this.disposables.AddTryFinally(
                () => this.keyboardEvents.EditorKeyDown += this.KeyboardEventsKeyDownEvent,
                () => this.keyboardEvents.EditorKeyDown -= this.KeyboardEventsKeyDownEvent);
            this.disposables.AddTryFinally(
                () => this.keyboardEvents.EditorKeyUp += this.KeyboardEventsKeyUpEvent,
                () => this.keyboardEvents.EditorKeyUp -= this.KeyboardEventsKeyUpEvent);
        }

        protected override void OnSysKeyDown(object sender, KeyDownEventArgs args)
        {
            var completionActive = this.completionBroker.IsCompletionActive(this.wpfTextView);

            if (completionActive)
            {
                // Other keys pressed while completion is active are not forwarded at all.
                if (args.Key == Key.Return)
                {
                    // The session is only committed or dismissed when the add-in's own list is
                    // showing; otherwise the event is just forwarded with ClosingIntellisense set.
                    if (this.codeCompletionDataHolder.JustCodeCompletionShowing)
                    {
                        // The current completion session may cover other sessions underneath,
                        // so the first session is committed or dismissed explicitly.
                        var session = this.completionBroker.GetSessions(this.wpfTextView).FirstOrDefault();
                        if (session != null)
                        {
                            // A selected item is committed and the key marked handled; with
                            // nothing selected the session is dismissed and the key stays
                            // unhandled.
                            if (session.SelectedCompletionSet.SelectionStatus.IsSelected)
                            {
                                session.Commit();
                                args.Handled = true;
                            }
                            else
                            {
                                session.Dismiss();
                            }
                        }
                    }

                    // Key.Return commits the current session and closes the intellisense window.
                    this.FireSysKeyDownEvent(sender, new SysKeyDownEventArgs(args) { ClosingIntellisense = true });
                }
            }
            else
            {
                // Without an active completion, every key is forwarded with ClosingIntellisense
                // false.
                this.FireSysKeyDownEvent(sender, new SysKeyDownEventArgs(args) { ClosingIntellisense = false });
            }
        }

        protected override void OnEditorCommand(object sender, EditorCommandEventArgs cArgs)
        {
            var completionActive = this.completionBroker.IsCompletionActive(this.wpfTextView);

            // Commands issued while a completion list is open are swallowed here and never reach
            // listeners.
            if (!completionActive)
            {
                this.FireEditorCommandEvent(sender, cArgs);
            }
        }

        private void WpfViewLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            // Only viewport moves count; a relayout with no translation raises nothing.
            if (e.HorizontalTranslation || e.VerticalTranslation)
            {
                this.OnEditorWindowSizeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The three handlers below only pass the event arguments on to the base class.
        /// </summary>
        private void KeyboardEventsKeyUpEvent(object sender, KeyboardInputEventArgs e)
        {
            this.OnKeyUp(e);
        }

        private void KeyboardEventsKeyDownEvent(object sender, KeyboardInputEventArgs e)
        {
            this.OnKeyDown(e);
        }
        
        private void MouseEventsMouseClick(object sender, EditorClickEventArgs e)
        {
            this.OnEditorMouseClick(e);
        }

        public override void Dispose()
        {
            // Null when the WPF view was never resolved, since nothing was then registered.
            if (this.disposables != null)
            {
                this.disposables.Dispose();
            }

            // Own subscriptions are released first, so no handler runs while the base class is
            // being disposed.
            base.Dispose();
        }
    }
}
