namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// Whether member accesses are qualified with 'this' ('Me'). Names that mean the same behaviour share a value.
    /// </summary>
    public enum ArrangeThisQualifierBehavior
    {
        AddIfNeeded = 0,
        Always = AddIfNeeded,

        RemoveIfNotNeeded = 1,
    }
}
