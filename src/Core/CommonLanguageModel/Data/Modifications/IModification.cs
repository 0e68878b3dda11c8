namespace Telerik.JustCode.CommonLanguageModel.Data.Modifications
{
    /// <summary>
    /// One change that a refactoring or the formatter makes to a file, sent to the IDE to apply.
    /// </summary>
    public interface IModification
    {
    }
}
