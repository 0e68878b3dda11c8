namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// Where the cyclomatic complexity of a member is shown. Names used by different callers for the same place
    /// share a value.
    /// </summary>
    public enum AdornmentPosition
    {
        LeftOfDeclaration = 0,
        LeftOfTheEditBorder = 0,
        RightOfTheEditBorder = 1,
        AboveDeclaration = 2,
        Right = 2,
        Always = 2
    }
}
