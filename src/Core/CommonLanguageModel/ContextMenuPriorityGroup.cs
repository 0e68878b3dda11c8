namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Priorities of the groups of the code editor's context menu.
    /// </summary>
    public static class ContextMenuPriorityGroup
    {
        public const int CodeRefactoringActions = 600;
    }
}
