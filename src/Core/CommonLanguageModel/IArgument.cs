namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// An argument of a call.
    /// </summary>
    public interface IArgument : IConstruct
    {    }
}
