using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The constructs of one language: its names, and the new constructs a command builds to put into
    /// a file of that language.
    /// </summary>
    public interface IConstructLanguage
    {
        /// <summary>
        /// The language's name, as the code style settings name it ("C#").
        /// </summary>
        string Name { get; }

        bool AreNamesEqual(string name, string otherName);

        /// <summary>
        /// A construct of type T that does not exist.
        /// </summary>
        T None<T>() where T : IConstruct;

        /// <summary>
        /// A new construct of type T that needs no parts (true, false).
        /// </summary>
        T New<T>() where T : IConstruct;

        IIdentifier Identifier(string name);

        ITypeName TypeName(IType type);

        ITypeName SimpleTypeName(IIdentifier identifier, ITypeArguments typeArguments);

        IModifiers Modifiers(Modifiers modifiers);

        IMethodTypeParameter MethodTypeParameter(IIdentifier identifier);

        ITypeParameters MethodTypeParameters(IEnumerable<IMethodTypeParameter> typeParameters);

        ITypeArguments TypeArguments(IEnumerable<ITypeName> typeArguments);

        ITypeArguments TypeArguments(params ITypeName[] typeArguments);

        IParameter Parameter(ITypeName typeName, IIdentifier identifier);

        IParameter Parameter(bool isRef, bool isOut, bool isParams, ITypeName typeName, IIdentifier identifier, IExpression defaultValue);

        IParameters Parameters(IEnumerable<IParameter> parameters);

        IParameters Parameters(params IParameter[] parameters);

        IArgument Argument(IExpression expression);

        IArgument Argument(bool isRef, bool isOut, IIdentifier name, IExpression expression);

        IArguments Arguments(IEnumerable<IArgument> arguments);

        IArguments Arguments(params IArgument[] arguments);

        IMethodDeclaration Method(IDocComment docComment, IAttributes attributes, IModifiers modifiers, ITypeName typeName, IIdentifier identifier, ITypeParameters typeParameters, IParameters parameters, IBlock body);

        IVariableAccess VariableAccess(IIdentifier identifier);

        /// <summary>
        /// A call of the method of the target (none: of this); without arguments, the access of the member.
        /// </summary>
        IMethodInvocation MethodInvocation(IExpression target, IIdentifier identifier, ITypeArguments typeArguments, IArguments arguments);

        IMethodInvocation MethodInvocation(IExpression target, IIdentifier identifier, IArguments arguments);

        IMethodInvocation StaticMethodInvocation(ITypeName typeName, IIdentifier identifier, ITypeArguments typeArguments, IArguments arguments);

        IExpression Assignment(IExpression target, IExpression value);

        IExpression CastExpression(ITypeName typeName, IExpression expression);

        ILambdaExpression LambdaExpression(IParameters parameters, IBlock body, IExpression expression);

        IExpression StringLiteral(string value);

        /// <summary>
        /// The default value of the type: null for reference types.
        /// </summary>
        IExpression DefaultValueOrNull(IType type);

        IExpression DefaultValueOrNull(ITypeName typeName);

        IExpression DefaultValue(IType type);

        IBlock Block(params IStatement[] statements);

        IStatement ExpressionStatement(IExpression expression);

        IStatement ReturnStatement(IExpression expression);

        IStatement YieldReturnStatement(IExpression expression);

        IStatement AssignmentStatement(IExpression target, IExpression value);

        IStatement IfStatement(IExpression condition, IStatement then, IStatement otherwise);

        IStatement ForEachStatement(IVariableDeclaration variable, IExpression collection, IStatement body);

        IVariableDeclaration Variable(ITypeName typeName, IIdentifier identifier, IExpression initExpression);

        IVariableDeclaration Variable(ITypeName typeName, IExpression initExpression);
    }
}
