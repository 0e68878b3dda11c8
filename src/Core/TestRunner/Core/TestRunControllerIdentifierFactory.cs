using System;
using Telerik.JustCode.TestRunner.Core.Data;

namespace Telerik.JustCode.TestRunner.Core
{
    /// <summary>
    /// Reads the identifier of a test run controller from the text the test service passes on a
    /// command line: the session id.
    /// </summary>
    public static class TestRunControllerIdentifierFactory
    {
        /// <summary>
        /// The identifier, or null when the text is no session id.
        /// </summary>
        public static TestRunControllerIdentifier FromString(string text)
        {
            Guid sessionId;
            if (!Guid.TryParse(text, out sessionId))
            {
                return null;
            }

            return new TestRunControllerIdentifier(sessionId);
        }
    }
}
