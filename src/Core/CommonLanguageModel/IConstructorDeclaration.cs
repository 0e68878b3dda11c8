namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The declaration of a constructor.
    /// </summary>
    public interface IConstructorDeclaration : IMemberDeclaration
    {
    }
}
