/*
 * Guard helpers that throw ArgumentNullException for a null value and ArgumentException for an
 * empty string or a false condition. MustNotBeNullOrEmpty runs the null check first, so a null
 * string is reported as null rather than as empty.
 */
using System;

namespace Telerik.JustCode
{
    /// <summary>
    /// Checks of method arguments; each throws when its check fails.
    /// </summary>
    public static class Argument
    {
        public static void MustNotBeNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void MustNotBeNullOrEmpty(string value, string name)
        {
            MustNotBeNull(value, name);
            if (value.Length == 0)
            {
                throw new ArgumentException("The value must not be empty.", name);
            }
        }

        /// <summary>
        /// The exception carries only the message, with no parameter name.
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new ArgumentException(message);
            }
        }
    }
}
