namespace Telerik.JustCode.CodeStyleSettings.Common
{
    public static class WrapStyleExtensions
    {
        /// <summary>
        /// Whether the construct is always wrapped (at its second element, or its first one with FirstIncluded).
        /// </summary>
        public static bool IsWrapAlways(this WrapStyle wrapStyle)
        {
            return wrapStyle.HasFlag(WrapStyle.Multiline);
        }

        /// <summary>
        /// Whether every element of the construct is always wrapped.
        /// </summary>
        public static bool IsWrapAllAlways(this WrapStyle wrapStyle)
        {
            return wrapStyle.HasFlag(WrapStyle.Multiline | WrapStyle.DoNotChange);
        }

        public static WrapStyle ClearFlag(this WrapStyle wrapStyle, WrapStyle flag)
        {
            return wrapStyle & ~flag;
        }
    }
}
