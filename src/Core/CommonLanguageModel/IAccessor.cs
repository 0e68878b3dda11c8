namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// A get or set accessor of a property.
    /// </summary>
    public interface IAccessor : IConstruct
    {
        bool IsGetter { get; }

        bool IsVisibleTo(IConstruct location);
    }
}
