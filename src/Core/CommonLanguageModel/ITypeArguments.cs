namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// The type argument list of a generic name or call.
    /// </summary>
    public interface ITypeArguments : IConstruct
    {    }
}
