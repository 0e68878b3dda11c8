/*
 * Subscribes to the text manager's event connection point when it is constructed and turns each
 * user-preference change into one call of the given action. Dispose unsubscribes with the cookie
 * that Advise returned.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// Hears from the IDE's text manager that its text editor settings changed (the tabs of a language among them),
    /// from its creation until it is disposed.
    /// </summary>
    internal class TextEditorSettingsEvents : IVsTextManagerEvents, IDisposable
    {
        private readonly Action changed;
        private readonly IConnectionPoint connectionPoint;
        /// <summary>
        /// Identifies this subscription at the connection point; Unadvise needs it.
        /// </summary>
        private readonly int cookie;

        public TextEditorSettingsEvents(Action changed)
        {
            this.changed = changed;
            Guid events = typeof(IVsTextManagerEvents).GUID;
            ((IConnectionPointContainer)Package.GetGlobalService(typeof(SVsTextManager))).FindConnectionPoint(ref events, out this.connectionPoint);
            this.connectionPoint.Advise(this, out this.cookie);
        }

        /// <summary>
        /// The preference arrays are not looked at, so the action has to read the settings it needs
        /// itself.
        /// </summary>
        public void OnUserPreferencesChanged(VIEWPREFERENCES[] pViewPrefs, FRAMEPREFERENCES[] pFramePrefs, LANGPREFERENCES[] pLangPrefs, FONTCOLORPREFERENCES[] pColorPrefs)
        {
            this.changed();
        }

        /// <summary>
        /// Marker and view registrations are of no interest here and are ignored.
        /// </summary>
        public void OnRegisterMarkerType(int iMarkerType)
        {
        }

        public void OnRegisterView(IVsTextView pView)
        {
        }

        public void OnUnregisterView(IVsTextView pView)
        {
        }

        /// <summary>
        /// Until this runs, the connection point keeps calling this object and so keeps calling the
        /// action.
        /// </summary>
        public void Dispose()
        {
            this.connectionPoint.Unadvise(this.cookie);
        }
    }
}
