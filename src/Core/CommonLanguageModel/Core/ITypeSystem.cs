namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// The types of a language: the compiled view of its files and the root of its classes.
    /// </summary>
    public interface ITypeSystem
    {
        /// <summary>
        /// The class every class derives from (object).
        /// </summary>
        Classtype GetRootClasstype(FileEntry file);

        /// <summary>
        /// The compiled view of the current texts of the language's files, the file among them.
        /// </summary>
        SemanticContext GetSemanticContext(FileEntry file);
    }
}
