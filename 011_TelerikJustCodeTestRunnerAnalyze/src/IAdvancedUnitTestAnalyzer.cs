using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    /// <summary>
    /// Used to find test methods and analyze the outcomes
    /// </summary>
    public interface IAdvancedUnitTestAnalyzer : IUnitTestAnalyzer
    {
        /// <summary>
        /// Returns test methods associated with a specific test method
        /// </summary>
        IEnumerable<TestMethodData> GetTestMethods(Classtype classtype, Member method);
    }
}
