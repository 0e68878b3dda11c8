/*
 * Registers the Extract Method command and decides which extraction runs for the editor selection.
 * CanExecute requires a non-empty selection inside a statement sequence that has an enclosing
 * member. Execute prefers an expression whose span matches the selection exactly and otherwise
 * falls back to the innermost statement sequence. Key bindings are chosen per profile, and the
 * menu text, tooltip and ids describe the command to the host.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using System.ComponentModel.Composition;

namespace Telerik.JustCode.Refactoring
{
    /// <summary>
    /// Exported under both contracts, so the composition container finds it both as a command
    /// definition and as an engine module.
    /// </summary>
    [Export(typeof(ICommandDefinition))]
    [Export(typeof(IEngineModule))]
    public class ExtractMethodCommand : CommandModuleBase
    {
        public static readonly string Identifier = "ExtractMethod";

        public override int VSCommandId
        {
            get { return 52; }
        }

        public override CommandKeyMappingWindowSection KeyMappingWindowSection
        {
            get { return CommandKeyMappingWindowSection.CodeRefactor; }
        }

        public override string CommandIdentifier
        {
            get { return Identifier; }
        }

        public override string Text
        {
            // The ampersand marks the following E as the menu access key.
            get { return "&Extract Method"; }
        }

        public override string Tooltip
        {
            get { return "Create a new method based on a selected code fragment. Extract Method helps you reorganize your code for better reuse and readability."; }
        }

        public override IEnumerable<CommandMenuLocation> MenuLocations
        {
            get
            {
                return PlaceInRefactorMenus(600, 450);
            }
        }

        public override IEnumerable<KeyBinding> GetKeyBindings(KeyBindingProfile profile)
        {
            List<KeyBinding> bindings = new List<KeyBinding>();
            switch (profile)
            {
                case KeyBindingProfile.Visual_Studio:
                    bindings.Add(new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.R), new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.M)));
                    break;
                case KeyBindingProfile.Resharper:
                    bindings.Add(new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.R), new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.M)));
                    break;
                case KeyBindingProfile.Emacs:
                    bindings.Add(new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Alt, KeyboardKey.M), null));
                    break;
                case KeyBindingProfile.Eclipse:
                    bindings.Add(new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.R), new KeyCombination(KeyboardModifierKeys.None, KeyboardKey.M)));
                    bindings.Add(new KeyBinding(KeyBindingScope.TextEditor, new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.R), new KeyCombination(KeyboardModifierKeys.Control, KeyboardKey.M)));
                    break;
            }
            return bindings;
        }

        public override bool CanExecute(SolutionModel solutionModel, SelectionContext context)
        {
            FileModel fileModel;
            CodeSpan codeSpan;
            if (!solutionModel.IsProjectFileEditorSelection(context, out fileModel, out codeSpan))
            {
                return false;
            }

            // An empty span means nothing is selected, so there is no fragment to extract.
            if (codeSpan.IsEmpty)
            {
                return false;
            }

            // The selection must sit inside a statement sequence that has an enclosing member;
            // otherwise the command is reported as unavailable.
            IStatementSequence block = fileModel.InnerMost<IStatementSequence>(codeSpan);
            if (!block.Exists ||
                !block.EnclosingMember().Exists)
            {
                return false;
            }

            return true;
        }

        public override bool ShouldShowVisualAidTag(SolutionModel solutionModel, SelectionContext context)
        {
            return true;
        }

        public override void Execute(SolutionModel solutionModel, SelectionContext context)
        {
            FileModel fileModel;
            CodeSpan codeSpan;
            if (!solutionModel.IsProjectFileEditorSelection(context, out fileModel, out codeSpan))
            {
                return;
            }

            IExpression exp = fileModel.InnerMost<IExpression>(codeSpan);
            ExtractMethodRefactoring refactoring = null;
            // The expression path runs only when the innermost expression covers exactly the
            // selected span. Example: selecting exactly a + b in x = a + b; extracts that
            // expression. Selecting just a + matches no expression span, so it falls back to the
            // enclosing statement sequence.
            if (exp.Exists && exp.CodeSpan == codeSpan)
            {
                refactoring = new ExtractExpression(exp);
            }
            else
            {
                IStatementSequence block = fileModel.InnerMost<IStatementSequence>(codeSpan);
                if (block.Exists)
                {
                    refactoring = new ExtractStatementSequence(block);
                }
            }

            // When neither an expression nor a statement sequence is found, refactoring stays null
            // and nothing happens.
            if (refactoring != null)
            {
                refactoring.Execute();
            }
        }
    }
}
