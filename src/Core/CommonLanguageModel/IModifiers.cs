namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The modifiers of a declaration.
    /// </summary>
    public interface IModifiers : IConstruct
    {    }
}
