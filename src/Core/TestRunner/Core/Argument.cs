using System;
using System.Collections;

namespace Telerik.JustCode.TestRunner.Core
{
    /// <summary>
    /// Checks of the test runner's arguments; each throws when its check fails.
    /// </summary>
    public static class Argument
    {
        public static void MustNotBeNullOrEmptyCollection(ICollection value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }

            if (value.Count == 0)
            {
                throw new ArgumentException("The collection must not be empty.", name);
            }
        }
    }
}
