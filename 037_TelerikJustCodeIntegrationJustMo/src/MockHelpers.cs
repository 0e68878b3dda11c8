/*
 * Builds the replacement declaration through the language model and decides which variable types
 * the create-mock command accepts.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Linq;

	using Telerik.JustCode.CommonLanguageModel;
	using Telerik.JustCode.CommonLanguageModel.Extensions;

	internal static class MockHelpers
	{
		public static void ReplaceInitExpression(IVariableDeclaration variable)
		{
			IConstructLanguage language = variable.Language;
			// Uses the bare name Mock with no type arguments; for a variable of type IFoo named
			// foo, the result is IFoo foo = Mock.Create<IFoo>() with the same identifier.
			ITypeName typeName = language.SimpleTypeName(language.Identifier("Mock"), language.None<ITypeArguments>());
			IMethodInvocation invocationStatement = language.StaticMethodInvocation(
				typeName,
				language.Identifier("Create"),
				language.TypeArguments(new[] { language.TypeName(variable.Type) }),
				language.Arguments(Enumerable.Empty<IArgument>()));

			IVariableDeclaration newSatement = language.Variable(
				language.TypeName(variable.Type),
				variable.Identifier,
				invocationStatement);

			// The new declaration keeps the original type and identifier, and only the initializer
			// changes.
			variable.ReplaceWith(false, newSatement);
		}

		public static bool IsTypeSupportedForMockCommand(IType type)
		{
			return !type.Is("System.Object") && !type.FullName.StartsWith("Telerik.JustMock");
		}
	}
}
