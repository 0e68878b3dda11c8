namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A use of a member by its name.
    /// </summary>
    public interface IMemberUsage : IExpression
    {
        IMemberDeclaration UsedMember { get; }
    }
}
