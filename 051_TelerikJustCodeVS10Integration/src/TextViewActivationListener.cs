/*
 * Ties one text view to the application's lifecycle: it runs the activate action when the
 * application is or becomes started, and the deactivate action when it stops. The activated flag
 * keeps either action from running twice in a row. When the view closes, all three subscriptions
 * are removed and the listener stops reacting.
 */
using System;
using Microsoft.VisualStudio.Text.Editor;

namespace Telerik.JustCode.VS10Integration
{
    public class TextViewActivationListener
    {
        public const string TextViewActivationListenerName = "TextViewActivationListener";
        private readonly IWpfTextView textView;
        private readonly JustCodeApplication application;
        private readonly Action<IWpfTextView> activateAction;
        private readonly Action<IWpfTextView> deActivateAction;
        private bool activated;

        public TextViewActivationListener(IWpfTextView textView, JustCodeApplication application, Action<IWpfTextView> activateAction, Action<IWpfTextView> deActivateAction)
        {
            this.deActivateAction = deActivateAction;
            this.activateAction = activateAction;
            this.application = application;
            this.textView = textView;

            // If the application is already started, activation happens right here in the
            // constructor; otherwise it waits for ApplicationStarted.
            if (application.IsApplicationStarted)
            {
                activateAction(textView);
                this.activated = true;
            }

            application.ApplicationStarted += this.ApplicationStarted;
            application.ApplicationStoped += this.ApplicationStoped;
            textView.Closed += this.TextViewClosed;
        }

        /// <summary>
        /// Closing only unsubscribes; the deactivate action is not run here, even if the view is
        /// still activated.
        /// </summary>
        private void TextViewClosed(object sender, EventArgs e)
        {
            application.ApplicationStarted -= this.ApplicationStarted;
            application.ApplicationStoped -= this.ApplicationStoped;
            textView.Closed -= this.TextViewClosed;
        }

        private void ApplicationStarted(object sender, EventArgs e)
        {
            if (!activated)
            {
                activateAction(textView);
                activated = true;
            }
        }

        private void ApplicationStoped(object sender, EventArgs e)
        {
            if (activated)
            {
                deActivateAction(textView);
                activated = false;
            }
        }
    }
}
