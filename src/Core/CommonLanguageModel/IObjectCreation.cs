namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The creation of an object (new T(...)).
    /// </summary>
    public interface IObjectCreation : IExpression
    {
        /// <summary>
        /// The name of the type created, as written.
        /// </summary>
        ITypeName TypeName { get; }
    }
}
