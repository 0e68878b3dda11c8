namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The use of a local variable or parameter by its name.
    /// </summary>
    public interface IVariableAccess : IExpression
    {
        IIdentifier Identifier { get; }

        IVariableDeclaration UsedVariable { get; }

        IParameter UsedParameter { get; }

        /// <summary>
        /// The implicit value parameter of a setter.
        /// </summary>
        bool IsValueParameterAccess { get; }

        bool IsReadAccessed();

        bool IsWriteAccessed();
    }
}
