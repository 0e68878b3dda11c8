/*
 * Defines an editor command, exported through MEF both as a command definition and as an engine
 * module, that widens the current text selection to an outer code element. Its properties supply
 * the menu text, icon, tooltip, menu placement and key bindings for each profile. CanExecute and
 * Execute both first require an editor selection. Execute then normalizes the selected span,
 * passes it to the file model for expansion and selects the span it gets back.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;

namespace Telerik.JustCode.CodeNavigation
{
    [Export(typeof(ICommandDefinition))]
    [Export(typeof(IEngineModule))]
    public class ExpandSelectionCommand : CommandModuleBase
    {
        /// <summary>
        /// Static so the command name can be read without an instance; CommandIdentifier returns
        /// this same value.
        /// </summary>
        public static readonly string Identifier = "ExpandSelection";

        public override int VSCommandId
        {
            get { return 48; }
        }

        public override CommandKeyMappingWindowSection KeyMappingWindowSection
        {
            get { return CommandKeyMappingWindowSection.None; }
        }

        public override string CommandIdentifier
        {
            get { return Identifier; }
        }

        public override string Text
        {
            get { return "&Expand Selection"; }
        }

        public override string IconName
        {
            get { return "Global::expand-selection.png"; }
        }

        public override string Tooltip
        {
            get { return "Selects the outer code element from current selection."; }
        }

        public override IEnumerable<CommandMenuLocation> MenuLocations
        {
            get
            {
                return PlaceInCodeMenus(500, 300);
            }
        }

        public override IEnumerable<KeyBinding> GetKeyBindings(KeyBindingProfile profile)
        {
            switch (profile)
            {
                case KeyBindingProfile.JustCode:
                case KeyBindingProfile.CodeRush:
                    yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Alt, KeyboardKey.W), null);

                    break;
                case KeyBindingProfile.VisualStudio:
                    yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Alt | KeyboardModifierKeys.Shift, KeyboardKey.W), null);

                    break;
                case KeyBindingProfile.ResharperOrSimilar:
                    yield return new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Alt | KeyboardModifierKeys.Control, KeyboardKey.Right), null);

                    break;
            }
        }
        /// <summary>
        /// The command is available exactly when IsEditorSelection succeeds; the file and span it
        /// outputs are not used here.
        /// </summary>
        public override bool CanExecute(SolutionModel solutionModel, SelectionContext context)
        {
            FileModel file;
            CodeSpan span;
            if (!solutionModel.IsEditorSelection(context, out file, out span))
            {
                return false;
            }

            return true;
        }

        public override void Execute(SolutionModel solutionModel, SelectionContext context)
        {
            FileModel file;
            CodeSpan span;
            if (!solutionModel.IsEditorSelection(context, out file, out span))
            {
                return;
            }

            // An inverted span is converted to its non-inverted form before it is passed to
            // ExpandSelection.
            if (span.IsInverted)
                span = span.Invert();

            // The span returned by the file model replaces the current editor selection.
            file.Select(file.ExpandSelection(span));
        }
    }
}
