using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    /// <summary>
    /// Methods used to target test methods of a specific testing framework (MbUnit, NUnit, MsTest, etc.)
    /// </summary>
    public interface IUnitTestAnalyzer
    {
        /// <summary>
        /// Gets an unique identifier for each unit test runner
        /// </summary>
        string UniqueRunnerIdentifier { get; }

        /// <summary>
        /// Gets the language names supported by this analyzer
        /// </summary>
        IEnumerable<string> SupportedLanguageNames { get; }

        /// <summary>
        /// Sees whether the analyzer is actively used and can find tests
        /// </summary>
        bool IsActiveTestFramework();

        /// <summary>
        /// Tests whether a <see cref="Member"/> is a test method
        /// </summary>
        bool IsTestMethod(Member method, out bool isIgnored);

        /// <summary>
        /// Tests whether a <see cref="Classtype"/> is a test class
        /// </summary>
        bool IsTestClass(Classtype classtype, out bool isIgnored);
    }
}
