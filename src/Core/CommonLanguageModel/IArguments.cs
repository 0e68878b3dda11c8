namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The argument list of a call.
    /// </summary>
    public interface IArguments : IConstruct
    {    }
}
