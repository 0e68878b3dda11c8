using System;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Modifier flags of a declaration. Readonly and ReadOnly, and Internal and Qualifier_Internal,
    /// are the spellings of different callers for the same modifier.
    /// </summary>
    [Flags]
    public enum Modifiers
    {
        None = 0,
        Public = 1 << 0,
        Protected = 1 << 1,
        Internal = 1 << 2,
        Qualifier_Internal = Internal,
        Private = 1 << 3,
        Static = 1 << 4,
        Abstract = 1 << 5,
        Virtual = 1 << 6,
        Override = 1 << 7,
        Sealed = 1 << 8,
        New = 1 << 9,
        Extern = 1 << 10,
        Readonly = 1 << 11,
        ReadOnly = Readonly,
        Writeonly = 1 << 12,
        Const = 1 << 13,
        Volatile = 1 << 14,
        Unsafe = 1 << 15,
        Event = 1 << 16,
        Ref = 1 << 17,
        Out = 1 << 18,
        Async = 1 << 19,
        Partial = 1 << 20,
        Interface = 1 << 21,
        WithEvents = 1 << 22,
        Overloads = 1 << 23,
        AspField = 1 << 24,
    }
}
