namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A type as the code model knows it; one that does not exist stands for no type.
    /// </summary>
    public interface IType
    {
        bool Exists { get; }

        /// <summary>
        /// The short name (the keyword for the built-in types).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The name with its namespace and the types that hold it.
        /// </summary>
        string FullName { get; }

        bool IsVoid { get; }

        bool IsValueType { get; }

        bool Is<T>() where T : IType;

        bool Is(string fullName);

        T As<T>() where T : IType;

        bool IsVisibleTo(IConstruct location);
    }
}
