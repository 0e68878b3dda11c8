namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// When a generated variable declaration is implicitly typed. Names that mean the same behaviour share a value.
    /// </summary>
    public enum UseImplicitlyTypedVariableBehavior
    {
        Never = 0,

        ForBuiltInTypes = 1,
        OnlyIfObvious = ForBuiltInTypes,

        Always = 2,
    }
}
