/*
 * Sits as a filter in an IDE text view's command chain and raises its own events to the listeners
 * before a command goes on. The constructor joins the chain and keeps the command target that
 * followed it. Exec and QueryStatus pass work on to that target, and Dispose leaves the chain.
 * Derived views raise the key, click, size and selection events through the protected On methods.
 * They can override OnSysKeyDown and OnEditorCommand to act before the listeners or in their
 * place.
 */
using System;
using System.Windows.Input;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Text.Editor;
using Telerik.JustCode.Services;
using IVsTextView = Microsoft.VisualStudio.TextManager.Interop.IVsTextView;

namespace Telerik.JustCode.Application.Services.EditorService
{
    /// <summary>
    /// An editor view of an open file. It sits in the view's command chain: the editor's Enter, Backspace, Tab and
    /// Delete commands become system keys (OnSysKeyDown), and every command is offered to the listeners
    /// (OnEditorCommand) before the editor runs it; a handled key or command stops there. The editor integration of
    /// the IDE version passes on the typed keys, the clicks and the layout and selection changes.
    /// </summary>
    public abstract class OpenFileViewBase : IOpenFileView, IOleCommandTarget
    {
        /// <summary>
        /// Kept only so that Dispose can remove the filter from the same view it was added to.
        /// </summary>
        private readonly IVsTextView textView;
        private readonly IOleCommandTarget nextCommandTarget;

        protected OpenFileViewBase(IOpenFile openFile, IVsTextView view)
        {
            this.OpenFile = openFile;
            this.textView = view;
            // When view is null the short circuit skips AddCommandFilter, so nextCommandTarget
            // stays null. A failed add also sets it back to null, so a null target means this
            // object is not in the chain.
            if (view != null && ErrorHandler.Failed(view.AddCommandFilter(this, out this.nextCommandTarget)))
            {
                this.nextCommandTarget = null;
            }
        }

        public event EventHandler<KeyboardInputEventArgs> KeyDownEvent;

        public event EventHandler<KeyboardInputEventArgs> KeyUpEvent;

        public event EventHandler<KeyDownEventArgs> SysKeyDownEvent;

        public event EventHandler<EditorCommandEventArgs> EditorCommand;

        public event EventHandler<EditorClickEventArgs> EditorMouseClick;

        public event EventHandler EditorWindowSizeChanged;

        public event EventHandler SelectionChanged;

        public IOpenFile OpenFile { get; private set; }

        public abstract IWpfTextView View { get; }

        public abstract void CloseIntellisenseWindow();

        public void OnSelectionChanged()
        {
            Raise(this.SelectionChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// The base wraps the key in SysKeyDownEventArgs and raises SysKeyDownEvent. An override
        /// that does not call it hides the key from the listeners.
        /// </summary>
        protected virtual void OnSysKeyDown(object sender, KeyDownEventArgs args)
        {
            this.FireSysKeyDownEvent(sender, new SysKeyDownEventArgs(args));
        }

        protected virtual void OnEditorCommand(object sender, EditorCommandEventArgs cArgs)
        {
            this.FireEditorCommandEvent(sender, cArgs);
        }

        /// <summary>
        /// Exec reads Handled on the KeyDownEventArgs given to OnSysKeyDown, not on this wrapper.
        /// PassHandled runs after every listener has seen the wrapper.
        /// </summary>
        protected void FireSysKeyDownEvent(object sender, SysKeyDownEventArgs args)
        {
            Raise(this.SysKeyDownEvent, sender, args);
            args.PassHandled();
        }

        protected void FireEditorCommandEvent(object sender, EditorCommandEventArgs args)
        {
            Raise(this.EditorCommand, sender, args);
        }

        protected void OnKeyDown(KeyboardInputEventArgs args)
        {
            Raise(this.KeyDownEvent, this, args);
        }

        protected void OnKeyUp(KeyboardInputEventArgs args)
        {
            Raise(this.KeyUpEvent, this, args);
        }

        protected void OnEditorMouseClick(EditorClickEventArgs args)
        {
            Raise(this.EditorMouseClick, this, args);
        }

        protected void OnEditorWindowSizeChanged(object sender, EventArgs args)
        {
            Raise(this.EditorWindowSizeChanged, sender, args);
        }

        /// <summary>
        /// Removes the filter only when a next target was kept. A null view or a failed
        /// AddCommandFilter therefore leaves nothing to remove.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.nextCommandTarget != null)
            {
                this.textView.RemoveCommandFilter(this);
            }
        }

        /// <summary>
        /// Every status query goes straight to the next target, so the filter never changes which
        /// commands are enabled or shown.
        /// </summary>
        int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            return this.nextCommandTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
        }

        int IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            // Only the VSStd2K group is mapped to keys, because the same number in another group
            // is another command. For example, RETURN in VSStd2K gives Key.Return, while any other
            // group gives Key.None.
            Key key = pguidCmdGroup == VSConstants.VSStd2K ? SystemKey(nCmdID) : Key.None;
            if (key != Key.None)
            {
                var keyArgs = new KeyDownEventArgs(key);
                this.OnSysKeyDown(this, keyArgs);
                if (keyArgs.Handled)
                {
                    return VSConstants.S_OK;
                }
            }

            // A system key that no listener handled still comes here as an editor command.
            // Listeners can therefore see Enter twice: once as a key and once as a command.
            var commandArgs = new EditorCommandEventArgs(pguidCmdGroup, nCmdID);
            this.OnEditorCommand(this, commandArgs);
            if (commandArgs.Handled)
            {
                return VSConstants.S_OK;
            }

            // Neither step handled the command, so it goes on down the chain and the next target's
            // HRESULT is returned unchanged.
            return this.nextCommandTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
        }

        /// <summary>
        /// For example, TAB gives Key.Tab. Any other command, such as a typed character, gives
        /// Key.None and skips the system-key step in Exec.
        /// </summary>
        private static Key SystemKey(uint commandId)
        {
            switch ((VSConstants.VSStd2KCmdID)commandId)
            {
                case VSConstants.VSStd2KCmdID.RETURN:
                    return Key.Return;
                case VSConstants.VSStd2KCmdID.BACKSPACE:
                    return Key.Back;
                case VSConstants.VSStd2KCmdID.TAB:
                    return Key.Tab;
                case VSConstants.VSStd2KCmdID.DELETE:
                    return Key.Delete;
                default:
                    return Key.None;
            }
        }

        /// <summary>
        /// The handler is null when no one subscribed, so raising is then a no-op.
        /// </summary>
        private static void Raise<T>(EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        private static void Raise(EventHandler handler, object sender, EventArgs args)
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
