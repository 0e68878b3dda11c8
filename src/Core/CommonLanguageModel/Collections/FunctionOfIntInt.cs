namespace Telerik.JustCode.CommonLanguageModel.Collections
{
    /// <summary>
    /// A map from int to int (for example line to indentation).
    /// </summary>
    public class FunctionOfIntInt : HashtableOfInt<int>
    {
    }
}
