namespace Telerik.JustCode.CommonLanguageModel.Abstraction
{
    /// <summary>
    /// The type system of a language. A language of this build that has none answers null.
    /// </summary>
    public interface ITypeSystem
    {
    }
}
