namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The attributes of a declaration.
    /// </summary>
    public interface IAttributes : IConstruct
    {    }
}
