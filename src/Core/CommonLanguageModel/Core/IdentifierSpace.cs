namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// The numbers of the identifier names that a scanner reads on its own, apart from the model's table.
    /// </summary>
    public class IdentifierSpace : IdentifierTable
    {
    }
}
