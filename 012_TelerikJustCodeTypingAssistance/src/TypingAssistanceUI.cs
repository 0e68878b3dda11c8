/*
 * Connects editor keyboard events to the typing assistant for the active language. The selection
 * context reports the language name, and CurrentTypingAssistant finds and caches the imported
 * assistant with that name. Enter, Shift+Enter and Backspace are handled synchronously in the
 * system key-down event. A typed character's handler is queued on the dispatcher and runs only if
 * the editor reported a file modification after the key went down. Before any handler runs, the
 * whole file text is stored as the assistant's ContentSnapShot. Initialize subscribes the four
 * event handlers and Dispose removes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;

namespace Telerik.JustCode.TypingAssistance
{
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    [Export(typeof(IUIModule))]
    public class TypingAssistanceUI : IUIModule, IDisposable
    {
        [Import]
        public IEditorService EditorService { get; set; }
        [Import]
        public IApplicationService ApplicationService { get; set; }
        [Import]
        public ISettingsProvider SettingsProvider { get; set; }
        [Import]
        public ISelectionContextCommandAvailabilityHandler ContextHandler { get; set; }
        [ImportMany]
        public IEnumerable<ITypingAssistant> TypingAssistants { get; set; }

        private string languageName;

        private ITypingAssistant currentTypingAssistant;
        /// <summary>
        /// Returns null until a language name is known. The search is repeated whenever the cached
        /// assistant's name differs from the current language. If no assistant matches,
        /// FirstOrDefault stores null and the search runs again on every access.
        /// </summary>
        public ITypingAssistant CurrentTypingAssistant
        {
            get
            {
                if (!string.IsNullOrEmpty(this.languageName))
                {
                    if (this.currentTypingAssistant == null || this.currentTypingAssistant.LanguageName != this.languageName)
                    {
                        this.currentTypingAssistant = this.TypingAssistants.FirstOrDefault(a => a.LanguageName == this.languageName);
                    }

                    return this.currentTypingAssistant;
                }

                return null;
            }
        }

        public void Initialize()
        {
            this.EditorService.KeyDownEvent += this.EditorService_KeyDownEvent;
            this.EditorService.SysKeyDownEvent += this.EditorService_SysKeyDown;
            this.EditorService.FileModified += this.EditorServiceFileModified;
            this.ContextHandler.ContextChanged += this.ContextHandlerContextChanged;
        }

        public void Dispose()
        {
            this.EditorService.KeyDownEvent -= this.EditorService_KeyDownEvent;
            this.EditorService.SysKeyDownEvent -= this.EditorService_SysKeyDown;
            this.EditorService.FileModified -= this.EditorServiceFileModified;
            this.ContextHandler.ContextChanged -= this.ContextHandlerContextChanged;
        }

        /// <summary>
        /// Queues the action at Background priority on the current thread's dispatcher. It
        /// therefore runs after the key-down event returns, once the editor has had a chance to
        /// insert the character. The method is virtual, so derived classes can change the
        /// scheduling.
        /// </summary>
        protected virtual void ExecuteKeyHandler(Action insertChar)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(insertChar, DispatcherPriority.Background);
        }

        /// <summary>
        /// Converts the key's virtual key code into a character. A result of '\0' means no
        /// character, and the key is then skipped.
        /// </summary>
        protected virtual char GetEnteredKey(KeyboardInputEventArgs e)
        {
            char key = e.VirtualKeyCode.GetChar();
            return key;
        }

        /// <summary>
        /// Handles Enter with no modifier keys, Enter with any Shift key, and Backspace. The file
        /// text is snapshotted before the box-selection check, and nothing is done in box mode.
        /// Events already handled elsewhere are ignored.
        /// </summary>
        private void EditorService_SysKeyDown(object sender, KeyDownEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (this.CurrentTypingAssistant != null && this.CurrentTypingAssistant.IsTypingAssistanceEnabled())
            {
                List<Key> pressedSpecialKeys = KeyboardExtensions.GetPressedSpecialKeys();

                // Ctrl+Enter without Shift is not handled. Ctrl+Shift+Enter goes to the
                // Shift+Enter handler, because only the presence of a Shift key is tested.
                if ((e.Key == Key.Return && (pressedSpecialKeys.Count == 0 || this.IsShiftPressed(pressedSpecialKeys))) ||
                    e.Key == Key.Back)
                {
                    this.CurrentTypingAssistant.ContentSnapShot = this.EditorService.GetEditorFileContent(this.EditorService.GetCurrentFile());
                    var selection = this.EditorService.GetCurrentFileSelection();
                    if (selection.IsInBoxMode)
                    {
                        return;
                    }

                    if (e.Key == Key.Return)
                    {
                        if (pressedSpecialKeys.Count == 0)
                        {
                            e.Handled = this.CurrentTypingAssistant.HandleEnterHit(selection.CurrentSelection);
                        }
                        else if (this.IsShiftPressed(pressedSpecialKeys))
                        {
                            e.Handled = this.CurrentTypingAssistant.HandleShiftAndEnterHit(selection.CurrentSelection);
                        }
                    }
                    else if (e.Key == Key.Back)
                    {
                        CodeSpan codeSpan = selection.CurrentSelection;
                        // Backspace is passed on only for an empty selection with the caret past
                        // the first column. The result is not assigned to e.Handled, so the editor
                        // still performs its own deletion.
                        if (codeSpan.IsEmpty)
                        {
                            if (selection.CurrentSelection.StartColumn > 1)
                            {
                                this.CurrentTypingAssistant.HandleBackspaceHit(selection.CurrentSelection);
                            }
                        }
                    }
                }
            }
        }

        private bool IsShiftPressed(List<Key> pressedSpecialKeys)
        {
            return pressedSpecialKeys.Any(k => k == Key.LeftShift || k == Key.RightShift);
        }

        /// <summary>
        /// Dead keys are skipped, as is any key that GetEnteredKey maps to '\0' or that the
        /// assistant does not want. For the rest, the assistant's handler is fetched now but
        /// invoked later from the dispatcher.
        /// </summary>
        private void EditorService_KeyDownEvent(object sender, KeyboardInputEventArgs e)
        {
            if (this.CurrentTypingAssistant != null && this.CurrentTypingAssistant.IsTypingAssistanceEnabled())
            {
                if (!((uint)e.VirtualKeyCode).IsDeadKey())
                {
                    char key = this.GetEnteredKey(e);

                    if (key != '\0' && this.CurrentTypingAssistant.ShouldHandle(key))
                    {
                        this.CurrentTypingAssistant.ContentSnapShot = this.EditorService.GetEditorFileContent(this.EditorService.GetCurrentFile());
                        // The closure below captures this local variable. The variable is assigned
                        // after the action is created but before the queued action can run.
                        var isSelectionInVirtualSpace = false;

                        var keyHandler = this.CurrentTypingAssistant.GetKeyHandler(key);

                        var insertChar = new Action(() =>
                        {
                            try
                            {
                                // inputInserted becomes true only when FileModified fires after
                                // the reset below. If the editor did not change the file, the
                                // handler is skipped.
                                if (keyHandler != null && this.inputInserted)
                                {
                                    // A caret in virtual space has no real pre-insert column. So
                                    // the snapshot is recomputed after insertion as one column
                                    // left of the caret, where the typed character now sits.
                                    if (isSelectionInVirtualSpace)
                                    {
                                        var selectionElement = this.EditorService.GetCurrentFileSelection().CurrentSelection;
                                        var loc = new Location(selectionElement.StartLine, selectionElement.StartColumn - 1);
                                        this.CurrentTypingAssistant.SelectionSnapShot = new CodeSpan(loc, loc);
                                    }

                                    keyHandler();
                                }
                            }
                            catch (Exception ex)
                            {
                                // The action runs on the dispatcher outside the key event, so
                                // exceptions are logged here instead of reaching the editor.
                                Logger.LogException(ex);
                            }
                        });

                        if (keyHandler != null)
                        {
                            var selection = this.EditorService.GetCurrentFileSelection();
                            if (selection.IsInBoxMode)
                            {
                                return;
                            }

                            // The selection before insertion becomes the snapshot the handler
                            // works from, unless virtual space replaces it later.
                            this.CurrentTypingAssistant.SelectionSnapShot = selection.CurrentSelection;
                            isSelectionInVirtualSpace = selection.IsInVirtualSpace;
                            // Reset just before queueing, so that only a modification following
                            // this key enables the handler.
                            this.inputInserted = false;
                            this.ExecuteKeyHandler(insertChar);
                            // Left unhandled so that the editor inserts the character itself,
                            // which in turn raises FileModified.
                            e.Handled = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// State shared between the key-down handler, which clears it, and FileModified, which sets
        /// it.
        /// </summary>
        private bool inputInserted = false;
        /// <summary>
        /// Only records the new language name. The matching assistant is looked up lazily on the
        /// next access to CurrentTypingAssistant.
        /// </summary>
        private void ContextHandlerContextChanged(object sender, ContextChangedEventArgs e)
        {
            this.languageName = e.NewContext.LanguageName;
        }

        private void EditorServiceFileModified(object sender, FilePathEventArgs e)
        {
            this.inputInserted = true;
        }
    }
}
