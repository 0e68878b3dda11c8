/*
 * Defines the Create Mock command, offered in the editor's refactoring menus. The command rewrites
 * the variable declaration at the selection so that it is initialized with a Mock.Create call for
 * its own declared type. CanExecute decides whether the command is available, and Execute rechecks
 * that, adds the JustMock using directive and then replaces the declaration.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;

	using Telerik.JustCode.CommonLanguageModel;
	using Telerik.JustCode.CommonLanguageModel.Extensions;

	[ Export(typeof(ICommandDefinition))]
	[ Export(typeof(IEngineModule))]
	public class CreateMockCommand : CommandModuleBase 
	{
		public static readonly string Identifier = "CreateMock";

		public override CommandKeyMappingWindowSection KeyMappingWindowSection
		{
			get
			{
				return CommandKeyMappingWindowSection.Editor | CommandKeyMappingWindowSection.File;
			}
		}

		public override int VSCommandId
		{
			get
			{
				return 157;
			}
		}

		public override string CommandIdentifier
		{
			get
			{
				return CreateMockCommand.Identifier;
			}
		}

		public override string Text
		{
			get
			{
				return "Create Mock";
			}
		}

		public override string Tooltip
		{
			get
			{
				return "Allows you to create mocks";
			}
		}

		public override IEnumerable<CommandMenuLocation> MenuLocations
		{
			get
			{
				return PlaceInCodeMenus(
							ContextMenuPriorityGroup.CodeRefactoringActions,
							ContextMenuPriorityGroup.CodeRefactoringActions);
			}
		}

		public override bool ShouldShowVisualAidTag(SolutionModel solutionModel, SelectionContext context)
		{
			return true;
		}

		public override bool CanExecute(SolutionModel solutionModel, SelectionContext context)
		{
			if (!solutionModel.IsProjectFileEditorSelection(context, out var file, out var span))
			{
				return false;
			}

			IVariableDeclaration variable = file.VariableDeclarationIdentifierAt(span);
			// Available only for an existing declaration whose type is neither System.Object nor a
			// JustMock type, and only when the Mock type resolved at this location is visible to
			// the variable.
			return variable.Exists && MockHelpers.IsTypeSupportedForMockCommand(variable.Type)
				   && variable.Language.TypeName(variable.FullyQualifiedTypeAtThisLocation("Telerik.JustMock.Mock")).Type.IsVisibleTo(variable);
		}

		public override void Execute(SolutionModel solutionModel, SelectionContext context)
		{
			// Rerunning the full check means the command does nothing in any case where it would
			// be shown as unavailable.
			if (!CanExecute(solutionModel, context))
			{
				return;
			}

			if (!solutionModel.IsProjectFileEditorSelection(context, out var file, out var span))
			{
				return;
			}

			IVariableDeclaration variable = file.VariableDeclarationIdentifierAt(span);
			if (variable.Exists)
			{
				// The using directive goes in first, so the bare name Mock in the new initializer
				// resolves.
				UsingDirectiveHelper.AddUsingDirectiveIfNeeded(variable, "Telerik", "JustMock");
				MockHelpers.ReplaceInitExpression(variable);
			}
		}
	}
}
