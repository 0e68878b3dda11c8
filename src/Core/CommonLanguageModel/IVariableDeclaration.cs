namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of a local variable.
    /// </summary>
    public interface IVariableDeclaration : IStatement
    {
        IIdentifier Identifier { get; set; }

        ITypeName TypeName { get; }

        IType Type { get; }

        IExpression InitExpression { get; }
    }
}
