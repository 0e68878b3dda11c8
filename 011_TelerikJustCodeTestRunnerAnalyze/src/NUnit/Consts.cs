namespace Telerik.JustCode.TestRunner.Analyzers.Core.NUnit
{
    /// <summary>
    /// Definitions of testing method library names
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The name of the TestAttribute
        /// </summary>
        public const string NUnitTestAttributeName = "NUnit.Framework.TestAttribute";

        /// <summary>
        /// The name of the TestCaseSourceAttribute
        /// </summary>
        public const string NUnitTestCaseSourceAttributeName = "NUnit.Framework.TestCaseSourceAttribute";

        /// <summary>
        /// The name of the TestCaseAttribute
        /// </summary>
        public const string NUnitTestCaseAttributeName = "NUnit.Framework.TestCaseAttribute";

        /// <summary>
        /// The name of the CombinatorialAttribute
        /// </summary>
        public const string NUnitCombinatorialAttributeName = "NUnit.Framework.CombinatorialAttribute";

        /// <summary>
        /// The name of the SequentialAttribute
        /// </summary>
        public const string NUnitSequentialAttributeName = "NUnit.Framework.SequentialAttribute";

        /// <summary>
        /// The name of the PairwiseAttribute
        /// </summary>
        public const string NUnitPairwiseAttributeName = "NUnit.Framework.PairwiseAttribute";

        /// <summary>
        /// The name of the TheoryAttribute
        /// </summary>
        public const string NUnitTheoryAttributeName = "NUnit.Framework.TheoryAttribute";

        /// <summary>
        /// The name of the IgnoreAttribute
        /// </summary>
        public const string NUnitIgnoreAttributeName = "NUnit.Framework.IgnoreAttribute";

        /// <summary>
        /// The name of the TestFixtureAttribute
        /// </summary>
        public const string NUnitTestFixtureAttributeName = "NUnit.Framework.TestFixtureAttribute";

        /// <summary>
        /// The name of the TestActionAttribute
        /// </summary>
        public const string NUnitTestActionAttributeName = "NUnit.Framework.TestActionAttribute";
    }
}
