/*
 * Adds an editor command, exported through MEF as both a command definition and an engine module,
 * that generates JustMock arrangement code for a selected variable declaration. CanExecute accepts
 * only a selection on a variable declaration whose type MockHelpers supports and from which the
 * Telerik.JustMock.Mock type resolves and is visible. Execute builds the list of members for that
 * variable and hands it to ArrangeMockWidget. The widget then calls ContinueArrangeMock, which
 * adds usings, generates statements and appends them to the declaration.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System;
	using System.Linq;
	
	using Telerik.JustCode.CommonLanguageModel;

	[Export(typeof(ICommandDefinition))]
	[Export(typeof(IEngineModule))]
    public class ArrangeMockCommand : CommandModuleBase
	{
	    /// <summary>
	    /// Static so that other code can name this command; CommandIdentifier returns the same
	    /// value.
	    /// </summary>
	    public static readonly string Identifier = "ArrangeMock";

		public override string CommandIdentifier
		{
			get { return Identifier; }
		}

		public override string Text
		{
                get { return "Arrange Mock"; }
		}

		public override string Tooltip
		{
            get { return "Allows you to arrange mocks"; }
		}

		public override int VSCommandId
		{
            get { return 0x9C; } // = 156
		}

		public override CommandKeyMappingWindowSection KeyMappingWindowSection
		{
            get { return CommandKeyMappingWindowSection.LocalRefactorings; }
		}

		public override IEnumerable<CommandMenuLocation> MenuLocations
		{
			get { return this.PlaceInCodeMenus(StatementContextMenu, RefactorContextMenu); }
		}

	    /// <summary>
	    /// The tag is offered for every selection; CanExecute alone decides whether the command can
	    /// run.
	    /// </summary>
	    public override bool ShouldShowVisualAidTag(SolutionModel solutionModel, SelectionContext context)
	    {
	        return true;
	    }

        public override bool CanExecute(SolutionModel solutionModel, SelectionContext context)
		{
			FileModel fileModel;
			CodeSpan codeSpan;
			if (!solutionModel.IsProjectFileEditorSelection(context, out fileModel, out codeSpan))
				return false;

			var variable = fileModel.VariableDeclarationIdentifierAt(codeSpan);
			if (!variable.Exists || !MockHelpers.IsTypeSupportedForMockCommand(variable.Type))
				return false;

			// The Mock type must resolve from the variable's own location and be visible to it, so
			// that the generated code can refer to it there.
			var mockFullyQualifiedAtThisLocation = variable.FullyQualifiedTypeAtThisLocation("Telerik.JustMock.Mock");
			var mockType = variable.Language.TypeName(mockFullyQualifiedAtThisLocation);
			if (mockType == null || !mockType.Type.IsVisibleTo(variable))
				return false;

			return true;
		}

		public override void Execute(SolutionModel solutionModel, SelectionContext context)
		{
			// The checks are repeated because Execute can be reached without a prior CanExecute,
			// and the file and span it finds are needed again here.
			if (!this.CanExecute(solutionModel, context))
				return;

			FileModel fileModel;
			CodeSpan codeSpan;
			if (!solutionModel.IsProjectFileEditorSelection(context, out fileModel, out codeSpan))
				return;

			var data = new ArrangeMockData();

			var variable = fileModel.VariableDeclarationIdentifierAt(codeSpan);

            // The member list is built before the UI opens, so the widget can offer those members
            // for selection.
            data.Members = ArrangeMockCommandHelper.CreateMemberInfo(variable, variable);

            // show some UI to ask what to mock
            solutionModel.UIProcess.Get<ArrangeMockWidget>().QueryArrangeMock(
                data, 
                fileModel, 
                variable,
                ContinueArrangeMock);
        }

		/// <summary>
		/// Runs only as the widget's callback, with the member choices and syntax choice held in
		/// data.
		/// </summary>
		private void ContinueArrangeMock(SolutionModel solutionModel, FileModel fileModel, IVariableDeclaration variable, ArrangeMockData data)
		{
			ArrangeMockCommandHelper.GenerateJustMockUsingsIfNeeded(variable, data.UseFluentSyntax);

		    // Collects the names of variables and parameters already in scope, so generated
		    // identifiers do not collide with them.
		    var existing = new UniqueIdentifierNames(variable.AllVariablesInScope(), variable.AllParametersInScope(), fileModel);

			var statements = new List<IStatement>();

            ArrangeMockCommandHelper.GenerateJustMockCode(statements, variable, variable, data.Members, data.UseFluentSyntax, existing);
			statements.Reverse();

			foreach (var statement in statements)
				variable.Append(true, false, statement);

			if (!variable.InitExpression.Exists)
				MockHelpers.ReplaceInitExpression(variable);
		}
	}
}
