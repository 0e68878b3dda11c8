namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// When the body of a statement is put in a block. Names that mean the same behaviour share a value.
    /// </summary>
    public enum BlockUsageBehavior
    {
        DoNotAddBlock = 0,

        AddBlockOnMultilineOperations = 1,

        AddBlockForEveryOperation = 2,
        Always = AddBlockForEveryOperation,
    }
}
